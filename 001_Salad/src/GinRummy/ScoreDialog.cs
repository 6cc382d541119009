/*
 * Shows the round-by-round score table for a game as a dialog, with a scrollable list of rounds,
 * running totals and a timed end-of-game sequence. When it becomes visible it scrolls to the last
 * five rounds. If the game is complete it also starts the animation: game bonus, then line bonus,
 * then winner. Each phase is timed by AnimTime in Update and drawn with matching eased offsets in
 * Draw. Update feeds touch drags, the mouse wheel and the slider into one scrollOffset, which
 * UpdateScrollInfo clamps and springs back, and Draw uses it to place rows and set the slider.
 * Button visibility follows the animation and game state, and button choices hand control back to
 * the shared game model.
 */
using System;
using System.Globalization;
using GinRummy.GameModel;
using GinRummy.View.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Salad;

namespace GinRummy
{
	public class ScoreDialog : JalviNoComponent
	{
		/// <summary>
		/// Indexes into the button array given to InitializeDrawMode in Initialize, so these values
		/// must match that array's order.
		/// </summary>
		private const int MAIN_MENU_BUTTON = 0;
		private const int CONTINUE_BUTTON = 1;
		private const int NEW_GAME_BUTTON = 2;
		private const int SLIDER_BUTTON = 3;

		/// <summary>
		/// Phase of the end-of-game sequence. Update advances it, while Draw and GetButtonState
		/// read it. None means no sequence runs, as when the dialog opens mid-game.
		/// </summary>
		public ScoreAnimState AnimState;
		/// <summary>
		/// Time spent in the current phase, reset to zero on every phase change so each phase's
		/// thresholds are measured from its own start.
		/// </summary>
		public TimeSpan AnimTime;
		/// <summary>
		/// Totals shown in the footer. They are floats so they can ease toward their targets frame
		/// by frame, and they are truncated to int when drawn.
		/// </summary>
		public float PlayerDisplayScore;
		public float ComputerDisplayScore;
		/// <summary>
		/// Guards so each sound starts only once per phase instead of every frame.
		/// </summary>
		public bool PlayedWinLossSound;
		public bool PlayedScoreCounterSound;

		public enum ScoreAnimState
		{
			AnimateGameBonus,
			AnimateLineBonus,
			AnimateWinner,
			GameComplete,
			None,
		};

		/// <summary>
		/// Phase lengths. In each bonus phase the first quarter (625 ms) slides the message up and
		/// the last quarter slides it back down.
		/// </summary>
		public static TimeSpan GAME_BONUS_TIME = TimeSpan.FromMilliseconds(2500);
		public static TimeSpan LINE_BONUS_TIME = TimeSpan.FromMilliseconds(2500);
		public static TimeSpan WINNER_TIME = TimeSpan.FromMilliseconds(1000);
		/// <summary>
		/// Top-left spots of the message holder over each player's total. A fully risen message
		/// sits 50 px above these.
		/// </summary>
		public static Vector2 PLAYER_MESSAGE_POS = new Vector2(560, 700);
		public static Vector2 COMPUTER_MESSAGE_POS = new Vector2(978, 700);
		public static Vector2 MESSAGE_OFFSET = new Vector2(157, 25);

		private const int REQUEST_SCORES = 180;
		private const int TABLE_TOP_MARGIN = 254;
		private const int TABLE_TOP_OFFSET = 32;
		private const int RANK_LEFT_MARGIN = 267;
		private const int RANK_WIDTH = 175;
		private const int HUMAN_SCORE_MARGIN = 460;
		private const int HUMAN_SCORE_WIDTH = 430;
		private const int COMPUTER_SCORE_MARGIN = 900;
		private const int COMPUTER_SCORE_WIDTH = 430;

		/// <summary>
		/// Scrolling may overshoot either end by up to 100 px before being clamped, and the spring
		/// in UpdateScrollInfo then pulls it back.
		/// </summary>
		private const int MIN_SCROLL = -100;
		/// <summary>
		/// Height of one table row. Row placement, the initial scroll and maxScrollOffset all use
		/// 60 px per round.
		/// </summary>
		private const int SELECTION_HEIGHT = 60;
		private const int SCROLL_BAR_WIDTH = 10;
		private const int MIN_SCROLL_BAR_HEIGHT = 60;
		/// <summary>
		/// Visible table height. With 60 px rows it holds just under five rows, so more than
		/// NUM_ENTRIES rounds turns on scrolling and the scroll bar.
		/// </summary>
		private const int TABLE_HEIGHT = 297;
		private const int NUM_ENTRIES = 5;

		private const int MESSAGE_HEIGHT = 50;

