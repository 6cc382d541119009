/*
 * Base dialog for a backend popup ad. CheckIfPopupShouldBeShown is called each frame and asks
 * WombatPopupLib for a popup about once per second while WombatLib.LoadPopupAds is set. A returned
 * popup is turned into title, subtitle and button texts plus a texture decoded from its image
 * bytes. The dialog fades in and logs an impression only when decoding worked, and Draw pops it
 * out whenever no texture is held. Yes, or a tap on the background outside every button, logs a
 * click and passes the popup to the library; close, no and back just pop out.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO;
using Salad;
using Wombat;
using Newtonsoft.Json;

namespace WombatUIHelpers
{
    public class AdPopupDialogBase : JalviNoComponent
    {
        //For per game
        private int CLOSE_BUTTON;
        private int YES_BUTTON = 1;
        private int NO_BUTTON = 2;
        //For per game

        private const double TIME_BETWEEN_AD_UPDATE_CHECKS_IN_SECONDS = 1.0;

        private string _dialogBackgroundTexture = null;
        protected DrawMode _mainDraw = null;
        private float _dialogBackgroundTextureScale = 1f;
        private Vector2 _dialogBackgroundTexturePosition = new Vector2(480, 480);
        private GameButton _buttonYes = null;
        private GameButton _buttonNo = null;
        private GameButton _buttonClose = null;
        private float _popupImageWidthInPixels = 1f;
        private Vector2 _popupImagePosition = new Vector2(0, 0);
        private PopupResult _popup = null;
        private Texture2D _textureOfPromoImageFromWeb = null;

        //Public placed here to help with inheritance cleanliness.
        public string TextTitle { get; private set; } = "NEW GAME";
        public string TextSubtitle { get; private set; } = "Do you want to check out or new game?";

        private string _textYesButton = "Yes";
        private string _textNoButton = "No";

        /// <summary>
        /// The first check runs after a tenth of the interval rather than a full second.
        /// </summary>
        private double _timeUntilNextUpdate = TIME_BETWEEN_AD_UPDATE_CHECKS_IN_SECONDS / 10;
        public AdPopupDialogBase(JalviNo game,
             GameButton yesButton,
             GameButton noButton,
             GameButton closeButton,
             Vector2 popupImagePosition,
             float popupImageWidthInPixels,
             string dialogBackgroundTexture,
             Vector2 dialogBackgroundTexturePosition,
             float dialogBackgroundTextureScale) : base(game)
        {
            //set up the default one

            _mainDraw = new DrawMode(960, 960);

            _buttonClose = closeButton;
            _buttonYes = yesButton;
            _buttonNo = noButton;
            _dialogBackgroundTexture = dialogBackgroundTexture;
            _dialogBackgroundTexturePosition = dialogBackgroundTexturePosition;
            _dialogBackgroundTextureScale = dialogBackgroundTextureScale;
            _popupImagePosition = popupImagePosition;
            _popupImageWidthInPixels = popupImageWidthInPixels;

            keyboardButtonsEnabled = true;
        }

        public void CheckIfPopupShouldBeShown(GameTime gameTime, bool debugForceShow = false)
        {
            debugForceShow = false;
            _timeUntilNextUpdate -= gameTime.ElapsedGameTime.TotalSeconds;
            // The countdown keeps running while LoadPopupAds is off, so a check happens at once
            // when it turns on.
            if (_timeUntilNextUpdate <= 0 && WombatLib.LoadPopupAds)
            {
                _timeUntilNextUpdate = TIME_BETWEEN_AD_UPDATE_CHECKS_IN_SECONDS;
                PopupResult popup = WombatPopupLib.CheckIfPopupShouldBeShown(debugForceShow);
                if(popup != null)
                {
                    ShowPopup(popup);
                }
            }
        }

        /// <summary>
        /// Sealed so that the derived InitializePopup always runs before the three buttons are
        /// registered with the draw mode.
        /// </summary>
        public override sealed void Initialize()
        {
            base.Initialize();

            InitializePopup();

            InitializeDrawMode(_mainDraw, new GameButton[]{_buttonClose, _buttonYes, _buttonNo});
        }

        //derived class must implement this function
        public virtual void InitializePopup()
        {
        }

        public virtual void DrawPopup(GameTime gameTime)
        {
        }

        public virtual void UpdatePopup(GameTime gameTime)
        {
        }

        public virtual void OnPopupVisibleChanged(object sender, EventArgs args)
        {
        }

        public override void ButtonSelected(int button)
        {
            // Close and no both just dismiss; only yes reports a click.
            if(button == CLOSE_BUTTON || button == NO_BUTTON)
            {
                ChildPopOut();
            }
            else if(button == YES_BUTTON)
            {
                OnYesClicked();
            }
        }

        /// <summary>
        /// Sealed so the base handling always runs first, then the overridable hook.
        /// </summary>
        protected sealed override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);
            OnPopupVisibleChanged(sender, args);
        }

        internal override void OnBackButton()
        {
            ButtonSelected(CLOSE_BUTTON);
        }

        /// <summary>
        /// The dialog is dismissed before the click is reported; String.Concat turns the popup id
        /// into the string the analytics call takes.
        /// </summary>
        private void OnYesClicked()
        {
            ChildPopOut();
            if(_popup != null)
            {
                SaladAnalytics.Instance.Popups.Click(_popup.marketId, String.Concat(_popup.id));
                WombatPopupLib.DoPopupClick(_popup);
            }
        }

        /// <summary>
        /// A null popup dismisses the dialog. Otherwise the popup is kept and the UI is rebuilt
        /// from it, and showing depends on that rebuild producing a texture.
        /// </summary>
        private void ShowPopup(PopupResult popup)
        {
            if(popup == null)
            {
                ChildPopOut();
                return;
            }
            this._popup = popup;
            SetupUIFromPopup(popup);
            // When decoding failed no impression is logged and the library is not told the popup
            // was shown; Draw then dismisses the dialog.
            if(_textureOfPromoImageFromWeb != null)
            {
                ChildFadeIn();

                SaladAnalytics.Instance.Popups.Impressions(_popup.marketId, String.Concat(_popup.id));
                WombatPopupLib.MarkThatPopupHasBeenShown(popup);
            }
        }

        /// <summary>
        /// Each field is set in its own try block, so a failure leaves only that field at its
        /// current value, the initial default or the previous popup's.
        /// </summary>
        private void SetupUIFromPopup(PopupResult popup)
        {
            if(popup == null)
            {
                return;
            }
            try
            {
                string code = WombatLib.GetLanguageCode();
                // Chinese and Japanese language codes take a localized resource title instead of
                // the backend title.
                if(code.StartsWith("zh") || code.StartsWith("ja"))
                {
                    TextTitle = game.GetResourceString("Crosspromo/PopupTitleAsian");
                    // Falls back to the fixed title when the lookup returns its own key or nothing.
                    if(TextTitle.CompareTo("Crosspromo/PopupTitleAsian") == 0 || TextTitle.Length == 0)
                    {
                        TextTitle = "Check out our game";
                    }
                }
                else
                {
                    // Reads the "text" member of the popup's title data; _popup is the same popup,
                    // since ShowPopup stores it before calling here.
                    TextTitle = JsonHelpers.ReadNullableStringFromJsonObject(JsonHelpers.ReadObjectFromValue(_popup.titleTextData), "text");
                }
            }
            catch{
                //leave default
            }
            try
            {
                TextSubtitle = JsonHelpers.ReadNullableStringFromJsonObject(JsonHelpers.ReadObjectFromValue(_popup.subtitleTextData), "text");
            }
            catch
            {

                //leave default
            }
            try
            {
                _textYesButton = game.GetResourceString("Yes");
            }
            catch{
                //leave default
            }
            try
            {
                _textNoButton = game.GetResourceString("No");
            }
            catch{
                //leave default
            }

            try
            {
                // The earlier texture is released first, so a decode failure leaves none (the
                // popup is not shown) and tells the library the image is unusable.
                _textureOfPromoImageFromWeb?.Dispose();
                _textureOfPromoImageFromWeb = null;
                // Null or undecodable image bytes throw, which leaves the texture null and
                // invalidates the image with the library.
                _textureOfPromoImageFromWeb = Texture2D.FromStream(game.GraphicsDevice, new MemoryStream(popup.imageBytes));
            }
            catch (Exception)
            {
                WombatPopupLib.InvalidatePopupImage(popup);
            }
        }


        public sealed override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // A tap on the dialog background counts the same as pressing yes.
            if(HasClickOnBackgroundHappened())
            {
                OnYesClicked();
            }

            UpdatePopup(gameTime);
        }

        public sealed override void Draw(GameTime gameTime)
        {
            // With no texture nothing is drawn. Pop-out is requested unless the dialog is
            // transitioning while disabled.
            if (_textureOfPromoImageFromWeb == null)
            {
                if(!IsTransitioning || Enabled == true)
                {
                    ChildPopOut();
                }
                return;
            }

            // Captions are reapplied every frame from the texts loaded for the current popup.
            _buttonYes.Caption = _textYesButton;
            _buttonNo.Caption = _textNoButton;

            base.Draw(gameTime);
            DrawPopup(gameTime);
            // Scales the image to the configured width while keeping its aspect ratio. Example: a
            // 246-px-wide image with width 123 gets scale 0.5 on both axes.
            float scale = _popupImageWidthInPixels / _textureOfPromoImageFromWeb.Width;
            batch.Draw(_textureOfPromoImageFromWeb, _popupImagePosition,
                null, Color.White, 0.0f, GetOrigin(_textureOfPromoImageFromWeb), scale, SpriteEffects.None, 0.0f); 
            DrawAllButtons();

        }

        /// <summary>
        /// Considers only released touches, and only while no child component is active. A touch
        /// inside any button is ignored. Otherwise it hits if it falls inside the background
        /// texture's scaled bounds, centered on the background position. Example: a 600-px-wide
        /// texture at scale 1 centered on X 480 spans X 180 to 780.
        /// </summary>
        private bool HasClickOnBackgroundHappened()
        {
            TouchCollection touchState = GetTrueTouchState();
            if(touchState.Count > 0 && ActiveChild == null)
            {
                for(int k=0;k<touchState.Count;++k)
                {
                    TouchLocation storedTouch = touchState[k];
                    if(storedTouch.State == TouchLocationState.Released)
                    {
                        bool hasClickedInsideAButton = false;
                        foreach(GameButton potentialButton in this.DrawMode.Buttons)
                        {
                            if(potentialButton.Contains(storedTouch.Position))
                            {
                                hasClickedInsideAButton = true;
                            }
                        }

                        if(!hasClickedInsideAButton)
                        {
                            var tex = AssetHelper.GetTexture(_dialogBackgroundTexture);
                            float leftedge = _dialogBackgroundTexturePosition.X - (_dialogBackgroundTextureScale) * tex.Width * 0.5f;
                            float rightedge = _dialogBackgroundTexturePosition.X + (_dialogBackgroundTextureScale) * tex.Width * 0.5f;
                            float topedge = _dialogBackgroundTexturePosition.Y - (_dialogBackgroundTextureScale) * tex.Height * 0.5f;
                            float bottomedge = _dialogBackgroundTexturePosition.Y + (_dialogBackgroundTextureScale) * tex.Height * 0.5f;
                            if((storedTouch.Position.X >= leftedge && storedTouch.Position.X <= rightedge)
                                && (storedTouch.Position.Y >= topedge && storedTouch.Position.Y <= bottomedge))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public static Vector2 GetOrigin(Texture2D tex)
        {
            // Returns the texture's center, so draws that use it as origin treat the position as
            // the image center.
            return new Vector2(tex.Width, tex.Height) * 0.5f;
        }
    }
}
