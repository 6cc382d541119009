/*
 * Main menu with a 1600x960 layout holding eight buttons, whose indices are the constants below.
 * GetButtonState shows Start only when no game is in progress, and New Game and Continue only when
 * one is. Initialize creates five child dialogs and registers them, and the button handlers fade
 * them in. The sound button flips the SFX setting, swaps its own texture and saves. When the menu
 * becomes enabled, a review prompt can open by itself on a round-count rule. In the 320x768 snap
 * layout it draws only the title and the snap message.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Salad;

namespace GinRummy
{
    public class MainMenu : JalviNoComponent
    {

        /// <summary>
        /// Each value is the button's position in the list passed to InitializeDrawMode, and
        /// RefreshSoundAsset indexes portraitDraw.Buttons with SOUND_BUTTON.
        /// </summary>
        const int START_GAME_BUTTON = 0;
        const int NEW_GAME_BUTTON = 1;
        const int CONTINUE_GAME_BUTTON = 2;
        const int STATS_BUTTON = 3;
        const int HELP_BUTTON = 4;
        const int SETTINGS_BUTTON = 5;
        const int SOUND_BUTTON = 6;
        const int REVIEW_BUTTON = 7;

        /// <summary>
        /// This keeps the review prompt from opening by itself more than once per run; it is also
        /// set when the review button is pressed. settingsDialog is public because ConfirmDialog
        /// reaches it through game["mainMenu"].
        /// </summary>
        public bool ShowedReviewDialog;
        public SettingsDialog settingsDialog;
        InstructionsScreen instructionDialog;
        public StatsDialog statsDialog;
        public ConfirmNewGame newGameDialog;
        public ReviewDialog reviewDialog;

        GameModel.GameModelUI GameModel => (GameModel.GameModelUI)game["gameModel"];


        DrawMode portraitDraw = new DrawMode(1600, 960);
        DrawMode snapDraw = new DrawMode(320, 768);

        public MainMenu(JalviNo game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            // Start and New Game share the position (800, 500). GetButtonState makes them mutually
            // exclusive, so only one is ever visible.
            InitializeDrawMode(portraitDraw,
                new GameButton(new Vector2(800, 500), "mainmenu/startgame", game.GetResourceString("MainMenu/StartGameButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(172, 44, 310, 95)),
                new GameButton(new Vector2(800, 500), "mainmenu/newgame", game.GetResourceString("MainMenu/NewGameButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, 1, new Rectangle(200, 56, 260, 64)),
                new GameButton(new Vector2(800, 690), "mainmenu/continue", game.GetResourceString("MainMenu/ContinueButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, 1, new Rectangle(160, 48, 260, 64)),
                new GameButton(new Vector2(1280, 687), "mainmenu/statsbutton", game.GetResourceString("MainMenu/StatisticButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(40, 60, 200, 48)),
                new GameButton(new Vector2(1329, 510), "mainmenu/helpbutton", game.GetResourceString("MainMenu/HelpButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(35, 56, 160, 48)),
                new GameButton(new Vector2(319, 687), "mainmenu/settingsbutton", game.GetResourceString("MainMenu/SettingsButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(160, 60, 200, 48)),
                new GameButton(new Vector2(268, 510), "mainmenu/sounds", game.GetResourceString("MainMenu/SoundsButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(140, 66, 160, 48)),
                new GameButton(new Vector2(1322, 880), "mainmenu/reviewgame", game.GetResourceString("MainMenu/LeaveReview"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(30, 56, 260, 36))
            );
            InitializeDrawMode(snapDraw, null);
            settingsDialog = new SettingsDialog(game);
            RegisterChild(settingsDialog);
            instructionDialog = new InstructionsScreen(game);
            RegisterChild(instructionDialog);
            statsDialog = new StatsDialog(game);
            RegisterChild(statsDialog);
            newGameDialog = new ConfirmNewGame(game);
            RegisterChild(newGameDialog);
            reviewDialog = new ReviewDialog(game);
            RegisterChild(reviewDialog);
        }
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
            if (Visible)
            {
				// On every return to the menu, the background is restored and the sound button
				// texture is synced with the current SFX setting.
				game.SetBackgroundImage("background");
                RefreshSoundAsset();
            }
        }
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
            // The prompt opens only if no review was made and none was shown this run, and
            // RoundsPlayed is a multiple of 5 from 5 upward. For example, 5, 10 and 15 qualify,
            // while 4 and 7 do not.
            if (Enabled && !AppSettingsManager.AppSettings.ReviewedGameAlready && !ShowedReviewDialog &&
                AppSettingsManager.AppSettings.RoundsPlayed > 4 && AppSettingsManager.AppSettings.RoundsPlayed % 5 == 0)
            {
                ShowedReviewDialog = true;
                reviewDialog.ChildFadeIn();
                RemoveAdvertising();
            }
            if (!Enabled)
            {
                RemoveAdvertising();
            }
        }
        public override void OnResize()
        {
            base.OnResize();
        }

        public void SetupAdvertising()
        {
            RemoveAdvertising();
        }
        public void RemoveAdvertising()
        {

        }

        internal override void OnBackButton()
        {
            base.OnBackButton();
        }

        protected override GameButtonState GetButtonState(int button)
        {
            // A greyed sound button stays clickable, so pressing it can turn sound back on.
            if (button == SOUND_BUTTON)
            {
                if (AppSettingsManager.SaladSettings.SFXEnabled)
                    return GameButtonState.ClickableNormal;
                else
                    return GameButtonState.ClickableGrey;
            }
            else if (button == CONTINUE_GAME_BUTTON || button == NEW_GAME_BUTTON)
            {
                if (GameModel.GameInProgress)
                    return GameButtonState.ClickableNormal;
                else
                    return GameButtonState.NonClickableInvisible;
            }
            else if (button == START_GAME_BUTTON)
            {
                if (GameModel.GameInProgress)
                    return GameButtonState.NonClickableInvisible;
                else
                    return GameButtonState.ClickableNormal;
            }
            // Stats, Help, Settings and Review are always clickable.
            return GameButtonState.ClickableNormal;
        }

        public override void ButtonSelected(int button)
        {
            if (button == START_GAME_BUTTON)
            {
                // Start is visible only when no game is in progress, so it begins a game directly.
                // New Game shows only during a game and asks through newGameDialog first.
                GameModel.NewGame();
                game.StartTransition("gameModel");
            }
            else if (button == NEW_GAME_BUTTON)
            {
                newGameDialog.ChildFadeIn();
                RemoveAdvertising();
            }
            else if (button == CONTINUE_GAME_BUTTON)
            {
                game.StartTransition("gameModel");
            }
            else if (button == SOUND_BUTTON)
            {
                ToogleCheckSoundSettings();
            }
            else if (button == SETTINGS_BUTTON)
            {
                settingsDialog.ChildFadeIn();
                RemoveAdvertising();
            }
            else if (button == HELP_BUTTON)
            {
                instructionDialog.ChildFadeIn();
                RemoveAdvertising();
            }
            else if (button == STATS_BUTTON)
            {
                statsDialog.ChildFadeIn();
                RemoveAdvertising();
            }
            else if (button == REVIEW_BUTTON)
            {
                ShowedReviewDialog = true;
                reviewDialog.ChildFadeIn();
                RemoveAdvertising();
            }
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            if (DrawMode == snapDraw)
            {
                GraphicsDevice.Clear(new Color(26, 73, 83));
                var title = AssetHelper.GetTexture("language/title");
                int h = (int)(((float)DrawMode.BaseWidth / (float)title.Width) * title.Height + 0.5f);
                batch.Draw(title, new Rectangle(0, (DrawMode.BaseHeight - h) / 2, DrawMode.BaseWidth, h), Color.White);
                batch.DrawWrappedString(game.GetResourceString("SnapMessage"), new Rectangle(20, 520, 280, 80),
                   FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

                return;
            }
            batch.DrawAssetCentered(AssetHelper.GetTexture("language/title"),
                    new Vector2(800, 180), Color.White);
            DrawAllButtons();
        }
        public void ToogleCheckSoundSettings()
        {
            // The setting is flipped before the check, so the feedback sound plays only when sound
            // has just been turned on. The new value is then saved immediately.
            AppSettingsManager.SaladSettings.SFXEnabled = !AppSettingsManager.SaladSettings.SFXEnabled;
            if (AppSettingsManager.SaladSettings.SFXEnabled)
            {
                game.SoundsEngine.PlaySoundEffect("sounds/scorecounter");
            }
            RefreshSoundAsset();
            AppSettingsManager.SaveSettings();
        }
        public void RefreshSoundAsset()
        {
            if (AppSettingsManager.SaladSettings.SFXEnabled)
            {
                // Only portraitDraw is updated, because the snap layout has no buttons.
                portraitDraw.Buttons[SOUND_BUTTON].ButtonTex = "mainmenu/sounds";
            }
            else
            {
                portraitDraw.Buttons[SOUND_BUTTON].ButtonTex = "mainmenu/soundsoff";
            }
        }


    }
}
