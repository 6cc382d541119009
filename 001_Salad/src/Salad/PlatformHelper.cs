/*
 * Declares the platform services the shared game code relies on: asset and texture loading,
 * resource strings, UI-thread dispatch, input dialogs, an instructions overlay, version text, link
 * and store launching, reviews, the storage root, and an installed-app check. The existing notes
 * give the thread each callback is invoked on.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Salad
{
    public interface PlatformHelper
    {
        void Initialize(JalviNo game);
        /// <summary>
        /// According to its parameter name, the callback runs on the UI thread once loading ends,
        /// while LoadPlatformSpecificAssets has no callback.
        /// </summary>
        void LoadPlatformSpecificAssetsAsync(System.Action hasFinishedLoading_CalledFromUiThread);
        void LoadPlatformSpecificAssets();
        string GetResourceString(string id);
        Texture2D LoadTexture(string key);
        System.IO.Stream OpenResolvedResourceStream(string originalPath);

        /// <summary>
        /// Executes uiJob on main/ui thread of the app.
        /// </summary>
        void DispatchOnUIThread(Action uiJob);
        InputDialog CreateInputDialog();

        /// <param name="areInstructionsVisible_CalledFromGameThread">Will be called from game thread.</param>
        void InstructionsVisible(Action<bool> areInstructionsVisible_CalledFromGameThread);
        /// <summary>
        /// The four margins are passed as doubles; HideInstructions takes no arguments.
        /// </summary>
        void ShowInstructions(double marginLeft, double marginTop, double marginRight, double marginBottom);
        void HideInstructions();
        string GetVersionString();
        string GetVersion();
        void LaunchUri(string uri);
        void ShowInStore();
        void Review();
        string RootDirectory();
        /// <summary>
        /// Takes an Android package name even though the interface is shared across platforms.
        /// </summary>
        bool CheckIfAppIsInstalledAndroid(string packageName);
    }
}