		/// <summary>
		/// Index of the first round shown on opening, set to match the initial scrollOffset.
		/// </summary>
		private int topIndex;
		/// <summary>
		/// SCROLL_SPRING is the share of the overshoot recovered per idle frame, and
		/// SCROLL_VEL_DECAY is the per-frame fling damping.
		/// </summary>
		private const float SCROLL_SPRING = 0.25f;
		private const float SCROLL_VEL_DECAY = 0.9f;
		private const float MAX_SCROLL_MOVED = 20.0f;
		private Rectangle scrollerRect;

		private bool isScrolling;
		private int scrollTouchId;
		/// <summary>
		/// Pixels the table is scrolled down. At 0, round 1 sits at the top of scrollerRect, and
		/// values below 0 or above maxScrollOffset are overshoot.
		/// </summary>
		private float scrollOffset;
		/// <summary>
		/// Largest resting offset. For example, 8 rounds give 60*8-297 = 183.
		/// </summary>
		private float maxScrollOffset;
		/// <summary>
		/// Scroll speed in pixels per second. A positive value moves toward later rounds.
		/// </summary>
		private float scrollVel;
		private float scrollMoved;
		private float scrollBarDrawIndex;

		/// <summary>
		/// Fraction of the remaining gap the displayed totals close each frame.
		/// </summary>
		private const float SCORE_EMA = 0.2f;

		private SliderButton sliderButton;

		/// <summary>
		/// Full layout with buttons and table, and a narrow layout that only shows the title and a
		/// message.
		/// </summary>
		DrawMode portraitDraw = new DrawMode(1600, 960);
		DrawMode snapDraw = new DrawMode(320, 768);
		
		/// <summary>
		/// Looked up from the game by key on every access, so it always reflects the current model.
		/// </summary>
		private GameModelUI Model { get { return (GameModelUI)game["gameModel"]; } }

		public ScoreDialog(JalviNo game) : base(game)
		{
		}

		public override void Initialize()
		{
			base.Initialize();

			// Vertical slider at the right edge of the table. Its percent maps onto
			// 0..maxScrollOffset.
			sliderButton = new SliderButton(new Vector2(1383, 385), "scoredialog/vertbar", null, null, null, false,
				"sounds/button", 1f, -1, null, 210, "scoredialog/sliderbutton");

			// PORTRAIT MODE
			InitializeDrawMode(portraitDraw,
				new GameButton[]{
					new GameButton(new Vector2(466, 867), "scoredialog/mainmenubutton", game.GetResourceString("ScoreDialog/MainMenuButton"), "fonts/calibri64", null, false, "sounds/button", 1f, -1, 
					new Rectangle(0, SCROLL_BAR_WIDTH, 552, 64)),
					new GameButton(new Vector2(1134, 867), "scoredialog/continuebutton", game.GetResourceString("MainMenu/ContinueButton"), "fonts/calibri64", null, false, "sounds/button", 1f, -1, 
					new Rectangle(0, SCROLL_BAR_WIDTH, 552, 64)),
					new GameButton(new Vector2(1134, 867), "scoredialog/newgamebutton", game.GetResourceString("MainMenu/NewGameButton"), "fonts/calibri64", null, false, "sounds/button", 1f, -1, 
					new Rectangle(0, SCROLL_BAR_WIDTH, 552, 64)),
					sliderButton,
				});
			// SNAP MODE
			InitializeDrawMode(snapDraw, null);

			// Table area, used both as the clip for drawn rows and as the hit area where a touch
			// may start a drag.
			scrollerRect = new Rectangle(266, 222, 1068, TABLE_HEIGHT);
		}

		protected override void OnVisibleChanged(object sender, EventArgs args)
		{
			base.OnVisibleChanged(sender, args);
			if (Visible)
			{
				// Scrolls so the last five rounds fill the table. For example, 8 rounds give
				// topIndex 3 and offset 180, putting round 4 at the top.
				scrollOffset = 60 * Math.Max(0, Model.State.HumanPlayer.RoundScores.Count - 5);
				topIndex = Math.Max(0, Model.State.HumanPlayer.RoundScores.Count - 5);

				AnimTime = TimeSpan.Zero;
				// Only a finished game plays the bonus/winner sequence, and a round in progress
				// shows static totals.
				if (Model.State.GameState == GameState.GameComplete)
				{
					AnimState = ScoreAnimState.AnimateGameBonus;
				}
				else
				{
					AnimState = ScoreAnimState.None;
				}
				// Start from the pre-bonus totals so the animation counts up from them.
				PlayerDisplayScore = Model.State.HumanPlayer.CurrentScore;
				ComputerDisplayScore = Model.State.OpponentPlayer.CurrentScore;

				PlayedWinLossSound = false;
				PlayedScoreCounterSound = false;
			}
		}

