/*
 * Game entry class that builds an ordered asset list and hands it to AssetHelper. The list holds
 * the settings loader and the title as preload entries, then named textures, fonts and sounds,
 * then a step that picks card textures by window size, then a step that restores any saved game
 * and chooses the start screen. It registers the loading screen and the "mainMenu" and "gameModel"
 * components under the keys other classes look up. On deactivation it writes the current game and
 * a resume flag into the app settings and saves them; LoadSavedGame reads both back on the next
 * load. It also offers a reflection helper that clears pending touch input.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Salad;

namespace GinRummy
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GinRummyGame : JalviNo
    {
        public GinRummyGame() : base("GinRummy", DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight, Color.White, Color.Black)
        {
            // Current is set before anything else so static members such as
            // ReflectionReleaseAllTouches can reach the game window.
            Current = this;

            Assets = new List<Asset>();
            // The settings loader is a preload entry placed ahead of LoadCardAssets and
            // LoadSavedGame, both of which read AppSettingsManager.AppSettings.
            Assets.Add(new Asset(LoadSettings, LoadType.PreLoad));
            Assets.Add(new Asset("language/title", LoadType.PreLoad));
            foreach (string name in new string[] {
                "background", "yesbutton", "nobutton",
                "fonts/calibri36", "fonts/calibri64", "fonts/calibri100", "fonts/calibribold40",
                "mainmenu/startgame", "mainmenu/newgame", "mainmenu/continue", "mainmenu/statsbutton", "mainmenu/helpbutton",
                "mainmenu/settingsbutton", "mainmenu/sounds", "mainmenu/soundsoff", "mainmenu/reviewgame", "mainmenu/statsdialog",
                "mainmenu/resetstatsbutton", "mainmenu/confirmresetdialog", "mainmenu/confirmnewgame", "mainmenu/reviewdialog", "mainmenu/reviewbutton",
                "gamemodel/knockbutton", "gamemodel/passbutton", "gamemodel/ginbutton", "gamemodel/bigginbutton", "gamemodel/homebutton",
                "gamemodel/scorebutton", "gamemodel/namebutton", "gamemodel/infoholder", "gamemodel/infoglow", "gamemodel/scoreholder",
                "gamemodel/deadwood", "gamemodel/knock", "gamemodel/humanknock", "gamemodel/gin", "gamemodel/humangin",
                "gamemodel/undercut", "gamemodel/humanundercut", "gamemodel/pass",
                "cards/smallglow", "cards/largeglow", "cards/highlighters", "cards/highlighttoppers", "cards/largehighlighters",
                "scoredialog/dialog", "scoredialog/mainmenubutton", "scoredialog/continuebutton", "scoredialog/newgamebutton",
                "scoredialog/vertbar", "scoredialog/sliderbutton", "scoredialog/horizbar", "scoredialog/bottomline",
                "scoredialog/messageholder", "scoredialog/winner", "scoredialog/gin", "scoredialog/biggin", "scoredialog/undercut",
                "sounds/button", "sounds/cardsit", "sounds/computerknock", "sounds/deal", "sounds/gin", "sounds/knock",
                "sounds/lose", "sounds/pass", "sounds/scorecounter", "sounds/silence", "sounds/undercut", "sounds/win" })
            {
                // Plain names use Asset's default load type, unlike the two preload entries above.
                Assets.Add(new Asset(name));
            }
            // This entry and the next run code instead of naming a single file. The card step
            // picks textures from the window size and settings, and the saved-game step restores
            // state and chooses the first screen.
            Assets.Add(new Asset(LoadCardAssets));
            Assets.Add(new Asset(LoadSavedGame));
            AssetHelper.Initialize(this, Assets);

            AddLoadingScreenComponent(new LoadingScreen(this));
            // The keys "mainMenu" and "gameModel" are the ones used elsewhere with game[...] and
            // StartTransition, so they must not change independently.
            AddSaladComponent("mainMenu", new MainMenu(this));
            AddSaladComponent("gameModel", new GameModel.GameModelUI(this));
        }


        /// <summary>
        /// LoadCardAssets sets this from the window size; it selects the 2x or 1x card sheets.
        /// </summary>
        public static bool Use2xCardAssets;

        public static GinRummyGame Current;

        List<Asset> Assets;

        protected override void OnActivated(object sender, EventArgs args)
        {
            base.OnActivated(sender, args);
        }

        protected override void OnDeactivated(object sender, EventArgs args)
        {
            base.OnDeactivated(sender, args);
            // Before loading finishes, LoadSavedGame has not restored CurrentGameData yet.
            // Clearing and saving at that point would erase a stored game, so the method returns
            // early.
            if (!AssetHelper.Loaded) return;
            // SaveSettings
            AppSettingsManager.AppSettings.StartOnGameScreen = false;
            // The data is cleared first, so if no game is shown or in progress, the saved settings
            // carry no stale game.
            AppSettingsManager.AppSettings.CurrentGameData.Clear();
            GameModel.GameModelUI gameModel = (GameModel.GameModelUI)this["gameModel"];
            // The game is saved when the game screen is both enabled and visible, or when a game
            // is in progress behind the menu. Only the first case sets StartOnGameScreen, so the
            // app resumes on the game screen only if it was left there.
            if ((gameModel.Enabled && gameModel.Visible) || gameModel.GameInProgress)
            {
                gameModel.SaveSettings(AppSettingsManager.AppSettings.CurrentGameData);
                if (gameModel.Enabled && gameModel.Visible)
                {
                    AppSettingsManager.AppSettings.StartOnGameScreen = true;
                }
            }
            AppSettingsManager.SaveSettings();
        }

        static void LoadSettings(JalviNo game, ContentManager content)
        {
            AppSettingsManager.LoadSettings();
        }



        static void LoadCardAssets(JalviNo game, ContentManager content)
        {
            // if its really low res, only use the 1x assets.
            Use2xCardAssets = true;
            // For example, a 1280x720 landscape window is within 1366x768, so 1x assets are used,
            // while 1920x1080 uses 2x. A 720x1280 portrait window is within 768x1366, so it also
            // uses 1x.
            Rectangle size = game.Window.ClientBounds;
            if (size.Width > size.Height)
            {
                if (size.Width <= 1366 && size.Height <= 768)
                    Use2xCardAssets = false;
            }
            else
            {
                if (size.Width <= 768 && size.Height <= 1366)
                    Use2xCardAssets = false;
            }
            if (Use2xCardAssets)
            {
                // The 2x cards use two front sheets per theme ("_240a" and "_240b"), while the 1x
                // cards use a single "_120" sheet; each case gets its matching back texture.
                AssetHelper.Demand("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_240a");
                AssetHelper.Demand("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_240b");
                AssetHelper.Demand("cards/cardback120x");
            }
            else
            {
                AssetHelper.Demand("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_120");
                AssetHelper.Demand("cards/cardback120");
            }
            // The game background texture is picked by appending the stored style index to the
            // name.
            AssetHelper.Demand("gamemodel/background" + AppSettingsManager.AppSettings.BackgroundStyleIndex);
        }

        static void LoadSavedGame(JalviNo game, ContentManager content)
        {
            bool transitioned = false;
            game.SetBackgroundImage("background");
            // Default names come from localized resource strings only once; after that the flag is
            // cleared so later launches keep the names.
            if (AppSettingsManager.AppSettings.NeedToSetPlayerNames)
            {
                AppSettingsManager.AppSettings.ComputerName = game.GetResourceString("GameModel/ComputerName");
                AppSettingsManager.SaladSettings.PlayerName = game.GetResourceString("GameModel/DefaultPlayerName");
                AppSettingsManager.AppSettings.NeedToSetPlayerNames = false;
            }
            // CurrentGameData is cleared only if LoadSettings succeeds. Any exception is
            // swallowed, and the code falls through to the main menu.
            try
            {
                ((GameModel.GameModelUI)game["gameModel"]).LoadSettings(AppSettingsManager.AppSettings.CurrentGameData);
                AppSettingsManager.AppSettings.CurrentGameData.Clear();
                if (AppSettingsManager.AppSettings.StartOnGameScreen)
                {
                    game.StartTransition("gameModel");
                    transitioned = true;
                    // The flag is reset so the next launch opens the game screen only if
                    // deactivation sets it again.
                    AppSettingsManager.AppSettings.StartOnGameScreen = false;
                }
            }
            catch
            {

            }
            // When no restore led to the game screen, including after a failed restore, the main
            // menu is shown.
            if (!transitioned)
            {
                game.StartTransition("mainMenu");
            }
        }

        /// <summary>
        /// This uses reflection to look up ReleaseAllTouches on the TouchPanel state for the
        /// current window and calls it if it exists. If the window is not a GameWindow, the method
        /// is missing, or anything throws, it does nothing. InstructionsScreen calls it when it
        /// hides.
        /// </summary>
        public static void ReflectionReleaseAllTouches()
        {
            try
            {
                // get the touch panel state
                var window = Current.Window as GameWindow;
                if (window == null) return;
                var state = Microsoft.Xna.Framework.Input.Touch.TouchPanel.GetState(window);
                var tpsTinfo = state.GetType().GetTypeInfo();
                var releaseAllTouchesMethod = tpsTinfo.GetDeclaredMethod("ReleaseAllTouches");    // no params
                if (releaseAllTouchesMethod != null)
                {
                    // The method takes no parameters, so an empty argument array is passed.
                    releaseAllTouchesMethod.Invoke(state, new object[] { });
                }
            }
            catch { }
        }
    }
}
