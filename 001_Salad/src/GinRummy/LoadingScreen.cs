/*
 * Draws the preloaded title texture centred on a 720x720 base layout with no buttons. GinRummyGame
 * registers it as the loading screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Salad;

namespace GinRummy
{
    public class LoadingScreen : JalviNoComponent
    {
        DrawMode portraitDraw = new DrawMode(720, 720);

        public LoadingScreen(JalviNo game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeDrawMode(portraitDraw, null);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            var title = AssetHelper.GetTexture("language/title");
            // (360, 360) is the centre of the 720x720 base. "language/title" is one of the two
            // preload entries in GinRummyGame, so it is available here.
            batch.DrawAssetCentered(title, new Vector2(360, 360), Color.White);
        }
    }
}
