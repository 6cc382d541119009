/*
 * Tests the rules of a round on GameModel without the screen. Round builds a FullState from two
 * hands in card notation and a stock cut from a deck shuffled with a fixed seed. DoNext then plays
 * each step, either with the human's draw or discard choice or for the computer. PlayOut continues
 * until the round or game is complete. The assertions cover meld choice, knock eligibility, round
 * scores and bonuses, undercuts, lay-offs, the drawn round and refused draws. Steps that touch the
 * model run on the game's thread through App.Run.
 */
using System.Collections.Generic;
using System.Linq;
using GinRummy.GameModel;
using Salad;
using Xunit;
using Model = GinRummy.GameModel.GameModel;

namespace GinRummy.Tests
{
	/// <summary>
	/// The rules of a round, through the game model as the game screen drives it.
	/// </summary>
	public class GameRulesTests
	{
		internal static Card C(string s)
		{
			string r = s.Substring(0, s.Length - 1);
			// The last character is the suit and the rest is the rank. Number ranks map to 13
			// minus the number, so "7" gives (Rank)6 and "10" gives (Rank)3.
			Rank rank = r == "A" ? Rank.Ace : r == "K" ? Rank.King : r == "Q" ? Rank.Queen : r == "J" ? Rank.Jack : (Rank)(13 - int.Parse(r));
			// Suits index "CDHS", so C is 0 and S is 3.
			return new Card(rank, (Suit)"CDHS".IndexOf(s[s.Length - 1]));
		}

		internal static List<Card> Cards(string s) => s.Split(' ').Select(C).ToList();

		static Player Melded(string hand)
		{
			var player = new Player { Hand = Cards(hand) };
			player.CalculateMelds();
			return player;
		}

		/// <summary>
		/// A round with the given hands, the rest of the deck as stock (less any given count), and
		/// the given player to discard.
		/// </summary>
		internal static Model Round(string human, string computer, GameState state = GameState.AskForDiscard, int current = 0, int stock = 30)
		{
			var model = new Model(App.Game) { State = new FullState() };
			model.State.HumanPlayer.Hand = Cards(human);
			model.State.OpponentPlayer.Hand = Cards(computer);
			var deck = new Deck();
			deck.Shuffle(1);
			// The fixed seed 1 makes the stock the same on every run. Moving its first card to the
			// discard pile leaves stock - 1 cards, so 30 by default gives 29.
			model.State.DrawPile = deck.cards.Except(model.State.Players.SelectMany(p => p.Hand)).Take(stock).ToList();
			model.State.DiscardPile.Add(model.State.DrawPile[0]);
			model.State.DrawPile.RemoveAt(0);
			model.State.GameState = state;
			model.State.CurrentPlayerIndex = current;
			foreach (var player in model.State.Players)
				player.CalculateMelds();
			return model;
		}

		static void PlayOut(Model model)
		{
			// The cap of 10 steps stops a model that never reaches a completed state from looping
			// forever.
			for (int i = 0; i < 10 && model.State.GameState != GameState.RoundComplete && model.State.GameState != GameState.GameComplete; i++)
				model.DoNext();
		}

		[Fact]
		public void MeldsAreTheCombinationWithLeastDeadwood()
		{
			// Melds are 7H 7S 7D and 4C 5C 6C, leaving KH QS 2D 3H = 10+10+2+3 = 25.
			var player = Melded("7H 7S 7D 4C 5C 6C KH QS 2D 3H");
			Assert.Equal(2, player.Melds.Count);
			Assert.Equal(25, player.CurrentDeadWoodScore);

			// Four sevens: the seven of clubs is worth more in the run than in the set.
			player = Melded("7H 7S 7D 7C 5C 6C KH QS 2D 3H");
			// With 5C 6C 7C as a run and the other three sevens as a set, deadwood is 25. A set of
			// four sevens would leave 5C and 6C out for 36.
			Assert.Equal(25, player.CurrentDeadWoodScore);
			Assert.Contains(player.Melds, m => m.IsRun && m.ContainsCard(C("7C")));

			// Ace is low: A-2-3 is a run, Q-K-A is not.
			player = Melded("AS 2S 3S QD KD AD 9C 9H 9D 5H");
			// Melds are AS 2S 3S and 9C 9H 9D. Deadwood is QD KD AD 5H = 10+10+1+5 = 26.
			Assert.Equal(26, player.CurrentDeadWoodScore);
			// Both sides are ordered by hash code, so only which cards are melded is compared, not
			// their order.
			Assert.Equal(player.Hand.Take(6).OrderBy(c => c.GetHashCode()), player.Melds.SelectMany(m => m.Cards).OrderBy(c => c.GetHashCode()));
		}

