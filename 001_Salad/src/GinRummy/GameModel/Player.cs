/*
 * Tracks one player's hand, round scores and turn flags, and works out melds and deadwood.
 * CalculateMelds builds every candidate set and run, searches all non-overlapping combinations and
 * keeps the one with the least deadwood. It then reorders Hand and stores the combination in
 * Melds. The deadwood, knock and gin properties all read Melds, so they reflect the hand as of the
 * last CalculateMelds call. While Melds is null, every card counts as deadwood. The final score
 * adds line and game bonuses to the summed round scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Salad;


namespace GinRummy.GameModel
{
	[DataContract]
	public class Player
	{
		[DataMember]
		public List<Int32> RoundScores;
		[DataMember]
		public List<ScoreType> RoundScoreTypes;
		[DataMember]
		public List<Card> Hand;
		[DataMember]
		public List<Card> CardsDrawn;
		[DataMember]
		public List<Card> CardsDiscarded;
		public List<Meld> Melds;
		public Meld PossibleMeld;
		[DataMember]
		public bool HadGin;
		[DataMember]
		public bool Knocked;
		[DataMember]
		public bool DidPass;

		public Int32 GameBonus 
		{
			get 
			{ 
				// Gives 100 once the summed round scores reach the MaxScore setting (100, 200 or
				// 300), otherwise 0.
				if (CurrentScore >= AppSettingsManager.AppSettings.MaxScore)
				{ 
					return 100;
				}
				else
				{
					return 0;
				}
			}
		}

		public Int32 LineBonus 
		{
			get
			{
				if (RoundScores == null)
				{
					return 0;
				}
				else
				{
					int totalBonus = 0;
					// Adds 25 for each round with a positive score, so rounds of 12, 0 and 30 give
					// 50.
					foreach (var roundScore in RoundScores)
					{
						if (roundScore > 0)
						{
							totalBonus += 25;
						}
					}
					return totalBonus;
				}
			}
		}

		public Int32 CurrentScore
		{
			get
			{
				int totalScore = 0;
				for (int i = 0; i < RoundScores.Count; i++)
				{
					totalScore += RoundScores[i];
				}
				return totalScore;
			}
		}

		public Int32 FinalGameScore
		{
			get
			{
				return CurrentScore + LineBonus + GameBonus;
			}
		}

		public Int32 CurrentDeadWoodScore
		{
			get 
			{
				return GetDeadWoodScore(Melds);
			}
		}

		public Int32 MaxDiscardableDeadwood
		{
			get
			{
				// Finds the highest value among deadwood cards, or -1 when there is none. This is
				// the card that would be thrown away on knocking.
				int max = -1;
				foreach (var card in Hand)
				{
					if (IsCardDeadwood(card))
					{
						if (card.GetRummyCardValue() >= max)
						{
							max = card.GetRummyCardValue();
						}
					}
				}
				return max;
			}
		}

		public bool CanKnock
		{ 
			get 
			{ 
				// Deadwood left after discarding the highest deadwood card must be at most 10. For
				// example, deadwood 18 with a highest card of 9 leaves 9, so knocking is allowed.
				// With no deadwood the check is 0 - (-1) = 1.
				return (CurrentDeadWoodScore - MaxDiscardableDeadwood <= 10);
			} 
		}

		public bool CanKnockBigGin
		{
			get
			{
				// Big gin means no card is deadwood.
				return CanKnock && Hand.Count(card => IsCardDeadwood(card) ) == 0;
			}
		}

		public bool CanKnockGin
		{
			get
			{
				// Gin means exactly one card is deadwood, the one that gets discarded.
				return CanKnock && Hand.Count(card => IsCardDeadwood(card)) == 1;
			}
		}

		public bool CanPass
		{
			get { return (CardsDrawn.Count == 0 && !DidPass); }
		}

		public Player()
		{
			RoundScores = new List<Int32>();
			RoundScoreTypes = new List<ScoreType>();
			Hand = new List<Card>();
			// ResetRound creates the per-round lists, so CardsDrawn and CardsDiscarded are
			// non-null from construction.
			ResetRound();
		}

		public void ResetRound()
		{
			HadGin = false;
			Knocked = false;
			DidPass = false;
			CardsDrawn = new List<Card>();
			CardsDiscarded = new List<Card>();
		}

		public bool IsCardDeadwood(Card c)
        {
			if (Melds == null)
			{
				return true;
			}

			foreach (var meld in Melds)
			{
				if (meld.ContainsCard(c))
				{
					return false;
				}
			}
			return true;
        }

		/// <summary>
		/// Sums the rummy values of hand cards outside every given meld, so a null list scores the
		/// whole hand.
		/// </summary>
		private int GetDeadWoodScore(List<Meld> currentMelds)
		{
			int score = 0;
			foreach (var card in Hand)
			{
				bool isPartOfMeld = false;
				if (currentMelds != null)
				{
					foreach (var meld in currentMelds)
					{
						if (meld.ContainsCard(card))
						{
							isPartOfMeld = true;
							break;
						}
					}
				}
				if (!isPartOfMeld)
				{
					score += card.GetRummyCardValue();
				}
			}
			return score;
		}

		private List<Card> GetDeadwoodCards(List<Meld> currentMelds)
		{
			List<Card> deadWoodCards = new List<Card>();
			foreach (var card in Hand)
			{
				bool isPartOfMeld = false;
				if (currentMelds != null)
				{
					foreach (var meld in currentMelds)
					{
						if (meld.ContainsCard(card))
						{
							isPartOfMeld = true;
							break;
						}
					}
				}
				if (!isPartOfMeld)
				{
					deadWoodCards.Add(card);
				}
			}
			return deadWoodCards;
		}

		public List<Card> GetCurrentDeadwood
		{
			get 
			{ 
				return GetDeadwoodCards(Melds); 
			}
		}

		public void CalculateMelds(bool preventMeldSorting = false)
		{
			// Sorts by rank descending, then stably by suit, which groups each suit with ranks
			// from Ace (12) down to King (0). Neighbours of one suit therefore sit side by side.
			List<Card> sortedHand = Hand.OrderByDescending(card => card.Rank).OrderBy(card => card.Suit).ToList();
			List<Meld> possibleMelds = new List<Meld>();

			foreach(Rank rank in Card.AllRanks)
			{
				// Three cards of a rank make one set. Four make the full set plus each three-card
				// subset, so the search can free one card for a run.
				int rankCount = sortedHand.Count(card => card.Rank == rank);
				if (rankCount == 3)
				{
					possibleMelds.Add(new Meld(false, sortedHand.Where(card => card.Rank == rank)));
				}
				else if (rankCount == 4)
				{
					List<Card> meldCards = sortedHand.Where(card => card.Rank == rank).ToList();
					possibleMelds.Add(new Meld(false, meldCards));
					for (int j = 0; j < 4; j++)
					{
						possibleMelds.Add(new Meld(false, meldCards.Where((card, index)=> index != j)));
					}
				}
			}

			// Counts stretches of same-suit consecutive ranks. When a stretch of three or more
			// breaks at i, its cards sit from i - runCount up to i.
			int runCount = 1;

			for (int i = 1; i < sortedHand.Count; i++)
			{
				if ((sortedHand[i].Suit == sortedHand[i - 1].Suit) &&
					(Math.Abs((int)sortedHand[i].Rank - (int)sortedHand[i - 1].Rank) == 1))
				{
					runCount++;
					continue;
				}
				else
				{
					if (runCount >= 3)
					{
						possibleMelds.AddRange(getPossibleRuns(sortedHand, i - runCount, i));
					}
					runCount = 1;
				}
			}

			// A stretch that reaches the end of the list is closed here, because the loop only
			// closes a stretch on a break.
			if (runCount >= 3)
			{
				possibleMelds.AddRange(getPossibleRuns(sortedHand, sortedHand.Count - runCount, sortedHand.Count));
			}

			// Orders the unmelded cards by rank descending, with suit as the tiebreak.
			List<Card> sortedByRank = Hand.OrderBy(card => card.Suit).OrderByDescending(card => card.Rank).ToList();
			Dictionary<int, List<Meld>> allPossibleMelds = new Dictionary<int, List<Meld>>();

			// Every combination is stored under its deadwood score, and a later combination
			// replaces an earlier one with the same score. The all-excluded path always stores the
			// empty combination, so Min never sees an empty dictionary.
			GetAllMeldCombos(new List<Meld>(), possibleMelds, 0, allPossibleMelds);
			List<Meld> bestPossibleMelds = allPossibleMelds[allPossibleMelds.Keys.Min()];

			List<Card> calcMeldHand = new List<Card>();

			foreach (var meld in bestPossibleMelds)
			{
				foreach (var card in meld.Cards)
				{
					calcMeldHand.Add(card);
				}
			}
			foreach (var card in sortedByRank)
			{
				if (!calcMeldHand.Contains(card))
				{
					calcMeldHand.Add(card);
				}
			}
			// Melded cards come first in meld order, then the rest in rank order.
			Hand = calcMeldHand;
			// With preventMeldSorting the melded-first order gives way to plain rank order, but
			// Melds is still set.
			if (preventMeldSorting)
			{
				Hand = Hand.OrderBy(card => card.Suit).OrderByDescending(card => card.Rank).ToList();
			}
			foreach (var card in Hand)
			{
				card.Marked = true;
			}
			Melds = bestPossibleMelds;
		}

		/// <summary>
		/// Runs a recursive include/exclude search over the candidates. Each candidate is skipped
		/// in one branch, and added in another only if it shares no card with those already chosen.
		/// With n candidates this gives up to 2^n leaves, each scored by deadwood.
		/// </summary>
		private void GetAllMeldCombos(List<Meld> currentMelds, List<Meld> allMelds, int currentMeld, Dictionary<int, List<Meld>> data)
		{
			if (currentMeld >= allMelds.Count)
			{
				data[GetDeadWoodScore(currentMelds)] = currentMelds;
				return;
			}

			List<Meld> meldsIncludingCurrent = new List<Meld>(currentMelds);

			bool isValidMeld = true;
			foreach (var meldCard in allMelds[currentMeld].Cards)
			{
				foreach (var meld in currentMelds)
				{
					if (meld.ContainsCard(meldCard))
					{
						isValidMeld = false;
						break;
					}
				}
			}

			meldsIncludingCurrent.Add(allMelds[currentMeld]);

			GetAllMeldCombos(currentMelds, allMelds, currentMeld + 1, data);
			if (isValidMeld)
			{
				GetAllMeldCombos(meldsIncludingCurrent, allMelds, currentMeld + 1, data);
			}
		}

		// start is inclusive, end is exclusive
		private List<Meld> getPossibleRuns(List<Card> Hand, int startIndex, int endIndex)
		{
			List<Meld> possibleMelds = new List<Meld>();
			// Lists every contiguous window of three or more cards. A five-card stretch gives one
			// run of five, two of four and three of three, six in all.
			for (int size = endIndex - startIndex; size >= 3; size--)
			{
				for (int j = 0; j <= endIndex - startIndex - size; j++)
				{
					List<Card> meldCards = new List<Card>();
					for (int index = startIndex + j; index < startIndex + j + size; index++)
					{
						meldCards.Add(Hand[index]);
					}
					possibleMelds.Add(new Meld(true, meldCards));
				}
			}
			return possibleMelds;
		}
	}
}
