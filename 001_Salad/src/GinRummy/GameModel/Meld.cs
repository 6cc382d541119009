/*
 * Holds a set or a run of cards, and CanAcceptCard decides whether one more card could extend it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GinRummy.GameModel
{
	public class Meld
	{
		public List<Card> Cards;
		public bool IsRun;

		public Meld(bool isRun, IEnumerable<Card> addCards)
		{
			IsRun = isRun;
			Cards = new List<Card>(addCards);
		}

		public bool ContainsCard(Card card)
		{
			return Cards.Contains(card);
		}

		internal bool CanAcceptCard(Card c)
		{
			if (IsRun)
			{
				if (Cards == null || Cards.Count == 0)
				{
					return false;
				}

				// For a run, each member met before a rank neighbour must share the card's suit.
				// For example, Seven of Hearts fits an Eight-Nine-Ten Hearts run through the
				// Eight.
				foreach (var card in Cards)
				{
					if (c.Suit != card.Suit)
						return false;
					if (Math.Abs((int)card.Rank - (int)c.Rank) == 1)
						return true;
				}
				return false;
			}
			else
			{
				// A set accepts only a card of its first card's rank, and an empty set accepts
				// nothing.
				if (Cards != null && Cards.Count > 0)
					return c.Rank == Cards[0].Rank;
				return false;
			}
		}
	}
}
