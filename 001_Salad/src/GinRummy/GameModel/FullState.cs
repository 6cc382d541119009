/*
 * Holds the whole game: two players, the draw and discard piles, whose turn it is and the game
 * phase, all data-contract serialized. The constructor seats a human at index 0 and an AI at index
 * 1 and picks a random starting player. Deal shuffles a fresh deck into ten-card hands and the
 * draw pile. GetAllowedDrawTypes reads both players' pass and draw records to decide which draws
 * the current player may make.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GinRummy.GameModel
{
	public enum GameState
	{
		Empty = 0,
		DealCards = 1,
		DealSortCards = 2,
		DealFirstDiscard = 3,
		AskForDraw = 4,
		AskForDiscard = 5,
		Knocked = 6,
		ThrowingOff = 7,
		Undercut = 8,
		Draw = 9,
		RecordScoresTally = 10,
		RecordScoresAnimate = 11,
		RecordScoresAdd = 12,
		RoundComplete = 13,
		GameComplete = 14
	}

	[DataContract]
	public enum ScoreType
	{
		[EnumMember]
		Normal = 0,
		[EnumMember]
		Gin = 1,
		[EnumMember]
		BigGin = 2,
		[EnumMember]
		Undercut = 3
	}

	public enum DrawType
	{
		Empty = 0,
		Pass = 1,
		DrawFromDiscard = 2,
		DrawFromDeck = 3
	}

	[DataContract]
	public class FullState
	{
		[DataMember]
		public List<Player> Players;
		[DataMember]
		public GameState GameState;
		[DataMember]
		public List<Card> DrawPile;
		[DataMember]
		public List<Card> DiscardPile;
		[DataMember]
		public Int32 CurrentPlayerIndex;
		[DataMember]
		public Int32 StartingPlayerIndex;
		
		public FullState()
		{
			GameState = GameState.Empty;
			Players = new List<Player>();
			Players.Add(new Player());
			Players.Add(new AIPlayer());
			DrawPile = new List<Card>();
			DiscardPile = new List<Card>();
			// Next(2) yields 0 or 1, one of the two seats.
			StartingPlayerIndex = GameModel.Rand.Next(2);
		}

		public Player CurrentPlayer { get { return Players[CurrentPlayerIndex]; } }
		/// <summary>
		/// With two players, (index + 1) % 2 turns 0 into 1 and 1 into 0.
		/// </summary>
		public Player OtherPlayer { get { return Players[(CurrentPlayerIndex + 1) % 2]; } }
		public Player HumanPlayer { get { return Players[0]; } }
		public Player OpponentPlayer { get { return Players[1]; } }

		public void NewGame()
		{
			GameState = GinRummy.GameModel.GameState.DealCards;
		}

		public void Deal()
		{
			var deck = new Deck();
			deck.Shuffle();

			for (int i = 0; i < Players.Count; i++)
			{
				Players[i].Hand.Clear();
				// Melds stays null until CalculateMelds runs, so it is checked before clearing.
				if (Players[i].Melds != null)
				{
					Players[i].Melds.Clear();
				}
				for (int j = 0; j < 10; j++)
				{
					Players[i].Hand.Add(deck.Deal());
				}
			}

			DiscardPile.Clear();
			DrawPile.Clear();
			// Every card left after the hands are dealt goes to the draw pile, and the discard
			// pile starts empty.
			while (deck.CardsLeft > 0)
			{
				DrawPile.Add(deck.Deal());
			}
		}

		public List<DrawType> GetAllowedDrawTypes()
		{
			List<DrawType> drawTypes = new List<DrawType>();
			if (GameState == GameState.AskForDraw)
			{
				// Both players passed and neither has drawn, so the upcard offer is over and only
				// the deck remains.
				if (CurrentPlayer.CardsDrawn.Count == 0 && CurrentPlayer.DidPass &&
					OtherPlayer.CardsDrawn.Count == 0 && OtherPlayer.DidPass)
				{
					drawTypes.Add(DrawType.DrawFromDeck);
				}
				else if (OtherPlayer.CardsDrawn.Count == 0)
				{
					drawTypes.Add(DrawType.Pass);
					drawTypes.Add(DrawType.DrawFromDiscard);
				}
				else
				{
					drawTypes.Add(DrawType.DrawFromDeck);
					drawTypes.Add(DrawType.DrawFromDiscard);
				}
			}

			return drawTypes;
		}
	}
}
