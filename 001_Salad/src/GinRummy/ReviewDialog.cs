/*
 * Asks the player for a store review, using a 1200x720 layout with a review button and a No
 * button. The review button marks the game as reviewed, opens this package's store page through an
 * Android view intent, and pops the dialog out. No, and the back button, only pop it out. MainMenu
 * opens this dialog from its review button or by itself on its round-count rule.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Salad;

using Android.Net;
using Android.Content;

namespace GinRummy
{
    public class ReviewDialog : JalviNoComponent
    {

        /// <summary>
        /// These indices follow the button order in InitializeDrawMode: 0 is
        /// "mainmenu/reviewbutton" and 1 is "nobutton".
        /// </summary>
        public const int OKAY_BUTTON = 0;
        public const int CLOSE_BUTTON = 1;
        public DrawMode landscapeDraw = new DrawMode(1200, 720);
        public ReviewDialog(JalviNo game)
            : base(game)
        {
        }
        public override void Initialize()
        {
            base.Initialize();
            RegisterDemandAssets("mainmenu/reviewdialog", "mainmenu/reviewbutton", "nobutton");
            InitializeDrawMode(landscapeDraw,
                new GameButton(new Vector2(480, 530), "mainmenu/reviewbutton", game.GetResourceString("ReviewDialog/ReviewButton"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, null),
                new GameButton(new Vector2(800, 530), "nobutton", game.GetResourceString("No"), "fonts/calibri64",
                    null, false, "sounds/button", 1f, -1, null));
        }
        internal override void OnBackButton()
        {
            base.OnBackButton();
            ButtonSelected(CLOSE_BUTTON);
        }
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
        }
        public override void ButtonSelected(int button)
        {
            if (button == OKAY_BUTTON)
            {
                // MainMenu checks this flag before opening the prompt by itself, so setting it
                // stops further automatic prompts.
                AppSettingsManager.AppSettings.ReviewedGameAlready = true;
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse("market://details?id=" + Android.App.Application.Context.PackageName));
                // The activity is started from the application context rather than an Activity,
                // and Android requires NewTask in that case.
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
                ChildPopOut();
            }
            else if (button == CLOSE_BUTTON)
            {
                ChildPopOut();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            batch.DrawAssetCentered(AssetHelper.GetTexture("mainmenu/reviewdialog"),
                  new Vector2(600, 360), Color.White);

            // The two lines sit in stacked 600-wide boxes centred on x = 600, above the buttons at
            // y = 530.
            batch.DrawWrappedString(game.GetResourceString("ReviewDialog/Line1"), new Rectangle(300, 295, 600, 64),
                FontMode.Center, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont("fonts/calibri64"));

            batch.DrawWrappedString(game.GetResourceString("ReviewDialog/Line2"), new Rectangle(300, 380, 600, 48),
                FontMode.Center, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont("fonts/calibri64"));
            DrawAllButtons();
        }

    }
}
