/*
 * Declares the card enums for sizes, ranks, suits and draw highlights. Rank and suit carry
 * data-contract attributes so they serialize with the game state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.Serialization;

namespace GinRummy
{
	public enum CardSize 
	{ 
		Large = 0,
		Extra150 = 1		
	}

	/// <summary>
	/// Ranks count up from King (0) to Ace (12), so two cards of neighbouring rank differ by
	/// exactly one. Run detection relies on this, and Ace is never next to King.
	/// </summary>
	[DataContract]
	public enum Rank
	{
		[EnumMember]
		King = 0,
		[EnumMember]
		Queen = 1,
		[EnumMember]
		Jack = 2,
		[EnumMember]
		Ten = 3,
		[EnumMember]
		Nine = 4,
		[EnumMember]
		Eight = 5,
		[EnumMember]
		Seven = 6,
		[EnumMember]
		Six = 7,
		[EnumMember]
		Five = 8,
		[EnumMember]
		Four = 9,
		[EnumMember]
		Three = 10,
		[EnumMember]
		Two = 11,
		[EnumMember]
		Ace = 12,
		[EnumMember]
		None = 13
	}
	
	[DataContract]
	public enum Suit
	{
		[EnumMember]
		Clubs = 0,
		[EnumMember]
		Diamonds = 1,
		[EnumMember]
		Hearts = 2,
		[EnumMember]
		Spades = 3,
		[EnumMember]
		NoCard = 4
	}

	public enum CardDrawState
	{
		Normal = 0,
		Darkened = 1,
		LightGlow = 2,
		DarkGlow = 3,
		HintGlow = 4
	}
}