		protected override void OnEnabledChanged(object sender, EventArgs args)
		{
			base.OnEnabledChanged(sender, args);
		}

		internal override void OnBackButton()
		{
			// Back acts as Main Menu once the game is over, and as Continue otherwise.
			if (Model.State.GameState == GameState.GameComplete)
			{
				ButtonSelected(MAIN_MENU_BUTTON);
				return;
			}
			ButtonSelected(CONTINUE_BUTTON);
		}

		protected override GameButtonState GetButtonState(int button)
		{
			// The slider stays usable even while the animation hides the other buttons.
			if (button == SLIDER_BUTTON)
			{
				return GameButtonState.ClickableNormal;
			}
			if (AnimState == ScoreAnimState.AnimateGameBonus || AnimState == ScoreAnimState.AnimateLineBonus || AnimState == ScoreAnimState.AnimateWinner)
			{
				return GameButtonState.NonClickableInvisible;
			}
			// Continue and New Game share the same position, so exactly one of them shows, chosen
			// by whether the game is complete.
			if (button == CONTINUE_BUTTON && Model.State.GameState == GameState.GameComplete)
			{
				return GameButtonState.NonClickableInvisible;
			}
			if (button == NEW_GAME_BUTTON && Model.State.GameState != GameState.GameComplete)
			{
				return GameButtonState.NonClickableInvisible;
			}
			return GameButtonState.ClickableNormal;
		}

		public override void ButtonSelected(int button)
		{
			if (button == MAIN_MENU_BUTTON)
			{
				ChildPopOut();
				game.StartTransition("mainMenu");
			}
			else if (button == CONTINUE_BUTTON)
			{
				ChildPopOut();
				
				// Only a finished round advances the model. Mid-round, Continue just closes the
				// dialog.
				if (Model.State.GameState == GameState.RoundComplete)
				{
					Model.DoNext(DrawType.Empty, null, false);
				}
				// Else, there is no other action, so just close the dialog
			}
			else if (button == NEW_GAME_BUTTON)
			{
				ChildPopOut();
				Model.NewGame();
			}
		}

