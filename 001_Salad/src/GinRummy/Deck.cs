/*
 * Holds a draw pile of cards. Shuffle rebuilds a full deck from every Rank below Rank.None and
 * every Suit below Suit.NoCard, then swaps each slot with one picked by SaladRandom. Deal takes
 * from the front.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Salad;

namespace GinRummy
{
	public class Deck
	{
		public List<Card> cards;
		public int CardsLeft { get { return cards.Count; } }

		public Deck()
		{
			cards = new List<Card>();
		}

		/// <summary>
		/// Throws on an empty pile, so check CardsLeft first.
		/// </summary>
		public Card Deal()
		{
			var c = cards[0];
			cards.RemoveAt(0);
			return c;
		}

		public void Replace(Card card)
		{
			// Skips a card already in the pile by suit and rank.
			if (!cards.Contains(card))
			{
				cards.Add(card);
			}
		}

		public void Shuffle()
		{
			Shuffle(Environment.TickCount);
		}

		public void Shuffle(int seed)
		{
			var rand = new SaladRandom(seed);
			cards.Clear();
			for (int i = 0; i < (int)Rank.None; ++i)
			{
				for (int j = 0; j < (int)Suit.NoCard; ++j)
				{
					cards.Add(new Card((Rank)i, (Suit)j));
				}
			}
			for (int i = 0; i < cards.Count; ++i)
			{
				int j = rand.Next(i, cards.Count);
				var t = cards[j];
				cards[j] = cards[i];
				cards[i] = t;
			}
		}
	}
}
