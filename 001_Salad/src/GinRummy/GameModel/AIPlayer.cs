using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Salad;

namespace GinRummy.GameModel
{
    [DataContract]
    public class AIPlayer : Player
    {
        static Random rand = new SaladRandom();

        // MARK: - Draw

        public DrawType GetDrawType(FullState state)
        {
            List<DrawType> allowed = state.GetAllowedDrawTypes();
            if (allowed.Count == 1)
            {
                return allowed[0];
            }

            var origHand = Hand;
            CalculateMelds();
            int origDeadwoodScore = CurrentDeadWoodScore;

            int newDeadwoodScore = int.MaxValue;

            // Read before the DiscardPile.Count check below, so an empty discard pile throws here.
            Card topDiscard = state.DiscardPile[state.DiscardPile.Count - 1];
            if (allowed.Contains(DrawType.Pass))
            {
                // first, check whether adding the discard to the hand yields a match in the hand
                Hand = new List<Card>(origHand);
                Hand.Add(topDiscard);
                Card discard;
                bool knock;
                GetDiscard(state, out discard, out knock);
                Hand = origHand;
                // If the simulated discard would throw the picked-up card straight back without
                // knocking, taking it gains nothing.
                if (discard == topDiscard && !knock) { return DrawType.Pass; }

                if (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Easy)
                {
                    // in easy mode, a certain percentage of the time we should take the discard
                    if (rand.Next(10) < 5)
                    {
                        return DrawType.Pass;
                    } else
                    {
                        return DrawType.DrawFromDiscard;
                    }
                }

                // next, check if the discard lowers the deadwood score
                if (state.DiscardPile.Count > 0)
                {
                    Hand = new List<Card>(origHand);
                    Hand.Add(topDiscard);
                    CalculateMelds();
                    newDeadwoodScore = CurrentDeadWoodScore;
                    Hand = origHand;
                }
                // Equal scores also take the discard, since the added card can still start a
                // match.
                if (newDeadwoodScore <= origDeadwoodScore)
                {
                    return DrawType.DrawFromDiscard;
                }

                // that didn't work... so if the disarded card is an ace, two, or three, see if we could match it with a decent card (9 or higher lone deadwood card)
                // there's a reasonable chance they don't want it
                if (topDiscard.Rank == Rank.Ace || topDiscard.Rank == Rank.Two || topDiscard.Rank == Rank.Three)
                {
                    // A low card is wanted only when a lonely 9-or-higher deadwood card exists
                    // that it could replace.
                    if (Hand.Any(card => card.GetRummyCardValue() >= 9 && IsLonely(state, card)))
                    {
                        return DrawType.DrawFromDiscard;
                    }
                }

                // similarly, if it's a seven, maybe check for a meld with 6 and/or 8
                if (topDiscard.Rank == Rank.Seven)
                {
                    if (Hand.Any(card => (card.Rank == Rank.Six || card.Rank == Rank.Seven || card.Rank == Rank.Eight)))
                    {
                        return DrawType.DrawFromDiscard;
                    }
                }
                return DrawType.Pass;
            }
            else
            {
                if (state.DiscardPile.Count > 0)
                {
                    Hand = new List<Card>(origHand);
                    Hand.Add(state.DiscardPile[state.DiscardPile.Count - 1]);
                    CalculateMelds();
                    newDeadwoodScore = CurrentDeadWoodScore;
                }

                Hand = origHand;
                if (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Hard)
                {

                    // only choose the discard if it lowers the deadwood score
                    if (newDeadwoodScore <= origDeadwoodScore)
                    {
                        return DrawType.DrawFromDiscard;
                    }
                }
                else if (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Medium)
                {
                    // only choose the discard if it lowers the deadwood score most of the time
                    if (newDeadwoodScore < origDeadwoodScore)
                    {
                        return DrawType.DrawFromDiscard;
                    }
                    // choose it even if it doesn't if it results in a match
                    if (newDeadwoodScore == origDeadwoodScore && rand.Next(10) < 7)
                    {
                        return DrawType.DrawFromDiscard;
                    }
                }
                else if (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Easy)
                {
                    // only choose the discard if it lowers the deadwood score some of the time
                    if (newDeadwoodScore < origDeadwoodScore && rand.Next(10) < 8)
                    {
                        return DrawType.DrawFromDiscard;
                    }
                    // choose it even if it doesn't if it results in a match some of the time
                    if (newDeadwoodScore == origDeadwoodScore && rand.Next(10) < 4)
                    {
                        return DrawType.DrawFromDiscard;
                    }
                }

                // if they actually discarded the top card, draw from the deck
                if (CardsDiscarded.Contains(topDiscard))
                {
                    return DrawType.DrawFromDeck;
                }
                // if it's lonely, draw from the deck
                if (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Hard || Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Medium)
                {
                    if (IsLonely(state, topDiscard))
                    {
                        return DrawType.DrawFromDeck;
                    }
                }
                else
                {
                    // easy mode - somewhat this too
                    if (IsLonely(state, topDiscard) && rand.Next(10) < 5)
                    {
                        return DrawType.DrawFromDeck;
                    }
                }

                // finally, average the deadwood score over the cards not seen; if that beats the score with the discard, draw from the deck
                List<Card> unseen = GetUnseenCards(state);
                float total = 0;
                foreach (Card other in unseen)
                {
                    origHand = Hand;
                    List<Card> newHand = new List<Card>(Hand);
                    Hand = newHand;
                    Hand.Add(other);
                    CalculateMelds();
                    total += CurrentDeadWoodScore;
                    Hand = origHand;
                }
                total /= unseen.Count;
                if (total < newDeadwoodScore)
                {
                    return DrawType.DrawFromDeck;
                }

                return DrawType.DrawFromDiscard;
            }
        }

