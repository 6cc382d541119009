/*
 * Defines data-contract records for leaderboard entries and per-player ranking summaries, so they
 * can be written and read with DataContractSerializer. ScoreRecord.Comparer orders entries with
 * the highest score first.
 */
using System;
using System.Runtime.Serialization;

namespace Salad
{
	[DataContract]
	public class ScoreRecord
	{
		/// <summary>
		/// Returns y minus x, so higher scores sort first. For x=50 and y=80 the result is 30,
		/// which places x after y.
		/// </summary>
		public static Comparison<ScoreRecord> Comparer = delegate(ScoreRecord x, ScoreRecord y) { return ( y.Score-x.Score ); };

		[DataMember] public string PlayerId { get; set; }
		[DataMember] public string Name { get; set; }
		[DataMember] public int Score { get; set; }
		[DataMember] public DateTime Time { get; set; }
		[DataMember] public int Rank { get; set; }

		public ScoreRecord()
		{
		}

		public ScoreRecord( string name, int score )
		{
		    this.Name = name;
		    this.Score = score;
		    // Uses local time. PlayerId and Rank keep their default values.
		    this.Time = DateTime.Now;
		}
	}

	[DataContract]
	public class RankingRecord
	{
		[DataMember] public int WeeeklyRank;
		[DataMember] public int AllTimeRank;
		[DataMember] public int HighScore;
		[DataMember] public int GamesPlayed;
		[DataMember] public int TotalScores;
		[DataMember] public DateTime LastUpdated;
		
		public RankingRecord()
		{
		}
		
		/// <summary>
		/// LastUpdated is not set here and keeps the default DateTime.
		/// </summary>
		public RankingRecord( int highScore, int gamesPlayed, int weeklyRank, int alltimeRank, int totalScores )
		{
			HighScore = highScore;
			GamesPlayed = gamesPlayed;
			WeeeklyRank = weeklyRank;
			AllTimeRank = alltimeRank;
			TotalScores = totalScores;
		}
	}
}
