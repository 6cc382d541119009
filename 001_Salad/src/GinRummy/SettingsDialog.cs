/*
 * Runs a settings dialog where the player picks a card theme, a background, a card-front theme, a
 * difficulty, a score to win, and whether possible melds are highlighted. Card theme, background
 * and meld-highlight clicks are written to AppSettingsManager.AppSettings immediately. Card-front
 * theme, difficulty and scoring are held in public fields instead: OnVisibleChanged reloads them
 * from the saved settings each time the dialog becomes visible, and UpdateAndClose commits them.
 * Closing while a game is in progress with a changed difficulty or scoring pops in a ConfirmDialog
 * child instead of committing. Otherwise UpdateAndClose demands the needed card and background
 * textures, saves the values and calls ChildPopOut. In snap mode there are no buttons and only a
 * title screen with a message is drawn.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Salad;

namespace GinRummy
{
    /// <summary>
    /// The button index constants below must equal each button's position in the array passed to
    /// InitializeDrawMode, because ButtonSelected's range checks and DrawSelector's
    /// DrawMode.Buttons[button] lookup both rely on it. Each group is consecutive, so a click maps
    /// to a setting value by subtracting the group's first index.
    /// </summary>
    public class SettingsDialog : JalviNoComponent
    {
        #region Constants
        //! button index types
        private const int CARD_BUTTON_0 = 0;
        private const int CARD_BUTTON_1 = 1;
        private const int CARD_BUTTON_2 = 2;
        private const int CARD_BUTTON_3 = 3;
        private const int BACK_BUTTON_0 = 4;
        private const int BACK_BUTTON_1 = 5;
        private const int BACK_BUTTON_2 = 6;
        private const int BACK_BUTTON_3 = 7;
        private const int CARD_FRONT_BUTTON_0 = 8;
        private const int CARD_FRONT_BUTTON_1 = 9;
        private const int CARD_FRONT_BUTTON_2 = 10;
        private const int CARD_FRONT_BUTTON_3 = 11;
        private const int EASY_BUTTON = 12;
        private const int MEDIUM_BUTTON = 13;
        private const int HARD_BUTTON = 14;
        private const int SCORE_100 = 15;
        private const int SCORE_200 = 16;
        private const int SCORE_300 = 17;
        private const int HIGHLIGHT_TOGGLE = 18;
        private const int CLOSE_BUTTON = 19;
        #endregion

        #region Member Variables
        /// <summary>
        /// Looked up by key in the game and cast on every access, so it always returns whatever
        /// object is stored under "gameModel" at that moment.
        /// </summary>
        private GameModel.GameModelUI GameModel { get { return (GameModel.GameModelUI)game["gameModel"]; } }



        /// <summary>
        /// Main layout; all button positions, selector overlays and text rectangles in this class
        /// use its 1600 by 960 coordinates.
        /// </summary>
        private DrawMode portraitDraw = new DrawMode( 1600, 960 );
        /// <summary>
        /// Snap layout; Initialize gives it no buttons, so Draw shows only the snap title screen in
        /// this mode.
        /// </summary>
        private DrawMode snapDraw = new DrawMode( 320, 768 );
                
        /// <summary>
        /// Popped in by ButtonSelected when closing would change difficulty or scoring during a
        /// game in progress.
        /// </summary>
        public ConfirmDialog confirmDialog;

        /// <summary>
        /// Staged choice, reloaded from AppSettings whenever the dialog becomes visible and saved
        /// only by UpdateAndClose.
        /// </summary>
        public ScoringMode ScoreMode;
        public DifficultyMode Difficulty;
        /// <summary>
        /// Staged card-front theme index, 0 to 3 when set by a button. Unlike the other two staged
        /// values, ResetTempSettings leaves it untouched.
        /// </summary>
        public int CardFrontTheme;
        #endregion

        #region Public Interfaces
        public SettingsDialog( JalviNo game )
            : base( game )
        {
        }
        public override void Initialize()
        {
            base.Initialize();
            
            // Positions are written as a group origin plus an offset. Four-wide rows step by 160
            // on x, e.g. CARD_BUTTON_2 sits at (511, 758). Three-wide rows step by 216, e.g.
            // MEDIUM_BUTTON sits at (1166, 614).
            InitializeDrawMode( portraitDraw, new GameButton[] 
            {                
                new GameButton( new Vector2( 191+000, 433+325 ), "settingsdialog/card0" ),              // CARD_BUTTON_0
                new GameButton( new Vector2( 191+160, 433+325 ), "settingsdialog/card1" ),              // CARD_BUTTON_1
                new GameButton( new Vector2( 191+320, 433+325 ), "settingsdialog/card2" ),              // CARD_BUTTON_2
                new GameButton( new Vector2( 191+480, 433+325 ), "settingsdialog/card3" ),              // CARD_BUTTON_3
                
                new GameButton( new Vector2( 191+000, 101+133 ), "settingsdialog/back0" ),               // BACK_BUTTON_0
                new GameButton( new Vector2( 191+160, 101+133 ), "settingsdialog/back1" ),               // BACK_BUTTON_1
                new GameButton( new Vector2( 191+320, 101+133 ), "settingsdialog/back2" ),               // BACK_BUTTON_2
                new GameButton( new Vector2( 191+480, 101+133 ), "settingsdialog/back3" ),               // BACK_BUTTON_3
                
                new GameButton( new Vector2( 191+000, 259+234 ), "settingsdialog/cardfront0" ),         // CARD_FRONT_BUTTON_0
                new GameButton( new Vector2( 191+160, 259+234 ), "settingsdialog/cardfront1" ),         // CARD_FRONT_BUTTON_1
                new GameButton( new Vector2( 191+320, 259+234 ), "settingsdialog/cardfront2" ),         // CARD_FRONT_BUTTON_2
                new GameButton( new Vector2( 191+480, 259+234 ), "settingsdialog/cardfront3" ),         // CARD_FRONT_BUTTON_3
                
                new GameButton( new Vector2( 760+190, 529+85 ), "settingsdialog/easybutton"),           // EASY_BUTTON  
                new GameButton( new Vector2( 760+406, 529+85 ), "settingsdialog/mediumbutton"),          // MEDIUM_BUTTON
                new GameButton( new Vector2( 760+622, 529+85 ), "settingsdialog/hardbutton"),           // HARD_BUTTON
                new GameButton( new Vector2( 760+190, 238+85 ), "settingsdialog/score100"),             // SCORE_100
                new GameButton( new Vector2( 760+406, 238+85 ), "settingsdialog/score200"),             // SCORE_200
                new GameButton( new Vector2( 760+622, 238+85 ), "settingsdialog/score300"),             // SCORE_300
                new GameButton( new Vector2( 760+410, 713+85 ), "settingsdialog/highlighttoggle"),      // HIGHLIGHT_TOGGLE
                new GameButton( new Vector2( 1516+0, 14+85 ), "closebutton"),                           // CLOSE_BUTTON
            } );

            // With a null button list, nothing can be selected in snap mode, and Draw returns
            // before any selector lookup.
            InitializeDrawMode( snapDraw, null );


            // Created and registered here so it exists before ButtonSelected can pop it in.
            confirmDialog = new ConfirmDialog( game );
            RegisterChild( confirmDialog );

            // Lists every texture this dialog draws, including the selector overlays, which are
            // not button images.
            RegisterDemandAssets( new string[] {
                "closebutton",
                "settingsdialog/back0",
                "settingsdialog/back1",
                "settingsdialog/back2",
                "settingsdialog/back3",
                "settingsdialog/backselector",
                "settingsdialog/card0",
                "settingsdialog/card1",
                "settingsdialog/card2",
                "settingsdialog/card3",
                "settingsdialog/cardfront0",
                "settingsdialog/cardfront1",
                "settingsdialog/cardfront2",
                "settingsdialog/cardfront3",
                "settingsdialog/cardselector",
                "settingsdialog/cardfrontselector",
                "settingsdialog/dialog",                
                "settingsdialog/highlighttoggle",
                "settingsdialog/easybutton",
                "settingsdialog/hardbutton",
                "settingsdialog/mediumbutton",
                "settingsdialog/score100",
                "settingsdialog/score200",
                "settingsdialog/squareselector",
                "settingsdialog/score300",
            } );
        }
        protected override void OnVisibleChanged( System.Object sender, EventArgs args )
        {
            base.OnVisibleChanged( sender, args );
            // The staged fields are refreshed on becoming visible, so choices left uncommitted
            // during an earlier showing are discarded.
            if (Visible)
            {
                ScoreMode = AppSettingsManager.AppSettings.Scoring;
                Difficulty = AppSettingsManager.AppSettings.Difficulty;
                CardFrontTheme = AppSettingsManager.AppSettings.CardFrontTheme;
            }
        }
        protected override void OnEnabledChanged( System.Object sender, EventArgs args )
        {
            base.OnEnabledChanged( sender, args );
        }
        /// <summary>
        /// A back press goes through the close-button path, including the confirmation check.
        /// </summary>
        internal override void OnBackButton()
        {
            ButtonSelected( CLOSE_BUTTON );
        }
        protected override GameButtonState GetButtonState( int button )
        {
            // Only the meld toggle's state follows a setting: ClickableNormal when
            // HighlightPossibleMelds is on, ClickableInvisible when it is off. Every other button
            // is ClickableNormal.
            if (button == HIGHLIGHT_TOGGLE)
            {
                if (AppSettingsManager.AppSettings.HighlightPossibleMelds)
                    return GameButtonState.ClickableNormal;
                else
                    return GameButtonState.ClickableInvisible;
            }
            else
                return GameButtonState.ClickableNormal;
        }
        /// <summary>
        /// Commits the staged values and pops the dialog out, resetting the game model first when
        /// resetGame is true. Card-front textures are demanded only when the theme actually
        /// changed. The background texture is demanded on every call because BackgroundStyleIndex
        /// may already have been changed directly by a click.
        /// </summary>
        public void UpdateAndClose(bool resetGame = false )
        {
            if (AppSettingsManager.AppSettings.CardFrontTheme != CardFrontTheme)
            {
                // With 2x card assets a theme spans two textures, e.g. theme 2 demands
                // "cards/cards_2_240a" and "cards/cards_2_240b". Otherwise it needs the single
                // "cards/cards_2_120".
                if (GinRummyGame.Use2xCardAssets)
                {
                    // The setting is written before the Demand calls because the asset names are
                    // built from the saved value.
                    AppSettingsManager.AppSettings.CardFrontTheme = CardFrontTheme;
                    AssetHelper.Demand("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_240a");
                    AssetHelper.Demand("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_240b");
                }
                else
                {
                    AppSettingsManager.AppSettings.CardFrontTheme = CardFrontTheme;
                    AssetHelper.Demand("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_120");
                }
            }

            AssetHelper.Demand( "gamemodel/background" + AppSettingsManager.AppSettings.BackgroundStyleIndex );

            // Written unconditionally; when nothing changed this simply stores the same values
            // again.
            AppSettingsManager.AppSettings.Difficulty = Difficulty;
            AppSettingsManager.AppSettings.Scoring = ScoreMode;
            // Only a caller passing true triggers a reset; both close paths in ButtonSelected pass
            // false.
            if(resetGame)
                GameModel.ResetGame();
            ChildPopOut();
        }
        /// <summary>
        /// Reverts only staged difficulty and scoring to the saved values; a pending CardFrontTheme
        /// change is kept.
        /// </summary>
        public void ResetTempSettings()
        {
            Difficulty = AppSettingsManager.AppSettings.Difficulty;
            ScoreMode = AppSettingsManager.AppSettings.Scoring;
        }
        public override void ButtonSelected( int button )
        {
            // Card theme and background take effect in AppSettings immediately, using the index
            // within the group, e.g. BACK_BUTTON_2 (6) gives BackgroundStyleIndex 6 - 4 = 2.
            if (button >= CARD_BUTTON_0 && button <= CARD_BUTTON_3)
                AppSettingsManager.AppSettings.CardTheme = button - CARD_BUTTON_0;
            else if (button >= BACK_BUTTON_0 && button <= BACK_BUTTON_3)
                AppSettingsManager.AppSettings.BackgroundStyleIndex = button - BACK_BUTTON_0;
            else if (button >= CARD_FRONT_BUTTON_0 && button <= CARD_FRONT_BUTTON_3)
            {
                // Only staged here; UpdateAndClose saves it and demands its textures.
                CardFrontTheme = (button - CARD_FRONT_BUTTON_0);
            }
            else if (button >= EASY_BUTTON && button <= HARD_BUTTON)
            {
                // Relies on the DifficultyMode and ScoringMode values being consecutive from Easy
                // and OneHundred in button order. For example, HARD_BUTTON (14) gives Easy + 2,
                // and SCORE_200 (16) gives OneHundred + 1.
                Difficulty = (DifficultyMode)((int)DifficultyMode.Easy + button - EASY_BUTTON);
            }
            else if (button >= SCORE_100 && button <= SCORE_300)
                ScoreMode = (ScoringMode)((int)ScoringMode.OneHundred + button - SCORE_100);
            else if (button == HIGHLIGHT_TOGGLE)
            {
                // Flipped directly in AppSettings, which also changes what GetButtonState returns
                // for this button on the next draw.
                AppSettingsManager.AppSettings.HighlightPossibleMelds = !AppSettingsManager.AppSettings.HighlightPossibleMelds;
            }
            else if (button == CLOSE_BUTTON)
            {
                // Confirmation is asked only when a game is in progress and difficulty or scoring
                // would change; a card-front change alone closes straight away.
                if (GameModel.GameInProgress)
                {
                    if (ScoreMode != AppSettingsManager.AppSettings.Scoring ||
                       Difficulty != AppSettingsManager.AppSettings.Difficulty)
                    {
                        // Nothing is committed on this path; the staged values stay in the fields
                        // while the confirm dialog is shown.
                        confirmDialog.ChildPopIn();
                    }
                    else
                    {
                        UpdateAndClose(false);
                    }
                }
                else
                {
                    UpdateAndClose(false);
                }
            }
        }
        public override void Update( GameTime gameTime )
        {
            base.Update( gameTime );
        }
        public override void Draw( GameTime gameTime )
        {
            base.Draw( gameTime );
            // In snap mode the title screen replaces the whole dialog, so the selector lookups
            // into DrawMode.Buttons below never run with an empty button list.
            if ( DrawMode == snapDraw )
            {
                DrawSnapTitle();
                return;
            }

            // Dialog art is centered at (800, 487), on the horizontal middle of the 1600-wide
            // layout.
            batch.DrawAssetCentered( AssetHelper.GetTexture( "settingsdialog/dialog" ), new Vector2(800,52+ 435), Color.White );
            DrawAllButtons();
            
            // Each selector is centered on the chosen button of its group, drawn after
            // DrawAllButtons. Card theme and background come from AppSettings; the card front
            // comes from the staged field.
            DrawSelector( "settingsdialog/cardselector", CARD_BUTTON_0  + AppSettingsManager.AppSettings.CardTheme );
            DrawSelector( "settingsdialog/cardfrontselector", CARD_FRONT_BUTTON_0 + CardFrontTheme );
            DrawSelector( "settingsdialog/backselector", BACK_BUTTON_0 + AppSettingsManager.AppSettings.BackgroundStyleIndex );
            
            // Difficulty and scoring share the square selector. The index is the group's first
            // button plus the enum offset, e.g. ScoringMode.OneHundred + 2 lands on SCORE_300
            // (17).
            DrawSelector( "settingsdialog/squareselector", EASY_BUTTON + (int)Difficulty - (int)DifficultyMode.Easy );
            DrawSelector( "settingsdialog/squareselector", SCORE_100 + (int)ScoreMode - (int)ScoringMode.OneHundred );

            BMFont calibri64 = AssetHelper.GetBMFont( "fonts/calibri64" );
            batch.DrawWrappedString( calibri64, new WrappedTextCall[] 
            { 
                CreateTextCall( "SettingsDialog/Backgrounds", 423, 118, 500, 52 ),
                CreateTextCall( "SettingsDialog/CardFronts", 432, 358, 500, 52 ),
                CreateTextCall( "SettingsDialog/CardBacks", 423, 626, 500, 52 ),
                CreateTextCall( "SettingsDialog/ScoreToWin", 1165, 194, 500, 52 ),
                CreateTextCall( "SettingsDialog/Difficulty", 1165, 478, 500, 52 ),
            } );
            // The meld heading is drawn in its own call with a taller 60-pixel box.
            batch.DrawWrappedString( calibri64, new WrappedTextCall[] 
            { 
                CreateTextCall( "SettingsDialog/MeldHighlighting", 1212, 795, 500, 60 ),
            } );
        }
        /// <summary>
        /// Clears to a solid color, draws the title texture at full layout width and vertically
        /// centered, then places the snap message in a box near the bottom.
        /// </summary>
        void DrawSnapTitle()
        {
            GraphicsDevice.Clear(new Color(26,73,83));
            Texture2D texture = AssetHelper.GetTexture("language/title");
            // Keeps the texture's aspect ratio and rounds by adding 0.5 before truncating. For
            // example, a BaseWidth of 320 and a 640 by 200 texture give a height of 100, placed at
            // y (768 - 100) / 2 = 334 when BaseHeight is 768.
            int height = (int)(((float)DrawMode.BaseWidth) / (float)texture.Width * (float)texture.Height + 0.5f);
            batch.Draw(texture, new Rectangle(0, (DrawMode.BaseHeight - height) / 2, DrawMode.BaseWidth, height), Color.White);
            batch.DrawWrappedString(game.GetResourceString("SnapMessage"),
                new Rectangle(20, 520, 280, 80),
                FontMode.Center,
                VerticalAlign.Center,
                Color.White,
                true,
                new BMFont[] { AssetHelper.GetBMFont("fonts/calibri64") });
        }
        /// <summary>
        /// Turns a center point into a rectangle of the given size: (423, 118, 500, 52) gives X
        /// 173, Y 92, so the single-line white text is centered on (423, 118).
        /// </summary>
        WrappedTextCall CreateTextCall( string resourceId, int x, int y, int width, int height )
        {
            Rectangle rect = new Rectangle()
            {
               X = x - width/2,
               Y = y - height/2,
               Width = width,
               Height = height,
            };
            return new WrappedTextCall()
            {
                str = game.GetResourceString( resourceId ),
                rect = rect,
                hAlign = FontMode.Center,
                vAlign = VerticalAlign.Center,
                multiline = false,
                color = Color.White,
            };
        }
        /// <summary>
        /// button must be a valid index into the current mode's DrawMode.Buttons; only the portrait
        /// mode has buttons, which is why Draw returns earlier in snap mode.
        /// </summary>
        void DrawSelector( string resourceId, int button )
        {
            batch.DrawAssetCentered( AssetHelper.GetTexture( resourceId ), DrawMode.Buttons[button].Center, Color.White );
        }
        #endregion
    }
}
