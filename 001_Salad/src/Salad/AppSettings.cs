using Java.Security;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Android.Graphics;
using Android.OS;

namespace Salad
{
	/// <summary>
	/// These members are serialized by name through EnumMember. Renaming one would stop saved
	/// settings from reading back.
	/// </summary>
	[DataContract]
	public enum ScoringMode
	{
		[EnumMember]
		OneHundred = 0,
		[EnumMember]
		TwoHundred = 1,
		[EnumMember]
		ThreeHundred = 2
	}

	[DataContract]
	public enum DifficultyMode 
	{ 
		[EnumMember]
		Easy = 0,
		[EnumMember]
		Medium = 1,
		[EnumMember]
		Hard = 2
	}

	public interface IAppSettings
	{
		void SaveSettings(Dictionary<string, object> dict);
		void LoadSettings(Dictionary<string, object> dict);
	}

	/// <summary>
	/// The game's settings, statistics and saved game, stored by AppSettingsManager.
	/// </summary>
	[DataContract]
	public class AppSettings
	{
		[DataMember] public int BackgroundStyleIndex;
		[DataMember] public int CardFrontTheme;
		[DataMember] public int CardTheme;
		[DataMember] public string ComputerName;
		/// <summary>
		/// Saved game objects ([DataContract] types of this assembly); never null.
		/// </summary>
		[DataMember] public Dictionary<string, object> CurrentGameData;
		[DataMember] public DifficultyMode Difficulty;
		[DataMember] public ScoringMode Scoring;
		[DataMember] public int GamesPlayed;
		[DataMember] public int GamesWins;
		[DataMember] public int Gins;
		[DataMember] public int Knocks;
		[DataMember] public int RoundsPlayed;
		[DataMember] public int UnderCuts;
		[DataMember] public bool HighlightPossibleMelds;
		/// <summary>
		/// The names come from resources at the first start, which clears this.
		/// </summary>
		[DataMember] public bool NeedToSetPlayerNames;
		[DataMember] public bool ReviewedGameAlready;
		[DataMember] public bool ShowDeadwoodInfo;
		[DataMember] public bool StartOnGameScreen;

		public AppSettings()
		{
			SetDefaults( default( StreamingContext ) );
		}

		/// <summary>
		/// Also runs before reading a file, so members the file lacks keep these values.
		/// </summary>
		[OnDeserializing]
		void SetDefaults( StreamingContext context )
		{
			CurrentGameData = new Dictionary<string, object>();
			Difficulty = DifficultyMode.Medium;
			HighlightPossibleMelds = NeedToSetPlayerNames = ShowDeadwoodInfo = true;
		}

		/// <summary>
		/// 100, 200 or 300 points, from Scoring.
		/// </summary>
		public int MaxScore
		{
			get { return 100 * ( (int) Scoring + 1 ); }
		}

		/// <summary>
		/// Games won per game played, 0 to 100; 0 before the first game.
		/// </summary>
		public float WinPercentage
		{
			get { return GamesPlayed == 0 ? 0 : GamesWins * 100f / GamesPlayed; }
		}
	}
}
