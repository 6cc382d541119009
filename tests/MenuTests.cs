/*
 * Exercises the main menu and what it opens: the settings, statistics, new game and review
 * dialogs, the Android help page and the name box. Every step runs through App.Run and every
 * screen change is awaited with WaitUntil. ToMenu brings the menu to the front with no dialog open
 * and with a game in progress or none, so each test starts from a known state. The constants are
 * the indexes each screen's ButtonSelected takes. The settings, review and name tests restore what
 * they change in finally blocks, and the resize tests return to full screen there.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using GinRummy.GameModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Salad;
using Xunit;

namespace GinRummy.Tests
{
	/// <summary>
	/// The main menu's buttons, their dialogs and the Android views they open, driven through the
	/// screens' own button and back (Escape) handlers in the running app.
	/// </summary>
	public class MenuTests
	{
		// Button indexes of MainMenu, SettingsDialog, StatsDialog, the Yes/No dialogs and the table.
		const int StartButton = 0, NewGameButton = 1, ContinueButton = 2, StatsButton = 3, HelpButton = 4, SettingsButton = 5, SoundButton = 6, ReviewButton = 7;
		/// <summary>
		/// CardBack2 sets card back theme 2 and Background3 sets background style 3, while
		/// CardFront1 and CardFront2 set fronts 1 and 2. Indexes 12 to 14 are the difficulties, 15
		/// to 17 the scores to win, then come the meld highlight toggle and Close.
		/// </summary>
		const int CardBack2 = 2, Background3 = 7, CardFront1 = 9, CardFront2 = 10, Easy = 12, Hard = 14, Score100 = 15, Score300 = 17, HighlightToggle = 18, CloseButton = 19;
		/// <summary>
		/// ResetButton belongs to the stats dialog, Yes and No to the confirm dialogs, and the two
		/// names to the table's name plates.
		/// </summary>
		const int ResetButton = 1, Yes = 0, No = 1, HumanName = 6, ComputerName = 7;

		static MainMenu Menu => (MainMenu)App.Game["mainMenu"];
		static GameModelUI Table => (GameModelUI)App.Game["gameModel"];
		static AppSettings Settings => AppSettingsManager.AppSettings;
		/// <summary>
		/// Root is the activity's content view, where the help page and the name box are added as
		/// its last child.
		/// </summary>
		static ViewGroup Root => (ViewGroup)App.Activity.ContentView;

		[Fact]
		public void SettingsCommitTheChoicesOnCloseAndMidGameDifficultyOrScoreAskFirst()
		{
			ToMenu();
			// The visual and game settings are saved first and written back in finally, whatever
			// the asserts do.
			var saved = App.Run(() => (Settings.CardTheme, Settings.BackgroundStyleIndex, Settings.CardFrontTheme, Settings.Difficulty, Settings.Scoring, Settings.HighlightPossibleMelds));
			try
			{
				var dialog = App.Run(() => { Menu.ButtonSelected(SettingsButton); return Menu.ActiveChild; });
				Assert.Same(Menu.settingsDialog, dialog);
				// Each index is handed to the dialog's ButtonSelected in turn, as separate taps
				// would be.
				App.Run(() => Array.ForEach(new[] { CardBack2, Background3, CardFront1, Hard, Score300, HighlightToggle }, dialog.ButtonSelected));
				// Fronts, difficulty and score wait for Close; backs, background and highlighting are set at once.
				Assert.Equal((2, 3, saved.CardFrontTheme, saved.Difficulty, !saved.HighlightPossibleMelds),
					App.Run(() => (Settings.CardTheme, Settings.BackgroundStyleIndex, Settings.CardFrontTheme, Settings.Difficulty, Settings.HighlightPossibleMelds)));
				App.Run(() => dialog.ButtonSelected(CloseButton));
				// Close applies front 1, Hard and the 300-point score, with MaxScore following it,
				// and closes the dialog. With no game in progress, nothing asks first.
				Assert.Equal((1, DifficultyMode.Hard, ScoringMode.ThreeHundred, 300, (JalviNoComponent)null),
					App.Run(() => (Settings.CardFrontTheme, Settings.Difficulty, Settings.Scoring, Settings.MaxScore, Menu.ActiveChild)));

				// Mid-game a new card front alone closes at once and keeps the game.
				ToMenu(withGame: true);
				var game = App.Run(() => Table.State);
				App.Run(() => { Menu.ButtonSelected(SettingsButton); dialog.ButtonSelected(CardFront2); dialog.ButtonSelected(CloseButton); });
				// The same state object is still on the table, so the front change did not restart
				// the game.
				Assert.Equal((2, (JalviNoComponent)null, game, true), App.Run(() => (Settings.CardFrontTheme, Menu.ActiveChild, Table.State, Table.GameInProgress)));

				// A new difficulty asks first; No (here Back) reverts it and leaves the settings open.
				var confirm = App.Run(() => { Menu.ButtonSelected(SettingsButton); dialog.ButtonSelected(Easy); dialog.OnBackButton(); return dialog.ActiveChild; });
				Assert.Same(Menu.settingsDialog.confirmDialog, confirm);
				App.Run(() => confirm.ButtonSelected(No));
				// The dialog's own choice goes back to Hard along with the setting, and the
				// settings dialog stays the active child.
				Assert.Equal((DifficultyMode.Hard, DifficultyMode.Hard, dialog, true), App.Run(() => (Menu.settingsDialog.Difficulty, Settings.Difficulty, Menu.ActiveChild, Table.GameInProgress)));

				// A new score to win: Yes keeps it, resets the game and closes.
				App.Run(() => { dialog.ButtonSelected(Score100); dialog.ButtonSelected(CloseButton); confirm.ButtonSelected(Yes); });
				Assert.Equal((ScoringMode.OneHundred, 100, false, (JalviNoComponent)null), App.Run(() => (Settings.Scoring, Settings.MaxScore, Table.GameInProgress, Menu.ActiveChild)));
			}
			finally
			{
				App.Run(() => (Settings.CardTheme, Settings.BackgroundStyleIndex, Settings.CardFrontTheme, Settings.Difficulty, Settings.Scoring, Settings.HighlightPossibleMelds) = saved);
			}
		}

		[Fact]
		public void StatisticsResetAsksFirstThenClearsTheCountersKeepingAGameInProgressAsPlayed()
		{
			ToMenu(withGame: true);
			// 2 wins out of 3 games played make 66.667 percent, checked to three decimals.
			App.Run(() => (Settings.RoundsPlayed, Settings.Knocks, Settings.Gins, Settings.UnderCuts, Settings.GamesWins, Settings.GamesPlayed) = (12, 5, 2, 1, 2, 3));
			Assert.Equal(66.667f, App.Run(() => Settings.WinPercentage), 3);

			var stats = App.Run(() => { Menu.ButtonSelected(StatsButton); return Menu.ActiveChild; });
			Assert.Same(Menu.statsDialog, stats);
			var confirm = App.Run(() => { stats.ButtonSelected(ResetButton); return stats.ActiveChild; });
			Assert.IsType<ConfirmStatReset>(confirm);
			// Back on the confirm dialog cancels: the counters stay and the stats dialog is left
			// open.
			App.Run(() => confirm.OnBackButton());
			Assert.Equal((12, (JalviNoComponent)null, stats), App.Run(() => (Settings.RoundsPlayed, stats.ActiveChild, Menu.ActiveChild)));

			App.Run(() => { stats.ButtonSelected(ResetButton); confirm.ButtonSelected(Yes); });
			// Yes zeroes every counter except GamesPlayed, which counts the game still in progress
			// as 1, so the win percentage is 0 of 1.
			Assert.Equal((0, 0, 0, 0, 0, 1, 0f), App.Run(() => (Settings.RoundsPlayed, Settings.Knocks, Settings.Gins, Settings.UnderCuts, Settings.GamesWins, Settings.GamesPlayed, Settings.WinPercentage)));
			// Back on the stats dialog closes it and leaves the menu with no dialog.
			App.Run(() => stats.OnBackButton());
			Assert.Null(App.Run(() => Menu.ActiveChild));
		}

		[Fact]
		public void HelpBuildsTheRulesPageInTheViewTreeFollowsAResizeAndHomeOrBackRemoveIt()
		{
			ToMenu();
			int views = App.Run(() => Root.ChildCount);
			var help = App.Run(() => { Menu.ButtonSelected(HelpButton); return Menu.ActiveChild; });
			Assert.IsType<InstructionsScreen>(help);
			// Help appends a ScrollView as the root's last child, holding a LinearLayout of text
			// and image views.
			var page = App.Run(() => (ScrollView)Root.GetChildAt(Root.ChildCount - 1));
			Assert.Equal(views + 1, Root.ChildCount);

			var lines = (LinearLayout)page.GetChildAt(0);
			var children = Enumerable.Range(0, lines.ChildCount).Select(lines.GetChildAt).ToList();
			var texts = children.OfType<TextView>().Select(t => t.Text).ToList();
			// The title is the first text, and the page's texts come from the game's resource
			// strings.
			Assert.Equal(App.Game.GetResourceString("Instructions/Title"), texts[0]);
			// The texts are HTML: "<b>melds</b>" shows as bold "melds".
			Assert.Contains(App.Game.GetResourceString("Instructions/HowToPlay1").Replace("<b>", "").Replace("</b>", ""), texts);
			Assert.Contains(App.Game.GetResourceString("Instructions/Scoring5"), texts);
			Assert.Contains("support@cardapps.example", texts);
			Assert.Contains("View privacy policy", texts);
			// Each image view's drawable is a bitmap loaded from a file that must exist, and the
			// three appear in this order.
			var images = children.OfType<ImageView>().Select(i => ((BitmapDrawable)i.Drawable).FilePath).ToList();
			Assert.Equal(new[] { "picture_cards.png", "picture_deck.png", "picture_meld.png" }, images.Select(Path.GetFileName));
			Assert.All(images, image => Assert.True(File.Exists(image)));
			// At full screen the page has a left margin of 120.
			Assert.Equal(120, ((RelativeLayout.LayoutParams)page.LayoutParameters).LeftMargin);

			// At 1000x600 the 1366x768 page scales by 0.732: one page again, its margin 73 + 20.
			try
			{
				// The resize builds a new page in place of the old one instead of moving it, so
				// the child count stays the same.
				Resize(1000, 600);
				Assert.Equal(views + 1, App.Run(() => Root.ChildCount));
				var resized = App.Run(() => (ScrollView)Root.GetChildAt(Root.ChildCount - 1));
				Assert.NotSame(page, resized);
				Assert.Equal(93, ((RelativeLayout.LayoutParams)resized.LayoutParameters).LeftMargin);
			}
			finally
			{
				// Full screen is restored even when an assert fails, because later tests check the
				// full-size layouts.
				FullScreen();
			}

			// Home removes the page and returns to the menu; so does Back.
			App.Run(() => help.ButtonSelected(0));
			Assert.Equal((views, (JalviNoComponent)null), App.Run(() => (Root.ChildCount, Menu.ActiveChild)));
			App.Run(() => { Menu.ButtonSelected(HelpButton); help.OnBackButton(); });
			Assert.Equal((views, (JalviNoComponent)null), App.Run(() => (Root.ChildCount, Menu.ActiveChild)));
		}

		[Fact]
		public void StartBeginsAtOnceNewGameMidGameAsksFirstAndContinueResumes()
		{
			ToMenu();
			// With no game in progress, Start goes straight to a game with no dialog in between.
			App.Run(() => Menu.ButtonSelected(StartButton));
			Assert.Equal((true, (JalviNoComponent)null), App.Run(() => (Table.GameInProgress, Menu.ActiveChild)));

			ToMenu(withGame: true);
			var game = App.Run(() => Table.State);
			var dialog = App.Run(() => { Menu.ButtonSelected(NewGameButton); return Menu.ActiveChild; });
			Assert.Same(Menu.newGameDialog, dialog);
			// Back on the new-game dialog keeps the same game and starts no transition.
			App.Run(() => dialog.OnBackButton());
			Assert.Equal((game, (JalviNoComponent)null, false), App.Run(() => (Table.State, Menu.ActiveChild, App.Game.IsTransitioning)));

			// Yes replaces the state with a fresh game and moves to the table.
			App.Run(() => { Menu.ButtonSelected(NewGameButton); dialog.ButtonSelected(Yes); });
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Table.Enabled));
			Assert.NotSame(game, App.Run(() => Table.State));
			Assert.True(App.Run(() => Table.GameInProgress));

			game = App.Run(() => Table.State);
			ToMenu(withGame: true);
			// Continue must bring back the very same state object.
			App.Run(() => Menu.ButtonSelected(ContinueButton));
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Table.Enabled));
			Assert.Same(game, App.Run(() => Table.State));
		}

		[Fact]
		public void SoundTogglesTheEffectsSwapsTheButtonTextureAndIsSaved()
		{
			ToMenu();
			// The settings file under local application data must reflect each toggle straight
			// away.
			string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GinRummy", "settings.json");
			// Two toggles check both directions and leave the sound as it was.
			for (int toggle = 0; toggle < 2; toggle++)
			{
				bool on = !App.Run(() => AppSettingsManager.SaladSettings.SFXEnabled);
				// The sound button's texture is swapped along with the setting.
				var (enabled, texture) = App.Run(() => { Menu.ButtonSelected(SoundButton); return (AppSettingsManager.SaladSettings.SFXEnabled, Menu.DrawMode.Buttons[SoundButton].ButtonTex); });
				Assert.Equal((on, on ? "mainmenu/sounds" : "mainmenu/soundsoff"), (enabled, texture));
				Assert.Contains("\"SFXEnabled\":" + (on ? "true" : "false"), File.ReadAllText(file));
			}
		}

		[Fact]
		public void ReviewOpensTheStorePageAndThePromptComesAfterEveryFiveRoundsOncePerRunUnlessReviewed()
		{
			ToMenu(withGame: true);
			bool shown = App.Run(() => Menu.ShowedReviewDialog);
			try
			{
				// 10 rounds is a multiple of five, the game is not reviewed and no prompt has
				// shown in this run, so coming back from the table brings up the review dialog.
				App.Run(() => { (Settings.RoundsPlayed, Settings.ReviewedGameAlready, Menu.ShowedReviewDialog) = (10, false, false); });
				Assert.Same(Menu.reviewDialog, BackFromTheTable());
				App.Run(() => Menu.reviewDialog.OnBackButton());
				Assert.Null(App.Run(() => Menu.ActiveChild));
				// Once shown, the prompt does not return in the same run, even with the same round
				// count.
				Assert.Null(BackFromTheTable());
				// 7 rounds is not a multiple of five, so no prompt shows even with the run flag
				// cleared.
				App.Run(() => { (Settings.RoundsPlayed, Menu.ShowedReviewDialog) = (7, false); });
				Assert.Null(BackFromTheTable());

				var dialog = App.Run(() => { Menu.ButtonSelected(ReviewButton); return Menu.ActiveChild; });
				Assert.Same(Menu.reviewDialog, dialog);
				App.Run(() => dialog.ButtonSelected(ReviewDialog.CLOSE_BUTTON));
				Assert.Null(App.Run(() => Menu.ActiveChild));
				// Okay on the review dialog starts an Android VIEW intent for the store page, seen
				// here in the printed output, and closes the dialog.
				string printed = App.Output(() => App.Run(() => { Menu.ButtonSelected(ReviewButton); dialog.ButtonSelected(ReviewDialog.OKAY_BUTTON); }));
				Assert.Contains("StartActivity Intent { act=android.intent.action.VIEW dat=market://details?id=com.northwindcardworks.ginrummy flg=0x10000000 }", printed);
				Assert.Null(App.Run(() => Menu.ActiveChild));

				// 15 is a multiple of five and the run flag is cleared, yet no prompt comes,
				// because the game now counts as reviewed.
				App.Run(() => { (Settings.RoundsPlayed, Menu.ShowedReviewDialog) = (15, false); });
				Assert.Null(BackFromTheTable());
			}
			finally
			{
				// RoundsPlayed and ReviewedGameAlready go back to 0 and false, and the run flag to
				// its value before the test.
				App.Run(() => { (Settings.RoundsPlayed, Settings.ReviewedGameAlready, Menu.ShowedReviewDialog) = (0, false, shown); });
			}
		}

		[Fact]
		public void TappingANamePlateOpensTheInputBoxWhoseTextRenamesThatPlayer()
		{
			ToMenu(withGame: true);
			var names = App.Run(() => (AppSettingsManager.SaladSettings.PlayerName, Settings.ComputerName));
			// The name plates are on the table, so the test goes there after making sure a game is
			// in progress.
			App.Run(() => App.Game.StartTransition("gameModel"));
			Assert.True(App.WaitUntil(() => !App.Game.IsTransitioning && Table.Enabled));
			try
			{
				var (edit, ok) = OpenNameBox(HumanName);
				Assert.Equal("OK", ok.Text);
				// The keyboard's Done action commits the entry just as OK does, and closes the
				// box.
				App.Run(() => { edit.Text = "Ann"; edit.OnEditorAction(ImeAction.Done); });
				Assert.Equal(("Ann", false), App.Run(() => (AppSettingsManager.SaladSettings.PlayerName, MainActivity.Current.InputDialogVisible)));

				(edit, ok) = OpenNameBox(ComputerName);
				App.Run(() => { edit.Text = "Bot"; ok.PerformClick(); });
				Assert.Equal(("Ann", "Bot", false), App.Run(() => (AppSettingsManager.SaladSettings.PlayerName, Settings.ComputerName, MainActivity.Current.InputDialogVisible)));

				// An empty entry keeps the name.
				(edit, ok) = OpenNameBox(ComputerName);
				App.Run(() => { edit.Text = ""; ok.PerformClick(); });
				Assert.Equal("Bot", App.Run(() => Settings.ComputerName));

				// Back closes the box and stays at the table; the next Back goes to the menu.
				OpenNameBox(HumanName);
				App.Run(() => Table.OnBackButton());
				Assert.Equal((false, false, true), App.Run(() => (MainActivity.Current.InputDialogVisible, App.Game.IsTransitioning, Table.Enabled)));
				App.Run(() => Table.OnBackButton());
				// The second Back starts a transition to the main menu.
				Assert.Equal((true, "mainMenu"), App.Run(() => (App.Game.IsTransitioning, App.Game.TransitionDest)));
			}
			finally
			{
				App.Run(() => (AppSettingsManager.SaladSettings.PlayerName, Settings.ComputerName) = names);
			}
		}

		[Fact]
		public void ANarrowWindowPicksTheSnapLayouts()
		{
			ToMenu();
			App.Run(() => Menu.ButtonSelected(SettingsButton));
			try
			{
				// At 320 wide, both the menu and the open settings dialog switch to a 320x768
				// layout with no buttons.
				Resize(320, 768);
				Assert.All(App.Run(() => new[] { Menu.DrawMode, Menu.ActiveChild.DrawMode }), mode => Assert.Equal((320, 768, 0), (mode.BaseWidth, mode.BaseHeight, mode.Buttons.Length)));
			}
			finally
			{
				FullScreen();
			}
			// Back at full screen, both return to the 1600x960 layout.
			Assert.All(App.Run(() => new[] { Menu.DrawMode, Menu.ActiveChild.DrawMode }), mode => Assert.Equal((1600, 960), (mode.BaseWidth, mode.BaseHeight)));
		}

		/// <summary>
		/// The main menu in front with no dialog or box open, and a game in progress or none.
		/// </summary>
		static void ToMenu(bool withGame = false)
		{
			App.WaitUntil(() => !App.Game.IsTransitioning);
			App.Run(() =>
			{
				// The name box and the help page are Android views, not children of the menu, so
				// they are removed separately before the menu's dialogs.
				MainActivity.Current.HideInputDialog();
				MainActivity.Current.RemoveInstructions();
				if (!Menu.Visible)
					App.Game.StartTransition("mainMenu");
			});
			App.WaitUntil(() => !App.Game.IsTransitioning && Menu.Enabled);
			App.Run(() =>
			{
				// Each pass pops the innermost open child, so nested dialogs such as a confirm
				// over the settings close from the top down until the menu has none.
				while (Menu.ActiveChild != null)
				{
					JalviNoComponent child = Menu.ActiveChild;
					while (child.ActiveChild != null)
						child = child.ActiveChild;
					child.ChildPopOut();
				}
				// A running game is kept when one is wanted. Otherwise the game is reset, so the
				// menu offers none to continue.
				if (withGame && !Table.GameInProgress)
					Table.NewGame();
				else if (!withGame)
					Table.ResetGame();
			});
		}

		/// <summary>
		/// Goes to the table and back to the menu: the dialog the menu then shows, if any.
		/// </summary>
		static JalviNoComponent BackFromTheTable()
		{
			// Each return to the menu is where the review prompt can appear, which is what the
			// caller checks.
			App.Run(() => App.Game.StartTransition("gameModel"));
			App.WaitUntil(() => !App.Game.IsTransitioning && Table.Enabled);
			App.Run(() => App.Game.StartTransition("mainMenu"));
			App.WaitUntil(() => !App.Game.IsTransitioning && Menu.Enabled);
			return App.Run(() => Menu.ActiveChild);
		}

		static (EditText, Button) OpenNameBox(int plate) => App.Run(() =>
		{
			// Tapping a plate appends the input box as the root's last child, with the EditText
			// first and its OK button second.
			Table.ButtonSelected(plate);
			var box = (LinearLayout)Root.GetChildAt(Root.ChildCount - 1);
			return ((EditText)box.GetChildAt(0), (Button)box.GetChildAt(1));
		});

		static GraphicsDeviceManager Graphics => (GraphicsDeviceManager)App.Game.Services.GetService(typeof(IGraphicsDeviceManager));

		/// <summary>
		/// A window of that size, as a window manager would size it.
		/// </summary>
		static void Resize(int width, int height) => App.Run(() =>
		{
			(Graphics.IsFullScreen, Graphics.PreferredBackBufferWidth, Graphics.PreferredBackBufferHeight) = (false, width, height);
			// ApplyChanges resizes the back buffer, and the screens' layouts follow the new size.
			Graphics.ApplyChanges();
		});

		static void FullScreen() => App.Run(() =>
		{
			// Full screen at the display's current mode size is the state the other tests expect.
			var screen = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
			(Graphics.IsFullScreen, Graphics.PreferredBackBufferWidth, Graphics.PreferredBackBufferHeight) = (true, screen.Width, screen.Height);
			Graphics.ApplyChanges();
		});
	}
}