		public override void Update(GameTime gameTime)
		{
			// While the slider is held, its position sets scrollOffset directly. Clamping and
			// springing later in this frame still apply.
			if (buttonSelected[SLIDER_BUTTON])
			{
				sliderButton.Update(GetTrueTouchState(), true);
				scrollOffset = maxScrollOffset * sliderButton.GetPercent();
			}

			base.Update(gameTime);

			AnimTime += gameTime.ElapsedGameTime;
			if (AnimState == ScoreAnimState.AnimateGameBonus)
			{
				// Animate the scores
				int humanFinalScore = Model.State.HumanPlayer.CurrentScore + Model.State.HumanPlayer.GameBonus;
				int opponentFinalScore = Model.State.OpponentPlayer.CurrentScore + Model.State.OpponentPlayer.GameBonus;

				//Don't start animating the score until the bonus gets into the right spot
				if (AnimTime.TotalMilliseconds > GAME_BONUS_TIME.TotalMilliseconds / 4)
				{
					// Totals start moving only after the bonus message has fully risen, and the
					// counter sound marks that moment.
					if (!PlayedScoreCounterSound)
					{
						PlayedScoreCounterSound = true;
						game.SoundsEngine.PlaySoundEffect("sounds/scorecounter");
					}

					// Update Player's score
					if (Math.Abs(humanFinalScore - PlayerDisplayScore) < 5)
					{
						// Within 5 points the display snaps to the target. Otherwise it closes 20%
						// of the gap each frame, so 100 heading for 150 shows 110, then 118, and
						// so on until the gap is under 5.
						PlayerDisplayScore = humanFinalScore;
					}
					else
					{
						PlayerDisplayScore += (humanFinalScore - PlayerDisplayScore) * SCORE_EMA;
					}

					// Update Opponent's score
					if (Math.Abs(opponentFinalScore - ComputerDisplayScore) < 5)
					{
						ComputerDisplayScore = opponentFinalScore;
					}
					else
					{
						ComputerDisplayScore += (opponentFinalScore - ComputerDisplayScore) * SCORE_EMA;
					}
				}

				// When the animation's done, animate line scores
				if (AnimTime > GAME_BONUS_TIME)
				{
					// Clearing the flag lets the counter sound play again when the line bonus
					// totals start moving.
					AnimState = ScoreAnimState.AnimateLineBonus;
					AnimTime = TimeSpan.Zero;
					PlayedScoreCounterSound = false;
				}
			}
			else if (AnimState == ScoreAnimState.AnimateLineBonus)
			{
				// Same easing as the game bonus phase, but the target is now FinalGameScore, so
				// totals continue from where the previous phase left them.
				if (AnimTime.TotalMilliseconds > LINE_BONUS_TIME.TotalMilliseconds / 4)
				{
					if (!PlayedScoreCounterSound)
					{
						PlayedScoreCounterSound = true;
						game.SoundsEngine.PlaySoundEffect("sounds/scorecounter");
					}
					
					// Update Player's score
					if (Math.Abs(Model.State.HumanPlayer.FinalGameScore - PlayerDisplayScore) < 5)
					{
						PlayerDisplayScore = Model.State.HumanPlayer.FinalGameScore;
					}
					else
					{
						PlayerDisplayScore += (Model.State.HumanPlayer.FinalGameScore - PlayerDisplayScore) * SCORE_EMA;
					}

					// Update Opponent's score
					if (Math.Abs(Model.State.OpponentPlayer.FinalGameScore - ComputerDisplayScore) < 5)
					{
						ComputerDisplayScore = Model.State.OpponentPlayer.FinalGameScore;
					}
					else
					{
						ComputerDisplayScore += (Model.State.OpponentPlayer.FinalGameScore - ComputerDisplayScore) * SCORE_EMA;
					}
				}

				// When the animation's done, animate the winner
				if (AnimTime > LINE_BONUS_TIME)
				{
					AnimState = ScoreAnimState.AnimateWinner;
					AnimTime = TimeSpan.Zero;
				}
			}
			else if (AnimState == ScoreAnimState.AnimateWinner)
			{
				// Pins the totals to their final values in case the easing had not yet reached
				// them.
				PlayerDisplayScore = Model.State.HumanPlayer.FinalGameScore;
				ComputerDisplayScore = Model.State.OpponentPlayer.FinalGameScore;

				if (!PlayedWinLossSound)
				{
					PlayedWinLossSound = true;
					// A tie counts as a human win, matching where Draw places the winner banner.
					if (Model.State.HumanPlayer.FinalGameScore >= Model.State.OpponentPlayer.FinalGameScore)
					{
						game.SoundsEngine.PlaySoundEffect("sounds/win");
					}
					else
					{
						game.SoundsEngine.PlaySoundEffect("sounds/lose");
					}
				}

				// When the animation's done, stay in this state
				if (AnimTime > WINNER_TIME)
				{
					// GameComplete is terminal, and leaving the animating states makes the buttons
					// visible again.
					AnimState = ScoreAnimState.GameComplete;
					AnimTime = TimeSpan.Zero;
				}
			}
			else if (AnimState == ScoreAnimState.GameComplete)
			{
				PlayerDisplayScore = Model.State.HumanPlayer.FinalGameScore;
				ComputerDisplayScore = Model.State.OpponentPlayer.FinalGameScore;
			}

			// With five or fewer rounds everything fits, so touch, wheel and spring handling are
			// skipped.
			if (Model.State.HumanPlayer.RoundScores.Count <= NUM_ENTRIES)
				return;

			TouchCollection touches = GetTrueTouchState();
			if (touches.Count > 0)
			{
				for (int i = 0; i < touches.Count; i++)
				{
					TouchLocation tl = touches[i];
					switch (tl.State)
					{
						case TouchLocationState.Pressed:
							// A drag only starts from a touch that lands inside the table, and its
							// id is kept so other fingers are ignored.
							if (scrollerRect.Contains((int)tl.Position.X, (int)tl.Position.Y))
							{
								scrollTouchId = tl.Id;
								isScrolling = true;
								scrollMoved = 0;
							}
							break;

						case TouchLocationState.Moved:
							TouchLocation previousLocation;
							if (isScrolling && tl.Id == scrollTouchId && tl.TryGetPreviousLocation(out previousLocation))
							{
								// Previous minus current Y, so dragging a finger upward increases
								// scrollOffset and moves rows up.
								float diff = previousLocation.Position.Y - tl.Position.Y;
								// Moves velocity halfway toward this frame's drag speed. A 10 px
								// drag in 1/60 s is 600 px/s, so from rest the velocity becomes
								// 300.
								scrollVel += 0.5f * ((diff / (float)gameTime.ElapsedGameTime.TotalSeconds) - scrollVel);
								scrollOffset += diff;
								scrollMoved += diff;
							}
							break;

						case TouchLocationState.Released:
							// Only the tracking finger's release ends the drag, so the fling from
							// scrollVel can begin.
							if (tl.Id == scrollTouchId)
							{
								isScrolling = false;
								scrollTouchId = -1;
							}
							break;
					}

				}

			}
			else
			{
				// With no touches at all, any drag is cleared, covering a release that was never
				// reported.
				isScrolling = false;
				scrollTouchId = -1;
			}

			// Recomputed every frame so new rounds extend the scroll range. It is negative when
			// the rows are shorter than the table.
			maxScrollOffset = 60 * (Model.State.HumanPlayer.RoundScores.Count) - TABLE_HEIGHT;

			// Subtracted, so a positive wheel delta scrolls toward earlier rounds.
			scrollOffset -= game.GetScrollWheelDelta();
			UpdateScrollInfo(gameTime);
		}

