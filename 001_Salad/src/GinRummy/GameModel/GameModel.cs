/*
 * Runs a two-player gin rummy game as a state machine over one shared FullState. Callers invoke
 * DoNext repeatedly, and each handler moves cards between the draw pile, discard pile and hands,
 * recomputes melds, plays a sound and sets the next GameState. A round goes from deal, sort and
 * first discard to alternating draw and discard until a knock or a nearly empty draw pile, then
 * lay-offs, an undercut test and a three-step scoring phase before the next deal or game end. When
 * the current player is an AIPlayer, its own choices replace the arguments given to DoNext, and
 * AppSettings statistics are updated along the way.
 */
using System;
using System.Collections.Generic;
using GinRummy.GameModel;
using Microsoft.Xna.Framework;
using Salad;
using System.Linq;

namespace GinRummy.GameModel
{
    public class GameModel : JalviNoComponent, IAppSettings
    {
        public static Random Rand = new SaladRandom();

        /// <summary>
        /// Round summary filled by SetupDeadwoodInfo; it stays null until that method runs and is
        /// replaced, not updated, on each call.
        /// </summary>
        public DeadwoodInfo Info;

        public const int NUM_PLAYERS = 2;
        public const int HUMAN_PLAYER = 0;
        public const int OPPONENT_PLAYER = 1;
        public const int DEAL_CARDS = 10;
        /// <summary>
        /// Knocking together with a discard is accepted only when the deadwood left after the
        /// discard is at or below this value.
        /// </summary>
        public const int DEADWOOD_KNOCK_LIMIT = 10;
        /// <summary>
        /// Added when the knocker's deadwood is strictly lower and the knocker went gin holding 10
        /// cards; BIG_GIN_BONUS applies to a gin with any other hand size, such as 11 cards after
        /// knocking without a discard.
        /// </summary>
        public const int GIN_BONUS = 25;
        public const int BIG_GIN_BONUS = 31;
        /// <summary>
        /// Added to the deadwood difference when the non-knocker's deadwood is equal to or lower
        /// than the knocker's.
        /// </summary>
        public const int UNDERCUT_BONUS = 25;
        public const int GAME_BONUS = 100;
        public const int LINE_BONUS = 25;
        public bool GameOver;

        public FullState State;

        /// <summary>
        /// False when no state exists, after ResetGame sets Empty, and once the game has reached
        /// GameComplete.
        /// </summary>
        public bool GameInProgress
        {
            get { return State != null && State.GameState != GameState.Empty && State.GameState != GameState.GameComplete; }
        }

        public GameModel(JalviNo game) : base(game)
        {
        }

        /// <summary>
        /// Replaces any previous state entirely; GamesPlayed is incremented here but only written
        /// to storage when a later step calls AppSettingsManager.SaveSettings.
        /// </summary>
        public virtual void NewGame()
        {
            State = new FullState();
            State.NewGame();
            AppSettingsManager.AppSettings.GamesPlayed++;
        }

        public void ResetGame()
        {
            // Keeps the FullState object but marks it Empty, so GameInProgress reports false and
            // DoNext finds no matching case and returns false.
            if (State != null)
                State.GameState = GameState.Empty;
        }

        /// <summary>
        /// Tests whether the top discard would join a meld for the current player by melding a
        /// hypothetical hand, then restores the real hand. When several melds contain the card, the
        /// last one in Melds wins because the loop never stops at the first match. PossibleMeld
        /// stays null when the discard pile is empty.
        /// </summary>
        private void RecalculatePossibleMeld()
        {
            State.CurrentPlayer.PossibleMeld = null;

            if (State.DiscardPile == null || State.DiscardPile.Count == 0) return;

            Card topCard = State.DiscardPile[State.DiscardPile.Count - 1];

            List<Card> currentHand = State.CurrentPlayer.Hand;
            // The hand is copied before the discard is added, so the real list stays untouched and
            // can be put back afterwards.
            State.CurrentPlayer.Hand = new List<Card>(currentHand);
            State.CurrentPlayer.Hand.Add(topCard);

            // Melds are computed with true here for human and AI players alike, unlike the restore
            // step below.
            State.CurrentPlayer.CalculateMelds(true);

            foreach (Meld meld in State.CurrentPlayer.Melds)
            {
                if (meld.ContainsCard(topCard))
                {
                    State.CurrentPlayer.PossibleMeld = meld;
                }
            }

            // Putting the hand back is not enough on its own: melds must be recomputed, or the
            // Melds and deadwood of the hypothetical hand would remain.
            State.CurrentPlayer.Hand = currentHand;
            State.CurrentPlayer.CalculateMelds(State.CurrentPlayer is AIPlayer);
        }

