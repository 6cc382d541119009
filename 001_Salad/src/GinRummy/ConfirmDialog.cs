/*
 * A Yes/No dialog that opens over the settings dialog to confirm changed settings. Yes pops this
 * dialog out and calls UpdateAndClose(true) on the main menu's settingsDialog. No, and the back
 * button, pop it out and call ResetTempSettings instead. In the narrow 320x768 snap layout, no
 * dialog or buttons are drawn: it clears the screen and shows the title texture and the
 * "SnapMessage" text.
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
    public class ConfirmDialog : JalviNoComponent
    {
        /// <summary>
        /// These indices match the order in which the two buttons are passed to InitializeDrawMode,
        /// so 0 is "yesbutton" and 1 is "nobutton".
        /// </summary>
        const int YES_BUTTON = 0;
        const int NO_BUTTON = 1;

        GameModel.GameModelUI GameModel => (GameModel.GameModelUI)game["gameModel"];

        /// <summary>
        /// Draw compares the active DrawMode against these two instances to pick the layout. The
        /// dialog coordinates below are in the 1200x720 base space.
        /// </summary>
        DrawMode portraitDraw = new DrawMode(1200, 720);
        DrawMode snapDraw = new DrawMode(320, 768);

        public ConfirmDialog(JalviNo game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeDrawMode(portraitDraw,
                new GameButton(new Vector2(455, 450), "yesbutton", game.GetResourceString("Yes"), "fonts/calibri36",
                    null, false, "sounds/button", 1f, -1, null),
                new GameButton(new Vector2(745, 450), "nobutton", game.GetResourceString("No"), "fonts/calibri36",
                    null, false, "sounds/button", 1f, -1, null));
            // The snap layout gets no buttons, so only the snap message can appear there.
            InitializeDrawMode(snapDraw, null);
            RegisterDemandAssets(
                "settingsdialog/confirmdialog",
                "nobutton",
                "yesbutton");
        }
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
        }
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
        }
        /// <summary>
        /// Back counts as No, so the temporary settings are reset rather than applied.
        /// </summary>
        internal override void OnBackButton()
        {
            ButtonSelected(NO_BUTTON);
        }
        protected override GameButtonState GetButtonState(int button)
        {
            return GameButtonState.ClickableNormal;
        }

        public override void ButtonSelected(int button)
        {
            if (button == YES_BUTTON)
            {
                // This dialog pops out before the settings dialog is told to apply and close, so
                // both leave in that order.
                ChildPopOut();
                ((MainMenu)game["mainMenu"]).settingsDialog.UpdateAndClose(true);

            }
            else if (button == NO_BUTTON)
            {
                ChildPopOut();
                ((MainMenu)game["mainMenu"]).settingsDialog.ResetTempSettings();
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
                // This scales the title to the full base width and keeps its aspect ratio,
                // rounding to the nearest pixel. For example, a 640x200 texture gives 320/640*200
                // + 0.5 = 100.5, which truncates to 100, and the title is placed at y =
                // (768-100)/2 = 334.
                int h = (int)(((float)DrawMode.BaseWidth / (float)title.Width) * title.Height + 0.5f);
                batch.Draw(title, new Rectangle(0, (DrawMode.BaseHeight - h) / 2, DrawMode.BaseWidth, h), Color.White);
                batch.DrawWrappedString(game.GetResourceString("SnapMessage"), new Rectangle(20, 520, 280, 80),
                   FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                // Returning here skips the dialog background, the text and DrawAllButtons in snap
                // mode.
                return;
            }
            // (600, 360) is the centre of the 1200x720 base layout, and the text box below is
            // centred on it horizontally (320 + 560/2 = 600).
            batch.DrawAssetCentered(AssetHelper.GetTexture("settingsdialog/confirmdialog"),
                   new Vector2(600, 360), Color.White);
            batch.DrawWrappedString(game.GetResourceString("SettingsDialog/Confirm"), new Rectangle(320, 215, 560, 180),
                   FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

            DrawAllButtons();
        }
    }
}