		[Fact]
		public void KnockGinAndBigGinNeedTheirDeadwood()
		{
			// Eleven cards with AC and KD unmatched: discarding KD leaves 1 deadwood, which allows
			// a knock but not gin.
			var knock = Melded("2H 3H 4H 5S 5D 5C 9C 9S 9D AC KD");
			Assert.True(knock.CanKnock);
			Assert.False(knock.CanKnockGin);

			// 9C 9S 8D break the set, so deadwood after KD is 9+9+8+1 = 27.
			var tooMuch = Melded("2H 3H 4H 5S 5D 5C 9C 9S 8D AC KD");
			Assert.False(tooMuch.CanKnock);

			// All four nines form one set, so only KD is left and discarding it is gin. It is not
			// big gin, because big gin needs all 11 cards melded.
			var gin = Melded("2H 3H 4H 5S 5D 5C 9C 9S 9D 9H KD");
			Assert.True(gin.CanKnockGin);
			Assert.False(gin.CanKnockBigGin);

			var bigGin = Melded("AH 2H 3H 4H 5H 8S 8D 8C JC QC KC");
			Assert.True(bigGin.CanKnockBigGin);
		}

		[Fact]
		public void KnockScoresTheDeadwoodDifference()
		{
			int knocks = AppSettingsManager.AppSettings.Knocks;
			var model = App.Run(() =>
			{
				// The computer's hand holds no meld: 10+10+10+8+7+6+4+3+2+10 = 70. The human keeps
				// AC = 1, so the knock scores 70 - 1 = 69.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC KD", "KS QH JC 8D 7S 6H 4C 3D 2S 10C");
				Assert.True(m.DoNext(DrawType.Empty, C("KD"), true));
				Assert.Equal(GameState.Knocked, m.State.GameState);
				PlayOut(m);
				return m;
			});
			Assert.Equal(new[] { 69 }, model.State.HumanPlayer.RoundScores);
			Assert.Equal(new[] { 0 }, model.State.OpponentPlayer.RoundScores);
			Assert.Equal(knocks + 1, AppSettingsManager.AppSettings.Knocks);
		}

		[Fact]
		public void GinAndBigGinAddTheirBonus()
		{
			var gin = App.Run(() =>
			{
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D 9H KD", "KS QH JC 8D 7S 6H 4C 3D 2S 10D");
				m.DoNext(DrawType.Empty, C("KD"), true);
				PlayOut(m);
				return m;
			});
			// 10D is worth the same as 10C, so the opponent's deadwood is 70, and the gin bonus
			// adds 25.
			Assert.Equal(new[] { 70 + 25 }, gin.State.HumanPlayer.RoundScores);
			Assert.Equal(ScoreType.Gin, gin.State.HumanPlayer.RoundScoreTypes.Single());

			var bigGin = App.Run(() =>
			{
				// All 11 cards are melded, so no card is discarded (null). The opponent's 9D in
				// place of 8D makes 71, and the big gin bonus adds 31.
				var m = Round("AH 2H 3H 4H 5H 8S 8D 8C JC QC KC", "KS QH JC 9D 7S 6H 4C 3D 2S 10D");
				m.DoNext(DrawType.Empty, null, true);
				PlayOut(m);
				return m;
			});
			Assert.Equal(new[] { 71 + 31 }, bigGin.State.HumanPlayer.RoundScores);
			Assert.Equal(ScoreType.BigGin, bigGin.State.HumanPlayer.RoundScoreTypes.Single());
		}