        /// <summary>
        /// Advances the game by one step for the current GameState. Only AskForDraw reads drawType
        /// and only AskForDiscard reads cardSelected and knock. Returns true when a step was taken;
        /// false means nothing changed, for example an illegal draw type, a discard step with
        /// neither a card nor a valid knock, GameComplete, or a state with no case such as Empty.
        /// </summary>
        public virtual bool DoNext(DrawType drawType = DrawType.Empty, Card cardSelected = null, bool knock = false)
        {
            GameState currentGameState = State.GameState;

            switch (currentGameState)
            {
                case GameState.DealCards:
                    return doDeal();

                case GameState.DealSortCards:
                    return doDealSortCards();

                case GameState.DealFirstDiscard:
                    return doDealFirstDiscard();

                case GameState.AskForDraw:
                    return doAskForDraw(drawType);

                case GameState.AskForDiscard:
                    return doAskForDiscard(cardSelected, knock);

                case GameState.Draw:
                    return doDraw();

                case GameState.Knocked:
                    return doKnocked();

                case GameState.ThrowingOff:
                    return doThrowingOff();

                case GameState.Undercut:
                    return doUndercut();

                case GameState.RecordScoresTally:
                    return doRecordScoresTally();

                case GameState.RecordScoresAnimate:
                    return doRecordScoresAnimate();

                case GameState.RecordScoresAdd:
                    return doRecordScoresAdd();

                case GameState.RoundComplete:
                    return doRoundComplete();

                case GameState.GameComplete:
                    return doGameComplete();
            }

            return false;

        }

        /// <summary>
        /// Undercut changes nothing itself; doRecordScoresAdd decides undercut scoring again from
        /// the deadwood scores.
        /// </summary>
        private bool doUndercut()
        {
            State.GameState = GameState.RecordScoresTally;
            return true;
        }

        private bool doDeal()
        {
            if (State.GameState == GameState.DealCards)
            {
                State.Deal();

                // The starting player alternates each round: with a stored start index of 0,
                // player 0 moves first now and the stored index becomes 1 for the next deal.
                State.CurrentPlayerIndex = State.StartingPlayerIndex;
                State.StartingPlayerIndex = (State.StartingPlayerIndex + 1) % NUM_PLAYERS;

                foreach (Player player in State.Players)
                {
                    player.ResetRound();

                    // Only AI hands get melds here; the human's melds are computed in the next
                    // step, DealSortCards.
                    if (player is AIPlayer)
                    {
                        player.CalculateMelds(true);
                    }
                    else
                    {
                        foreach (Card card in player.Hand)
                            card.Marked = true;
                    }
                }

                State.GameState = GameState.DealSortCards;

                return true;
            }

            return false;
        }

        private bool doDealSortCards()
        {
            if (State.GameState == GameState.DealSortCards)
            {
                State.HumanPlayer.CalculateMelds(false);
                State.GameState = GameState.DealFirstDiscard;
                return true;
            }

            return false;
        }

        private bool doDealFirstDiscard()
        {
            if (State.GameState == GameState.DealFirstDiscard)
            {
                // Last() is the top of the draw pile, matching doAskForDraw, which also draws the
                // last element.
                Card cardDiscard = State.DrawPile.Last();
                cardDiscard.Marked = true;
                State.DrawPile.Remove(cardDiscard);
                State.DiscardPile.Add(cardDiscard);

                State.HumanPlayer.CalculateMelds(false);
                State.GameState = GameState.AskForDraw;

                // Runs after the state becomes AskForDraw, so the first player to move gets the
                // possible meld for the new top discard.
                RecalculatePossibleMeld();

                return true;
            }

            return false;
        }

