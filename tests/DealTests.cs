using System.Linq;
using GinRummy;
using GinRummy.GameModel;
using Xunit;

namespace GinRummy.Tests
{
	public class DealTests
	{
		[Fact]
		public void DealGivesTenCardsEachAndTheRestOfOneDeckToTheStock()
		{
			var state = new FullState();
			state.Deal();

			Assert.All(state.Players, p => Assert.Equal(10, p.Hand.Count));
			Assert.Equal(32, state.DrawPile.Count);
			Assert.Empty(state.DiscardPile);
			var all = state.Players.SelectMany(p => p.Hand).Concat(state.DrawPile).Select(c => (c.Rank, c.Suit)).ToList();
			Assert.Equal(52, all.Distinct().Count());
		}

		[Fact]
		public void ShuffleGivesTheTopOfTheStockToEveryCardAlike()
		{
			// Over 52,000 seeded shuffles each card should lead about 1,000 times; a swap with any
			// card of the whole deck gives the second card of the fresh deck 1,352 and the last 743.
			var deck = new Deck();
			int second = 0, last = 0;
			for (int seed = 0; seed < 52000; seed++)
			{
				deck.Shuffle(seed);
				if (deck.cards[0].Equals(new Card((Rank)0, (Suit)1)))
					second++;
				if (deck.cards[0].Equals(new Card((Rank)12, (Suit)3)))
					last++;
			}
			Assert.InRange(second, 850, 1150);
			Assert.InRange(last, 850, 1150);
		}
	}
}
