/*
 * Bridges the Java AppLovin wrapper to the game's task model for interstitial ads. Each provider
 * made by CreateInterstitialAdProvider stores its pending load or show task on the shared client
 * and then calls the wrapper. The listener's callbacks later finish those tasks on a thread-pool
 * thread. Load and show calls and callback completions all lock the client object, so a completion
 * cannot run between storing a task and starting the wrapper call. Until the wrapper reports
 * OnInitialized, every load and show fails at once.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Com.Garvarix.Wrappers;
using Wombat;

namespace Salad.Advertising.AppLovin
{
    public class AppLovinClient
    {
        private readonly AppLovinWrapper _wrapper;
        /// <summary>
        /// Set only by the listener's OnInitialized; while false, LoadAd and ShowAd finish their
        /// tasks with false without calling the wrapper.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Only one show can be pending, and a later ShowAd replaces it; OnInterstitialClosed
        /// finishes it.
        /// </summary>
        private SaladTask _showTask;
        /// <summary>
        /// Pending load tasks, keyed by ad id. A finished entry is set to null, not removed, so the
        /// key stays present and later callbacks for that id find a null value.
        /// </summary>
        private readonly Dictionary<string, SaladTask> _loadTasks = new Dictionary<string, SaladTask>();

        private class AppLovinListener : Java.Lang.Object, IAppLovinWrapperListener
        {
            private AppLovinClient _client;

            public AppLovinListener(AppLovinClient client)
            {
                _client = client;
            }

            public void OnDebugMessage(string p0)
            {
                WombatAuxLogger.Log("AppLovin", p0);
            }

            public void OnInitialized()
            {
                _client._initialized = true;
            }

            public void OnInterstitialClosed()
            {
                Dispatch(() =>
                {
                    // A closed interstitial always counts as success (true), whatever happened
                    // during display.
                    _client._showTask?.Finish(true);
                    _client._showTask = null;
                });
            }

            public void OnLoadingFinished(string p0, bool p1)
            {
                Dispatch(() =>
                {
                    // Callbacks for ids that were never loaded are ignored; the null-conditional
                    // call covers entries already completed and set to null.
                    if (_client._loadTasks.ContainsKey(p0))
                    {
                        _client._loadTasks[p0]?.Finish(p1);
                        _client._loadTasks[p0] = null;
                    }
                });
            }

            /// <summary>
            /// Runs the callback's work on a thread-pool thread under the same lock that LoadAd and
            /// ShowAd take, so task bookkeeping never runs concurrently with them.
            /// </summary>
            private async void Dispatch(Action a)
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    lock (_client)
                    {
                        a.Invoke();
                    }
                });
            }
        }

        public AppLovinClient(Context context, bool? testAdsEnabled = null)
        {
            if (testAdsEnabled == null)
            {
                // A missing flag means test ads are off; the wrapper always receives a concrete
                // bool.
                testAdsEnabled = false;
            }

            _wrapper = new AppLovinWrapper(context, testAdsEnabled.Value, new AppLovinListener(this));
        }

        public AdProvider CreateInterstitialAdProvider(string id)
        {
            return new AppLovinInterstitialAdProvider(this, id);
        }

        private class AppLovinInterstitialAdProvider : AdProvider
        {
            private readonly AppLovinClient _client;
            private readonly string _id;

            public AppLovinInterstitialAdProvider(AppLovinClient client, string id)
                : base(BackendInterstitialAdProvidersList.AndroidGooglePlay.AppLovin)
            {
                _client = client;
                _id = id;
            }

            public override string ToString()
            {
                return "AppLovin " + _id;
            }

            public override void LoadAd(SaladTask loadAdTask)
            {
                if (!_client._initialized)
                {
                    loadAdTask.Finish(false);
                    return;
                }

                lock (_client)
                {
                    // The task is stored before the wrapper load starts, and the lock holds off
                    // the completion callback until both are done.
                    _client._loadTasks[_id] = loadAdTask;
                    _client._wrapper.LoadAd(_id);
                }
            }

            public override void ShowAd(ShowAdTask showAdTask)
            {
                if (!_client._initialized)
                {
                    showAdTask.Finish(false);
                    return;
                }

                lock (_client)
                {
                    // A new show replaces any earlier show task, which is then never finished by
                    // this client.
                    _client._showTask = showAdTask;
                    _client._wrapper.ShowAd(_id);
                }
            }
        }
    }
}
