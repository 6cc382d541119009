/*
 * Represents one playing card as both game data and an on-screen sprite. A static constructor
 * builds the ordered suit and rank lists and the sprite-sheet lookup tables that Draw uses to cut
 * each face out of a themed texture. Each frame the owner calls Update with the card's target
 * position. An unmarked card snaps there, while a Marked card slides there through MarkUpdate on a
 * cubic ease, with start times staggered through a static mark shared by all cards. Only rank,
 * suit, size and Revealed are data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Salad;

namespace GinRummy
{
	[DataContract]
	public class Card
	{
		/// <summary>
		/// Used to make sure animations are not all at exact same time
		/// </summary>
		public static TimeSpan CARD_ANIMATION_SEPERATION = TimeSpan.FromMilliseconds(0);
		/// <summary>
		/// Used to make sure animations are not all at exact same time, but is bigger than normal
		/// </summary>
		public static TimeSpan LONG_CARD_ANIMATION_SEPERATION = TimeSpan.FromMilliseconds(70);
		public static bool UseLongAnimations = false;
		/// <summary>
		/// Latest animation start time handed out to any card. MarkUpdate moves it forward so that
		/// cards marked in the same frame can start one after another.
		/// </summary>
		static TimeSpan LastGivenStartMark = TimeSpan.Zero;
		/// <summary>
		/// When the card slides into place (after any update, play that sound)
		/// </summary>
		public static Action PlayCardSitSound = null;
		
		//Constants
		private const double MS_PER_PIXEL_ANIM = 1.05f; //Don't change this
		public static List<Suit> AllSuits;
		public static List<Rank> AllRanks;
		/// <summary>
		/// Column of each rank in the face sprite sheets, indexed by the Rank value cast to int.
		/// Draw multiplies it by the card width to find the cell's x.
		/// </summary>
		private static int[] RankTextureIndexes;
		/// <summary>
		/// Row of each suit in the face sprite sheets, indexed by the Suit value cast to int. Draw
		/// multiplies it by the card height to find the cell's y.
		/// </summary>
		private static int[] SuitTextureIndexes;
		/// <summary>
		/// A single shared instance whose suit is Suit.NoCard, so any position or draw state set on
		/// it is seen everywhere it is used.
		/// </summary>
		public static Card NoCard;
		public const int CARD_WIDTH_LARGE = 120;
		public const int CARD_WIDTH_EXTRA = 150;
		public const int CARD_HEIGHT_LARGE = 160;
		public const int CARD_HEIGHT_EXTRA = 200;
		public const int CARD_GLOW_LARGE = 71;
		public const int CARD_GLOW_MEDIUM = 71;
		public const int CARD_GLOW_SMALL = 71;
		public const int CARD_GLOW_MINI = 71;
		public const int CARD_BASE_WIDTH = 120;
		public const int CARD_BASE_HEIGHT = 160;
		public const int NUM_MELD_COLORS = 6;

		//State
		public Vector2 RenderPos; //The coordinates passed in should always be the upper left corner
		/// <summary>
		/// True while a slide towards MarkPosGoal is waiting or running. While it is set, Update
		/// lets MarkUpdate drive RenderPos instead of snapping it.
		/// </summary>
		public bool Marked;
		/// <summary>
		/// With a data-contract serializer only the DataMember fields round-trip; position and
		/// animation fields come back at their type defaults.
		/// </summary>
		[DataMember]
		public bool Revealed;
		public bool ShowMeldMark;
		/// <summary>
		/// Draw cuts slice meldColorIndex out of NUM_MELD_COLORS equal slices of the highlighter
		/// textures, so values from 0 to 5 stay inside the texture.
		/// </summary>
		public int meldColorIndex;
		public CardDrawState DrawState;
		public bool Dragging;
		/// <summary>
		/// Mark pos start is either the spot on glow, or where to draw dragging card (pos + offset)
		/// </summary>
		public Vector2 MarkPosStart;
		public Vector2 MarkPosGoal;
		/// <summary>
		/// Time at which the current slide ends. Update sets it right after MarkUpdate starts a
		/// slide.
		/// </summary>
		public TimeSpan EndMark;
		/// <summary>
		/// Time spent in the HintGlow state, which drives Draw's pulsing zoom. Update resets it
		/// whenever the state is anything else, so each pulse starts at normal size.
		/// </summary>
		public TimeSpan HintGlowTime;
		public bool PlayedMarkSound;
		[DataMember]
		public CardSize Size = CardSize.Extra150;
		/// <summary>
		/// Zero means a marked card has not begun its slide yet. MarkUpdate and FinishAnimation
		/// both rely on this.
		/// </summary>
		public TimeSpan StartMark = TimeSpan.Zero;
		[DataMember]
		public Suit Suit;
		[DataMember]
		public Rank Rank;

		public Card(Rank rank, Suit suit)
		{
			Suit = suit;
			Rank = rank;
			Revealed = true;
		}

		/// <summary>
		/// Runs once before Card is first used, so AllSuits, AllRanks and the texture tables are
		/// ready for Deck and Draw. Each table is sized by its list's count and indexed by the cast
		/// enum value, so every Rank listed must have an underlying value below 13 and every Suit a
		/// value below 4.
		/// </summary>
		static Card()
		{
			NoCard = new Card(Rank.Ace, Suit.NoCard);
			AllSuits = new List<Suit>(); //Why does this order work
			AllSuits.Add(Suit.Diamonds);
			AllSuits.Add(Suit.Hearts);
			AllSuits.Add(Suit.Clubs);
			AllSuits.Add(Suit.Spades);
			AllRanks = new List<Rank>();
			AllRanks.Add(Rank.Ace);
			AllRanks.Add(Rank.Two);
			AllRanks.Add(Rank.Three);
			AllRanks.Add(Rank.Four);
			AllRanks.Add(Rank.Five);
			AllRanks.Add(Rank.Six);
			AllRanks.Add(Rank.Seven);
			AllRanks.Add(Rank.Eight);
			AllRanks.Add(Rank.Nine);
			AllRanks.Add(Rank.Ten);
			AllRanks.Add(Rank.Jack);
			AllRanks.Add(Rank.Queen);
			AllRanks.Add(Rank.King);
			RankTextureIndexes = new int[AllRanks.Count];
			RankTextureIndexes[(int)Rank.Ace] = 0;
			RankTextureIndexes[(int)Rank.Two] = 1;
			RankTextureIndexes[(int)Rank.Three] = 2;
			RankTextureIndexes[(int)Rank.Four] = 3;
			RankTextureIndexes[(int)Rank.Five] = 4;
			RankTextureIndexes[(int)Rank.Six] = 5;
			RankTextureIndexes[(int)Rank.Seven] = 6;
			RankTextureIndexes[(int)Rank.Eight] = 7;
			RankTextureIndexes[(int)Rank.Nine] = 8;
			RankTextureIndexes[(int)Rank.Ten] = 9;
			RankTextureIndexes[(int)Rank.Jack] = 10;
			RankTextureIndexes[(int)Rank.Queen] = 11;
			RankTextureIndexes[(int)Rank.King] = 12;
			SuitTextureIndexes = new int[AllSuits.Count];
			SuitTextureIndexes[(int)Suit.Hearts] = 1;
			SuitTextureIndexes[(int)Suit.Diamonds] = 2;
			SuitTextureIndexes[(int)Suit.Clubs] = 3;
			SuitTextureIndexes[(int)Suit.Spades] = 0;
		}
		
		/// <summary>
		/// Ten through king count 10, and two through nine count their index in AllRanks plus one
		/// (Seven is index 6, giving 7). An ace returns -1, so callers must choose its value
		/// themselves.
		/// </summary>
		public int GetBlackjackCardValue()
		{
			if (Rank == Rank.Ace)
			{
				return -1;
			}
			else if (Rank == Rank.King || Rank == Rank.Queen || Rank == Rank.Jack || Rank == Rank.Ten)
			{
				return 10;
			}
			return AllRanks.IndexOf(Rank) + 1;
		}

		/// <summary>
		/// Two cards are equal when suit and rank match, whatever their position or draw state.
		/// List.Contains in Deck.Replace relies on this.
		/// </summary>
		public override bool Equals(object obj)
		{
			var c = obj as Card;
			if (c == null)
			{
				return false;
			}
			return Suit == c.Suit && Rank == c.Rank;
		}

		/// <summary>
		/// Returns true if they are the same color
		/// </summary>
		/// <param name="c1"></param>
		/// <param name="c2"></param>
		/// <returns></returns>
		public static bool AreSameColor(Card c1, Card c2)
		{
			if (c1 == null || c2 == null)
			{
				return false;
			}
			// Spades and clubs form one colour and hearts and diamonds the other. Any other suit,
			// such as the one on NoCard, matches nothing.
			if ((c1.Suit == Suit.Spades || c1.Suit == Suit.Clubs)
				&& (c2.Suit == Suit.Spades || c2.Suit == Suit.Clubs))
			{
				return true;
			}
			else if ((c1.Suit == Suit.Hearts || c1.Suit == Suit.Diamonds)
				&& (c2.Suit == Suit.Hearts || c2.Suit == Suit.Diamonds))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Built from the same two fields as Equals, so equal cards hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return Suit.GetHashCode() * Rank.GetHashCode();
		}

		public override string ToString()
		{
			return "[" + Rank + " " + Suit + "]";
		}

		/// <summary>
		/// To assign the card to a rank for the game
		/// </summary>
		/// <returns></returns>
		public int GetRummyCardValue()
		{
			// Ten and court cards count 10, an ace 1 and other pips their number. Any other Rank
			// value counts 0.
			switch (Rank)
			{
				case Rank.King:
				case Rank.Queen:
				case Rank.Jack:
				case Rank.Ten:
					return 10;
				case Rank.Nine:
					return 9;
				case Rank.Eight:
					return 8;
				case Rank.Seven:
					return 7;
				case Rank.Six:
					return 6;
				case Rank.Five:
					return 5;
				case Rank.Four:
					return 4;
				case Rank.Three:
					return 3;
				case Rank.Two:
					return 2;
				case Rank.Ace:
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Pixel width at which a card of this size is drawn. Draw scales the 120 pixel base face
		/// by this width over CARD_WIDTH_LARGE.
		/// </summary>
		public static int GetCardWidth(CardSize size)
		{
			switch (size)
			{
			case CardSize.Large:
				return CARD_WIDTH_LARGE;
			case CardSize.Extra150:
				return CARD_WIDTH_EXTRA;
			default:
				return 1; //DivZero
			}
		}

		public static int GetCardHeight(CardSize size)
		{
			switch (size)
			{
			case CardSize.Large:
				return CARD_HEIGHT_LARGE;
			case CardSize.Extra150:
				return CARD_HEIGHT_EXTRA;
			default:
				return 1;
			}
		}

		#region Render Properties

		public int CardWidth { get { return GetCardWidth(Size); } }

		public int CardHeight { get { return GetCardHeight(Size); } }

		/// <summary>
		/// Returns the amount of pixels between the edge of the card and the glow
		/// </summary>
		public int GlowEdge
		{
			get
			{
				// Both sizes give 71 pixels; any other size gives 1.
				switch (Size)
				{
				case CardSize.Large:
					return 71;
				case CardSize.Extra150:
					return CARD_GLOW_LARGE;
				default:
					return 1;
				}
			}
		}

		/// <summary>
		/// Hit box at pos with the fractional part of the coordinates dropped. It ignores the
		/// hint-glow zoom.
		/// </summary>
		public Rectangle GetBounds(Vector2 pos)
		{
			return new Rectangle((int)pos.X, (int)pos.Y, CardWidth, CardHeight);
		}

		/// <summary>
		/// Jumps a marked card straight to its goal and clears StartMark, so a later mark begins a
		/// fresh slide.
		/// </summary>
		public void FinishAnimation()
		{
			if (Marked)
			{
				Marked = false;
				StartMark = TimeSpan.Zero;
				RenderPos = MarkPosGoal;
			}
		}

		public void Update(GameTime gameTime, Vector2 pos)
		{
			if (Marked)
			{
				// MarkUpdate returns true only on the call that begins a slide. The goal and end
				// time are set here from the distance still to cover: 200 pixels at 1.05 ms per
				// pixel ends 210 ms after StartMark. Later changes to pos don't move the goal
				// while the slide runs.
				if (MarkUpdate(gameTime))
				{
					EndMark = StartMark +
						TimeSpan.FromMilliseconds(MS_PER_PIXEL_ANIM * (pos - RenderPos).Length());
					MarkPosGoal = pos;
				}
			}
			else if (!Dragging)
			{
				// While dragging, RenderPos is left alone, so the position set by the drag
				// handling wins.
				RenderPos = pos;
			}
			if (DrawState == CardDrawState.HintGlow)
			{
				HintGlowTime += gameTime.ElapsedGameTime;
			}
			else
			{
				HintGlowTime = TimeSpan.Zero;
			}
		}

		public bool MarkUpdate(GameTime gameTime)
		{
			//Do Animation timestep updates

			//If we are starting it, don't immediately start, to handle fast animations
			if (Marked && StartMark == TimeSpan.Zero)
			{
				// If no card has claimed a start at or after now, this card starts now. Otherwise
				// it starts one separation after the last claim, so three cards marked in one
				// frame with long animations start at now, now+70 ms and now+140 ms. The default 0
				// ms separation starts them together.
				if (LastGivenStartMark < gameTime.TotalGameTime)
				{
					LastGivenStartMark = gameTime.TotalGameTime;
				}
				else if (Card.UseLongAnimations)
				{
					LastGivenStartMark += LONG_CARD_ANIMATION_SEPERATION;
				}
				else
				{
					LastGivenStartMark += CARD_ANIMATION_SEPERATION;
				}
				// The first call only records the start and returns true so that Update can set
				// EndMark and MarkPosGoal. The card doesn't move on this frame.
				StartMark = Card.LastGivenStartMark;
				MarkPosStart = RenderPos;
				PlayedMarkSound = false;
				return true;
			}

			// Once EndMark passes, the slide stops without touching RenderPos. The next unmarked
			// Update snaps the card to its position.
			if (gameTime.TotalGameTime >= EndMark)
			{
				Marked = false;
				StartMark = TimeSpan.Zero;
			}

			// if it update is for animation when marked, update that
			if (Marked == true)
			{
				TimeSpan elapsed;
				// Before StartMark the card waits at MarkPosStart. The sit sound plays on the
				// first frame at or after StartMark, and only when a sound handler is set.
				if (gameTime.TotalGameTime < StartMark)
				{ //Delayed start
					elapsed = TimeSpan.FromTicks(0);
				}
				else
				{ //just Started
					if (!PlayedMarkSound)
					{
						if (PlayCardSitSound != null)
						{
							PlayCardSitSound();
							PlayedMarkSound = true;
						}
					}
					elapsed = gameTime.TotalGameTime - StartMark;
				}
				var diff = EndMark - StartMark;
				// Cubic ease-in: halfway through the time the card has covered 12.5% of the
				// distance. A slide of no length, still waiting for its start, stays at its start.
				RenderPos.X = MarkPosStart.X + (float)Math.Pow((float)elapsed.Ticks / (float)Math.Max(1, diff.Ticks), 3) * (MarkPosGoal.X - MarkPosStart.X);
				RenderPos.Y = MarkPosStart.Y + (float)Math.Pow((float)elapsed.Ticks / (float)Math.Max(1, diff.Ticks), 3) * (MarkPosGoal.Y - MarkPosStart.Y);
			}
			return false;
		}

		public void Draw(SpriteBatch batch)
		{
			// With 2x assets the source faces are twice as large and the zoom is halved below, so
			// the card ends up the same size on screen.
			int scale = GinRummyGame.Use2xCardAssets ? 2 : 1;
			int extraIndex = 0;
			var color = Color.White;
			Texture2D tex = null;
			if (scale == 2)
			{
				// 2x faces are split over two sheets: columns 0 to 5 sit in the a sheet, and
				// columns 6 to 12 in the b sheet shifted left by six. A queen of hearts gives x =
				// (11 - 6) * 240 = 1200 and y = 1 * 320 = 320, cutting a 240 by 320 cell.
				if (RankTextureIndexes[(int)Rank] < 6)
				{
					tex = AssetHelper.GetTexture("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_240a");
				}
				else //Split
				{
					tex = AssetHelper.GetTexture("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_240b");
					extraIndex = 6;
				}
			}
			else
			{
				tex = AssetHelper.GetTexture("cards/cards_" + AppSettingsManager.AppSettings.CardFrontTheme + "_120");
			}
			var destRec = new Rectangle((RankTextureIndexes[(int)Rank] - extraIndex) * CARD_WIDTH_LARGE * scale,
				SuitTextureIndexes[(int)Suit] * CARD_HEIGHT_LARGE * scale,
				CARD_WIDTH_LARGE * scale, CARD_HEIGHT_LARGE * scale);
			if (!Revealed)
			{ //Card back
				if (scale == 2)
				{ //Just have app check settings, just lower the multiply here
					tex = AssetHelper.GetTexture("cards/cardback120x");
				}
				else
				{
					tex = AssetHelper.GetTexture("cards/cardback120");
				}
				// Backs come from a single row, with one column per CardTheme setting.
				destRec = new Rectangle(AppSettingsManager.AppSettings.CardTheme * CARD_WIDTH_LARGE * scale, 0, CARD_WIDTH_LARGE * scale, CARD_HEIGHT_LARGE * scale);
			}

			float zoom = 1.0f;
			if (DrawState == CardDrawState.HintGlow)
			{
				// Pulses between 1 and 1.2 times the size, repeating every two thirds of a second.
				zoom = (float)(Math.Abs(Math.Sin(HintGlowTime.TotalSeconds * Math.PI * 1.5)) * .2 + 1);
			}
			zoom /= scale;

			if (DrawState == CardDrawState.DarkGlow)
			{
				var texGlow = AssetHelper.GetTexture("cards/largeglow");
				batch.Draw(texGlow, RenderPos + new Vector2(75, 99), null, Color.White, 0,
					new Vector2(texGlow.Width, texGlow.Height) / 2, 1.25f, SpriteEffects.None, 0);
			}
			else if (DrawState == CardDrawState.LightGlow)
			{
				var texGlow = AssetHelper.GetTexture("cards/smallglow");
				batch.Draw(texGlow, RenderPos + new Vector2(75, 99), null, Color.White, 0,
					new Vector2(texGlow.Width, texGlow.Height) / 2, 1.25f, SpriteEffects.None, 0);
			}
			
			// Scale maps the 120 pixel base face to CardWidth. Extra150 at 1x gives 1.25, and at
			// 2x gives 0.625 of a 240 pixel face; both come out 150 pixels wide.
			batch.Draw(tex, RenderPos, destRec, color, 0, new Vector2(0, 0), new Vector2(zoom * CardWidth / CARD_WIDTH_LARGE, zoom * CardHeight / CARD_HEIGHT_LARGE), SpriteEffects.None, 1f);

			if (ShowMeldMark)
			{
				var texHighlight = AssetHelper.GetTexture("cards/highlighters");
				var texHighTopper = AssetHelper.GetTexture("cards/highlighttoppers");
				var offset = Vector2.Zero;
				int xOff = 5;
				// Each front theme needs its own nudge of the highlighter. Theme 1 also swaps to a
				// larger highlighter texture and moves the topper further right.
				if (AppSettingsManager.AppSettings.CardFrontTheme == 0)
				{
					offset = new Vector2(0, -1);
				}
				else if (AppSettingsManager.AppSettings.CardFrontTheme == 1)
				{
					texHighlight = AssetHelper.GetTexture("cards/largehighlighters");
					offset = new Vector2(-1, -1);
					xOff = 15;
				}
				else if (AppSettingsManager.AppSettings.CardFrontTheme == 2)
				{
					offset = new Vector2(-5, -1);
				}
				else if (AppSettingsManager.AppSettings.CardFrontTheme == 3)
				{
					if (Rank == Rank.Ten)
					{
						offset = new Vector2(4, -1);
					}
					else
					{
						offset = new Vector2(0, -1);
					}
				}
				// Highlighters are drawn at half the card scale whatever the asset scale, using
				// the meldColorIndex slice of each texture.
				batch.Draw(texHighlight, RenderPos + offset, new Rectangle(meldColorIndex * (texHighlight.Width / NUM_MELD_COLORS), 0,
					texHighlight.Width / NUM_MELD_COLORS, texHighlight.Height), Color.White, 0, new Vector2(0, 0), new Vector2(.5f * CardWidth / CARD_WIDTH_LARGE, .5f * CardHeight / CARD_HEIGHT_LARGE), SpriteEffects.None, 1f);
				batch.Draw(texHighTopper, RenderPos + offset + new Vector2(xOff, -20), new Rectangle(meldColorIndex * (texHighTopper.Width / NUM_MELD_COLORS), 0,
					texHighTopper.Width / NUM_MELD_COLORS, texHighTopper.Height), Color.White, 0, new Vector2(0, 0), new Vector2(.5f * CardWidth / CARD_WIDTH_LARGE, .5f * CardHeight / CARD_HEIGHT_LARGE), SpriteEffects.None, 1f);
			}
		}

		#endregion
	}
}