        private bool doAskForDraw(DrawType drawType)
        {
            if (State.GameState == GameState.AskForDraw)
            {
                // On an AI turn the passed drawType is ignored and replaced by the AI's own
                // choice, which must still pass the allowed-types check.
                if (State.CurrentPlayer is AIPlayer)
                    drawType = ((AIPlayer) State.CurrentPlayer).GetDrawType(State);

                // A rejected draw type returns false without changing anything, so the caller can
                // ask again.
                if (!State.GetAllowedDrawTypes().Contains(drawType)) return false;

                if (drawType == DrawType.DrawFromDiscard)
                {
                    // The top of the discard pile is its last element, the same card
                    // RecalculatePossibleMeld examined.
                    Card cardDraw = State.DiscardPile[State.DiscardPile.Count - 1];
                    cardDraw.Marked = true;

                    State.CurrentPlayer.Hand.Add(cardDraw);
                    State.CurrentPlayer.CardsDrawn.Add(cardDraw);
                    State.DiscardPile.Remove(cardDraw);

                    State.GameState = GameState.AskForDiscard;

                    // Melds are recomputed on the enlarged hand, so the discard step works with
                    // the deadwood of the hand as it now stands.
                    State.CurrentPlayer.CalculateMelds(State.CurrentPlayer is AIPlayer);

                    game.SoundsEngine.PlaySoundEffect("sounds/cardsit");
                    return true;
                }
                else if (drawType == DrawType.DrawFromDeck)
                {
                    Card cardDraw = State.DrawPile[State.DrawPile.Count - 1];
                    cardDraw.Marked = true;

                    State.CurrentPlayer.Hand.Add(cardDraw);
                    State.CurrentPlayer.CardsDrawn.Add(cardDraw);

                    State.DrawPile.Remove(cardDraw);

                    State.GameState = GameState.AskForDiscard;

                    State.CurrentPlayer.CalculateMelds(State.CurrentPlayer is AIPlayer);

                    game.SoundsEngine.PlaySoundEffect("sounds/cardsit");

                    return true;
                }
                else if (drawType == DrawType.Pass)
                {
                    // A pass leaves GameState at AskForDraw and only hands over the turn, so the
                    // next player is asked to draw with the same top discard.
                    State.CurrentPlayer.DidPass = true;

                    State.CurrentPlayerIndex = (State.CurrentPlayerIndex + 1) % NUM_PLAYERS;

                    game.SoundsEngine.PlaySoundEffect("sounds/pass");

                    RecalculatePossibleMeld();

                    return true;
                }
            }

            return false;
        }

