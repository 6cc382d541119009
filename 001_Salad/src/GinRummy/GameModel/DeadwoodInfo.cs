/*
 * Carries a finished round's result: each player's deadwood cards, the winning index and score
 * type.
 */
using System.Collections.Generic;

namespace GinRummy.GameModel
{
	public class DeadwoodInfo
	{
		public List<List<Card>> PlayerDeadwood;
		public int WinningIndex;
		public ScoreType RoundScoreType;

		public DeadwoodInfo ()
		{
			PlayerDeadwood = new List<List<Card>> ();
		}
	}
}
