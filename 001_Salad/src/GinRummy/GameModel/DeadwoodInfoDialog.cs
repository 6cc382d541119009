/*
 * Shows the end-of-round summary, or a tie notice, and lets the player go on to the score dialog.
 * Each time the dialog becomes visible, OnVisibleChanged reads Model.Info and caches a title, each
 * side's deadwood sum as text, the difference, the bonus and the final score in public fields.
 * Draw only renders those cached fields, so they hold the values from the last time it was shown.
 * In the tie layout nothing is computed and both buttons are moved up. Continue closes the dialog
 * and asks the model to open the score dialog, and the checkbox flips the ShowDeadwoodInfo
 * setting.
 */
using System;
using Salad;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GinRummy.GameModel
{
	public class DeadwoodInfoDialog : JalviNoComponent
	{
		/// <summary>
		/// These indices match the order of the buttons passed to InitializeDrawMode for the
		/// landscape layout, and ButtonSelected, GetButtonState and Draw all rely on that order.
		/// </summary>
		public const int CONTINUE_BUTTON = 0;
		public const int CHECKMARK_BUTTON = 1;

		public DeadwoodInfo Info {
			get {
				// Read from the model on every access and never copied into this dialog.
				return Model.Info;
			}
		}
			
		/// <summary>
		/// A round counts as a tie when the draw pile has 2 or fewer cards left and nobody knocked.
		/// </summary>
		public bool WasTie { 
			get {
				// Worked out again from live state on each access, so OnVisibleChanged and Draw
				// pick the same layout only while the draw pile and knock flags stay unchanged
				// between them.
				return Model.State.DrawPile.Count <= 2 && !Model.State.HumanPlayer.Knocked && !Model.State.OpponentPlayer.Knocked;
			}
		}

		public GameModelUI Model {
			get {
				// The cast throws if the entry stored under "gameModel" is some other type.
				return (GameModelUI)(game["gameModel"]);
			}
		}

		/// <summary>
		/// Set by OnVisibleChanged only when the round was not a tie, and read by Draw.
		/// </summary>
		public string Title;
		public string YourDeadwood;
		public string TheirDeadwood;
		public string Difference;
		public int Bonus;
		public int FinalScore;

		/// <summary>
		/// Every coordinate in Initialize, OnVisibleChanged and Draw is in this 1600 by 960 base
		/// space.
		/// </summary>
		public DrawMode landscapeDraw = new DrawMode(1600, 960);
		/// <summary>
		/// The narrow layout has no buttons and draws only a logo and a message.
		/// </summary>
		DrawMode snapDraw = new DrawMode(320, 768);

		public DeadwoodInfoDialog(JalviNo game) : base(game)
		{
		}

		public override void Initialize ()
		{
			base.Initialize ();

			RegisterDemandAssets (new string[] {
				"gamemodel/deadwoodinfodialog",
				"gamemodel/deadwoodtiedialog",
				"gamemodel/deadwoodinfocheckbox",
				"gamemodel/deadwoodcontinuebutton"
				});

			InitializeDrawMode (landscapeDraw, new GameButton[] {
				new GameButton(new Vector2(800, 732), "gamemodel/deadwoodcontinuebutton", caption: game.GetResourceString("DeadwoodDialog/Continue"), font: "fonts/calibri64", textRectangle: new Rectangle(70, 50, 450, 84)),
				new GameButton(new Vector2(810, 862), "gamemodel/deadwoodinfocheckbox"),
			});

			InitializeDrawMode (snapDraw, null);
		}

		internal override void OnBackButton ()
		{
			base.OnBackButton ();
			// Back acts the same as pressing Continue, because index 0 is CONTINUE_BUTTON.
			ButtonSelected (0);
		}

		protected override void OnVisibleChanged (object sender, EventArgs args)
		{
			base.OnVisibleChanged (sender, args);

			if (Visible) {
				if (WasTie) {
					// The tie dialog is shorter, so the buttons move up. The checkbox at y 710
					// lines up with the stop-showing text row that Draw moves to y 685 through
					// 735.
					DrawMode.Buttons [0].Center = new Vector2 (800, 580);
					DrawMode.Buttons [1].Center = new Vector2 (810, 710);
				} else {
					// The same button objects are used again, so after a tie the normal positions
					// must be set back here.
					DrawMode.Buttons [0].Center = new Vector2 (800, 732);
					DrawMode.Buttons [1].Center = new Vector2 (810, 862);
					string name = AppSettingsManager.SaladSettings.PlayerName;
					// Index 0 is named after the human player, and any other winning index uses
					// the computer's name.
					if (Info.WinningIndex != 0) {
						name = AppSettingsManager.AppSettings.ComputerName;
					}
					// Reset every time the dialog is shown. A plain knock keeps 0, Gin and
					// Undercut give 25, and Big Gin gives 31.
					Bonus = 0;
					if (Info.RoundScoreType == ScoreType.Gin) {
						Title = string.Format (game.GetResourceString ("DeadwoodDialog/GinTitle"), name);
						Bonus = 25;
					} else if (Info.RoundScoreType == ScoreType.BigGin) {
						Title = string.Format (game.GetResourceString ("DeadwoodDialog/BigGinTitle"), name);
						Bonus = 31;
					} else if (Info.RoundScoreType == ScoreType.Undercut) {
						Title = string.Format (game.GetResourceString ("DeadwoodDialog/UndercutTitle"), name);
						Bonus = 25;
					} else {
						Title = string.Format (game.GetResourceString ("DeadwoodDialog/KnockedTitle"), name);
					}

					YourDeadwood = "";
					int player1 = 0;
					// Builds text such as "10 + 3 + 2" while adding up the total. An empty list
					// leaves the text empty and the total at 0.
					for (int i = 0; i < Info.PlayerDeadwood [0].Count; i++) {
						int value = Info.PlayerDeadwood [0] [i].GetRummyCardValue ();
						YourDeadwood += value.ToString ();
						player1 += value;
						if (i != Info.PlayerDeadwood [0].Count - 1) {
							YourDeadwood += " + ";
						}
					}
					// The total is added only when the text is longer than one character. A single
					// card of value 5 shows as just "5", while a single card of value 10 shows as
					// "10 = 10".
					if (YourDeadwood.Length > 1) {
						YourDeadwood = YourDeadwood + " = " + player1.ToString ();
					}
					TheirDeadwood = "";
					int player2 = 0;
					for (int i = 0; i < Info.PlayerDeadwood [1].Count; i++) {
						int value = Info.PlayerDeadwood [1] [i].GetRummyCardValue ();
						TheirDeadwood += value.ToString ();
						player2 += value;
						if (i != Info.PlayerDeadwood [1].Count - 1) {
							TheirDeadwood += " + ";
						}
					}
					if (TheirDeadwood.Length > 1) {
						TheirDeadwood = TheirDeadwood + " = " + player2.ToString ();
					}

					int diff = 0;
					// The difference is always the other side's total minus the winner's total.
					// For example, with winner 0 holding 4 and the other side 20, the text is "20
					// - 4 = 16" and FinalScore is 16 plus the bonus. It becomes negative if the
					// winner's total is higher.
					if (Info.WinningIndex == 0) {
						diff = player2 - player1;
						Difference = player2.ToString () + " - " + player1.ToString () + " = " + diff.ToString ();
					} else {
						diff = player1 - player2;
						Difference = player1.ToString () + " - " + player2.ToString () + " = " + diff.ToString ();
					}
					FinalScore = diff + Bonus;
				}
			}
		}

		public override void ButtonSelected (int button)
		{
			if (button == CHECKMARK_BUTTON) {
				// Each press flips the stored setting, and Draw reflects the change straight away
				// through the checkmark.
				AppSettingsManager.AppSettings.ShowDeadwoodInfo = !AppSettingsManager.AppSettings.ShowDeadwoodInfo;
			} else if (button == CONTINUE_BUTTON) {
				// This dialog is popped first, and only then is the score dialog opened.
				ChildPopOut ();
				Model.OpenUpScoreDialog ();
			}
		}

		protected override GameButtonState GetButtonState (int button)
		{
			if (button == CHECKMARK_BUTTON) {
				// The checkbox can still be clicked but gets the invisible state. Its checkmark is
				// drawn by hand at the end of Draw.
				return GameButtonState.ClickableInvisible;
			}
			return GameButtonState.ClickableNormal;
		}

		public override void Draw (GameTime gameTime)
		{
			base.Draw (gameTime);

			if (DrawMode == snapDraw) {
				GraphicsDevice.Clear (new Color (26, 73, 83));

				var logo = AssetHelper.GetTexture ("language/title");
				// The logo is scaled to the full base width with its aspect ratio kept, then
				// rounded. For example, a 640 by 200 logo gives 0.5 * 200 + 0.5, which truncates
				// to 100.
				int height = (int)(((float)DrawMode.BaseWidth / logo.Width) * logo.Height + 0.5f);
				batch.Draw (logo, new Rectangle (0, (DrawMode.BaseHeight - height) / 2, DrawMode.BaseWidth, height), Color.White);

				batch.DrawWrappedString (game.GetResourceString ("SnapMessage"), new Rectangle (20, 520, 280, 80), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont ("fonts/calibri64"));
			} else {
				// Spans y 835 to 885, so it is centred on the checkbox at y 862.
				Rectangle stopRect = new Rectangle (500, 835, 700, 50);

				if (WasTie) {
					
					batch.DrawAssetCentered (AssetHelper.GetTexture ("gamemodel/deadwoodtiedialog"), new Vector2 (800, 480), Color.White);
					batch.DrawWrappedString (game.GetResourceString ("DeadwoodDialog/DrawTitle"), new Rectangle (400, 208, 800, 280), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont ("fonts/calibri64"));

					stopRect = new Rectangle (500, 685, 700, 50);
				} else {
					batch.DrawAssetCentered (AssetHelper.GetTexture ("gamemodel/deadwoodinfodialog"), new Vector2 (800, 480), Color.White);

					batch.DrawWrappedString (Title, new Rectangle (400, 62, 800, 130), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont ("fonts/calibri64"));

					batch.DrawWrappedString (game.GetResourceString ("DeadwoodDialog/YourDeadwood"), new Rectangle (370, 212, 340, 60), FontMode.RightJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));
					batch.DrawWrappedString (YourDeadwood, new Rectangle (720, 215, 400, 50), FontMode.LeftJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));

					batch.DrawWrappedString (game.GetResourceString ("DeadwoodDialog/TheirDeadwood"), new Rectangle (370, 294, 340, 60), FontMode.RightJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));
					batch.DrawWrappedString (TheirDeadwood, new Rectangle (720, 297, 400, 50), FontMode.LeftJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));

					batch.DrawWrappedString (game.GetResourceString ("DeadwoodDialog/Difference"), new Rectangle (370, 378, 340, 60), FontMode.RightJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));
					batch.DrawWrappedString (Difference, new Rectangle (720, 381, 400, 50), FontMode.LeftJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));

					batch.DrawWrappedString (game.GetResourceString ("DeadwoodDialog/Bonus"), new Rectangle (370, 460, 340, 60), FontMode.RightJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));
					batch.DrawWrappedString (Bonus.ToString (), new Rectangle (720, 463, 400, 50), FontMode.LeftJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));

					batch.DrawWrappedString (string.Format (game.GetResourceString ("DeadwoodDialog/YourScore"), FinalScore), new Rectangle (400, 540, 800, 110), FontMode.Center, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));
				}

				batch.DrawWrappedString (game.GetResourceString ("DeadwoodDialog/StopShowing"), stopRect, FontMode.LeftJustify, VerticalAlign.Center, Color.White, false, AssetHelper.GetBMFont ("fonts/calibri64"));
				DrawAllButtons ();
				// The checkmark is drawn when ShowDeadwoodInfo is off, so a ticked box means "stop
				// showing".
				if (!AppSettingsManager.AppSettings.ShowDeadwoodInfo) {
					batch.DrawAssetCentered (AssetHelper.GetTexture ("gamemodel/deadwoodinfocheckbox"), DrawMode.Buttons [CHECKMARK_BUTTON].Center, Color.White);
				}
			}
		}
	}
}
