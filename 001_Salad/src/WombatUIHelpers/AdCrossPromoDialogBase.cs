/*
 * Shows the cross promotions from WombatPopupLib one image at a time, with a landscape and a
 * portrait layout. Initialize first runs the subclass's InitializePromo, then registers both
 * layouts with their four buttons each. OnResize copies the chosen layout's values into the
 * current fields that Draw reads. Each time the dialog becomes visible, the images are decoded
 * again from the SDK's promotion bytes. _selectedIndex picks both the image to draw and the entry
 * of WombatPopupLib.CrossPromos that the ad button opens, and the arrows move it. Draw calls the
 * subclass hooks around the image, then draws the loading text or the pulsing ad button, then the
 * other buttons.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Salad;
using Wombat;

namespace WombatUIHelpers
{
    /// <summary>
    /// Lists the SDK's cross promotions one image at a time, in a landscape and a portrait layout:
    /// the arrows page through them, the subclass marks the selected one, close or Back dismisses.
    /// Buttons of each layout: left arrow, right arrow, close, and the ad button that opens the
    /// selected promotion.
    /// </summary>
    public class AdCrossPromoDialogBase : JalviNoComponent
    {
        public enum ImageMode { Landscape, Portrait }

        public struct SelectionState
        {
            public int numItems;
            public int currentSelectedIndex;
        }

        /// <summary>
        /// Indices into each layout's button array, in the order the constructor builds it. Index
        /// 1, the right arrow, has no constant because ButtonSelected handles it as the default
        /// arrow case.
        /// </summary>
        private const int LEFT_BUTTON = 0;
        private const int CLOSE_BUTTON = 2;
        private const int AD_BUTTON = 3;

        // Sized so the dialog, scaled, fills the layout around its centre.
        private readonly DrawMode _landscapeDraw = new DrawMode(1050, 976);
        private readonly DrawMode _portraitDraw = new DrawMode(600, 1100);
        private readonly GameButton[] _landscapeButtons;
        private readonly GameButton[] _portraitButtons;
        private readonly Vector2 _imageOffsetLandscape;
        private readonly Vector2 _imageOffsetPortrait;
        private readonly float _imageWidthLandscape;
        private readonly float _imageWidthPortrait;
        private readonly string _dialogBackgroundTextureLandscape;
        private readonly string _dialogBackgroundTexturePortrait;
        private readonly string _font;
        private readonly string _loadingText;
        private readonly Color _loadingTextColor;
        private readonly int _loadingTextOffsetY;
        private readonly float _adButtonPulse;
        private readonly bool _adButtonShown;
        private readonly float _adButtonRotationLandscape;
        private readonly float _adButtonRotationPortrait;
        private readonly string _homepageText;
        private readonly Color _homepageTextColor;
        private readonly int _homepageTextOffsetY;
        private readonly Color _adButtonTint;

        /// <summary>
        /// OnResize sets these for the subclass, which draws the backdrop from them. They keep
        /// their default values until the first OnResize.
        /// </summary>
        protected ImageMode _imageMode;
        protected Vector2 _dialogBackgroundTexturePosition;
        protected string _dialogBackgroundTextureCurrent;
        protected float _crossPromoImageWidthInPixels;
        private Vector2 _imageOffsetCurrent;
        private float _adButtonRotationCurrent;

        /// <summary>
        /// Starts empty, so before the first showing Draw shows the loading text and the ad button
        /// takes no taps.
        /// </summary>
        private Texture2D[] _images = new Texture2D[0];
        private int _selectedIndex;

        /// <summary>
        /// The subclass draws the backdrop (at its own scale). The ad button's position, like the
        /// other buttons', is in the layout's units; its rotation is in degrees.
        /// </summary>
        public AdCrossPromoDialogBase(JalviNo game,
            GameButton leftButtonLandscape, GameButton rightButtonLandscape, GameButton closeButtonLandscape,
            GameButton leftButtonPortrait, GameButton rightButtonPortrait, GameButton closeButtonPortrait,
            Vector2 imageOffsetLandscape, Vector2 imageOffsetPortrait,
            float imageWidthLandscape, float imageWidthPortrait,
            string dialogBackgroundTextureLandscape, string dialogBackgroundTexturePortrait,
            float dialogBackgroundTextureScale,
            string adButtonTexture, string font, float adButtonScale, float adButtonPulse, bool adButtonShown,
            Vector2 adButtonPositionLandscape, float adButtonRotationLandscape,
            Vector2 adButtonPositionPortrait, float adButtonRotationPortrait,
            string homepageText, Color homepageTextColor, int homepageTextOffsetY, Color adButtonTint,
            string loadingText, Color loadingTextColor, int loadingTextOffsetY) : base(game)
        {
            // The ad button is built here and must stay at index 3 (AD_BUTTON). It has no caption
            // and uses GameButton's default sound and group.
            _landscapeButtons = new[] { leftButtonLandscape, rightButtonLandscape, closeButtonLandscape,
                new GameButton(adButtonPositionLandscape, adButtonTexture, scale: adButtonScale) };
            _portraitButtons = new[] { leftButtonPortrait, rightButtonPortrait, closeButtonPortrait,
                new GameButton(adButtonPositionPortrait, adButtonTexture, scale: adButtonScale) };
            _imageOffsetLandscape = imageOffsetLandscape;
            _imageOffsetPortrait = imageOffsetPortrait;
            _imageWidthLandscape = imageWidthLandscape;
            _imageWidthPortrait = imageWidthPortrait;
            _dialogBackgroundTextureLandscape = dialogBackgroundTextureLandscape;
            _dialogBackgroundTexturePortrait = dialogBackgroundTexturePortrait;
            _font = font;
            _loadingText = loadingText;
            _loadingTextColor = loadingTextColor;
            _loadingTextOffsetY = loadingTextOffsetY;
            _adButtonPulse = adButtonPulse;
            _adButtonShown = adButtonShown;
            _adButtonRotationLandscape = adButtonRotationLandscape;
            _adButtonRotationPortrait = adButtonRotationPortrait;
            _homepageText = homepageText;
            _homepageTextColor = homepageTextColor;
            _homepageTextOffsetY = homepageTextOffsetY;
            _adButtonTint = adButtonTint;
        }

        /// <summary>
        /// Sealed, so subclasses hook in through InitializePromo instead. InitializePromo runs
        /// after base.Initialize and before the layouts are registered.
        /// </summary>
        public override sealed void Initialize()
        {
            base.Initialize();
            InitializePromo();
            InitializeDrawMode(_landscapeDraw, _landscapeButtons);
            InitializeDrawMode(_portraitDraw, _portraitButtons);
        }

        /// <summary>
        /// The four Promo hooks are empty by default. Update and Draw call them every frame.
        /// </summary>
        public virtual void InitializePromo()
        {
        }

        public virtual void UpdatePromo(GameTime gameTime)
        {
        }

        public virtual void PreDrawPromo(bool areAdImagesShown, GameTime gameTime)
        {
        }

        public virtual void PostDrawPromo(bool areAdImagesShown, GameTime gameTime)
        {
        }

        /// <summary>
        /// Follows the layout JalviNo chose for the screen's shape.
        /// </summary>
        public override void OnResize()
        {
            // This compares references: DrawMode is whichever of the two registered instances
            // JalviNo picked for the screen.
            bool landscape = DrawMode == _landscapeDraw;
            _imageMode = landscape ? ImageMode.Landscape : ImageMode.Portrait;
            // The layout's centre in base units: (525, 488) in landscape and (300, 550) in
            // portrait.
            _dialogBackgroundTexturePosition = new Vector2(DrawMode.BaseWidth, DrawMode.BaseHeight) * 0.5f;
            _dialogBackgroundTextureCurrent = landscape ? _dialogBackgroundTextureLandscape : _dialogBackgroundTexturePortrait;
            _crossPromoImageWidthInPixels = landscape ? _imageWidthLandscape : _imageWidthPortrait;
            _imageOffsetCurrent = landscape ? _imageOffsetLandscape : _imageOffsetPortrait;
            _adButtonRotationCurrent = landscape ? _adButtonRotationLandscape : _adButtonRotationPortrait;
        }

        /// <summary>
        /// Each showing lists the promotions the SDK has at that moment, the first one selected.
        /// </summary>
        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
            if (Visible)
            {
                // Replaces the previous showing's textures with a fresh decode of every promotion
                // the SDK lists now. The order matches CrossPromos, so an index picks the same
                // promotion in both.
                _images = WombatPopupLib.CrossPromos.Select(promo => Texture2D.FromStream(game.GraphicsDevice, new MemoryStream(promo.imageBytes))).ToArray();
                _selectedIndex = 0;
            }
        }

        public SelectionState GetSelectionState()
        {
            // Lets a subclass draw page markers, for example "2 of 5" when numItems is 5 and
            // currentSelectedIndex is 1.
            return new SelectionState { numItems = _images.Length, currentSelectedIndex = _selectedIndex };
        }

        public override void ButtonSelected(int button)
        {
            if (button == CLOSE_BUTTON)
            {
                ChildPopOut();
            }
            else if (button == AD_BUTTON)
            {
                PopupResult promo = WombatPopupLib.CrossPromos[_selectedIndex];
                // The promotion's id goes through String.Concat to get its string form for the
                // event log.
                SaladAnalytics.Instance.Popups.Click(promo.marketId, String.Concat(promo.id));
                WombatPopupLib.DoPopupClick(promo);
            }
            else if (_images.Length > 0)
            {
                // The arrows wrap around at either end.
                _selectedIndex = (_selectedIndex + (button == LEFT_BUTTON ? _images.Length - 1 : 1)) % _images.Length;
            }
        }

        /// <summary>
        /// The ad button takes taps while it is shown on a promotion; Draw draws it, turned and
        /// pulsing.
        /// </summary>
        protected override GameButtonState GetButtonState(int button)
        {
            if (button == AD_BUTTON)
            {
                // Both states are invisible, so drawing the button is left to DrawAdButton. The
                // button only takes taps when it is enabled and there is at least one image to
                // open.
                return _adButtonShown && _images.Length > 0 ? GameButtonState.ClickableInvisible : GameButtonState.NonClickableInvisible;
            }
            return base.GetButtonState(button);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            UpdatePromo(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            bool areAdImagesShown = _images.Length > 0;
            PreDrawPromo(areAdImagesShown, gameTime);
            if (areAdImagesShown)
            {
                Texture2D image = _images[_selectedIndex];
                // The scale is the target width over the image's own width, so the height follows
                // in proportion. For example, an 800-pixel image at width 600 is drawn at 0.75.
                // The centre origin puts the image's middle at the layout centre plus the offset.
                batch.Draw(image, _dialogBackgroundTexturePosition + _imageOffsetCurrent,
                    null, Color.White, 0.0f, GetOrigin(image), _crossPromoImageWidthInPixels / image.Width, SpriteEffects.None, 0.0f);
            }
            PostDrawPromo(areAdImagesShown, gameTime);
            if (!areAdImagesShown)
            {
                // The loading text box is as wide as the promotion image and 100 units tall. It
                // sits _loadingTextOffsetY below the centre, and the text is kept to one line and
                // shrunk to fit.
                batch.DrawWrappedString(_loadingText, DrawHelper.CenterRect(_dialogBackgroundTexturePosition.X, _dialogBackgroundTexturePosition.Y + _loadingTextOffsetY, _crossPromoImageWidthInPixels, 100),
                    FontMode.Center, VerticalAlign.Center, _loadingTextColor, false, AssetHelper.GetBMFont(FontHelper.SelectFont(_font)));
            }
            else if (_adButtonShown)
            {
                DrawAdButton(gameTime);
            }
            DrawAllButtons();
        }

        /// <summary>
        /// Draws the button and its text in the button's own frame: centred on it, turned by the
        /// layout's rotation, at its scale plus a pulse of one beat a second.
        /// </summary>
        private void DrawAdButton(GameTime gameTime)
        {
            GameButton button = DrawMode.Buttons[AD_BUTTON];
            Texture2D tex = AssetHelper.GetTexture(button.ButtonTex);
            // sin(t·2π) repeats every second. With Scale 1 and a pulse of 0.05, the button swings
            // between 0.95 and 1.05.
            float scale = button.Scale + _adButtonPulse * (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * MathHelper.TwoPi);
            batch.SaveContext();
            // The matrices apply in order: scale and rotate about the origin, move to the button's
            // centre, map layout units to screen pixels, then add the transition slide. Drawing at
            // Vector2.Zero with the centre origin therefore centres the texture on button.Center.
            batch.MatrixContext(Matrix.CreateScale(scale) * Matrix.CreateRotationZ(MathHelper.ToRadians(_adButtonRotationCurrent))
                * Matrix.CreateTranslation(button.Center.X, button.Center.Y, 0) * DrawMode.Transform * DrawMode.TransitionTransform);
            batch.Draw(tex, Vector2.Zero, null, _adButtonTint, 0.0f, GetOrigin(tex), 1.0f, SpriteEffects.None, 0.0f);
            // The text is laid out in the button's own frame, so it turns and pulses together with
            // the button.
            batch.DrawWrappedString(_homepageText, DrawHelper.CenterRect(new Vector2(0, _homepageTextOffsetY), tex),
                FontMode.Center, VerticalAlign.Center, _homepageTextColor, false, AssetHelper.GetBMFont(FontHelper.SelectFont(_font)));
            // Pops the matrix pushed by SaveContext above, so whatever follows draws with the
            // batch's earlier transform.
            batch.RestoreContext();
        }

        /// <summary>
        /// The centre of the texture, used as the origin for both the promotion image and the ad
        /// button.
        /// </summary>
        public static Vector2 GetOrigin(Texture2D tex)
        {
            return new Vector2(tex.Width, tex.Height) * 0.5f;
        }
    }
}