        private bool doAskForDiscard(Card cardSelected, bool knock)
        {
            if (State.GameState == GameState.AskForDiscard)
            {
                // On an AI turn the AI supplies both the card and the knock flag, overriding the
                // arguments.
                if (State.CurrentPlayer is AIPlayer)
                    ((AIPlayer) State.CurrentPlayer).GetDiscard(State, out cardSelected, out knock);

                // A knock request from a player who cannot knock becomes a plain discard; with no
                // card selected the call then returns false.
                if (knock && !State.CurrentPlayer.CanKnock) knock = false;

                // Knocking without a discard keeps the drawn card in hand, which is why scoring
                // treats a gin with a hand size other than 10 as big gin.
                if (knock && cardSelected == null)
                {
                    State.GameState = GameState.Knocked;
                    State.CurrentPlayer.Knocked = true;

                    State.CurrentPlayer.HadGin = (State.CurrentPlayer.CurrentDeadWoodScore == 0);

                    // The turn index moves past the knocker, so in the Knocked, ThrowingOff and
                    // scoring handlers CurrentPlayer is the player who did not knock and the next
                    // index is the knocker.
                    State.CurrentPlayerIndex = (State.CurrentPlayerIndex + 1) % NUM_PLAYERS;

                    if (State.HumanPlayer.Knocked)
                    {
                        if (State.HumanPlayer.HadGin)
                        {
                            game.SoundsEngine.PlaySoundEffect("sounds/gin");

                        }
                        else
                        {
                            game.SoundsEngine.PlaySoundEffect("sounds/knock");
                        }
                    }
                    else
                    {
                        game.SoundsEngine.PlaySoundEffect("sounds/computerknock");
                    }

                    // The opponent's melds are recomputed with the default argument, whichever
                    // player knocked.
                    State.OpponentPlayer.CalculateMelds();

                    return true;
                }
                if (cardSelected != null)
                {
                    // The discarded card becomes the new top of the discard pile for the next
                    // player.
                    State.CurrentPlayer.Hand.Remove(cardSelected);
                    State.CurrentPlayer.CardsDiscarded.Add(cardSelected);
                    State.DiscardPile.Add(cardSelected);

                    State.CurrentPlayer.CalculateMelds(State.CurrentPlayer is AIPlayer);

                    cardSelected.Marked = true;

                    game.SoundsEngine.PlaySoundEffect("sounds/cardsit");

                    // With two or fewer cards left to draw, the round ends as a draw. This is
                    // checked before the knock branch, so a knock made with this discard is
                    // ignored and the round records no scores.
                    if (State.DrawPile.Count <= 2)
                    {
                        State.HumanPlayer.CalculateMelds();
                        State.OpponentPlayer.CalculateMelds();

                        State.GameState = GameState.Draw;
                        return true;
                    }
                    else if (knock && State.CurrentPlayer.CurrentDeadWoodScore <= DEADWOOD_KNOCK_LIMIT)
                    {
                        State.GameState = GameState.Knocked;
                        State.CurrentPlayer.Knocked = true;

                        State.CurrentPlayer.HadGin = (State.CurrentPlayer.CurrentDeadWoodScore == 0);

                        if (State.HumanPlayer.Knocked)
                        {
                            if (State.HumanPlayer.HadGin)
                            {
                                game.SoundsEngine.PlaySoundEffect("sounds/gin");

                            }
                            else
                            {
                                game.SoundsEngine.PlaySoundEffect("sounds/knock");

                            }
                        }
                        else
                        {
                            game.SoundsEngine.PlaySoundEffect("sounds/computerknock");
                        }

                        State.OpponentPlayer.CalculateMelds();
                        
                    }
                    else
                    {
                        // No knock, so play continues with the next player's draw.
                        State.GameState = GameState.AskForDraw;
                    }

                    // Advanced for every outcome, including Draw and Knocked, so later handlers
                    // find the knocker at the index after CurrentPlayerIndex.
                    State.CurrentPlayerIndex = (State.CurrentPlayerIndex + 1) % NUM_PLAYERS;

                    // Only a continuing turn needs the possible meld worked out for the new
                    // current player.
                    if (State.GameState == GameState.AskForDraw)
                    {
                        RecalculatePossibleMeld();
                    }

                    return true;
                }
            }

            return false;
        }

        private bool doDraw()
        {
            State.GameState = GameState.RoundComplete;
            return true;
        }