        /// <summary>
        /// A card is lonely when no deadwood card of the same rank outnumbers those already
        /// discarded and no same-suit deadwood neighbour one rank away is held.
        /// </summary>
        private bool IsLonely(FullState state, Card cur)
        {
            // if the difference between the cards in your hand and the cards in the discard pile > 1 (would exist if you had 2, so really just if you don't have kind, subtract 1 so it's 0), then return false
            if (Hand.Count(card => IsCardDeadwood(card) && card.Rank == cur.Rank && card.Suit != cur.Suit) - state.DiscardPile.Count(card => card.Rank == cur.Rank && card.Suit != cur.Suit) >= 1)
            {
                return false;
            }
            // if you have some cards that would lead to a match in sequence, return false
            return !Hand.Any(card => IsCardDeadwood(card) && card.Suit == cur.Suit && Math.Abs(card.Rank - cur.Rank) == 1);
        }

        /// <summary>
        /// Builds the cards treated as still unknown; Hard remembers everything, Medium forgets
        /// older discards, Easy remembers only the first discard and samples half the deck.
        /// </summary>
        private List<Card> GetUnseenCards(FullState state)
        {
            List<Card> unseenCards = new List<Card>();
            Salad.DifficultyMode difficulty = Salad.AppSettingsManager.AppSettings.Difficulty;

            // build up a set of cards seen on the discard pile
            List<Card> seen = new List<Card>();
            for (int i = 0; i < state.DiscardPile.Count; i++)
            {
                Card card = state.DiscardPile[i];
                if (difficulty == Salad.DifficultyMode.Hard)
                {
                    seen.Add(card);
                } else if (difficulty == Salad.DifficultyMode.Medium)
                {
                    // The last two discards are always remembered; older ones drop 10 points per
                    // step from 80, e.g. 5 cards back gives 30, and 9 or more back are never kept.
                    int cutoff = (i > state.DiscardPile.Count - 3) ? 100 : (80 - 10 * (state.DiscardPile.Count - 1 - i));
                    if (rand.Next(100) < cutoff)
                    {
                        seen.Add(card);
                    }
                } else if (difficulty == Salad.DifficultyMode.Easy)
                {
                    if (i == 0)
                    {
                        seen.Add(card);
                    }
                }
            }

            // same for the other player's discarded cards
            for (int i = 0; i < state.OtherPlayer.CardsDiscarded.Count; i++)
            {
                Card card = state.OtherPlayer.CardsDiscarded[i];
                if (difficulty == Salad.DifficultyMode.Hard)
                {
                    seen.Add(card);
                } else if (difficulty == Salad.DifficultyMode.Medium)
                {
                    int cutoff = (i > state.OtherPlayer.CardsDiscarded.Count - 3) ? 100 : (80 - 10 * (state.OtherPlayer.CardsDiscarded.Count - 1 - i));
                    if (rand.Next(100) < cutoff)
                    {
                        seen.Add(card);
                    }
                } else if (difficulty == Salad.DifficultyMode.Easy)
                {
                    if (i == 0)
                    {
                        seen.Add(card);
                    }
                }
            }

            // go through all cards
            foreach (Suit suit in Card.AllSuits)
            {
                foreach (Rank rank in Card.AllRanks)
                {
                    Card card = new Card(rank, suit);
                    int rnd = rand.Next(100);
                    if (difficulty == Salad.DifficultyMode.Hard)
                    {
                        if (Hand.Contains(card)) { continue; }
                        // hard - see if it's in the seen set, or the player has drawn it
                        if (seen.Contains(card)) { continue; }
                        // Only Hard also excludes cards the opponent has drawn.
                        if (state.OtherPlayer.CardsDrawn.Contains(card)) { continue; }
                        unseenCards.Add(card);
                    } else if (difficulty == Salad.DifficultyMode.Medium)
                    {
                        // medium - see if it's NOT in the hand, NOT in the seen set, and triggers at a probabilty of 75%
                        if (Hand.Contains(card)) { continue; }
                        if (seen.Contains(card)) { continue; }
                        // 3 * 100 / 4 is 75, so about three quarters of eligible cards are kept.
                        if (rnd < 3 * 100 / 4)
                        {
                            unseenCards.Add(card);
                        }
                    } else if (difficulty == Salad.DifficultyMode.Easy)
                    {
                        // easy - see if it triggers at a probabilty of 50%, but isn't in the hand
                        if (rnd < 50 && !Hand.Contains(card))
                        {
                            unseenCards.Add(card);
                        }
                    }
                }
            }
            return unseenCards;
        }

