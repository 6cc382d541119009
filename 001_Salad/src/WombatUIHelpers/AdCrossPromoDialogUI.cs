/*
 * Concrete cross-promo dialog built on AdCrossPromoDialogBase. The constructor feeds the base
 * fixed button positions, asset names, image widths, colors and sizes for both a landscape and a
 * portrait layout. The overrides read state kept by the base, namely
 * _dialogBackgroundTexturePosition, _imageMode and _crossPromoImageWidthInPixels, and draw through
 * its batch. PreDrawPromo fills a flat-colored block where ad images would go when none are shown.
 * PostDrawPromo draws the backdrop, a character image, the selection dots and the title, with
 * separate offsets and scales for each orientation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Salad;
using Wombat;

namespace WombatUIHelpers
{
    public class AdCrossPromoDialogUI : AdCrossPromoDialogBase
    {
        #region commonAssets
        /// <summary>
        /// Texture paths resolved through AssetHelper.GetTexture when drawing.
        /// </summary>
        public static class CommonAssets
        {
			public const string ArrowLeft = "ads_crosspromo/arrowleft";
			public const string ArrowRight = "ads_crosspromo/arrowright";
			
			public const string ButtonClose = "ads_crosspromo/close_cross";

			public const string BackgroundTextureLandscape = "ads_crosspromo/dialog";
			public const string BackgroundTexturePortrait = "ads_crosspromo/dialog_vert";

			public const string DotSelected = "ads_crosspromo/selected";
            public const string DotUnselected = "ads_crosspromo/unselected";

            public const string AdButton = "ads_crosspromo/button";
            public const string GridButtonDefault = "ads_crosspromo/defaultgrid";
            public const string GridButtonGlow = "ads_crosspromo/gridglow";
            public const string LorvivioGuy = "ads_crosspromo/lorvivio_guy";
        }

        /// <summary>
        /// Both fields hold the same font path; the title draw passes Font through
        /// FontHelper.SelectFont.
        /// </summary>
        public static class GameSpecificAssets
        {
			public const string Font = "fonts/calibribold40";
            public const string FontHighRes = "fonts/calibribold40";
        }
        #endregion commonAssets

        /// <summary>
        /// Passed to the base and also used directly when PostDrawPromo draws the backdrop, so one
        /// value governs both.
        /// </summary>
        private const float DIALOG_BACKGROUND_TEXTURE_SCALE = 1.2f;
       /// <summary>
       /// Handed to the base as the landscape and portrait ad image widths, in that order.
       /// </summary>
       private const float CROSS_PROMO_IMAGE_FROM_BACKEND_LANDSCAPE_WIDTH_IN_PIXELS = 960f;
       private const float CROSS_PROMO_IMAGE_FROM_BACKEND_PORTRAIT_WIDTH_IN_PIXELS = 505f;

        /// <summary>
        /// Arguments follow the base constructor's order: three landscape buttons (left arrow,
        /// right arrow, close), then the same three for portrait at their own positions and scales,
        /// then values shared by both layouts.
        /// </summary>
        public AdCrossPromoDialogUI(JalviNo game)
            : base(game,
            //Landscape buttons
				new GameButton(new Vector2(90, 488), CommonAssets.ArrowLeft, null, null, null, false, "sounds/button"),
				new GameButton(new Vector2(959, 488), CommonAssets.ArrowRight, null, null, null, false, "sounds/button"),
				new GameButton(new Vector2(950, 130), CommonAssets.ButtonClose, null, null, null, false, "sounds/button", 1f),
            //Portrait buttons
				new GameButton(new Vector2(80, 550), CommonAssets.ArrowLeft, null, null, null, false, "sounds/button", 0.75f),
				new GameButton(new Vector2(519, 550), CommonAssets.ArrowRight, null, null, null, false, "sounds/button", 0.75f),
				new GameButton(new Vector2(520, 70), CommonAssets.ButtonClose, null, null, null, false, "sounds/button", 0.9f),
                //Other shared
                new Vector2(0, 35), //pos offset for ad image, array order is landscape, portrait 
                new Vector2(0, 15),
                CROSS_PROMO_IMAGE_FROM_BACKEND_LANDSCAPE_WIDTH_IN_PIXELS,
                CROSS_PROMO_IMAGE_FROM_BACKEND_PORTRAIT_WIDTH_IN_PIXELS,
				CommonAssets.BackgroundTextureLandscape,
				CommonAssets.BackgroundTexturePortrait,
                DIALOG_BACKGROUND_TEXTURE_SCALE,
                CommonAssets.AdButton,
                GameSpecificAssets.Font,
                0.85f,
                0.1f,
                true,
                new Vector2(650, 170),
                35f,
                new Vector2(450, 170),
                0f,
                game.GetResourceString("Crosspromo/Homepage"),
                new Color(255, 255, 255),
                -11,
                Color.White,
                game.GetResourceString("Crosspromo/Loading"),
                new Color(255, 255, 255),
                25)
        {
            // Lets the base's buttons respond to keyboard input as well as touch.
            keyboardButtonsEnabled = true;
        }

        /// <summary>
        /// Registers the title font with the base's demand assets.
        /// </summary>
        public override void InitializePromo()
        {
            RegisterDemandAssets(new string[]{
				GameSpecificAssets.Font
			});
        }

        /// <summary>
        /// No per-frame logic beyond what the base does.
        /// </summary>
        public override void UpdatePromo(GameTime gameTime)
        {
        }

        public override void PreDrawPromo(bool areAdImagesShown, GameTime gameTime)
        {
            // The block is centered horizontally on the dialog position and uses the base's image
            // width. Its top sits 250 px above the dialog position in landscape (612 px tall) and
            // 400 px above in portrait (852 px tall). Example: a landscape dialog at (480, 480)
            // with width 960 gives (0, 230, 960, 612).
            if (!areAdImagesShown)
            {
                Vector2 pos = _dialogBackgroundTexturePosition;
                var lineBgRect = new Rectangle(
                    (int)(pos.X - (_crossPromoImageWidthInPixels / 2)),
                    (int)(pos.Y + ((_imageMode == ImageMode.Landscape) ? -250 : -400)),
                    (int)_crossPromoImageWidthInPixels,
                    (int)((_imageMode == ImageMode.Landscape) ? 612 : 852));
                game.Util.DrawRectangle(batch, lineBgRect, new Color(109, 129, 150));
            }

            return;
        }

        public override void PostDrawPromo(bool areAdImagesShown, GameTime gameTime)
        {
            //Draw the backdrop
            Texture2D backdrop = AssetHelper.GetTexture(_dialogBackgroundTextureCurrent);

            batch.Draw(backdrop, _dialogBackgroundTexturePosition,
                null, Color.White, 0.0f, GetOrigin(backdrop), DIALOG_BACKGROUND_TEXTURE_SCALE, SpriteEffects.None, 0.0f); 

            // The character image is placed relative to the dialog center, higher and further left
            // in portrait, and drawn at a smaller scale there.
            var lorvivio_guy = AssetHelper.GetTexture(CommonAssets.LorvivioGuy);
            if(_imageMode == ImageMode.Landscape)
            {
                float scale = 0.75f;
                batch.Draw(lorvivio_guy, _dialogBackgroundTexturePosition + new Vector2(-415, -317),
                    null, Color.White, 0.0f, GetOrigin(lorvivio_guy), scale, SpriteEffects.None, 0.0f); 
            }
            else
            {
                float scale = 0.5f;
                batch.Draw(lorvivio_guy, _dialogBackgroundTexturePosition + new Vector2(-220, -445),
                    null, Color.White, 0.0f, GetOrigin(lorvivio_guy), scale, SpriteEffects.None, 0.0f); 
            }

            //draw the selection dots
            if(areAdImagesShown)
            {
                DrawSeletionDots();
            }

           string title = game.GetResourceString("Crosspromo/Title");
            if(_imageMode == ImageMode.Landscape)
            {
                // The title box is centered on the dialog X (x - 200, width 400) and placed 375 px
                // above the dialog center. Multiline wrapping is enabled.
                batch.DrawWrappedString(title, new Rectangle(
                    (int)(_dialogBackgroundTexturePosition.X - 200), //200 magic number should equal half the width of button
                    (int)(_dialogBackgroundTexturePosition.Y + -375),
                    400,
                    120), FontMode.Center, VerticalAlign.Center, new Color(0xfa, 0xfa, 0xfa), true,
                    new BMFont[]{AssetHelper.GetBMFont(FontHelper.SelectFont(GameSpecificAssets.Font))});
            }
            else
            {
                // Portrait uses a narrower, shorter box (350×90) placed 490 px above center to
                // match the taller background.
                batch.DrawWrappedString(title, new Rectangle(
                    (int)(_dialogBackgroundTexturePosition.X - 175), //175 magic number should equal half the width of button
                    (int)(_dialogBackgroundTexturePosition.Y + -490),
                    350,
                    90), FontMode.Center, VerticalAlign.Center, new Color(0xfa, 0xfa, 0xfa), true,
                    new BMFont[]{AssetHelper.GetBMFont(FontHelper.SelectFont(GameSpecificAssets.Font))});
            }
        }

        /// <summary>
        /// Lays out one row of 36-px dots with 14-px gaps, centered on the dialog X. The starting x
        /// is minus half the row width, and each step is 36 + 14 = 50. Example: 3 items give a row
        /// width of 136, so dots start at -68, -18 and 32, and the last ends at +68. Zero items
        /// draw nothing.
        /// </summary>
        private void DrawSeletionDots()
        {
            var selectionState = GetSelectionState();

            if (selectionState.numItems > 0)
            {
                float x = -(36f * selectionState.numItems + 14f * (selectionState.numItems-1)) * 0.5f;
                float padding = 50f;

                for (int i = 0; i < selectionState.numItems; ++i)
                {
                    string texture = null;
                    if(selectionState.currentSelectedIndex == i)
                    {
                        texture = CommonAssets.DotSelected;
                    }
                    else
                    {
                        texture = CommonAssets.DotUnselected;
                    }

                    // The dot row sits below the dialog center, further down in portrait.
                    int dotYoffset = (_imageMode == ImageMode.Landscape)? 331 : 442;

                    Rectangle destination = new Rectangle(
                        (int)(_dialogBackgroundTexturePosition.X + x),
                        (int)(_dialogBackgroundTexturePosition.Y + dotYoffset),
                        36,
                        36);

                    batch.Draw(AssetHelper.GetTexture(texture), destination, Color.White);

                    x += padding;
                }
            }
        }
    }
}
