/*
 * A Yes/No dialog that the main menu shows before starting a new game. Yes pops it out, calls
 * GameModel.NewGame() and transitions to the "gameModel" component. No, and the back button, only
 * pop it out. In the 320x768 snap layout it draws the title and snap message instead of the
 * dialog.
 */
using Salad;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace GinRummy
{
    public class ConfirmNewGame : JalviNoComponent
    {
        /// <summary>
        /// These indices follow the order of the buttons passed to InitializeDrawMode: 0 is
        /// "yesbutton" and 1 is "nobutton".
        /// </summary>
        const int YES_BUTTON = 0;
        const int NO_BUTTON = 1;

        /// <summary>
        /// Each access looks the component up under the "gameModel" key and casts it, so nothing is
        /// cached here.
        /// </summary>
        GameModel.GameModelUI GameModel => (GameModel.GameModelUI)game["gameModel"];

        DrawMode portraitDraw = new DrawMode(1200, 720);
        DrawMode snapDraw = new DrawMode(320, 768);

        public ConfirmNewGame(JalviNo game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeDrawMode(portraitDraw,
                new GameButton(new Vector2(450, 450), "yesbutton", game.GetResourceString("Yes"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(0, 48, 270, 54)),
                new GameButton(new Vector2(750, 450), "nobutton", game.GetResourceString("No"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, new Rectangle(0, 48, 270, 54)));
            InitializeDrawMode(snapDraw, null);
            RegisterDemandAssets(
                "mainmenu/confirmnewgame",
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
        internal override void OnBackButton()
        {
            // Back is treated as No, which leaves the current game untouched.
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
                // The dialog pops out first, then the model is reset and the game screen
                // transition starts. NewGame runs before StartTransition, so the game screen opens
                // on the fresh game.
                ChildPopOut();
                GameModel.NewGame();
                game.StartTransition("gameModel");
            }
            else if (button == NO_BUTTON)
            {
                ChildPopOut();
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
                // This fits the title to the base width with its aspect ratio kept, rounding to
                // the nearest pixel. A 640x200 title gives a height of 100, centred at y = 334.
                int h = (int)(((float)DrawMode.BaseWidth / (float)title.Width) * title.Height + 0.5f);
                batch.Draw(title, new Rectangle(0, (DrawMode.BaseHeight - h) / 2, DrawMode.BaseWidth, h), Color.White);
                batch.DrawWrappedString(game.GetResourceString("SnapMessage"), new Rectangle(20, 520, 280, 80),
                   FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                // In snap mode nothing else is drawn, including the buttons.
                return;
            }
            // The background and the text box are both centred on x = 600 in the 1200x720 base
            // layout.
            batch.DrawAssetCentered(AssetHelper.GetTexture("mainmenu/confirmnewgame"),
                   new Vector2(600, 360), Color.White);
            batch.DrawWrappedString(game.GetResourceString("ConfirmNewGame/Confirm"), new Rectangle(320, 215, 560, 180),
                   FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

            DrawAllButtons();
        }
    }
}
