/*
 * Tests the computer player's draw, discard and knock choices at Hard difficulty, using the round
 * builder and card notation from GameRulesTests. AtLevel changes the shared Difficulty setting
 * only for the duration of one step on the game's thread. It restores the previous level in
 * finally, even when the step throws, so other tests see their own level.
 */
using System.Collections.Generic;
using System.Linq;
using GinRummy.GameModel;
using Salad;
using Xunit;
using static GinRummy.Tests.GameRulesTests;

namespace GinRummy.Tests
{
	public class ComputerPlayerTests
	{
		static T AtLevel<T>(DifficultyMode level, System.Func<T> play)
		{
			var before = AppSettingsManager.AppSettings.Difficulty;
			AppSettingsManager.AppSettings.Difficulty = level;
			try { return App.Run(play); }
			finally { AppSettingsManager.AppSettings.Difficulty = before; }
		}

		[Fact]
		public void ComputerTakesTheDiscardThatMeldsAndDiscardsItsHighestDeadwood()
		{
			var drawn = AtLevel(DifficultyMode.Hard, () =>
			{
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC", "7H 7S 4C 3D 2S KC QH 10S 8D 6H", GameState.AskForDraw, 1);
				m.State.HumanPlayer.CardsDrawn.Add(C("AD"));
				// 7D would join the computer's 7H and 7S in a set, so taking it is the melding
				// draw.
				m.State.DiscardPile.Add(C("7D"));
				Assert.True(m.DoNext());
				return m.State;
			});
			Assert.Contains(C("7D"), drawn.OpponentPlayer.Hand);
			Assert.Equal(GameState.AskForDiscard, drawn.GameState);

			var discarded = AtLevel(DifficultyMode.Hard, () =>
			{
				// Melds are 7H 7S 7D and 2C 3C 4C. Deadwood is 5D 6D 8D KS AH, of which KS is
				// worth 10, the most, leaving 10 cards after the discard.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC", "7H 7S 7D 2C 3C 4C 5D 6D 8D KS AH", GameState.AskForDiscard, 1);
				Assert.True(m.DoNext());
				return m.State;
			});
			Assert.Equal(C("KS"), discarded.DiscardPile.Last());
			Assert.Equal(10, discarded.OpponentPlayer.Hand.Count);
		}

		[Fact]
		public void ComputerKnocksOnlyWithTenOrLessAfterItsDiscard()
		{
			// Late in the round (8 cards of stock) the computer knocks whenever it may.
			var gin = AtLevel(DifficultyMode.Hard, () =>
			{
				// Round takes 9 stock cards and moves one to the discard pile, leaving 8. Melds
				// are 7H 7S 7C, 2C 3C 4C and 5D 6D 7D 8D, so discarding KS leaves no deadwood.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC", "7H 7S 7C 2C 3C 4C 5D 6D 7D 8D KS", GameState.AskForDiscard, 1, 9);
				m.DoNext();
				return m.State;
			});
			Assert.True(gin.OpponentPlayer.Knocked);
			Assert.True(gin.OpponentPlayer.HadGin);

			// Thirty-four deadwood less one card is still too much, whatever melds the trial
			// discards looked at.
			var tooMuch = AtLevel(DifficultyMode.Hard, () =>
			{
				// Melds are 2C 2D 2S and 5H 6H 7H. Deadwood is QS JS KD AD 3D = 10+10+10+1+3 = 34,
				// and discarding a ten still leaves 24.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC", "2C 2D 2S 5H 6H 7H QS JS KD AD 3D", GameState.AskForDiscard, 1, 9);
				((AIPlayer)m.State.OpponentPlayer).GetDiscard(m.State, out Card card, out bool knock);
				return knock;
			});
			Assert.False(tooMuch);
		}
	}
}