		private void UpdateScrollInfo(GameTime gameTime)
		{
			if (!isScrolling)
			{
				// After release the last velocity keeps scrolling and decays by 10% per frame.
				scrollOffset += scrollVel * (float)gameTime.ElapsedGameTime.TotalSeconds;
				scrollVel *= SCROLL_VEL_DECAY;
			}

			// Hard limits are 100 px past each end, so overshoot never exceeds that.
			float upperScrollEdge = MIN_SCROLL;
			float lowerScrollEdge = (maxScrollOffset) - MIN_SCROLL;

			// Clip to the max amount we can scroll
			if (scrollOffset < upperScrollEdge)
			{
				scrollOffset = upperScrollEdge;
			}
			if (scrollOffset > lowerScrollEdge)
			{
				scrollOffset = lowerScrollEdge;
			}

			// Past either end, velocity is set to pull back 25% of the overshoot next frame. At
			// -40 px and 1/60 s, the velocity is 600 px/s, giving -30 after one frame.
			if (scrollOffset < 0)
			{
				scrollVel = (-(SCROLL_SPRING / (float)gameTime.ElapsedGameTime.TotalSeconds)) * (scrollOffset);
			}
			else if (scrollOffset > maxScrollOffset)
			{
				scrollVel = (-(SCROLL_SPRING / (float)gameTime.ElapsedGameTime.TotalSeconds)) * (scrollOffset - maxScrollOffset);
			}


			scrollBarDrawIndex = MathHelper.Clamp(((float)scrollerRect.Height) / (maxScrollOffset + scrollerRect.Height), SCORE_EMA, 1) * (scrollerRect.Height - SELECTION_HEIGHT * 2);
		}

		private void DrawScrollBar(Color color)
		{
			// Offset clamped to the resting range, as a fraction of it. Max(1, ...) avoids
			// dividing by zero or a negative value. With a max of 183 and an offset of 91.5 the
			// slider shows 0.5.
			float percentage = (float)(MathHelper.Clamp(scrollOffset, 0, maxScrollOffset) / Math.Max(1, maxScrollOffset));
			sliderButton.SetPercentValue(percentage);
			sliderButton.Draw(batch);
		}

		public override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);

