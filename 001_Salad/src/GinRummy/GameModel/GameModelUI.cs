/*
 * Runs the on-screen play of a two-player gin rummy round, treating player index 0 as the human
 * and index 1 as the opponent. Each frame Update reads taps, steps the base model's state machine
 * through DoNext once the timer for the current GameState runs out, and passes every card its
 * target position. Draw then paints the cards, the deadwood panel, the knock, gin and undercut
 * banners, the animated score holders, the eased scores and any warning text. StateTime is zeroed
 * whenever DoNext succeeds, so every timed step and slide is measured from the start of the
 * current state. GetButtonState decides which buttons show, and ButtonSelected turns clicks into
 * the same DoNext calls that taps make.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using Salad;

using GinRummy;

namespace GinRummy.GameModel
{
    /// <summary>
    /// Screen-level layer over GameModel: it owns layout, timing and rendering, and leaves game
    /// rules to the base class through DoNext.
    /// </summary>
    public class GameModelUI : GameModel
    {
        /// <summary>
        /// Indices into the button array that Initialize passes for mainDraw. Each value must match
        /// the position of its GameButton in that array, so reordering one means reordering the
        /// other.
        /// </summary>
        const int KNOCK_BUTTON = 0;
        const int PASS_BUTTON = 1;
        const int GIN_BUTTON = 2;
        const int BIG_GIN_BUTTON = 3;
        const int HOME_BUTTON = 4;
        const int SCORE_BUTTON = 5;
        const int HUMAN_NAME_BUTTON = 6;
        const int COMPUTER_NAME_BUTTON = 7;
        /// <summary>
        /// GetMeldColor multiplies the player index by this, so with six meld colors, indices 0-2
        /// belong to player 0 and 3-5 to player 1.
        /// </summary>
        const int MAX_MELDS_PER_PLAYER = 3;
        
        /// <summary>
        /// Top-left of the deadwood panel. The knock, pass, gin and big gin buttons all sit at the
        /// same offset from it, and GetButtonState hides the knock button whenever gin, big gin or
        /// pass applies.
        /// </summary>
        static Vector2 DEADWOOD_POS = new Vector2(1115, 321);

        /// <summary>
        /// Top-left of the human's info plate, in mainDraw's 1600x960 coordinates; knock banners,
        /// score holders and bonus labels are all placed relative to it.
        /// </summary>
        static Vector2 PLAYER_INFO_POS = new Vector2(190, 590);

        /// <summary>
        /// Top-left of the opponent's info plate; the opponent's banners slide downward from here,
        /// while the human's slide upward.
        /// </summary>
        static Vector2 COMPUTER_INFO_POS = new Vector2(190, 230);

        /// <summary>
        /// Anchor of the draw pile stack; cards in the pile are nudged up and to the right in
        /// groups of eight from this point.
        /// </summary>
        static Vector2 DECK_POS = new Vector2(580, 380);
        
        /// <summary>
        /// Every discard pile card is given this single position, so the pile shows as one stack.
        /// </summary>
        static Vector2 DISCARD_POS = new Vector2(815, 380);

        static Color SCORE_COLOR = Color.White;
        
        /// <summary>
        /// During the first 500 ms of RecordScoresTally the score holders slide out; the numbers in
        /// them count up over the next ANIMATE_SCORE_NUMBER_TIME.
        /// </summary>
        static TimeSpan ANIMATE_SCORE_HOLDER_TIME = TimeSpan.FromMilliseconds(500);

        static TimeSpan ANIMATE_SCORE_NUMBER_TIME = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// During RecordScoresAnimate, the holder of the player with more deadwood slides linearly
        /// onto the other player's plate over this time.
        /// </summary>
        static TimeSpan ANIMATE_MOVE_HOLDERS = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// Update leaves GameState.Knocked once StateTime passes this; GetKnockPosition slides the
        /// banner in over the first KNOCK_FADE_IN_TIME and back over the last KNOCK_FADE_TIME.
        /// </summary>
        static TimeSpan KNOCK_TIME = TimeSpan.FromMilliseconds(2000);

        static TimeSpan KNOCK_FADE_IN_TIME = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// Written as a literal 2000 - 250, so it must be kept in step with KNOCK_TIME and
        /// KNOCK_FADE_TIME by hand.
        /// </summary>
        static TimeSpan KNOCK_FADE_OUT_TIME = TimeSpan.FromMilliseconds(2000 - 250);

        static TimeSpan KNOCK_FADE_TIME = TimeSpan.FromMilliseconds(250);

        static TimeSpan UNDERCUT_TIME = TimeSpan.FromMilliseconds(2000);

        static TimeSpan UNDERCUT_FADE_IN_TIME = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// Same arrangement as the knock timings: 1750 ms equals UNDERCUT_TIME minus
        /// UNDERCUT_FADE_TIME, kept in step by hand.
        /// </summary>
        static TimeSpan UNDERCUT_FADE_OUT_TIME = TimeSpan.FromMilliseconds(2000 - 250);

        static TimeSpan UNDERCUT_FADE_TIME = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// Slide time of the opponent's pass banner, both in and out.
        /// </summary>
        static TimeSpan PASS_FADE_TIME = TimeSpan.FromMilliseconds(250);
        
        /// <summary>
        /// A warning stays 3.2 s in total, fading in over its first 0.5 s and out over its last 0.5
        /// s.
        /// </summary>
        static TimeSpan WARNING_MESSAGE_TIME = TimeSpan.FromMilliseconds(3200);

        static TimeSpan WARNING_MESSAGE_FADE_TIME = TimeSpan.FromMilliseconds(500);

        #region state
        /// <summary>
        /// UpdateCards assigns this size to every card each frame, so changing it changes every
        /// hand and pile at once.
        /// </summary>
        CardSize CardSize { get { return CardSize.Extra150; } }

        /// <summary>
        /// Virtual 1600x960 canvas used for normal play; all position constants above are in these
        /// units.
        /// </summary>
        public DrawMode mainDraw = new DrawMode(1600, 960);

        /// <summary>
        /// Narrow 320x768 mode. While it is active, Draw paints only a title image and a message,
        /// and it has no buttons.
        /// </summary>
        DrawMode snapDraw = new DrawMode(320, 768);

        /// <summary>
        /// Time spent in the current GameState. DoNext zeroes it on success, and Update only
        /// advances it while no card is marked, so every timed step waits while any card is marked.
        /// </summary>
        TimeSpan StateTime = TimeSpan.Zero;

        /// <summary>
        /// Starts at one second, past PASS_FADE_TIME, so Draw paints no fading pass banner before
        /// any pass has happened. Draw zeroes it while the banner is up.
        /// </summary>
        TimeSpan FadeTime = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Semi-transparent tints (alpha 128), two players times MAX_MELDS_PER_PLAYER slots; a
        /// card's meldColorIndex picks one.
        /// </summary>
        Color[] meldColors = new Color[6]{
            new Color(162, 013, 008, 128),  // red
            new Color(000, 090, 045, 128),  // green
            new Color(000, 040, 060, 128),  // blue
            new Color(230, 190, 95, 128),   // yellow
            new Color(080, 000, 140, 128),  // purple
            new Color(030, 080, 100, 128)}; // teal

        ScoreDialog scoreDialog;

        DeadwoodInfoDialog deadwoodDialog;

        /// <summary>
        /// Set by OnResize after it calls RemoveAdvertising.
        /// </summary>
        bool needToResetAd = false;

        TimeSpan displayAdTimer;

        TimeSpan interstitialAdTimer;

        /// <summary>
        /// Displayed score, eased toward HumanPlayer.CurrentScore by Update and rounded by Draw;
        /// OnVisibleChanged snaps it to the real value.
        /// </summary>
        float PlayerScoreEma;

        float OpponentScoreEma;

        /// <summary>
        /// Null means no warning; ShowWarning sets it and HideWarning clears it.
        /// </summary>
        string WarningMessage;

        /// <summary>
        /// Age of the current warning; both the expiry in Update and the fade in Draw read it.
        /// </summary>
        TimeSpan WarningMessageTime;

        /// <summary>
        /// True if any card in either hand, the discard pile or the draw pile is marked; with no
        /// State it is false. Taps, state timers and the knock, pass, gin and big gin buttons all
        /// wait while it is true.
        /// </summary>
        public bool AnyMarkedCards
        {
            get
            {
                if (State == null)
                {
                    return false;
                }

                foreach (Player player in State.Players)
                {
                    foreach (Card card in player.Hand)
                    {
                        if (card.Marked)
                        {
                            return true;
                        }
                    }
                }

                foreach (Card card in State.DiscardPile)
                {
                    if (card.Marked)
                    {
                        return true;
                    }
                }

                foreach (Card card in State.DrawPile)
                {
                    if (card.Marked)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion state

        #region initialize

        public GameModelUI(JalviNo game)
            : base(game)
        {            
        }

        /// <summary>
        /// Builds the buttons after base.Initialize. The array order fixes each button's index and
        /// must follow the constants at the top of the class.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The four deadwood-panel buttons share one position. Only the knock button has a text
            // key spelled "GameModel/Kock", and the pass button has no click sound.
            InitializeDrawMode(mainDraw, new[] 
            {
                new GameButton(DEADWOOD_POS + new Vector2(185, 275), "gamemodel/knockbutton", game.GetResourceString("GameModel/Kock"),
                    "fonts/calibri36", null, false, "sounds/button"), // knock
                new GameButton(DEADWOOD_POS + new Vector2(185, 275), "gamemodel/passbutton", game.GetResourceString("GameModel/Pass"),
                    "fonts/calibri36", null, false, null), // pass
                new GameButton(DEADWOOD_POS + new Vector2(185, 275), "gamemodel/ginbutton", game.GetResourceString("GameModel/Gin"),
                    "fonts/calibri36", null, false, "sounds/button"), // gin
                new GameButton(DEADWOOD_POS + new Vector2(185, 275), "gamemodel/bigginbutton", game.GetResourceString("GameModel/BigGin"),
                    "fonts/calibri36", null, false, "sounds/button"), // bigGin
                new GameButton(new Vector2(70, 70), "gamemodel/homebutton", null,
                    null, null, false , "sounds/button", 0.75f), // home
                new GameButton(new Vector2(1530, 70), "gamemodel/scorebutton", null,
                    null, null, false , "sounds/button", 0.75f), // score
                new GameButton(PLAYER_INFO_POS + new Vector2(122, 80), "gamemodel/namebutton", null,
                    null, null, false , "sounds/button"), // human name
                new GameButton(COMPUTER_INFO_POS + new Vector2(256, 80), "gamemodel/namebutton",  null,
                    null, null, false , "sounds/button") // computer name
            });

            // The snap mode gets no buttons.
            InitializeDrawMode(snapDraw, null);

            // Both dialogs are registered as children and then shown with ChildFadeIn when a round
            // ends or the score button is pressed.
            scoreDialog = new ScoreDialog(game);
            RegisterChild(scoreDialog);

            deadwoodDialog = new DeadwoodInfoDialog(game);
            RegisterChild(deadwoodDialog);
        }

        #endregion initialize

        #region advertising

        /// <summary>
        /// A back press first closes an open input dialog. Only when none is showing does it act
        /// like the home button.
        /// </summary>
        internal override void OnBackButton()
        {
            if (MainActivity.Current.InputDialogVisible)
            {
                MainActivity.Current.HideInputDialog();
                return;
            }

            ButtonSelected(HOME_BUTTON);
        }

        /// <summary>
        /// After a resize, advertising is removed and needToResetAd is set.
        /// </summary>
        public override void OnResize()
        {
            base.OnResize();

            RemoveAdvertising();
            needToResetAd = true;
        }

        public void SetupAdvertising()
        {
            RemoveAdvertising();
        }

        public void RemoveAdvertising()
        {
        }

        /// <summary>
        /// When the screen is disabled, the rename input dialog is closed.
        /// </summary>
        protected override void OnEnabledChanged(Object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);

            if (!Enabled)
            {
                CloseDialogs();
            }
        }

        /// <summary>
        /// On becoming visible, the background is picked by the saved style index, and the cards
        /// and scores jump to their current values with no animation.
        /// </summary>
        protected override void OnVisibleChanged(Object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);

            if (Visible)
            {
                game.SetBackgroundImage("gamemodel/background" + AppSettingsManager.AppSettings.BackgroundStyleIndex);
                // UpdateCards runs with an empty GameTime before ResetCardsToFinalPos, so each
                // card has been given this frame's target through Update before FinishAnimation is
                // called on it.
                UpdateCards(new GameTime(), false);
                ResetCardsToFinalPos();
                // Setting the eased scores to the real ones stops the score from counting up again
                // each time the screen returns.
                PlayerScoreEma = State.HumanPlayer.CurrentScore;
                OpponentScoreEma = State.OpponentPlayer.CurrentScore;
            }
        }

        #endregion advertising

        #region user input

        public override void ButtonSelected(int button)
        {
            // If the user knocks from holding a card over the discard pile, the discard pile will re-render and the
            // card will snap to the normal discard pile location, not the holding spot.
            // This is a bit confusing, so instead we will find the highest card in our deadwood to discard when the
            // user knocks.

            if (button == KNOCK_BUTTON || button == GIN_BUTTON)
            {
                // The deadwood cards are sorted by ascending rummy value, so the loop ends holding
                // the highest one. For example, deadwood worth 3, 10 and 7 is visited as 3, 7, 10,
                // and the 10 is discarded. OrderBy is stable, so among equal values the last in
                // hand order wins.
                Card highestDeadwoodCard = null;
                foreach (Card card in State.HumanPlayer.Hand
                    .Where(card => State.HumanPlayer.IsCardDeadwood(card))
                    .OrderBy(card => card.GetRummyCardValue()))
                {
                    highestDeadwoodCard = card;
                }

                // If the hand has no deadwood card, a knock or gin press falls through and the
                // method returns without acting.
                if (highestDeadwoodCard != null)
                {
                    DoNext(DrawType.Empty, highestDeadwoodCard, true);
                    return;
                }
            }
            else
            if (button == BIG_GIN_BUTTON)
            {
                // Big gin knocks with no card selected, so nothing is discarded. Draw labels a gin
                // hand of 11 cards as big gin.
                DoNext(DrawType.Empty, null, true);
                return;
            }
            else
            if (button == PASS_BUTTON)
            {
                DoNext(DrawType.Pass);
                return;
            }
            else
            if (button == HOME_BUTTON)
            {
                game.StartTransition("mainMenu");
                return;
            }
            else
            if (button == SCORE_BUTTON)
            {
                OpenUpScoreDialog();
                return;
            }
            else
            if (button == HUMAN_NAME_BUTTON || button == COMPUTER_NAME_BUTTON)
            {
                // One handler serves both name plates; the flag picks which setting the new name
                // goes into.
                RenamePlayer(button == HUMAN_NAME_BUTTON);
                return;
            }
        }

        /// <summary>
        /// The rename dialog is closed before the score dialog fades in, so the two never show
        /// together.
        /// </summary>
        public void OpenUpScoreDialog()
        {
            CloseDialogs();
            scoreDialog.ChildFadeIn();
        }

        void CloseDialogs()
        {
            CloseRenamePlayer();
            RemoveAdvertising();
        }

        /// <summary>
        /// Example: the second meld (index 1) of player 1 gives 1 * 3 + 1 = 4. A meld not in the
        /// player's list has IndexOf -1, so it gives playerIndex * 3 - 1.
        /// </summary>
        int GetMeldColor(int playerIndex, Meld meld)
        {
            int meldIndex = State.Players[playerIndex].Melds.IndexOf(meld);
            return playerIndex * MAX_MELDS_PER_PLAYER + meldIndex;
        }

        /// <summary>
        /// Works out each button's look from the current turn, GameState, the human's knock and
        /// pass flags and whether any card is marked. For the knock button the branch order
        /// matters, because the earlier branches hide it in favour of the buttons that share its
        /// position.
        /// </summary>
        protected override GameButtonState GetButtonState(int button)
        {
            #region knock
            if (button == KNOCK_BUTTON)
            {
                // When big gin or gin applies, the knock button hides so the big gin or gin button
                // at the same spot is seen instead.
                if (State.CurrentPlayerIndex == 0
                    && !AnyMarkedCards
                    && State.GameState == GameState.AskForDiscard
                    && State.HumanPlayer.CanKnock
                    && State.HumanPlayer.CanKnockBigGin)
                {
                    // This button becomes a big gin button.
                    return GameButtonState.NonClickableInvisible;
                }
                else
                if (State.CurrentPlayerIndex == 0
                    && !AnyMarkedCards
                    && State.GameState == GameState.AskForDiscard
                    && State.HumanPlayer.CanKnock
                    && State.HumanPlayer.CanKnockGin)
                {
                    // This button becomes a gin button.
                    return GameButtonState.NonClickableInvisible;
                }
                else
                if (State.CurrentPlayerIndex == 0
                    && State.HumanPlayer.CanPass
                    && State.OpponentPlayer.CardsDrawn.Count == 0
                    && !AnyMarkedCards
                    && State.GameState == GameState.AskForDraw)
                {
                    // This button becomes a pass button.
                    return GameButtonState.NonClickableInvisible;
                }
                else
                if (State.CurrentPlayerIndex == 0
                    && State.HumanPlayer.CanPass && State.OpponentPlayer.CardsDrawn.Count == 0)
                {
                    // This button becomes a pass button.
                    return GameButtonState.NonClickableInvisible;
                }
                else
                if (State.CurrentPlayerIndex == 0
                    && !AnyMarkedCards
                    && State.GameState == GameState.AskForDiscard
                    && State.HumanPlayer.CanKnock
                    && !State.HumanPlayer.CanPass
                    && !State.HumanPlayer.CanKnockBigGin
                    && !State.HumanPlayer.CanKnockGin)
                {
                    return GameButtonState.ClickableNormal;
                }
                else
                {
                    return GameButtonState.NonClickableGrey;
                }
            }
            #endregion knock
                
            #region pass
            if (button == PASS_BUTTON)
            {
                // Pass is offered only on the human's turn while the human can pass and the
                // opponent has drawn nothing. Inside that window it greys out unless the state is
                // AskForDraw with no marked card.
                if (State.CurrentPlayerIndex == 0 && State.HumanPlayer.CanPass && State.OpponentPlayer.CardsDrawn.Count == 0)
                {
                    if (!AnyMarkedCards && State.GameState == GameState.AskForDraw)
                    {
                        return GameButtonState.ClickableNormal;
                    }
                    else
                    {
                        return GameButtonState.NonClickableGrey;
                    }
                }
                else
                {
                    return GameButtonState.NonClickableInvisible;
                }
            }
            #endregion pass

            #region BigGin
            if (button == BIG_GIN_BUTTON)
            {
                // Same conditions as the first knock branch, so the big gin button appears exactly
                // when the knock button steps aside for it.
                if (State.CurrentPlayerIndex == 0
                    && !AnyMarkedCards
                    && State.GameState == GameState.AskForDiscard
                    && State.HumanPlayer.CanKnock
                    && State.HumanPlayer.CanKnockBigGin)
                {
                    return GameButtonState.ClickableNormal;
                }
                else
                {
                    return GameButtonState.NonClickableInvisible;
                }
            }
            #endregion BigGin

            #region GIN
            if (button == GIN_BUTTON)
            {
                // Same conditions as the second knock branch; the gin button appears when the
                // knock button steps aside for gin.
                if (State.CurrentPlayerIndex == 0
                    && !AnyMarkedCards
                    && State.GameState == GameState.AskForDiscard
                    && State.HumanPlayer.CanKnock
                    && State.HumanPlayer.CanKnockGin)
                {
                    return GameButtonState.ClickableNormal;
                }
                else
                {
                    return GameButtonState.NonClickableInvisible;
                }
            }
            #endregion GIN

            #region scoreboard names
            if (button == HUMAN_NAME_BUTTON || button == COMPUTER_NAME_BUTTON)
            {
                // The name buttons take taps but stay invisible; Draw paints the names themselves
                // over the plates.
                return GameButtonState.ClickableInvisible;
            }
            #endregion scoreboard names

            #region default
            // Every other button, including home and score, is always clickable.
            return GameButtonState.ClickableNormal;
            #endregion default
        }

        public void RenamePlayer(bool isHuman)
        {
            // The callback runs when the input dialog returns a name. Empty input leaves both
            // names as they were; the human's name goes to SaladSettings and the opponent's to
            // AppSettings.
            MainActivity.Current.ShowInputDialog((string name) =>
            {
                if (name.Length > 0)
                {
                    if (isHuman)
                        AppSettingsManager.SaladSettings.PlayerName = name;
                    else
                        AppSettingsManager.AppSettings.ComputerName = name;
                }
            });
        }

        public void CloseRenamePlayer()
        {
            MainActivity.Current.HideInputDialog();
        }

        #endregion user input

        #region game

        public override bool DoNext(DrawType drawType = DrawType.Empty, Card cardSelected = null, bool knock = false)
        {
            // StateTime restarts only when the base model accepts the command, so a refused tap or
            // an early call does not restart the current state's timer.
            bool didCommandSucceed = base.DoNext(drawType, cardSelected, knock);
            if (didCommandSucceed)
            {
                StateTime = TimeSpan.Zero;
            }

            // The state is checked after the call whether or not it succeeded, so Warning1 appears
            // every time the model stands in GameState.Draw after a DoNext.
            if (State.GameState == GameState.Draw)
            {
                ShowWarning(game.GetResourceString("GameModel/Warning1"));
            }

            return didCommandSucceed;
        }

        #endregion game
        
        #region update
        /// <summary>
        /// Per frame, in order: base update, taps, timers, the state step, card targets, score
        /// easing and warning expiry. Dealing returns early and skips the steps after it for that
        /// frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            UpdateUserInput(gameTime);

            displayAdTimer += gameTime.ElapsedGameTime;

            interstitialAdTimer += gameTime.ElapsedGameTime;
            
            // StateTime and FadeTime only advance while no card is marked. Long card animations
            // are switched off on the first such frame outside DealCards.
            if (!AnyMarkedCards)
            {
                StateTime += gameTime.ElapsedGameTime;
                FadeTime += gameTime.ElapsedGameTime;

                if (State.GameState != GameState.DealCards)
                {
                    Card.UseLongAnimations = false;
                }
            }

            #region update state
            // Dealing takes one frame: long animations are switched on, the model deals, every
            // card is stacked on the deck, and UpdateCards with dealAnimation sends them out to
            // the hands.
            if (State.GameState == GameState.DealCards)
            {
                Card.UseLongAnimations = true;

                DoNext(DrawType.Empty, null, false);
                // ResetCardsToDeckPile comes after DoNext so it stacks the cards that DoNext has
                // just put in the hands.
                ResetCardsToDeckPile();
                game.SoundsEngine.PlaySoundEffect("sounds/deal");
                UpdateCards(gameTime, true);
                return;
            }
            else
            if (State.GameState == GameState.Draw)
            {
                // The Draw state lasts 2.5 s of unmarked time before the next step.
                if (StateTime > TimeSpan.FromMilliseconds(2500))
                {
                    DoNext();
                }
            }
            else
            if (State.GameState == GameState.Knocked)
            {
                // Advertising is removed for the whole knock banner. After KNOCK_TIME the model
                // moves on and CacheInterstitialAd is called.
                RemoveAdvertising();
                if (StateTime > KNOCK_TIME)
                {
                    DoNext();
                    CacheInterstitialAd();
                }
            }
            else
            if (State.GameState == GameState.ThrowingOff)
            {
                if (StateTime > TimeSpan.FromMilliseconds(1500))
                {
                    DoNext();
                }
            }
            else
            if (State.GameState == GameState.Undercut)
            {
                if (StateTime > UNDERCUT_TIME)
                {
                    DoNext();
                }
            }
            else
            if (State.GameState == GameState.RecordScoresTally)
            {
                // Score display timings: tally for 3 s, then RecordScoresAnimate for 2 s, then
                // RecordScoresAdd for 1 s. Draw and GetScoreBoxPosition match these windows.
                if (StateTime >= TimeSpan.FromMilliseconds(3000))
                {
                    DoNext();
                }
            }
            else
            if (State.GameState == GameState.RecordScoresAnimate)
            {
                if (StateTime >= TimeSpan.FromMilliseconds(2000))
                {
                    DoNext();
                }
            }
            else
            if (State.GameState == GameState.RecordScoresAdd)
            {
                if (StateTime >= TimeSpan.FromMilliseconds(1000))
                {
                    DoNext();
                }
            }
            else
            if (State.GameState == GameState.RoundComplete || State.GameState == GameState.GameComplete)
            {
                // After 2 s at the end of a round or game, an interstitial is shown for a round or
                // cached for a game. Then the deadwood dialog opens if ShowDeadwoodInfo is set, or
                // the score dialog otherwise.
                if (StateTime >= TimeSpan.FromMilliseconds(2000))
                {
                    if (State.GameState == GameState.RoundComplete)
                    {
                        ShowInterstitialAd();
                    }
                    else
                    {
                        CacheInterstitialAd();
                    }

                    if (AppSettingsManager.AppSettings.ShowDeadwoodInfo)
                    {
                        CloseDialogs();
                        SetupDeadwoodInfo();
                        deadwoodDialog.ChildFadeIn();
                    }
                    else
                    {
                        OpenUpScoreDialog();
                    }
                }
            }
            else
            {
                // Every other state is stepped with a parameterless DoNext after 500 ms of
                // unmarked time; the base model decides what that means in each state.
                if (!AnyMarkedCards && StateTime > TimeSpan.FromMilliseconds(500))
                {
                    DoNext();
                }
            }
            #endregion update state

            UpdateCards(gameTime, false);

            // Each frame the shown score moves a quarter of the way to the real one and snaps once
            // it is within 4 points. Example: real 100, shown 60 gives 70, then 77.5, then 83.1.
            // The speed depends on frame rate, not elapsed time.
            float threshold = 4.0f;

            if (Math.Abs(State.HumanPlayer.CurrentScore - PlayerScoreEma) < threshold)
            {
                PlayerScoreEma = State.HumanPlayer.CurrentScore;
            }
            else
            {
                PlayerScoreEma += (State.HumanPlayer.CurrentScore - PlayerScoreEma) * .25f;
            }

            if (Math.Abs(State.OpponentPlayer.CurrentScore - OpponentScoreEma) < threshold)
            {
                OpponentScoreEma = State.OpponentPlayer.CurrentScore;
            }
            else
            {
                OpponentScoreEma += (State.OpponentPlayer.CurrentScore - OpponentScoreEma) * .25f;
            }

            // The warning clock only runs while a message is up. It is cleared once it passes
            // WARNING_MESSAGE_TIME, after Draw has faded it to zero.
            if (WarningMessage != null)
            {
                WarningMessageTime += gameTime.ElapsedGameTime;
                if (WarningMessageTime > WARNING_MESSAGE_TIME)
                {
                    HideWarning();
                }
            }
        }

        /// <summary>
        /// If the previous game has finished, an interstitial is shown before the base starts the
        /// new one. The null check covers the first game, when there is no State.
        /// </summary>
        public override void NewGame()
        {
            // show ad before the next game.
            if (State != null && State.GameState == GameState.GameComplete)
            {
                ShowInterstitialAd();
            }
            
            base.NewGame();
        }

        #endregion update

        #region advertising
        async void CacheInterstitialAd()
        {
        }

        async void ShowInterstitialAd()
        {
        }
        #endregion advertising

        #region warning messages

        void ShowWarning(String warning)
        {
            // The clock restarts on every call, so a new message fades in from zero even if one
            // was already on screen.
            WarningMessageTime = TimeSpan.Zero;
            WarningMessage = warning;
        }

        void HideWarning()
        {
            WarningMessage = null;
        }
        #endregion warning messages

        #region update user input
        /// <summary>
        /// Only new presses count, and only on the human's turn with no marked card. Each tap that
        /// hits a pile or a hand card ends the loop, so at most one such action happens per frame.
        /// </summary>
        void UpdateUserInput(GameTime gameTime)
        {
            TouchCollection collection = GetTrueTouchState();

            foreach (TouchLocation location in collection)
            {
                if (location.State == TouchLocationState.Pressed)
                {
                    // tapped your own card on your turn, so do something.
                    if (State.CurrentPlayerIndex == 0 && !AnyMarkedCards)
                    {
                        if (State.GameState == GameState.AskForDraw)
                        {
                            if (State.DrawPile.Count > 0)
                            {
                                // The top card of the draw pile is its last element, and it is
                                // hit-tested at its current RenderPos, which may still be
                                // animating.
                                if (State.DrawPile[State.DrawPile.Count - 1].GetBounds(State.DrawPile[State.DrawPile.Count - 1].RenderPos).Contains((int)location.Position.X, (int)location.Position.Y))
                                {
                                    if (DoNext(DrawType.DrawFromDeck))
                                    {
                                        HideWarning();
                                    }
                                    else
                                    {
                                        // A refused draw from the deck shows Warning2, and a
                                        // refused draw from the discard pile shows Warning3. A
                                        // successful draw hides any warning.
                                        ShowWarning(game.GetResourceString("GameModel/Warning2"));
                                    }

                                    break;
                                }
                            }
                            if (State.DiscardPile.Count > 0)
                            {
                                if (State.DiscardPile[State.DiscardPile.Count - 1].GetBounds(State.DiscardPile[State.DiscardPile.Count - 1].RenderPos).Contains((int)location.Position.X, (int)location.Position.Y))
                                {
                                    if (DoNext(DrawType.DrawFromDiscard))
                                    {
                                        HideWarning();
                                    }
                                    else
                                    {
                                        ShowWarning(game.GetResourceString("GameModel/Warning3"));
                                    }

                                    break;
                                }
                            }
                        }
                        else if (State.GameState == GameState.AskForDiscard)
                        {
                            // Hand cards are tried from last to first because Draw paints them in
                            // order, so where cards overlap the visible top one gets the tap.
                            for (int index = State.Players[0].Hand.Count - 1; index >= 0; --index)
                            {
                                Card card = State.Players[0].Hand[index];
                                if (card.GetBounds(card.RenderPos).Contains((int)location.Position.X, (int)location.Position.Y))
                                {
                                    DoNext(DrawType.Empty, card);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion update user input

        #region cards
        /// <summary>
        /// Stacks every card on the deck so UpdateCards can send them out from one place. One
        /// shared index runs through the draw pile, the discard pile and both hands (each hand
        /// reversed), and each group of eight moves the stack by (3, -3). For example, index 17
        /// gives 17 / 8 = 2, so the offset is (6, -6). Meld marks are cleared for the deal.
        /// </summary>
        void ResetCardsToDeckPile()
        {
            // put them all in the same place
            int index = 0;
            foreach (Card card in State.DrawPile)
            {
                card.RenderPos = DECK_POS + ((float)(index / 8) * new Vector2(3, -3));
                card.ShowMeldMark = false;
                index++;
            }

            foreach (Card card in State.DiscardPile)
            {
                card.RenderPos = DECK_POS + ((float)(index / 8) * new Vector2(3, -3));
                card.ShowMeldMark = false;
                index++;
            }

            for (int i = State.Players[1].Hand.Count - 1; i >= 0; i--)
            {
                Card card = State.Players[1].Hand[i];
                card.RenderPos = DECK_POS + ((float)(index / 8) * new Vector2(3, -3));
                card.ShowMeldMark = false;
                index++;
            }

            for (int i = State.Players[0].Hand.Count - 1; i >= 0; i--)
            {
                Card card = State.Players[0].Hand[i];
                card.RenderPos = DECK_POS + ((float)(index / 8) * new Vector2(3, -3));
                card.ShowMeldMark = false;
                index++;
            }
        }

        /// <summary>
        /// Calls FinishAnimation on every card in both hands and both piles.
        /// </summary>
        void ResetCardsToFinalPos()
        {
            for (int i = 0; i < State.Players[0].Hand.Count; ++i)
            {
                State.Players[0].Hand[i].FinishAnimation();
            }

            for (int i = 0; i < State.Players[1].Hand.Count; ++i)
            {
                State.Players[1].Hand[i].FinishAnimation();
            }

            foreach (Card card in State.DrawPile)
            {
                card.FinishAnimation();
            }
            foreach (Card card in State.DiscardPile)
            {
                card.FinishAnimation();
            }
        }

        /// <summary>
        /// Gives every card its target position, size, face and glow for this frame. With
        /// dealAnimation, the hand positions are collected first and then applied alternately
        /// between the two hands.
        /// </summary>
        void UpdateCards(GameTime gameTime, bool dealAnimation)
        {
            int cardOverlap = 120;
            // cardWidth is worked out from the starting overlap of 120, before any reveal changes
            // it, so the first card's x stays (1210 - 1440) / 2 + 264 = 149 in both layouts.
            int cardWidth = cardOverlap * 12;

            // Depends on enum order: every GameState from ThrowingOff onward shows the opponent's
            // cards. Those cards are also packed tighter, at an overlap of 100.
            bool opponentReveal = ((int)State.GameState >= (int)GameState.ThrowingOff);
            if (opponentReveal)
            {
                cardOverlap = 100;
            }

            int xAcc = 0;
            Dictionary<Card, Vector2> vectorDict = new Dictionary<Card, Vector2>();

            // First pass over the human hand: each card is reset, then marked with the color of
            // any meld that contains it. This must finish before the layout loop, which compares
            // neighbours' meld marks.
            for (int i = 0; i < State.Players[0].Hand.Count; ++i)
            {
                Card card = State.Players[0].Hand[i];
                card.ShowMeldMark = false;
                card.DrawState = CardDrawState.Normal;
                card.meldColorIndex = 0;
                if (State.Players[0].Melds != null)
                {
                    foreach (Meld meld in State.Players[0].Melds)
                    {
                        if (meld.ContainsCard(card))
                        {
                            card.ShowMeldMark = true;
                            card.meldColorIndex = GetMeldColor(0, meld);
                        }
                    }
                }
            }

            for (int i = 0; i < State.Players[0].Hand.Count; ++i)
            {
                Card card = State.Players[0].Hand[i];
                card.DrawState = CardDrawState.Normal;
                card.Revealed = true;
                card.Size = CardSize;
                // The y value is offset by the current DrawMode's Y translation divided by its
                // scale, so the hand is placed relative to the mode's BaseHeight whatever
                // translation is applied.
                Vector2 pos = new Vector2((1210 - cardWidth) / 2 + xAcc + (int)(264), DrawMode.BaseHeight - 200 + DrawMode.Translate.Y / DrawMode.Scale.Y);

                if (dealAnimation)
                {
                    vectorDict[card] = pos;
                }
                else
                {
                    card.Update(gameTime, pos);
                }
                xAcc += cardOverlap;

                // Once hands are revealed, a gap of one overlap is added wherever the next card's
                // meld color or mark differs. Example: 10 cards in groups of 3, 3 and 4 at an
                // overlap of 100 have two gaps, so the last card sits at 149 + 900 + 200 = 1249.
                if (i < State.HumanPlayer.Hand.Count - 1
                    && (card.meldColorIndex != State.HumanPlayer.Hand[i + 1].meldColorIndex || (card.ShowMeldMark != State.HumanPlayer.Hand[i + 1].ShowMeldMark))
                    && opponentReveal)
                {
                    xAcc += cardOverlap;
                }
            }

            xAcc = 0;

            // Meld marks on the opponent's cards are only set once revealed, so their grouping
            // stays hidden while the cards are face down.
            for (int i = 0; i < State.Players[1].Hand.Count; ++i)
            {
                Card card = State.Players[1].Hand[i];
                card.ShowMeldMark = false;
                card.DrawState = CardDrawState.Normal;
                card.meldColorIndex = 0;
                if (State.Players[1].Melds != null)
                {
                    if (opponentReveal)
                    {
                        foreach (Meld meld in State.Players[1].Melds)
                        {
                            if (meld.ContainsCard(card))
                            {
                                card.ShowMeldMark = true;
                                card.meldColorIndex = GetMeldColor(1, meld);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < State.Players[1].Hand.Count; ++i)
            {
                Card card = State.Players[1].Hand[i];
                card.DrawState = CardDrawState.Normal;
                card.Revealed = opponentReveal;
                card.Size = CardSize;
                // The opponent's row is at y 0, across the top.
                Vector2 pos = new Vector2((1210 - cardWidth) / 2 + xAcc + (int)(264), 0);

                if (dealAnimation)
                {
                    vectorDict[card] = pos;
                }
                else
                {
                    card.Update(gameTime, pos);
                }

                xAcc += cardOverlap;

                if (i < State.OpponentPlayer.Hand.Count - 1
                    && (card.meldColorIndex != State.OpponentPlayer.Hand[i + 1].meldColorIndex || (card.ShowMeldMark != State.OpponentPlayer.Hand[i + 1].ShowMeldMark))
                    && opponentReveal)
                {
                    xAcc += cardOverlap;
                }
            }

            // This loop reads the first ten cards of each hand and alternates Update calls, human
            // then opponent, for each position.
            if (dealAnimation)
            {
                for (int i = 0; i < 10; ++i)
                {
                    Card cardA = State.Players[1].Hand[i];
                    Card cardB = State.Players[0].Hand[i];
                    cardB.Update(gameTime, vectorDict[cardB]);
                    cardA.Update(gameTime, vectorDict[cardA]);
                }
            }

            int index = 0;
            // The draw pile steps by (2, -2) per eight cards here, while ResetCardsToDeckPile uses
            // (3, -3). A card placed by the reset therefore starts at that spot and is updated
            // toward this one.
            foreach (Card card in State.DrawPile)
            {
                card.Revealed = false;
                card.ShowMeldMark = false;
                card.DrawState = CardDrawState.Normal;
                card.Size = CardSize;
                card.Update(gameTime, DECK_POS + ((float)(index / 8) * new Vector2(2, -2)));
                index++;
            }

            // On the human's turn to draw, with HighlightPossibleMelds on and a possible meld
            // found, that meld's cards and the top discard glow. This runs after the hand loops
            // have set DrawState to Normal, so the glow holds for this frame.
            Boolean DrawPileHighlightedCard = false;
            if (State.CurrentPlayerIndex == 0 && State.GameState == GameState.AskForDraw)
            {
                DrawPileHighlightedCard = State.CurrentPlayer.PossibleMeld != null && AppSettingsManager.AppSettings.HighlightPossibleMelds;
                if (DrawPileHighlightedCard)
                {
                    foreach (Card card in State.CurrentPlayer.PossibleMeld.Cards)
                    {
                        card.DrawState = CardDrawState.LightGlow;
                    }
                }
            }
            for (int i = 0; i < State.DiscardPile.Count; i++)
            {
                Card card = State.DiscardPile[i];
                card.Revealed = true;
                card.ShowMeldMark = false;
                card.Size = CardSize;
                card.Update(gameTime, DISCARD_POS);
                if (DrawPileHighlightedCard && i == State.DiscardPile.Count - 1)
                {
                    card.DrawState = CardDrawState.LightGlow;
                }
                else
                {
                    card.DrawState = CardDrawState.Normal;
                }
            }
        }
        #endregion cards

        /// <summary>
        /// Returns a banner position that slides 74 px toward the table: upward from
        /// PLAYER_INFO_POS + (43, 15) for the human, downward from COMPUTER_INFO_POS + (43, 40) for
        /// the opponent. The slide eases with a cube. Example: 125 ms into Knocked gives 0.5^3 =
        /// 0.125, about 9 px; at 1875 ms it gives 1 - 0.5^3 = 0.875.
        /// </summary>
        public Vector2 GetKnockPosition(bool human, bool undercut = false)
        {
            float factor = 1.0f;
            if (undercut)
            {
                if (StateTime < UNDERCUT_FADE_IN_TIME)
                {
                    factor = (float)(StateTime.TotalSeconds / UNDERCUT_FADE_TIME.TotalSeconds);
                    factor = (float)Math.Pow(factor, +3);
                }
                else if (StateTime >= UNDERCUT_FADE_OUT_TIME && StateTime <= UNDERCUT_TIME)
                {
                    factor = (float)((StateTime.TotalSeconds - UNDERCUT_FADE_OUT_TIME.TotalSeconds) / UNDERCUT_FADE_TIME.TotalSeconds);
                    factor = Math.Max(0f, 1.0f - (float)Math.Pow(factor, +3));
                }
            }
            else
            {
                // Without undercut, the factor only changes during GameState.Knocked; in any other
                // state it stays at 1, so the banner sits fully out.
                if (State.GameState == GameState.Knocked && StateTime < KNOCK_FADE_IN_TIME)
                {
                    factor = (float)(StateTime.TotalSeconds / KNOCK_FADE_TIME.TotalSeconds);
                    factor = (float)Math.Pow(factor, +3);
                }
                else if (State.GameState == GameState.Knocked && StateTime >= KNOCK_FADE_OUT_TIME && StateTime <= KNOCK_TIME)
                {
                    factor = (float)((StateTime.TotalSeconds - KNOCK_FADE_OUT_TIME.TotalSeconds) / KNOCK_FADE_TIME.TotalSeconds);
                    factor = (float)Math.Max(0f, 1.0f - (float)Math.Pow(factor, +3));
                }
            }

            if (human)
            {
                // At factor 1 the human's banner is at (233, 531) and the opponent's at (233,
                // 344).
                return PLAYER_INFO_POS + new Vector2(43, 15) + factor * new Vector2(0, -(int)(74.0f));
            }
            else
            {
                return COMPUTER_INFO_POS + new Vector2(43, 40) + factor * new Vector2(0, (int)(74.0f));
            }
        }

        /// <summary>
        /// Works out where a player's score holder is drawn. factor raises the holder 70 px from
        /// its plate, using the same cube easing as the banners. moveFactor carries the holder of
        /// the player with more deadwood linearly onto the other player's holder.
        /// </summary>
        public Vector2 GetScoreBoxPosition(bool human)
        {
            float factor = 1.0f;
            float moveFactor = 0.0f; // 0-based, 1 is destination location

            if (State.GameState == GameState.RecordScoresTally && StateTime < ANIMATE_SCORE_HOLDER_TIME)
            {
                factor = (float)(StateTime.TotalSeconds / ANIMATE_SCORE_HOLDER_TIME.TotalSeconds);
                factor = (float)Math.Pow(factor, +3);
            }
            else if (State.GameState == GameState.RecordScoresAdd)
            {
                // In RecordScoresAdd the holder slides back in over 500 ms, and the clamp keeps it
                // at rest afterwards. From RoundComplete onward it stays fully in.
                factor = (float)(StateTime.TotalSeconds / ANIMATE_SCORE_HOLDER_TIME.TotalSeconds);
                factor = Math.Max(0f, 1.0f - (float)Math.Pow(factor, +3));
            }
            else if ((int)State.GameState >= (int)GameState.RoundComplete)
            {
                factor = 0;
            }

            if (State.GameState == GameState.RecordScoresAnimate)
            {
                if (StateTime < ANIMATE_MOVE_HOLDERS)
                {
                    moveFactor = (float)(StateTime.TotalSeconds / ANIMATE_MOVE_HOLDERS.TotalSeconds);
                }
                else
                {
                    moveFactor = 1;
                }
            }
            else if ((int)State.GameState >= (int)GameState.RecordScoresAdd)
            {
                moveFactor = 1;
            }

            // At rest, the human holder is at (417, 600) and the opponent's at (223, 270). Fully
            // out they are at (417, 530) and (223, 340).
            Vector2 playerPos = PLAYER_INFO_POS + new Vector2(227, 10) + factor * new Vector2(0, -(int)(70.0f));
            Vector2 computerPos = COMPUTER_INFO_POS + new Vector2(33, 40) + factor * new Vector2(0, (int)(70.0f));

            if (human)
            {
                // Only a holder with strictly more deadwood moves. On a tie, both stay at their
                // own plates.
                if ((int)State.GameState >= (int)GameState.RecordScoresAnimate && State.OpponentPlayer.CurrentDeadWoodScore < State.HumanPlayer.CurrentDeadWoodScore)
                {
                    return playerPos + moveFactor * (computerPos - playerPos);
                }
                else
                {
                    return playerPos;
                }
            }
            else
            {
                if ((int)State.GameState >= (int)GameState.RecordScoresAnimate && State.HumanPlayer.CurrentDeadWoodScore < State.OpponentPlayer.CurrentDeadWoodScore)
                {
                    return computerPos + moveFactor * (playerPos - computerPos);
                }
                else
                {
                    return computerPos;
                }
            }
        }
        
        /// <summary>
        /// Draws the snap screen or the full table. On the table, layer order is cards, deadwood
        /// panel, banners, score holders, pile count, pass banner, plates, buttons, names, turn
        /// glow, bonus label, then warning.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (DrawMode == snapDraw)
            {
                GraphicsDevice.Clear(new Color(26, 73, 83));

                Texture2D title = AssetHelper.GetTexture("language/title");
                // The title is scaled to the full snap width with its aspect kept, rounded to the
                // nearest pixel, and centred vertically.
                int height = (int)(((float)DrawMode.BaseWidth / title.Width) * title.Height + 0.5f);
                batch.Draw(title, new Rectangle(0, (DrawMode.BaseHeight - height) / 2, DrawMode.BaseWidth, height), Color.White);

                batch.DrawWrappedString(game.GetResourceString("SnapMessage"), new Rectangle(20, 520, 280, 80), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
            }
            else
            {
                // Hands are drawn under the piles except in AskForDiscard, when they are drawn on
                // top, so a hand card overlapping a pile then shows above it.
                if (State.GameState != GameState.AskForDiscard)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        foreach (Card card in State.Players[i].Hand)
                        {
                            card.Draw(batch);
                        }
                    }                    
                }
                foreach (Card card in State.DrawPile)
                {
                    card.Draw(batch);
                }
                foreach (Card card in State.DiscardPile)
                {
                    card.Draw(batch);
                }
                if (State.GameState == GameState.AskForDiscard)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        foreach (Card card in State.Players[i].Hand)
                        {
                            card.Draw(batch);
                        }
                    }
                }
                // While sorting after the deal, marked cards in the first ten positions are drawn
                // again on top, from the last position down, alternating between players.
                if (State.GameState == GameState.DealSortCards)
                {
                    for (int j = 9; j >= 0; j -= 1)
                    {
                        for (int index = 0; index < 2; ++index)
                        {
                            Card card = State.Players[index].Hand[j];
                            if (card.Marked)
                            {
                                card.Draw(batch);
                            }
                        }
                    }
                }
                batch.Draw(AssetHelper.GetTexture("gamemodel/deadwood"), DEADWOOD_POS, Color.White);
                // The human's deadwood is shown on the left of the panel and the constant 10 on
                // the right.
                batch.DrawWrappedString(State.Players[0].CurrentDeadWoodScore.ToString(), new Rectangle((int)(DEADWOOD_POS.X) + 68, (int)(DEADWOOD_POS.Y) + 138, 70, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                batch.DrawWrappedString((10).ToString(), new Rectangle((int)(DEADWOOD_POS.X) + 230, (int)(DEADWOOD_POS.Y) + 138, 70, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                batch.DrawWrappedString(game.GetResourceString("GameModel/DeadWood"), new Rectangle((int)(DEADWOOD_POS.X + 15), (int)371, (int)(340), 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                // Only one knock banner is drawn, in this priority: human gin, opponent gin, human
                // knock, then the opponent's knock as the default.
                if (State.GameState == GameState.Knocked)
                {
                    if (State.HumanPlayer.HadGin)
                    {
                        Texture2D buttonTexture = AssetHelper.GetTexture("gamemodel/humangin");
                        string str = game.GetResourceString("GameModel/Gin");
                        // A gin hand of 11 cards is labelled big gin, matching the big gin button,
                        // which knocks without discarding.
                        if (State.HumanPlayer.Hand.Count == 11)
                        {
                            // add big
                            str = game.GetResourceString("GameModel/BigGin");
                        }
                        Vector2 position = GetKnockPosition(true);
                        batch.Draw(buttonTexture, position, Color.White);
                        batch.DrawWrappedString(str, new Rectangle((int)(position.X + 57), (int)position.Y + 10, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White , true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                    else
                    if (State.OpponentPlayer.HadGin)
                    {
                        Texture2D buttonTexture = AssetHelper.GetTexture("gamemodel/gin");
                        string str = game.GetResourceString("GameModel/Gin");
                        if (State.OpponentPlayer.Hand.Count == 11)
                        {
                            // add big
                            str = game.GetResourceString("GameModel/BigGin");
                        }
                        Vector2 position = GetKnockPosition(false);
                        batch.Draw(buttonTexture, position, Color.White);
                        batch.DrawWrappedString(str, new Rectangle((int)(position.X + 57), (int)position.Y + 14, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White , true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                    else
                    if (State.HumanPlayer.Knocked)
                    {
                        string str = game.GetResourceString("GameModel/Kock");
                        Vector2 position = GetKnockPosition(true);
                        batch.Draw(AssetHelper.GetTexture("gamemodel/humanknock"), position, Color.White);
                        batch.DrawWrappedString(str, new Rectangle((int)(position.X + 57), (int)position.Y + 10, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                    else
                    {
                        string str = game.GetResourceString("GameModel/Kock");
                        Vector2 position = GetKnockPosition(false);
                        batch.Draw(AssetHelper.GetTexture("gamemodel/knock"), position, Color.White);
                        batch.DrawWrappedString(str, new Rectangle((int)(position.X + 57), (int)position.Y + 14, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White , true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                }
                else
                if (State.GameState == GameState.Undercut)
                {
                    // The undercut banner goes on the plate of the player who did not knock, when
                    // that player's deadwood is no greater than the knocker's; equal deadwood
                    // counts as an undercut here.
                    if (State.HumanPlayer.Knocked && State.OpponentPlayer.CurrentDeadWoodScore <= State.HumanPlayer.CurrentDeadWoodScore)
                    {
                        string str = game.GetResourceString("GameModel/UnderCut");
                        Vector2 position = GetKnockPosition(false, true);
                        batch.Draw(AssetHelper.GetTexture("gamemodel/undercut"), position, Color.White);
                        batch.DrawWrappedString(str, new Rectangle((int)(position.X + 57), (int)position.Y + 10, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                    else
                    if (State.OpponentPlayer.Knocked && State.HumanPlayer.CurrentDeadWoodScore <= State.OpponentPlayer.CurrentDeadWoodScore)
                    {
                        string str = game.GetResourceString("GameModel/UnderCut");
                        Vector2 position = GetKnockPosition(true, true);
                        batch.Draw(AssetHelper.GetTexture("gamemodel/humanundercut"), position, Color.White);
                        batch.DrawWrappedString(str, new Rectangle((int)(position.X + 57), (int)position.Y + 10, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                }
                
                // Score holders show from RecordScoresTally onward; this relies on enum order.
                if ((int)State.GameState >= (int)GameState.RecordScoresTally)
                {
                    float animateAmountOn = 1;
                    // animateAmountOn stays 0 while the holders slide out, then rises to 1 over
                    // the next second, and remains 1 after that because the initial value is not
                    // overwritten. Example: human deadwood 18 at StateTime 1000 ms gives 0.5, so
                    // the box shows (int)(9 + 0.5) = 9.
                    if (State.GameState == GameState.RecordScoresTally)
                    {
                        if (StateTime < ANIMATE_SCORE_HOLDER_TIME)
                        {
                            animateAmountOn = 0;
                        }
                        else if (StateTime < ANIMATE_SCORE_HOLDER_TIME + ANIMATE_SCORE_NUMBER_TIME)
                        {
                            animateAmountOn = (float)((StateTime.TotalSeconds - ANIMATE_SCORE_HOLDER_TIME.TotalSeconds) / ANIMATE_SCORE_NUMBER_TIME.TotalSeconds);
                        }
                    }

                    Texture2D scoreHolderTexture = AssetHelper.GetTexture("gamemodel/scoreholder");

                    // Once the holders have met, only the holder at the lower-deadwood player's
                    // plate is drawn, showing the difference. Example: human 5 and opponent 17
                    // shows 12 at the human plate. On a tie nothing is drawn.
                    if (State.GameState == GameState.RecordScoresAnimate && StateTime >= ANIMATE_MOVE_HOLDERS)
                    {
                        if (State.HumanPlayer.CurrentDeadWoodScore < State.OpponentPlayer.CurrentDeadWoodScore)
                        {
                            batch.Draw(scoreHolderTexture, GetScoreBoxPosition(true), Color.White);
                            Vector2 pos = GetScoreBoxPosition(true) + new Vector2(70, 50);
                            batch.DrawWrappedString(String.Format("{0}", State.OpponentPlayer.CurrentDeadWoodScore - State.HumanPlayer.CurrentDeadWoodScore), new Rectangle((int)(pos.X - 40), (int)(pos.Y - 38), 80, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                        }
                        else if (State.OpponentPlayer.CurrentDeadWoodScore < State.HumanPlayer.CurrentDeadWoodScore)
                        {
                            batch.Draw(scoreHolderTexture, GetScoreBoxPosition(false), Color.White);
                            Vector2 pos = GetScoreBoxPosition(false) + new Vector2(70, 50);
                            batch.DrawWrappedString(String.Format("{0}", State.HumanPlayer.CurrentDeadWoodScore - State.OpponentPlayer.CurrentDeadWoodScore), new Rectangle((int)(pos.X - 40), (int)(pos.Y - 32), 80, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                        }
                    }
                    else if ((int)State.GameState >= (int)GameState.RecordScoresAdd)
                    {
                        if (State.HumanPlayer.CurrentDeadWoodScore < State.OpponentPlayer.CurrentDeadWoodScore)
                        {
                            batch.Draw(scoreHolderTexture, GetScoreBoxPosition(true), Color.White);
                            Vector2 pos = GetScoreBoxPosition(true) + new Vector2(70, 50);
                            batch.DrawWrappedString(String.Format("{0}", State.OpponentPlayer.CurrentDeadWoodScore - State.HumanPlayer.CurrentDeadWoodScore), new Rectangle((int)(pos.X - 40), (int)(pos.Y - 38), 80, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                        }
                        else if (State.OpponentPlayer.CurrentDeadWoodScore < State.HumanPlayer.CurrentDeadWoodScore)
                        {
                            batch.Draw(scoreHolderTexture, GetScoreBoxPosition(false), Color.White);
                            Vector2 pos = GetScoreBoxPosition(false) + new Vector2(70, 50);
                            batch.DrawWrappedString(String.Format("{0}", State.HumanPlayer.CurrentDeadWoodScore - State.OpponentPlayer.CurrentDeadWoodScore), new Rectangle((int)(pos.X - 40), (int)(pos.Y - 32), 80, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                        }
                    }
                    else if (animateAmountOn > 0)
                        {
                        batch.Draw(scoreHolderTexture, GetScoreBoxPosition(true), Color.White);
                        Vector2 pos1 = GetScoreBoxPosition(true) + new Vector2(70, 50);
                        batch.DrawWrappedString(String.Format("{0}", (int)(animateAmountOn * State.HumanPlayer.CurrentDeadWoodScore + 0.5f)), new Rectangle((int)(pos1.X - 40), (int)(pos1.Y - 38), 80, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                        batch.Draw(scoreHolderTexture, GetScoreBoxPosition(false), Color.White);
                        Vector2 pos2 = GetScoreBoxPosition(false) + new Vector2(70, 50);
                        batch.DrawWrappedString(String.Format("{0}", (int)(animateAmountOn * State.OpponentPlayer.CurrentDeadWoodScore + 0.5f)), new Rectangle((int)(pos2.X - 40), (int)(pos2.Y - 32), 80, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                }

                // A remaining-card count is drawn on the top draw pile card when 1 to 9 cards are
                // left, but only while the game waits for a draw or a discard.
                if (State.DrawPile.Count > 0 && State.DrawPile.Count < 10)
                {
                    if (State.GameState == GameState.AskForDiscard || State.GameState == GameState.AskForDraw)
                    {
                        Vector2 textPos = State.DrawPile[State.DrawPile.Count - 1].RenderPos + new Vector2(75, 100);

                        batch.DrawWrappedString(String.Format("{0}", State.DrawPile.Count), new Rectangle((int)(textPos.X - 40), (int)(textPos.Y - 32), 80, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

                    }
                }

                // The opponent's pass banner shows while the opponent has passed and nobody has
                // drawn, unless the human has passed too on a hand the human started. While it is
                // up, FadeTime stays at zero, so the else branch below can play a slide-out for
                // PASS_FADE_TIME once the condition ends.
                if (State.OpponentPlayer.DidPass && State.OpponentPlayer.CardsDrawn.Count == 0 && State.HumanPlayer.CardsDrawn.Count == 0
                    && (!State.HumanPlayer.DidPass || State.StartingPlayerIndex == 1))
                {
                    float factor = 1;
                    if (StateTime < PASS_FADE_TIME)
                    {
                        factor = (float)(StateTime.TotalSeconds / PASS_FADE_TIME.TotalSeconds);
                        factor = (float)Math.Pow(factor, +3);
                    }
                
                    Vector2 pos = COMPUTER_INFO_POS + new Vector2(43, 40) + factor * new Vector2(0, (int)(74.0f));
                    batch.Draw(AssetHelper.GetTexture("gamemodel/pass"), pos, Color.White);
                    batch.DrawWrappedString(game.GetResourceString("GameModel/Pass"), new Rectangle((int)(pos.X + 57), (int)pos.Y + 10, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                    FadeTime = TimeSpan.Zero;
                }
                else
                {
                    float factor = 1;
                    if (FadeTime < PASS_FADE_TIME)
                    {
                        factor = (float)(StateTime.TotalSeconds / PASS_FADE_TIME.TotalSeconds);
                        factor = 1.0f - (float)Math.Pow(factor, +3);

                        Vector2 pos = COMPUTER_INFO_POS + new Vector2(43, 40) + factor * new Vector2(0, (int)(74.0f));
                        batch.Draw(AssetHelper.GetTexture("gamemodel/pass"), pos, Color.White);
                        batch.DrawWrappedString(game.GetResourceString("GameModel/Pass"), new Rectangle((int)(pos.X + 57), (int)pos.Y + 10, 200, 58), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                    }
                }

                // The human plate is the same texture flipped horizontally, so the human's score
                // is right-justified while the opponent's is left-justified.
                batch.Draw(AssetHelper.GetTexture("gamemodel/infoholder"), PLAYER_INFO_POS, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 1.0f);
                // The eased scores are rounded half up for display.
                batch.DrawWrappedString(String.Format("{0}", (int)(PlayerScoreEma + 0.5)), new Rectangle((int)(PLAYER_INFO_POS.X + 260), (int)(PLAYER_INFO_POS.Y + 39), 100, 56), FontMode.RightJustify, VerticalAlign.Center, SCORE_COLOR, true, AssetHelper.GetBMFont("fonts/calibri64"));
                batch.Draw(AssetHelper.GetTexture("gamemodel/infoholder"), COMPUTER_INFO_POS, Color.White);
                batch.DrawWrappedString(String.Format("{0}", (int)(OpponentScoreEma + 0.5)), new Rectangle((int)(COMPUTER_INFO_POS.X + 35), (int)(COMPUTER_INFO_POS.Y + 39), 100, 56), FontMode.LeftJustify, VerticalAlign.Center, SCORE_COLOR, true, AssetHelper.GetBMFont("fonts/calibri64"));

                // Buttons are drawn before the names so the names appear over the invisible name
                // buttons.
                DrawAllButtons();

                batch.DrawWrappedString(AppSettingsManager.SaladSettings.PlayerName, new Rectangle((int)(PLAYER_INFO_POS.X + 25), (int)(PLAYER_INFO_POS.Y + 39), 220, 56), FontMode.LeftJustify, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
                batch.DrawWrappedString(AppSettingsManager.AppSettings.ComputerName, new Rectangle((int)(COMPUTER_INFO_POS.X + 155), (int)(COMPUTER_INFO_POS.Y + 39), 220, 56), FontMode.LeftJustify, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
        
                // The glow marks whose turn it is.
                if (State.CurrentPlayerIndex == 0)
                {
                    batch.Draw(AssetHelper.GetTexture("gamemodel/infoglow"), PLAYER_INFO_POS, Color.White);
                }
                else
                {
                    batch.Draw(AssetHelper.GetTexture("gamemodel/infoglow"), COMPUTER_INFO_POS, Color.White);
                }

                if (State.GameState == GameState.RoundComplete && (State.HumanPlayer.Knocked || State.OpponentPlayer.Knocked))
                {
                    // factor is -0.5 at the start of the state and grows by 1 per second without
                    // limit, so the label drifts (150, -150) per second for the human or (-150,
                    // 150) for the opponent. Example: at 1.5 s the human label is at (660, 370).
                    float factor = (float)((StateTime.TotalSeconds - ANIMATE_SCORE_HOLDER_TIME.TotalSeconds) / ANIMATE_SCORE_NUMBER_TIME.TotalSeconds);
                    Player currentPlayer = State.CurrentPlayer;
                    Player otherPlayer = State.Players[(State.CurrentPlayerIndex + 1) % 2];
                    int num = 0;
                    Vector2 pos = COMPUTER_INFO_POS;
                    // A bonus is labelled only when the other player has lower deadwood and had
                    // gin: 25 with 10 cards, 31 otherwise. In every other knocked round the 25
                    // undercut bonus is placed at the current player's plate.
                    if (otherPlayer.CurrentDeadWoodScore < currentPlayer.CurrentDeadWoodScore)
                    {
                        if (otherPlayer.HadGin)
                        {
                            if (otherPlayer.Hand.Count == 10)
                            {
                                num = 25; // gin bonus
                            }
                            else
                            {
                                num = 31; // big gin bonus
                            }
                            // (CurrentPlayerIndex + 1) % 2 is the other player's index, so the gin
                            // bonus label goes on that player's plate: the human's when it is 0.
                            if ((State.CurrentPlayerIndex + 1) % 2 == 0)
                            {
                                pos = PLAYER_INFO_POS + new Vector2(320, -70) + factor * new Vector2(150, -150);
                            }
                            else
                            {
                                pos = COMPUTER_INFO_POS + new Vector2(0, 100) + factor * new Vector2(-150, 150);
                            }
                        }
                    }
                    else
                    {
                        num = 25; // undercut bonus
                        // The undercut bonus goes on the current player's plate.
                        if (State.CurrentPlayerIndex % 2 == 0)
                        {
                            pos = PLAYER_INFO_POS + new Vector2(320, -70) + factor * new Vector2(150, -150);
                        }
                        else
                        {
                            pos = COMPUTER_INFO_POS + new Vector2(0, 100) + factor * new Vector2(-150, 150);
                        }
                    }
                    if (num > 0)
                    {
                        batch.DrawWrappedString(String.Format(game.GetResourceString("GameModel/PlusScore"), num), new Rectangle((int)(pos.X), (int)(pos.Y), 150, 36), FontMode.LeftJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont("fonts/calibri36"));
                    }
                }

                if (WarningMessage != null)
                {
                    // Alpha ramps up over the first 0.5 s and down over the last 0.5 s. Example:
                    // at 0.25 s the factor is 0.5; at 3.0 s it is 1 - (3.0 - 3.2 + 0.5) / 0.5 =
                    // 0.4. Multiplying Color.White scales all four channels.
                    float factor = 1.0f;
                    if (WarningMessageTime < WARNING_MESSAGE_FADE_TIME)
                    {
                        factor = (float)(WarningMessageTime.TotalSeconds / WARNING_MESSAGE_FADE_TIME.TotalSeconds);
                    }
                    else if (WarningMessageTime > WARNING_MESSAGE_TIME - WARNING_MESSAGE_FADE_TIME)
                    {
                        factor = 1.0f - (float)((WarningMessageTime - WARNING_MESSAGE_TIME + WARNING_MESSAGE_FADE_TIME).TotalSeconds / WARNING_MESSAGE_FADE_TIME.TotalSeconds);
                    }
                    batch.DrawWrappedString(WarningMessage, new Rectangle(748, 236, 500, 128), FontMode.Center, VerticalAlign.Center, Color.White * factor, true, AssetHelper.GetBMFont("fonts/calibri36"));
                }
            }           
        }

        #region load / save
        /// <summary>
        /// Loading and saving only pass through to the base model; this class stores nothing of its
        /// own.
        /// </summary>
        public override void LoadSettings(Dictionary<String, Object> dict)
        {
            base.LoadSettings(dict);
        }

        public override void SaveSettings(Dictionary<String, Object> dict)
        {
            base.SaveSettings(dict);
        }
        #endregion load / save
    }
}