        /// <summary>
        /// Chooses between lay-offs, the undercut test and scoring. playerKnocker holds
        /// CurrentPlayer, which after the knock is the non-knocking player, and playerOtherPlayer
        /// is the one who knocked; the lay-off check matches the former's deadwood against the
        /// latter's melds.
        /// </summary>
        private bool doKnocked()
        {
            Player playerKnocker = State.CurrentPlayer;
            Player playerOtherPlayer = State.Players[(State.CurrentPlayerIndex + 1) % NUM_PLAYERS];

            // When the knocker went gin, no lay-offs are checked at all.
            if (!playerOtherPlayer.HadGin)
            {
                List<Card> cardsToThrowOff = new List<Card>();
                foreach (Card card in playerKnocker.Hand)
                {
                    if (playerKnocker.IsCardDeadwood(card))
                    {
                        foreach (Meld meld in playerOtherPlayer.Melds)
                        {
                            if (meld.CanAcceptCard(card))
                            {
                                meld.Cards.Add(card);
                                cardsToThrowOff.Add(card);
                            }
                        }
                    }
                }
                
                // Any card that fits sends the round to ThrowingOff, where the cards are moved;
                // otherwise the undercut test follows.
                if (cardsToThrowOff.Count > 0)
                {
                    State.GameState = GameState.ThrowingOff;
                }
                else
                {
                    // Ties count as undercuts because of the <= test: if the human knocks with 7
                    // deadwood and the opponent also holds 7, the state becomes Undercut.
                    if (State.HumanPlayer.Knocked &&
                        State.OpponentPlayer.CurrentDeadWoodScore <= State.HumanPlayer.CurrentDeadWoodScore)
                    {
                        State.GameState = GameState.Undercut;
                        return true;
                    }

                    // The undercut sound plays only in this branch, where the human undercuts the
                    // opponent's knock.
                    if (State.OpponentPlayer.Knocked &&
                        State.HumanPlayer.CurrentDeadWoodScore <= State.OpponentPlayer.CurrentDeadWoodScore)
                    {
                        State.GameState = GameState.Undercut;
                        game.SoundsEngine.PlaySoundEffect("sounds/undercut");

                        return true;
                    }

                    {
                        State.GameState = GameState.RecordScoresTally;
                    }
                }
            }
            else // playerOtherPlayer.HadGin == true
            {
                // After a gin the knocker's deadwood is 0, so this test succeeds only if the other
                // player also holds 0 deadwood.
                if (State.HumanPlayer.Knocked && State.OpponentPlayer.CurrentDeadWoodScore <= State.HumanPlayer.CurrentDeadWoodScore)
                {
                    State.GameState = GameState.Undercut;
                }
                else if (State.OpponentPlayer.Knocked && State.HumanPlayer.CurrentDeadWoodScore <= State.OpponentPlayer.CurrentDeadWoodScore)
                {
                    State.GameState = GameState.Undercut;
                    game.SoundsEngine.PlaySoundEffect("sounds/undercut");
                }
                else
                {
                    State.GameState = GameState.RecordScoresTally;
                }
            }

            return true;
        }

        /// <summary>
        /// Moves fitting deadwood from the non-knocker, held in playerKnocker, onto the knocker's
        /// melds and rebuilds the knocker's hand. It then runs the same undercut test as doKnocked
        /// on the updated deadwood.
        /// </summary>
        private bool doThrowingOff()
        {
            Player playerKnocker = State.CurrentPlayer;
            Player playerOtherPlayer = State.Players[(State.CurrentPlayerIndex + 1) % NUM_PLAYERS];

            if (!playerOtherPlayer.HadGin)
            {
                List<Card> cardsToThrowOff = new List<Card>();
                foreach (Card card in playerKnocker.Hand)
                {
                    if (playerKnocker.IsCardDeadwood(card))
                    {
                        foreach (Meld meld in playerOtherPlayer.Melds)
                        {
                            if (meld.CanAcceptCard(card))
                            {
                                meld.Cards.Add(card);
                                cardsToThrowOff.Add(card);
                                // Each card goes onto the first meld that accepts it, so no card
                                // is placed twice.
                                break;
                            }
                        }
                    }
                }

                // Splits the knocker's hand into deadwood and melded cards so the laid-off cards
                // can join the melded ones.
                List<Card> nonDeadWoodcards = new List<Card>(playerOtherPlayer.Hand);
                List<Card> deadwoodCards = new List<Card>();
                List<Card> cards = new List<Card>();
                foreach (Card card in nonDeadWoodcards)
                {
                    if (playerOtherPlayer.IsCardDeadwood(card))
                    {
                        deadwoodCards.Add(card);
                    }
                    else
                    {
                        cards.Add(card);
                    }
                }
                // Laid-off cards leave the non-knocker's hand, which lowers that player's
                // deadwood, and join the knocker's melded cards.
                foreach (Card card in cardsToThrowOff)
                {
                    card.Marked = true;
                    playerKnocker.Hand.Remove(card);
                    cards.Add(card);
                }
                playerOtherPlayer.Hand = cards;
                
                // Melds are computed before the knocker's deadwood is added back, so they are
                // built only from melded and laid-off cards; Hand then holds every card again with
                // no further recalculation.
                playerOtherPlayer.CalculateMelds();

                playerOtherPlayer.Hand.AddRange(deadwoodCards);
                // Recomputes the non-knocker's melds and deadwood now that the laid-off cards are
                // gone.
                playerKnocker.CalculateMelds();

            }


            // Uses the deadwood scores after the lay-offs; when the knocker had gin, they are the
            // same as in doKnocked.
            if (State.HumanPlayer.Knocked && State.OpponentPlayer.CurrentDeadWoodScore <= State.HumanPlayer.CurrentDeadWoodScore)
            {
                State.GameState = GameState.Undercut;
            }
            else if (State.OpponentPlayer.Knocked && State.HumanPlayer.CurrentDeadWoodScore <= State.OpponentPlayer.CurrentDeadWoodScore)
            {
                State.GameState = GameState.Undercut;

                game.SoundsEngine.PlaySoundEffect("sounds/undercut");
            }
            else
            {
                State.GameState = GameState.RecordScoresTally;
            }

            return true;
        }

