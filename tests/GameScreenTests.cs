/*
 * Drives the running game screen through whole rounds. Play puts a prepared round from
 * GameRulesTests on the screen through Show. Each test then taps the screen's or a dialog's
 * buttons, and WaitUntil polls until animations and transitions settle. Only then are the game
 * state, the open dialog and the AppSettings counters checked. Tests that switch ShowDeadwoodInfo
 * off set it back to true at their end, because the settings carry over from one test to the next.
 */
using System;
using System.Linq;
using System.Reflection;
using GinRummy.GameModel;
using Microsoft.Xna.Framework;
using Salad;
using Xunit;
using static GinRummy.Tests.GameRulesTests;

namespace GinRummy.Tests
{
	/// <summary>
	/// The game screen and its dialogs in the running app, as the player reaches them.
	/// </summary>
	public class GameScreenTests
	{
		/// <summary>
		/// Each screen is looked up by its key in the running game on every use, not cached.
		/// </summary>
		static GameModelUI Screen => (GameModelUI)App.Game["gameModel"];
		static MainMenu Menu => (MainMenu)App.Game["mainMenu"];

		/// <summary>
		/// Waits out any running transition and starts one to the named screen only if it is not
		/// already enabled. It fails unless the screen ends up enabled with no transition left, so
		/// a call for the screen already in front only waits.
		/// </summary>
		static void Show(string screen)
		{
			App.WaitUntil(() => !App.Game.IsTransitioning);
			App.Run(() => { if (!App.Game[screen].Enabled) App.Game.StartTransition(screen); });
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && App.Game[screen].Enabled));
		}

		/// <summary>
		/// The game screen showing a round with these hands, the human to discard.
		/// </summary>
		static void Play(string human, string computer, params int[] humanScores)
		{
			// The state is swapped while the menu is in front, and the game screen is shown only
			// afterwards, so the table comes up with the prepared round.
			Show("mainMenu");
			App.Run(() =>
			{
				Screen.State = Round(human, computer).State;
				// Each earlier score goes to the human, with a Normal score type for both players
				// and a 0 for the computer, which keeps every score list the same length. With no
				// scores passed, all the lists stay empty.
				Screen.State.HumanPlayer.RoundScores.AddRange(humanScores);
				foreach (var player in Screen.State.Players)
					player.RoundScoreTypes.AddRange(humanScores.Select(s => ScoreType.Normal));
				Screen.State.OpponentPlayer.RoundScores.AddRange(humanScores.Select(s => 0));
			});
			Show("gameModel");
		}

		[Fact]
		public void StartGameDealsTenCardsEachWithTheDealAnimationAndTurnsTheFirstUpCard()
		{
			Show("mainMenu");
			int played = AppSettingsManager.AppSettings.GamesPlayed;
			App.Run(() => Screen.ResetGame());
			App.Run(() => Menu.ButtonSelected(0));

			// The first wait sees the deal animation under way: past DealCards with cards still
			// marked. The second wait sees its end, when the human is asked to draw and no card is
			// marked.
			Assert.True(App.WaitUntil(() => Screen.State.GameState != GameState.DealCards && Screen.AnyMarkedCards));
			Assert.True(App.WaitUntil(() => Screen.State.GameState == GameState.AskForDraw && !Screen.AnyMarkedCards));
			App.Run(() =>
			{
				Assert.All(Screen.State.Players, p => Assert.Equal(10, p.Hand.Count));
				Assert.Single(Screen.State.DiscardPile);
				// 52 cards, less two hands of 10 and the one up card, leave 31 in the stock.
				Assert.Equal(31, Screen.State.DrawPile.Count);
			});
			Assert.Equal(played + 1, AppSettingsManager.AppSettings.GamesPlayed);
		}

		[Fact]
		public void HomeAndBackGoToTheMenuAndContinueComesBack()
		{
			// The human holds eleven cards and must discard, so the screen is mid-round when Home
			// is tapped.
			Play("2H 3H 4H 5S 5D 5C 9C 9S 9D AC KD", "KS QH JC 8D 7S 6H 4C 3D 2S 10C");
			// Button 4 of the game screen leads to the menu, and menu button 2 is Continue, which
			// returns to the same game.
			App.Run(() => Screen.ButtonSelected(4));
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Menu.Enabled));
			App.Run(() => Menu.ButtonSelected(2));
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Screen.Enabled));
			// Back from the table also goes to the menu and, like Home, leaves GameInProgress set.
			App.Run(() => Screen.OnBackButton());
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Menu.Enabled));
			Assert.True(App.Run(() => Screen.GameInProgress));
		}

		[Fact]
		public void RoundEndsWithTheDeadwoodInfoThenTheScoreDialogAndContinueDealsTheNext()
		{
			AppSettingsManager.AppSettings.ShowDeadwoodInfo = true;
			int rounds = AppSettingsManager.AppSettings.RoundsPlayed;
			// The human holds 2-3-4 of hearts, three fives and three nines, plus AC and KD. Once
			// the round ends with only the ace left over, that 1 point stands against the
			// computer's unmelded 10+10+10+8+7+6+4+3+2+10 = 70, which gives the 69 checked below.
			Play("2H 3H 4H 5S 5D 5C 9C 9S 9D AC KD", "KS QH JC 8D 7S 6H 4C 3D 2S 10C");
			App.Run(() => Screen.ButtonSelected(0));

			// The info dialog appears only after the round's animations have run, hence the larger
			// limit.
			Assert.True(App.WaitUntil(() => Screen.ActiveChild is DeadwoodInfoDialog, 30));
			var info = (DeadwoodInfoDialog)App.Run(() => Screen.ActiveChild);
			Assert.Equal(69, info.FinalScore);
			Assert.Contains(AppSettingsManager.SaladSettings.PlayerName, info.Title);
			// The checkmark turns ShowDeadwoodInfo off at once, before the dialog closes.
			App.Run(() => info.ButtonSelected(DeadwoodInfoDialog.CHECKMARK_BUTTON));
			Assert.False(AppSettingsManager.AppSettings.ShowDeadwoodInfo);

			// Closing the info dialog opens the score dialog in its place, with no animation
			// running for a game that is not over.
			App.Run(() => info.ButtonSelected(0));
			var scores = App.Run(() => Screen.ActiveChild) as ScoreDialog;
			Assert.NotNull(scores);
			Assert.Equal(ScoreDialog.ScoreAnimState.None, scores.AnimState);
			// Score dialog button 1 continues: the next round is dealt, RoundsPlayed goes up by
			// one and the finished round's 69 is kept as the human's only score.
			App.Run(() => scores.ButtonSelected(1));
			Assert.True(App.WaitUntil(() => Screen.State.GameState == GameState.AskForDraw && !Screen.AnyMarkedCards));
			Assert.Equal(rounds + 1, AppSettingsManager.AppSettings.RoundsPlayed);
			Assert.Equal(new[] { 69 }, Screen.State.HumanPlayer.RoundScores);
			// ShowDeadwoodInfo is set back for the tests that expect the dialog to show.
			AppSettingsManager.AppSettings.ShowDeadwoodInfo = true;
		}

		[Fact]
		public void GameOverAddsTheGameAndLineBonusesAndCountsTheWin()
		{
			AppSettingsManager.AppSettings.ShowDeadwoodInfo = false;
			int wins = AppSettingsManager.AppSettings.GamesWins;
			// One earlier round of 40 plus this round's 69 makes 109, which ends the game. The
			// total then gains the two bonuses of 50 and 100 checked below.
			Play("2H 3H 4H 5S 5D 5C 9C 9S 9D AC KD", "KS QH JC 8D 7S 6H 4C 3D 2S 10C", 40);
			App.Run(() => Screen.ButtonSelected(0));

			// With the info dialog off, the score dialog comes straight up and animates to
			// GameComplete, and the win sound must have played by then.
			Assert.True(App.WaitUntil(() => Screen.ActiveChild is ScoreDialog d && d.AnimState == ScoreDialog.ScoreAnimState.GameComplete, 40));
			var scores = (ScoreDialog)App.Run(() => Screen.ActiveChild);
			Assert.True(scores.PlayedWinLossSound);
			Assert.Equal(GameState.GameComplete, Screen.State.GameState);
			Assert.Equal(109 + 50 + 100, Screen.State.HumanPlayer.FinalGameScore);
			Assert.Equal(wins + 1, AppSettingsManager.AppSettings.GamesWins);
			// A finished game is no longer in progress, and score dialog button 0 goes back to the
			// menu.
			Assert.False(Screen.GameInProgress);
			App.Run(() => scores.ButtonSelected(0));
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Menu.Enabled));
			AppSettingsManager.AppSettings.ShowDeadwoodInfo = true;
		}

		[Fact]
		public void LeavingTheAppSavesTheGameAndTheNextStartResumesOnTheGameScreen()
		{
			// The computer holds three sevens, which must come first in its restored hand because
			// the hand is kept in meld order.
			Play("2H 3H 4H 5S 5D 5C 9C 9S 9D AC KD", "7H 7S 7D 4C 3D 2S KC QH 10S 8D");
			App.Run(() =>
			{
				// Discarding KD with a knock and then pausing the activity, as leaving the app
				// does, must save the game and set StartOnGameScreen.
				Screen.DoNext(DrawType.Empty, C("KD"), true);
				App.Activity.PerformPause();
			});
			Assert.True(App.WaitUntil(() => AppSettingsManager.AppSettings.StartOnGameScreen));
			App.Run(() => App.Activity.PerformResume());
			Show("mainMenu");
			// With the screen's state wiped, whatever shows after loading must come from the saved
			// data.
			App.Run(() => Screen.State = new FullState());

			// The next start: settings from the file, then the saved game.
			App.Run(() =>
			{
				AppSettingsManager.LoadSettings();
				// LoadSavedGame is private and static, so it is found by reflection and called
				// with the game and its content manager.
				typeof(GinRummyGame).GetMethod("LoadSavedGame", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { App.Game, App.Game.Content });
			});
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Screen.Enabled));
			App.Run(() =>
			{
				Assert.IsType<AIPlayer>(Screen.State.OpponentPlayer);
				Assert.True(Screen.State.HumanPlayer.Knocked);
				// The computer's hand comes back sorted by its melds, as it was shown.
				var computer = Screen.State.OpponentPlayer;
				Assert.Equal(computer.Melds.SelectMany(m => m.Cards), computer.Hand.Take(computer.Melds.Sum(m => m.Cards.Count)));
			});
			// The restored round has a knock in it, so it runs on to RoundComplete by itself.
			Assert.True(App.WaitUntil(() => Screen.State.GameState == GameState.RoundComplete, 30));
		}

		[Fact]
		public void ComputerStillPlaysAfterARestore()
		{
			App.Run(() =>
			{
				// A bare GameModel is enough here. Its state is saved to CurrentGameData, written
				// to and read back from the settings file, and then loaded into a second model.
				var model = new GinRummy.GameModel.GameModel(App.Game);
				model.State = Round("2H 3H 4H 5S 5D 5C 9C 9S 9D AC", "7H 7S 4C 3D 2S KC QH 10S 8D 6H", GameState.AskForDraw, 1).State;
				// The human's drawn AD is part of the saved state, so it has to survive the round
				// trip as well.
				model.State.HumanPlayer.CardsDrawn.Add(C("AD"));
				model.SaveSettings(AppSettingsManager.AppSettings.CurrentGameData);
				AppSettingsManager.SaveSettings();
				AppSettingsManager.LoadSettings();

				var restored = new GinRummy.GameModel.GameModel(App.Game);
				restored.LoadSettings(AppSettingsManager.AppSettings.CurrentGameData);
				// The saved game is cleared once it is loaded, so it is not left in the settings
				// for later starts.
				AppSettingsManager.AppSettings.CurrentGameData.Clear();
				Assert.IsType<AIPlayer>(restored.State.OpponentPlayer);
				// Each DoNext must report a step taken. After two steps the turn is back with
				// player 0 and the computer still holds ten cards.
				Assert.True(restored.DoNext());
				Assert.True(restored.DoNext());
				Assert.Equal(0, restored.State.CurrentPlayerIndex);
				Assert.Equal(10, restored.State.OpponentPlayer.Hand.Count);
			});
		}

		[Fact]
		public void DeadwoodInfoLaysOutATieOnlyForADrawnRound()
		{
			// Ends the round with this tap, two cards of stock left, checks the dialog the screen
			// shows, and continues.
			void End(string human, int button, Action<DeadwoodInfoDialog> check)
			{
				// Every round uses the same computer hand, with three queens melded. Trimming the
				// stock to two cards just before the tap lets the round end as a draw.
				Play(human, "QS QH QD 10D 7S 6H 4C 3D 2S 10S");
				App.Run(() =>
				{
					Screen.State.DrawPile.RemoveRange(2, Screen.State.DrawPile.Count - 2);
					Screen.ButtonSelected(button);
				});
				Assert.True(App.WaitUntil(() => Screen.ActiveChild is DeadwoodInfoDialog, 30));
				App.Run(() =>
				{
					var info = (DeadwoodInfoDialog)Screen.ActiveChild;
					check(info);
					// Button 0 closes the info dialog and button 1 of the score dialog that
					// follows continues, so the next End starts from a fresh deal.
					info.ButtonSelected(0);
					Screen.ActiveChild.ButtonSelected(1);
				});
			}

			AppSettingsManager.AppSettings.ShowDeadwoodInfo = true;
			// The knock's discard draws the round.
			End("2H 3H 4H 5S 5D 5C 9C 9S 9D AC KD", 0, info =>
			{
				Assert.True(info.WasTie);
				// The tie layout puts the first button higher, at y 580, against 732 for a scored
				// round.
				Assert.Equal(new Vector2(800, 580), info.landscapeDraw.Buttons[0].Center);
			});
			// A big gin is scored: the computer's deadwood of 42 and 31.
			End("AH 2H 3H 4H 5H 8S 8D 8C JC QC KC", 3, info =>
			{
				// All eleven human cards meld (ace to five of hearts, three eights, and jack to
				// king of clubs), so the tap on button 3 ends the round with a big gin.
				Assert.False(info.WasTie);
				Assert.Equal(new Vector2(800, 732), info.landscapeDraw.Buttons[0].Center);
				Assert.Equal(42 + 31, info.FinalScore);
			});
		}
	}
}
