/*
 * Help screen with a 1366x768 landscape layout that draws only a home button and two tap-hint
 * lines. The instruction text is shown by a separate control through MainActivity.Current, which
 * receives a left margin in screen pixels. OnResize shows that control while the landscape layout
 * is active and removes it otherwise. The back or home button removes it and pops the screen out,
 * and hiding the screen releases pending touches.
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
    public class InstructionsScreen : JalviNoComponent
    {
        const int BACK_BUTTON = 0;
        const int HEIGHT = 1300;
        /// <summary>
        /// This maps 100 base units to screen pixels using the current scale and offset. For
        /// example, Scale.X = 0.5 and Translate.X = 20 give 100*0.5 + 20 = 70.
        /// </summary>
        double MARGIN => 100f * DrawMode.Scale.X + DrawMode.Translate.X;

        readonly DrawMode landscapeDraw = new DrawMode(1366, 768);

        public InstructionsScreen(JalviNo game)
            : base(game)
        {
            this.game = game;
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeDrawMode(landscapeDraw,
                new GameButton(new Vector2(65, 65), "gamemodel/homebutton"));
        }

        internal override void OnBackButton()
        {
            // The text control is not drawn by this component, so it has to be removed explicitly
            // before the screen pops out.
            RemoveTextControl();
            ChildPopOut();
        }
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
            if (!Visible)
            {
                // Touches are released when the screen hides, which clears any input left over
                // from this screen.
                GinRummyGame.ReflectionReleaseAllTouches();
            }
        }
        public void ShowTextControl()
        {
            // The old control is removed before a new one is shown, so repeated resizes do not
            // stack controls.
            RemoveTextControl();
            MainActivity.Current.ShowInstructions((int)MARGIN);
        }

        public void RemoveTextControl()
        {
            MainActivity.Current.RemoveInstructions();
        }

        public override void OnResize()
        {
            base.OnResize();
            if (DrawMode == landscapeDraw)
            {
                ShowTextControl();
            }
            else
            {
                RemoveTextControl();
            }
        }

        public override void ButtonSelected(int button)
        {
            if (button == BACK_BUTTON)
            {
                OnBackButton();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Two hint lines sit 70 and 90 base units below the button centre, each in a 140x20
            // box centred on it. For example, a centre of (65, 65) gives a first box at (-5, 103).
            var buttonPos = DrawMode.Buttons[BACK_BUTTON].Center + new Vector2(0, 70);
            batch.DrawWrappedString(game.GetResourceString("Instructions/TapLine1"), new Rectangle((int)(buttonPos.X - 70), (int)(buttonPos.Y - 32), 140, 20),
            FontMode.Center, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont("fonts/calibri36"));

            buttonPos = DrawMode.Buttons[BACK_BUTTON].Center + new Vector2(0, 90);
            batch.DrawWrappedString(game.GetResourceString("Instructions/TapLine2"), new Rectangle((int)(buttonPos.X - 70), (int)(buttonPos.Y - 32), 140, 20),
            FontMode.Center, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont("fonts/calibri36"));

            DrawAllButtons();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