        /// <summary>
        /// Tally and Animate only advance one state each, and Tally also plays a sound, so scoring
        /// takes three DoNext calls; the points are added in RecordScoresAdd.
        /// </summary>
        private bool doRecordScoresTally()
        {
            State.GameState = GameState.RecordScoresAnimate;

            game.SoundsEngine.PlaySoundEffect("sounds/scorecounter");

            return true;
        }

        private bool doRecordScoresAnimate()
        {
            State.GameState = GameState.RecordScoresAdd;
            return true;
        }

        /// <summary>
        /// Scores the round. As in doKnocked, playerKnocker is the non-knocker and
        /// playerOtherPlayer the knocker. If the knocker's deadwood is strictly lower, the knocker
        /// gets the difference, e.g. 4 against 19 gives 15, and a 10-card gin against 19 gives 44.
        /// Otherwise the non-knocker gets the difference plus UNDERCUT_BONUS: a knocker with 8
        /// against 5 gives 28, a tie gives 25. The other player gets 0, and both get a ScoreType
        /// entry.
        /// </summary>
        private bool doRecordScoresAdd()
        {
            Player playerKnocker = State.CurrentPlayer;
            Player playerOtherPlayer = State.Players[(State.CurrentPlayerIndex + 1) % NUM_PLAYERS];

            game.SoundsEngine.PlaySoundEffect("sounds/scorecounter");

            if (playerOtherPlayer.CurrentDeadWoodScore < playerKnocker.CurrentDeadWoodScore)
            {
                int points = playerKnocker.CurrentDeadWoodScore - playerOtherPlayer.CurrentDeadWoodScore;

                // (CurrentPlayerIndex + 1) % 2 is the knocker's index, so this counts only knocks
                // by player 0 that win.
                if ((State.CurrentPlayerIndex + 1) % 2 == 0)
                    AppSettingsManager.AppSettings.Knocks++;

                if (playerOtherPlayer.HadGin)
                {
                    if (playerOtherPlayer.Hand.Count == 10)
                    {
                        points += GIN_BONUS;
                        playerOtherPlayer.RoundScoreTypes.Add(ScoreType.Gin);
                    }
                    else
                    {
                        points += BIG_GIN_BONUS;
                        playerOtherPlayer.RoundScoreTypes.Add(ScoreType.BigGin);
                    }
                    if ((State.CurrentPlayerIndex + 1)%2 == 0)
                        AppSettingsManager.AppSettings.Gins++;

                }
                else
                {
                    playerOtherPlayer.RoundScoreTypes.Add(ScoreType.Normal);
                }

                playerOtherPlayer.RoundScores.Add(points);
                playerKnocker.RoundScores.Add(0);

                playerKnocker.RoundScoreTypes.Add(ScoreType.Normal);
            }
            else
            {
                // undercut
                int points = playerOtherPlayer.CurrentDeadWoodScore - playerKnocker.CurrentDeadWoodScore;

                points += UNDERCUT_BONUS;

                // Here CurrentPlayerIndex is the undercutting player, so this counts undercuts by
                // player 0.
                if (State.CurrentPlayerIndex%2 == 0)
                    AppSettingsManager.AppSettings.UnderCuts++;

                playerKnocker.RoundScores.Add(points);
                playerOtherPlayer.RoundScores.Add(0);

                playerKnocker.RoundScoreTypes.Add(ScoreType.Undercut);
                playerOtherPlayer.RoundScoreTypes.Add(ScoreType.Normal);
            }

            // Either player reaching MaxScore ends the game; the check runs after RoundScores has
            // received this round's entry.
            if (playerOtherPlayer.CurrentScore >= AppSettingsManager.AppSettings.MaxScore ||
                playerKnocker.CurrentScore >= AppSettingsManager.AppSettings.MaxScore)
            {
                State.GameState = GameState.GameComplete;

                // The final round is counted here because it never reaches doRoundComplete, which
                // counts every other round.
                AppSettingsManager.AppSettings.RoundsPlayed++;

                // A game win goes to player 0 whenever it reached MaxScore, even if the other
                // player did too.
                if (State.Players[0].CurrentScore >= AppSettingsManager.AppSettings.MaxScore)
                {
                    AppSettingsManager.AppSettings.GamesWins++;
                }

                AppSettingsManager.SaveSettings();
            }
            else
            {
                State.GameState = GameState.RoundComplete;
            }

            return true;
        }

