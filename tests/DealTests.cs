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
	}
}