        // MARK: - Discard

        public void GetDiscard(FullState state, out Card card, out bool knock)
        {
            card = null;
            List<Card> origHand = Hand;
            CalculateMelds();
            // get the list of UNSEEN cards, and then send that along
            List<Card> unseenCards = GetUnseenCards(state);

            Dictionary<Card, float> scores = new Dictionary<Card, float>();
            float mx = float.MaxValue;
            Card tr = null;
            foreach (var cur in Hand)
            {
                float total = 0;
                foreach (var other in unseenCards)
                {
                    List<Card> prevHand = Hand;
                    List<Card> newHand = new List<Card>(Hand.Where(x => cur != x));
                    Hand = newHand;
                    Hand.Add(other);
                    CalculateMelds();
                    total += CurrentDeadWoodScore;
                    Hand = prevHand;
                }
                // No unseen cards makes every total NaN, so none beats mx and card stays null,
                // which also leaves knock false.
                total /= unseenCards.Count;
                scores[cur] = total;
                if (total < mx)
                {
                    mx = total;
                    tr = cur;
                }
            }
            CalculateMelds();
            card = tr;

            // now that we have the lowest valued one... under easy mode have a chance to discard the highest value thing
            if (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Easy && rand.Next(10) < 5)
            {
                var newBest = Hand.Where(cur => IsCardDeadwood(cur)).OrderByDescending(cur => cur.GetRummyCardValue()).FirstOrDefault();
                if (newBest != null)
                {
                    card = newBest;
                }
            }

            // for easy and medium mode, under 4 cards discarded and 2 melds, choose to discard something randomly with a probability
            if (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Easy || Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Medium)
            {
                if (CardsDiscarded.Count < 4 && Melds.Count >= 2)
                {
                    int rnd = rand.Next(10);
                    if ((Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Easy && rnd < 8) || (Salad.AppSettingsManager.AppSettings.Difficulty == Salad.DifficultyMode.Medium && rnd < 6))
                    {
                        // pick a random non-deadwood card and discard that
                        var newCard = Hand.Where(cur => !IsCardDeadwood(cur)).OrderByDescending(cur => rand.Next()).FirstOrDefault();
                        if (newCard != null)
                        {
                            card = newCard;
                        }
                    }
                }
            }

            knock = false;
            // Uses the deadwood of the hand itself, melded again after the trial loop; knocking is allowed
            // when what remains after the discard is 10 or less.
            if (card != null && (CurrentDeadWoodScore - card.GetRummyCardValue()) <= 10)
            {
                if (CurrentDeadWoodScore - card.GetRummyCardValue() == 0)
                {
                    knock = true;
                } else {
                    // not gin, but if the draw pile is large, choose to knock or not with a probability

                    // if the draw pile is the max size (31), knock with 30% probability.
                    // if it's 10 or less, knock with 85% probability.
                    // in between, scale between 30 and 85 probability
                    if (state.DrawPile.Count > 8)
                    {
                        int dpc = state.DrawPile.Count;
                        int prob = 30;
                        if (dpc >= 31)
                        {
                            prob = 30;
                        }
                        else if (dpc <= 10)
                        {
                            prob = 85;
                        }
                        else
                        {
                            // scale in between
                            prob = 30 + (31 - dpc) * (55) / (21);
                        }
                        if (rand.Next(100) < prob)
                        {
                            knock = true;
                        }
                    }
                    else
                    {
                        knock = true;
                    }
                }
            }
            Hand = origHand;
        }
    }
}