        /// <summary>
        /// Builds a round summary using the same knocker and non-knocker indexing and the same
        /// strict comparison as doRecordScoresAdd, so WinningIndex and RoundScoreType agree with
        /// the scores recorded there. It reads CurrentPlayerIndex, so it gives these results only
        /// before doDeal resets that index for the next round.
        /// </summary>
        protected void SetupDeadwoodInfo()
        {
            Player playerKnocker = State.CurrentPlayer;
            Player playerOtherPlayer = State.Players[(State.CurrentPlayerIndex + 1) % NUM_PLAYERS];

            Info = new DeadwoodInfo();

            for (int i = 0; i < State.Players.Count; i++)
            {
                // Stores each player's GetCurrentDeadwood value in player order.
                Info.PlayerDeadwood.Add(State.Players[i].GetCurrentDeadwood);
            }

            if (playerOtherPlayer.CurrentDeadWoodScore < playerKnocker.CurrentDeadWoodScore)
            {
                // normal or gin
                Info.WinningIndex = (State.CurrentPlayerIndex + 1)%2;

                Info.RoundScoreType = ScoreType.Normal;

                if (playerOtherPlayer.HadGin)
                {
                    if (playerOtherPlayer.Hand.Count == 10)
                    {
                        Info.RoundScoreType = ScoreType.Gin;
                    }
                    else
                    {
                        Info.RoundScoreType = ScoreType.BigGin;
                    }
                }
            }
            else
            {
                // undercut
                Info.WinningIndex = State.CurrentPlayerIndex;
                Info.RoundScoreType = ScoreType.Undercut;
            }
        }

        /// <summary>
        /// Counts and saves the finished round, then goes back to dealing; doDeal has already
        /// chosen the next starting player.
        /// </summary>
        private bool doRoundComplete()
        {
            AppSettingsManager.AppSettings.RoundsPlayed++;
            AppSettingsManager.SaveSettings();
            State.GameState = GameState.DealCards;
            return true;
        }

        /// <summary>
        /// GameComplete is terminal: DoNext keeps returning false until NewGame replaces the state.
        /// </summary>
        private bool doGameComplete()
        {
            return false;
        }

        public virtual void SaveSettings(Dictionary<string, object> dict)
        {
            // Clearing first leaves FullState as the only entry, under the key LoadSettings looks
            // for.
            dict.Clear();
            dict["FullState"] = State;
        }

        public virtual void LoadSettings(Dictionary<string, object> dict)
        {
            // Without the key, the current State is left as it is.
            if (!dict.ContainsKey("FullState")) return;
            State = (FullState)dict["FullState"];
            foreach (Player player in State.Players)
            {
                bool b = player is AIPlayer;
                // This relies on the order of the GameState enum. From Knocked onward, every
                // player's melds are computed with false, including the AI's.
                if (State.GameState >= GameState.Knocked)
                    b = false;
                player.CalculateMelds(b);
            }
            // A game restored at the draw step gets the possible meld of the top discard
            // recomputed for the current player.
            if (State.GameState == GameState.AskForDraw)
            {
                RecalculatePossibleMeld();
            }
        }
    }
}