			// The narrow layout replaces the whole dialog with the title art and a message.
			if (DrawMode == snapDraw)
			{
				GraphicsDevice.Clear(new Color(26, 73, 83));
				Texture2D title = AssetHelper.GetTexture("language/title");
				// Scales the title to the full width while keeping its aspect ratio. A 640x200
				// image gives 320/640*200+0.5 = 100, centered at y (768-100)/2 = 334.
				int bottomHeight = (int)((float)(DrawMode.BaseWidth) / (float)title.Width * title.Height + 0.5f);
				batch.Draw(title, new Rectangle(0, (DrawMode.BaseHeight - bottomHeight) / 2, DrawMode.BaseWidth, bottomHeight), Color.White);

				batch.DrawWrappedString(game.GetResourceString("SnapMessage"), new Rectangle(20, 520, 280, 80), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
				return;
			}

			batch.DrawAssetCentered(AssetHelper.GetTexture("scoredialog/dialog"), new Vector2(800, 480), Color.White);
			batch.DrawWrappedString(game.GetResourceString("ScoreDialog/RoundScores"), new Rectangle(550, MESSAGE_HEIGHT, 500, 100), FontMode.Center, VerticalAlign.Center,
				Color.White, false, AssetHelper.GetBMFont("fonts/calibri100"));

			// Draw Bonus messages
			if (AnimState == ScoreAnimState.AnimateLineBonus)
			{
				// During the line bonus phase only the game bonus values are filled in. Both bonus
				// rows appear from the winner phase on.
				batch.DrawWrappedString(Model.State.HumanPlayer.GameBonus.ToString(), new Rectangle(510, 570, 400, 48), FontMode.Center, VerticalAlign.Center,
					Color.White, false, AssetHelper.GetBMFont("fonts/calibri64"));
				batch.DrawWrappedString(Model.State.OpponentPlayer.GameBonus.ToString(), new Rectangle(932, 570, 400, 48), FontMode.Center, VerticalAlign.Center,
					Color.White, false, AssetHelper.GetBMFont("fonts/calibri64"));
			}
			else if (AnimState == ScoreAnimState.AnimateWinner || AnimState == ScoreAnimState.GameComplete)
			{
				batch.DrawWrappedString(Model.State.HumanPlayer.GameBonus.ToString(), new Rectangle(510, 570, 400, 48), FontMode.Center, VerticalAlign.Center,
					Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
				batch.DrawWrappedString(Model.State.OpponentPlayer.GameBonus.ToString(), new Rectangle(932, 570, 400, 48), FontMode.Center, VerticalAlign.Center,
					Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
				batch.DrawWrappedString(Model.State.HumanPlayer.LineBonus.ToString(), new Rectangle(510, 625, 400, 48), FontMode.Center, VerticalAlign.Center,
					Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
				batch.DrawWrappedString(Model.State.OpponentPlayer.LineBonus.ToString(), new Rectangle(932, 625, 400, 48), FontMode.Center, VerticalAlign.Center,
					Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

			}

			if (AnimState == ScoreAnimState.AnimateGameBonus)
			{
				// Draw Game Bonus
				Vector2 messagePos = COMPUTER_MESSAGE_POS;
				// The game bonus message goes over the human total when the human has a bonus, and
				// over the opponent's otherwise.
				if (Model.State.HumanPlayer.GameBonus > 0)
					messagePos = PLAYER_MESSAGE_POS;

				float messagePhase = 1;
				if (AnimTime.TotalMilliseconds < GAME_BONUS_TIME.TotalMilliseconds / 4)
				{
					// Cubic ease in over the first quarter. At 312.5 ms the phase is 0.5^3 =
					// 0.125, so the message has risen about 6 px of its 50. The mirror curve
					// lowers it in the last quarter.
					messagePhase = (float)Math.Pow(AnimTime.TotalMilliseconds / (GAME_BONUS_TIME.TotalMilliseconds / 4), 3);
				}
				else if (AnimTime.TotalMilliseconds >= 3 * GAME_BONUS_TIME.TotalMilliseconds / 4)
				{
					messagePhase = 1 - (float)Math.Pow((AnimTime.TotalMilliseconds - 3 * GAME_BONUS_TIME.TotalMilliseconds / 4) / (GAME_BONUS_TIME.TotalMilliseconds / 4), 3);
				}
				messagePos += (messagePhase * new Vector2(0, -50));
				batch.Draw(AssetHelper.GetTexture("scoredialog/messageholder"), messagePos, Color.White);
				// Shows the larger of the two bonuses, which is the one belonging to the player
				// chosen above.
				batch.DrawWrappedString(string.Format(game.GetResourceString("ScoreDialog/GameBonusFormat"), Math.Max(Model.State.HumanPlayer.GameBonus, Model.State.OpponentPlayer.GameBonus)),
					new Rectangle((int)messagePos.X + 5, (int)messagePos.Y, 300, 54), FontMode.Center, VerticalAlign.Center,
					Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			}
			else if (AnimState == ScoreAnimState.AnimateLineBonus)
			{
				float messagePhase = 1;
				if (AnimTime.TotalMilliseconds < LINE_BONUS_TIME.TotalMilliseconds / 4)
				{
					messagePhase = (float)Math.Pow(AnimTime.TotalMilliseconds / (LINE_BONUS_TIME.TotalMilliseconds / 4), 3);
				}
				else if (AnimTime.TotalMilliseconds >= 3 * LINE_BONUS_TIME.TotalMilliseconds / 4)
				{
					messagePhase = 1 - (float)Math.Pow((AnimTime.TotalMilliseconds - 3 * LINE_BONUS_TIME.TotalMilliseconds / 4) / (LINE_BONUS_TIME.TotalMilliseconds / 4), 3);
				}

				// Both players get a line bonus message at once, eased the same way as the game
				// bonus.
				Vector2 lineBonusPos = COMPUTER_MESSAGE_POS + messagePhase * new Vector2(0, -50);
				batch.Draw(AssetHelper.GetTexture("scoredialog/messageholder"), lineBonusPos, Color.White);
				batch.DrawWrappedString(string.Format(game.GetResourceString("ScoreDialog/LineBonusFormat"), Model.State.OpponentPlayer.LineBonus), 
					new Rectangle((int)lineBonusPos.X + 5, (int)lineBonusPos.Y, 300, 54), FontMode.Center, VerticalAlign.Center,
					Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

				lineBonusPos = PLAYER_MESSAGE_POS + messagePhase * new Vector2(0, -50);
				batch.Draw(AssetHelper.GetTexture("scoredialog/messageholder"), lineBonusPos, Color.White);
				batch.DrawWrappedString(string.Format(game.GetResourceString("ScoreDialog/LineBonusFormat"), Model.State.HumanPlayer.LineBonus), 
					new Rectangle((int)lineBonusPos.X + 5, (int)lineBonusPos.Y, 300, 54), FontMode.Center, VerticalAlign.Center,
					Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			}
			else if (AnimState == ScoreAnimState.AnimateWinner)
			{
				// Draw Game Bonus
				Vector2 messagePos = COMPUTER_MESSAGE_POS;
				// Same tie rule as Update: the human side wins when scores are equal.
				if (Model.State.HumanPlayer.FinalGameScore >= Model.State.OpponentPlayer.FinalGameScore)
					messagePos = PLAYER_MESSAGE_POS;

				// The banner rises over the first half of WINNER_TIME (500 ms) and then holds at
				// full height.
				float messagePhase = (float)Math.Min(1, Math.Pow(AnimTime.TotalMilliseconds / (WINNER_TIME.TotalMilliseconds / 2), 3));
				messagePos += (messagePhase * new Vector2(0, -50));
				batch.Draw(AssetHelper.GetTexture("scoredialog/winner"), messagePos, Color.White);
				batch.DrawWrappedString(string.Format(game.GetResourceString("ScoreDialog/Winner"), Model.State.HumanPlayer.LineBonus), 
					new Rectangle((int)messagePos.X, (int)messagePos.Y, 314, 54),
					FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			}
			else if (AnimState == ScoreAnimState.GameComplete)
			{
				// Draw Game Bonus
				Vector2 messagePos = COMPUTER_MESSAGE_POS;
				if (Model.State.HumanPlayer.FinalGameScore >= Model.State.OpponentPlayer.FinalGameScore)
					messagePos = PLAYER_MESSAGE_POS;

				// Drawn at the fully risen spot with no easing, continuing where the winner phase
				// ended.
				batch.Draw(AssetHelper.GetTexture("scoredialog/winner"), messagePos + new Vector2(0, -50), Color.White);
				batch.DrawWrappedString(string.Format(game.GetResourceString("ScoreDialog/Winner"), Model.State.HumanPlayer.LineBonus), 
					new Rectangle((int)messagePos.X, (int)messagePos.Y - MESSAGE_HEIGHT, 314, 54),
					FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			}

			// Render the footer/table header
			batch.DrawAssetCentered(AssetHelper.GetTexture("scoredialog/bottomline"), new Vector2(800, 745), Color.White);

			// Stuff in the header/footer
			//Rank
			batch.DrawWrappedString(game.GetResourceString("ScoreDialog/Round"), new Rectangle(239, 169, 300, 52), FontMode.Center, VerticalAlign.Center,
				Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			// Human (You)
			batch.DrawWrappedString(AppSettingsManager.SaladSettings.PlayerName, new Rectangle(HUMAN_SCORE_MARGIN + 110, 169, 300, 52), FontMode.Center, VerticalAlign.Center,
				Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			// Computer (Opponent)
			batch.DrawWrappedString(AppSettingsManager.AppSettings.ComputerName, new Rectangle(COMPUTER_SCORE_MARGIN + 95, 169, 300, 52), FontMode.Center, VerticalAlign.Center,
				Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			// Game Max Score
			string maxStr = string.Format(game.GetResourceString("ScoreDialog/PlayTo"), AppSettingsManager.AppSettings.MaxScore);
			// Footer shows the target score and the current display totals, which animate during
			// the sequence.
			batch.DrawWrappedString(maxStr, new Rectangle(TABLE_TOP_MARGIN, 711, 300, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			batch.DrawWrappedString(string.Format("{0}", (int)PlayerDisplayScore), new Rectangle(558, 711, 300, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			batch.DrawWrappedString(string.Format("{0}", (int)ComputerDisplayScore), new Rectangle(983, 711, 300, 64), FontMode.Center, VerticalAlign.Center, Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

			// Rows are clipped to the table area, so a partly scrolled row is cut at the edges.
			batch.StartClipping(scrollerRect);
			if (Model.State.HumanPlayer.RoundScores.Count <= NUM_ENTRIES)
			{
				// With no scrolling, two fixed bars stripe rows 2 and 4 (y 282 and 402), matching
				// the odd-index striping used when scrolling.
				batch.Draw(AssetHelper.GetTexture("scoredialog/horizbar"), new Vector2(266, 222 + SELECTION_HEIGHT), Color.White);
				batch.Draw(AssetHelper.GetTexture("scoredialog/horizbar"), new Vector2(266, 222 + 60 * (NUM_ENTRIES - 2)), Color.White);
			}
			for (int i = 0; i < Model.State.HumanPlayer.RoundScores.Count; i++)
			{
				Color entryColor = Color.White;
				// Formatted with group separators and no decimals in the user's culture.
				string round = ((i) + 1).ToString("N0", CultureInfo.CurrentCulture);
				string humanPoints = Model.State.HumanPlayer.RoundScores[i].ToString("N0", CultureInfo.CurrentCulture);
				string computerPoints = Model.State.OpponentPlayer.RoundScores[i].ToString("N0", CultureInfo.CurrentCulture);


				// Rows more than one row above the table are skipped, and the loop stops at the
				// first row below it because posY only grows with i.
				float posY = 222 + SELECTION_HEIGHT * (i) - scrollOffset;
				if (posY < 162)
					continue;
				if (posY > 222 + TABLE_HEIGHT)
					break;

				// Stripes every second row so scrolled rows keep alternating shading.
				if (Model.State.HumanPlayer.RoundScores.Count > NUM_ENTRIES && i % 2 == 1)
				{
					batch.Draw(AssetHelper.GetTexture("scoredialog/horizbar"), new Vector2(266, posY), Color.White);
				}

				batch.DrawWrappedString(round, new Rectangle(RANK_LEFT_MARGIN + 32, (int)posY - 3, RANK_WIDTH, 64), FontMode.Center, VerticalAlign.Center,
					entryColor, true, AssetHelper.GetBMFont("fonts/calibri64"));
				batch.DrawWrappedString(humanPoints, new Rectangle(HUMAN_SCORE_MARGIN + 166, (int)posY - 3, RANK_WIDTH, 64), FontMode.Center, VerticalAlign.Center,
					entryColor, true, AssetHelper.GetBMFont("fonts/calibri64"));
				batch.DrawWrappedString(computerPoints, new Rectangle(COMPUTER_SCORE_MARGIN + 140, (int)posY - 3, RANK_WIDTH, 64), FontMode.Center, VerticalAlign.Center,
					entryColor, true, AssetHelper.GetBMFont("fonts/calibri64"));

				string iconToRender = null;
				// Gin, BigGin and Undercut get an icon, and any other type shows none. Indexed by
				// the same i, so both players' RoundScoreTypes and the opponent's RoundScores must
				// be at least as long as the human RoundScores.
				if (Model.State.HumanPlayer.RoundScoreTypes[i] == ScoreType.Gin)
				{
					iconToRender = "scoredialog/gin";
				}
				else if (Model.State.HumanPlayer.RoundScoreTypes[i] == ScoreType.BigGin)
				{
					iconToRender = "scoredialog/biggin";
				}
				else if (Model.State.HumanPlayer.RoundScoreTypes[i] == ScoreType.Undercut)
				{
					iconToRender = "scoredialog/undercut";
				}
				if (iconToRender != null)
				{
					batch.DrawAssetCentered(AssetHelper.GetTexture(iconToRender), new Vector2(HUMAN_SCORE_MARGIN + HUMAN_SCORE_WIDTH / 2, posY + 32), Color.White);
				}

				iconToRender = null;
				if (Model.State.OpponentPlayer.RoundScoreTypes[i] == ScoreType.Gin)
				{
					iconToRender = "scoredialog/gin";
				}
				else if (Model.State.OpponentPlayer.RoundScoreTypes[i] == ScoreType.BigGin)
				{
					iconToRender = "scoredialog/biggin";
				}
				else if (Model.State.OpponentPlayer.RoundScoreTypes[i] == ScoreType.Undercut)
				{
					iconToRender = "scoredialog/undercut";
				}
				if (iconToRender != null)
				{
					// The opponent icon uses a fixed x, while the human icon is centered in the
					// human column.
					batch.DrawAssetCentered(AssetHelper.GetTexture(iconToRender), new Vector2(1270, posY + 32), Color.White);
				}
			}
			batch.StopClipping();

			// Important, render over the clipping stuff
			batch.DrawWrappedString(game.GetResourceString("ScoreDialog/GameBonus"), new Rectangle(220, 570, 300, 56), FontMode.RightJustify, VerticalAlign.Center,
				Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));
			batch.DrawWrappedString(game.GetResourceString("ScoreDialog/LineBonus"), new Rectangle(220, 625, 300, 56), FontMode.RightJustify, VerticalAlign.Center,
				Color.White, true, AssetHelper.GetBMFont("fonts/calibri64"));

			DrawAllButtons();

			// The slider is drawn only when scrolling is possible, matching the early return in
			// Update.
			if (Model.State.HumanPlayer.RoundScores.Count > NUM_ENTRIES)
			{
				DrawScrollBar(JalviNo.MAIN_COLOR);
			}
		}
	}
}