		[Fact]
		public void DefenderWithAsLittleDeadwoodUndercuts()
		{
			var model = App.Run(() =>
			{
				// The knocker keeps 7C = 7. The computer melds three runs, leaving 2C = 2, and 2 ≤
				// 7 is an undercut scoring 7 - 2 + 25.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D 7C KD", "3S 4S 5S 6D 7D 8D JH QH KH 2C");
				m.DoNext(DrawType.Empty, C("KD"), true);
				m.DoNext();
				Assert.Equal(GameState.Undercut, m.State.GameState);
				PlayOut(m);
				return m;
			});
			Assert.Equal(new[] { 0 }, model.State.HumanPlayer.RoundScores);
			Assert.Equal(new[] { 7 - 2 + 25 }, model.State.OpponentPlayer.RoundScores);
			Assert.Equal(ScoreType.Undercut, model.State.OpponentPlayer.RoundScoreTypes.Single());
		}

		[Fact]
		public void DefenderLaysOffOntoTheKnockersMelds()
		{
			var model = App.Run(() =>
			{
				// The computer has no meld (68 deadwood). Laying 5H off on 2H 3H 4H leaves 63, so
				// the knocker scores 63 - 7.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D 7C KD", "5H JS QD KC 8S 2C 3D 4S 6C 10H");
				m.DoNext(DrawType.Empty, C("KD"), true);
				m.DoNext();
				Assert.Equal(GameState.ThrowingOff, m.State.GameState);
				PlayOut(m);
				return m;
			});
			Assert.DoesNotContain(C("5H"), model.State.OpponentPlayer.Hand);
			Assert.Equal(new[] { 63 - 7 }, model.State.HumanPlayer.RoundScores);
		}

		[Fact]
		public void RoundIsDrawnWhenTheStockRunsLow()
		{
			var model = App.Run(() =>
			{
				// A stock of 4 becomes 3 after Round's up-card and 2 after the human's draw. At
				// that point the round ends drawn, with no scores.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC", "KS QH JC 8D 7S 6H 4C 3D 2S 10C", GameState.AskForDraw, 0, 4);
				m.State.OpponentPlayer.CardsDrawn.Add(C("2D"));
				Assert.True(m.DoNext(DrawType.DrawFromDeck));
				Assert.True(m.DoNext(DrawType.Empty, C("AC"), true));
				Assert.Equal(GameState.Draw, m.State.GameState);
				PlayOut(m);
				return m;
			});
			Assert.All(model.State.Players, p => Assert.Empty(p.RoundScores));
			Assert.Equal(GameState.RoundComplete, model.State.GameState);
		}

		[Fact]
		public void DrawsThatTheTurnDoesNotAllowAreRefused()
		{
			App.Run(() =>
			{
				// On the first up-card the player may pass or take it, not draw from the stock.
				var m = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC", "KS QH JC 8D 7S 6H 4C 3D 2S 10C", GameState.AskForDraw);
				// Round leaves CardsDrawn empty for both players, so the player to move faces the
				// first up-card.
				Assert.False(m.DoNext(DrawType.DrawFromDeck));
				Assert.True(m.DoNext(DrawType.Pass));
				Assert.Equal(1, m.State.CurrentPlayerIndex);
				// Once a card is drawn, passing is over.
				m.State.CurrentPlayerIndex = 0;
				m.State.OpponentPlayer.CardsDrawn.Add(C("2D"));
				Assert.False(m.DoNext(DrawType.Pass));
				Assert.True(m.DoNext(DrawType.DrawFromDiscard));
				// 10 cards plus the taken up-card.
				Assert.Equal(11, m.State.HumanPlayer.Hand.Count);
			});
		}
	}
}
