/*
 * Concrete popup ad dialog laid out for a 960×960 area. It passes a green yes button, a red no
 * button, a close button and fixed image and background placement to AdPopupDialogBase.
 * InitializePopup registers the font. DrawPopup draws the background and then the title and
 * subtitle in their tints. The base Draw calls DrawPopup before drawing the ad image and the
 * buttons, so those appear on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


using Salad;
using Wombat;

namespace WombatUIHelpers
{
    public class AdPopupDialogUI : AdPopupDialogBase
    {
        #region commonAssets
        public static class CommonAssets
        {
            public const string ButtonGreen = "ads_popup/buttonGreen";
            public const string ButtonRed = "ads_popup/buttonRed";
            public const string ButtonClose = "ads_popup/close_cross";
            public const string BackgroundTexture = "ads_popup/popup_dialog";
        }

        public static class GameSpecificAssets
        {
            public const string Font = "fonts/calibribold40";
            public static readonly Color ButtonTint = new Color(0xff, 0xff, 0xff);
            public static readonly Color TitleTint = new Color(0x00, 0x6e, 0x78);
            public static readonly Color SubtitleTint = new Color(0xfe, 0x87, 0x51);
        }
        #endregion commonAssets

        /// <summary>
        /// Same path as CommonAssets.BackgroundTexture; DrawPopup draws this constant, while the
        /// base hit-tests the one passed to its constructor.
        /// </summary>
        private const string DIALOG_BACKGROUND_TEXTURE = "ads_popup/popup_dialog";
        private static readonly Vector2 DIALOG_BACKGROUND_TEXTURE_POSITION = new Vector2(480f, 480f);
        private const float DIALOG_BACKGROUND_TEXTURE_SCALE = 1f;
        private static readonly Vector2 CROSS_PROMO_IMAGE_FROM_BACKEND_POSITION = new Vector2(467f, 459f);
        private const float CROSS_PROMO_IMAGE_FROM_BACKEND_WIDTH_IN_PIXELS = 123f;

        /// <summary>
        /// Shrink by 40 gives (20, 20, 215, 51); the same rectangle is passed to both text buttons.
        /// </summary>
        private static readonly Rectangle BUTTON_RECT = DrawHelper.Shrink(new Rectangle(0, 0, 255, 91), 40);

        /// <summary>
        /// Button order matches the base constructor: yes, no, close; only yes and no get a font
        /// and tint for captions.
        /// </summary>
        public AdPopupDialogUI(JalviNo game)
            : base(game,
                new GameButton(new Vector2(646, 633), CommonAssets.ButtonGreen,     null, GameSpecificAssets.Font, GameSpecificAssets.ButtonTint, false, "sounds/button", 1.0f, -1,BUTTON_RECT),
                new GameButton(new Vector2(306, 633), CommonAssets.ButtonRed,       null, GameSpecificAssets.Font, GameSpecificAssets.ButtonTint, false, "sounds/button", 1.0f, -1,BUTTON_RECT),
                new GameButton(new Vector2(772, 265), CommonAssets.ButtonClose,     null, null,         null,           false, "sounds/button", 1f),

                CROSS_PROMO_IMAGE_FROM_BACKEND_POSITION,
                CROSS_PROMO_IMAGE_FROM_BACKEND_WIDTH_IN_PIXELS,
                CommonAssets.BackgroundTexture,
                DIALOG_BACKGROUND_TEXTURE_POSITION,  //Pop up in center of 960x960
                DIALOG_BACKGROUND_TEXTURE_SCALE)
        {
            keyboardButtonsEnabled = true;
        }

        public override void InitializePopup()
        {
            RegisterDemandAssets(new string[]{
                GameSpecificAssets.Font
            });
        }
        
        public override void DrawPopup(GameTime gameTime)
        {
            batch.DrawAssetCentered(AssetHelper.GetTexture(DIALOG_BACKGROUND_TEXTURE), DIALOG_BACKGROUND_TEXTURE_POSITION, Color.White);
            
            // The title box is centered at (480, 265), giving (230, 230, 500, 70). The subtitle
            // box, centered at (480, 337) and sized 620×80, gives (170, 297, 620, 80). Neither
            // wraps to multiple lines.
            batch.DrawWrappedString(TextTitle, DrawHelper.CenterRect(480, 265, 500,70), GameSpecificAssets.Font, false, FontMode.Center, GameSpecificAssets.TitleTint); 
            batch.DrawWrappedString(TextSubtitle, DrawHelper.CenterRect(480, 337, 620, 80), GameSpecificAssets.Font, false, FontMode.Center, GameSpecificAssets.SubtitleTint); 
        }
    }
}
