/*
 * Shows a statistics dialog that draws the saved round and game counters and a win percentage from
 * AppSettingsManager.AppSettings, along with a confirmation dialog for clearing them. StatsDialog
 * owns a ConfirmStatReset child and pops it in from its reset button. The child's yes button pops
 * itself out and sets the counters to zero, or one for games played during a game. Because
 * StatsDialog reads every value from AppSettings on each Draw, the new values show on the next
 * frame without any refresh step. In both classes a back press acts as the dismissing button, and
 * in snap mode, where they have no buttons, only the title screen with a message is drawn.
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
    /// Yes/no confirmation: yes clears the stored statistics, no closes without changing anything.
    /// </summary>
    public class ConfirmStatReset : JalviNoComponent
    {
        /// <summary>
        /// Indices match the order of the buttons array built in Initialize.
        /// </summary>
        const int YES_BUTTON = 0;
        const int NO_BUTTON = 1;
        /// <summary>
        /// Looked up by key and cast on every access; used to tell whether a game is in progress
        /// when resetting.
        /// </summary>
        private GameModel.GameModelUI GameModel { get { return (GameModel.GameModelUI)game["gameModel"]; } }

        /// <summary>
        /// Smaller 1200 by 720 layout; the art is centered at (600, 360), its midpoint.
        /// </summary>
        private DrawMode portraitDraw = new DrawMode( 1200, 720 );
        private DrawMode snapDraw = new DrawMode( 320, 768 );

        public ConfirmStatReset( JalviNo game )
            : base( game )
        { }
        public override void Initialize()
        {
            base.Initialize();

            // The two buttons sit 145 units either side of the 600 midline, each drawing its
            // localized caption in the 64-size font.
            InitializeDrawMode( portraitDraw, new GameButton[]
            { 
                new GameButton( new Vector2( 455,450 ), "yesbutton", game.GetResourceString( "Yes" ), "fonts/calibri64" ), // YES_BUTTON
                new GameButton( new Vector2( 745,450 ), "nobutton", game.GetResourceString( "No" ), "fonts/calibri64" ), // NO_BUTTON
            });

            // No buttons in snap mode, so nothing can be confirmed while snapped.
            InitializeDrawMode( snapDraw, null );

            RegisterDemandAssets( new string[]
            {
                "mainmenu/confirmresetdialog", 
                "nobutton", 
                "yesbutton",
            } );
        }
        protected override void OnVisibleChanged( System.Object sender, EventArgs args )
        {
            base.OnVisibleChanged( sender, args );
        }
        protected override void OnEnabledChanged( System.Object sender, EventArgs args )
        {
            base.OnEnabledChanged( sender, args );
        }
        /// <summary>
        /// A back press cancels rather than confirms.
        /// </summary>
        internal override void OnBackButton()
        {
            ButtonSelected( NO_BUTTON );
        }
        protected override GameButtonState GetButtonState( int button )
        {
            return GameButtonState.ClickableNormal;
        }
        public override void ButtonSelected( int button )
        {
            // Pops out first, then clears the counters: undercuts, wins, knocks, gins and rounds
            // go to zero.
            if (button == YES_BUTTON)
            {
                ChildPopOut();
                AppSettingsManager.AppSettings.UnderCuts = 0;
                // A game already in progress stays counted, so GamesPlayed becomes 1 rather than 0
                // in that case.
                AppSettingsManager.AppSettings.GamesPlayed = GameModel.GameInProgress ? 1 : 0;
                AppSettingsManager.AppSettings.GamesWins = 0;
                AppSettingsManager.AppSettings.Knocks = 0;
                AppSettingsManager.AppSettings.Gins = 0;
                AppSettingsManager.AppSettings.RoundsPlayed = 0;
            }
            else if (button == NO_BUTTON)
                ChildPopOut();
        }
        public override void Update( GameTime gameTime )
        {
            base.Update( gameTime );
        }
        
        public override void Draw( GameTime gameTime )
        {
            base.Draw( gameTime );

            // Snap mode draws the same title-and-message screen as the settings dialog, with the
            // title height scaled from the texture's aspect ratio and rounded by adding 0.5.
            if ( DrawMode == snapDraw )
            {
                GraphicsDevice.Clear(new Color(26,73,83));
                Texture2D texture = AssetHelper.GetTexture("language/title");
                int height = (int)(((float)DrawMode.BaseWidth) / (float)texture.Width * (float)texture.Height + 0.5f);
                batch.Draw(texture, new Rectangle(0, (DrawMode.BaseHeight - height) / 2, DrawMode.BaseWidth, height), Color.White);
                batch.DrawWrappedString(game.GetResourceString("SnapMessage"),
                    new Rectangle(20, 520, 280, 80),
                    FontMode.Center,
                    VerticalAlign.Center,
                    Color.White,
                    true,
                    new BMFont[] { AssetHelper.GetBMFont("fonts/calibri64") });
                return;
            }

            // Art is drawn before DrawAllButtons and the question text, so the buttons follow the
            // background in draw order.
            batch.DrawAssetCentered( AssetHelper.GetTexture( "mainmenu/confirmresetdialog" ), new Vector2( 600, 360 ), Color.White );
            // The question wraps inside a 560 by 180 box spanning x 320 to 880, centered on the
            // 600 midline.
            batch.DrawWrappedString(game.GetResourceString("ConfirmResetGame/Confirm"),
                new Rectangle( 320, 215, 560, 180 ),
                FontMode.Center,
                VerticalAlign.Center,
                Color.White,
                true,
                new BMFont[] { AssetHelper.GetBMFont("fonts/calibri64") });
                
            DrawAllButtons();
        }
    }
    /// <summary>
    /// Read-only statistics view with a close button and a reset button that opens
    /// ConfirmStatReset.
    /// </summary>
    public class StatsDialog : JalviNoComponent
    {
        const int CLOSE_BUTTON = 0;
        const int RESET_BUTTON = 1;
        /// <summary>
        /// Created in Initialize; reset only pops it in, so nothing is cleared until yes is chosen
        /// there.
        /// </summary>
        private ConfirmStatReset confirmDialog;
        private DrawMode portraitDraw = new DrawMode( 1600, 960 );
        private DrawMode snapDraw = new DrawMode( 320, 768 );
                

        public StatsDialog( JalviNo game )
            : base( game )
        {
        }
        public override void Initialize()
        {
            base.Initialize();
            // Close sits near the top-right corner; the reset button shows a localized caption in
            // the 64-size font.
            InitializeDrawMode( portraitDraw, new GameButton[] 
            { 
                new GameButton( new Vector2( 1535,160 ), "closebutton"),
                new GameButton( new Vector2( 1160,700 ), "mainmenu/resetstatsbutton", game.GetResourceString("ConfirmResetGame/ResetButton"), "fonts/calibri64" ), // RESET_BUTTON

             } );

            InitializeDrawMode( snapDraw, null );

            confirmDialog = new ConfirmStatReset( game );
            RegisterChild( confirmDialog );

            // Lists the textures this dialog draws directly; the confirmation child registers its
            // own.
            RegisterDemandAssets( new string[] {
                "closebutton", 
                "mainmenu/resetstatsbutton", 
                "mainmenu/statsdialog" } );
        }
        protected override void OnEnabledChanged( System.Object sender, EventArgs args )
        {
            base.OnEnabledChanged( sender, args );
        }
        /// <summary>
        /// A back press behaves like the close button.
        /// </summary>
        internal override void OnBackButton()
        {
            ButtonSelected( CLOSE_BUTTON );
        }
        protected override GameButtonState GetButtonState( int button )
        {
            return GameButtonState.ClickableNormal;
        }
        public override void ButtonSelected( int button )
        {
            if(button == CLOSE_BUTTON)
                ChildPopOut();
            else if( button == RESET_BUTTON )
                confirmDialog.ChildPopIn();
        }
        public override void Update( GameTime gameTime )
        {
            base.Update( gameTime );
        }
        public override void Draw( GameTime gameTime )
        {
            base.Draw( gameTime );
            // In snap mode only the title screen is drawn and no counters are shown.
            if ( DrawMode == snapDraw )
            {
                GraphicsDevice.Clear(new Color(26,73,83));
                Texture2D texture = AssetHelper.GetTexture("language/title");
                int height = (int)(((float)DrawMode.BaseWidth) / (float)texture.Width * (float)texture.Height + 0.5f);
                batch.Draw(texture, new Rectangle(0, (DrawMode.BaseHeight - height) / 2, DrawMode.BaseWidth, height), Color.White);
                batch.DrawWrappedString(game.GetResourceString("SnapMessage"),
                    new Rectangle(20, 520, 280, 80),
                    FontMode.Center,
                    VerticalAlign.Center,
                    Color.White,
                    true,
                    new BMFont[] { AssetHelper.GetBMFont("fonts/calibri64") });
                return;
            }

            // Background art is centered on (800, 480), the middle of the 1600 by 960 layout.
            batch.DrawAssetCentered( AssetHelper.GetTexture( "mainmenu/statsdialog" ), new Vector2( 800, 480 ), Color.White );
            DrawAllButtons();

            // Heading in the larger 100-size font, centered across the top.
            batch.DrawWrappedString(
                game.GetResourceString( "MainMenu/StatisticButton" ),
                new Rectangle( 450, 100, 700, 100 ),
                FontMode.Center,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri100" ) } );

            // Left-column labels are right-justified into boxes ending at x 385, just left of
            // their value boxes starting at 420. Each value box sits 2 units higher and 4 taller
            // than its label's, which keeps both centered on the same row at y 305.
            batch.DrawWrappedString(
                game.GetResourceString( "StattisticDialog/Rounds" ),
                new Rectangle( 105, 275, 280, 60 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            batch.DrawWrappedString(
                game.GetResourceString( "StattisticDialog/Knocks" ),
                new Rectangle( 105, 415, 280, 60 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            batch.DrawWrappedString(
                game.GetResourceString( "StattisticDialog/Gins" ),
                new Rectangle( 105, 550, 280, 60 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );

            batch.DrawWrappedString(
                game.GetResourceString( "StattisticDialog/Undercuts" ),
                new Rectangle( 105, 690, 280, 60 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );

            // Right-column labels end at x 980, next to values starting at 1010, for games won and
            // games played.
            batch.DrawWrappedString(
                game.GetResourceString( "StattisticDialog/Won" ),
                new Rectangle( 770, 275, 210, 60 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            batch.DrawWrappedString(
                game.GetResourceString( "StattisticDialog/Played" ),
                new Rectangle( 770, 415, 210, 60 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );

            // Counters are read from AppSettings on every Draw, so a reset in ConfirmStatReset
            // appears on the next frame.
            batch.DrawWrappedString(
                AppSettingsManager.AppSettings.RoundsPlayed.ToString(),
                new Rectangle( 420, 273, 290, 64 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            batch.DrawWrappedString(
                AppSettingsManager.AppSettings.Knocks.ToString(),
                new Rectangle( 420, 413, 290, 64 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            batch.DrawWrappedString(
                AppSettingsManager.AppSettings.Gins.ToString(),
                new Rectangle( 420, 548, 290, 64 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            batch.DrawWrappedString(
                AppSettingsManager.AppSettings.UnderCuts.ToString(),
                new Rectangle( 420, 688, 290, 64 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );

            // Games won and played use narrower 220-wide value boxes, right-justified like the
            // left column.
            batch.DrawWrappedString(
                AppSettingsManager.AppSettings.GamesWins.ToString(),
                new Rectangle( 1010, 273, 220, 64 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            batch.DrawWrappedString(
                AppSettingsManager.AppSettings.GamesPlayed.ToString(),
                new Rectangle( 1010, 413, 220, 64 ),
                FontMode.RightJustify,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri64" ) } );
            

            // Custom format "#0" prints no decimals and at least one digit, so a value of 66.7
            // shows as "67%" and 0 shows as "0%".
            string variableText = AppSettingsManager.AppSettings.WinPercentage.ToString("#0") + "%";
            // Drawn in the 100-size font in its own box between x 1280 and 1480, to the right of
            // the game counters.
            batch.DrawWrappedString( variableText, new Rectangle( 1280, 325, 200, 100 ),
                FontMode.Center,
                VerticalAlign.Center,
                Color.White,
                false,
                new BMFont[] { AssetHelper.GetBMFont( "fonts/calibri100" ) } );
        }
    }
}
