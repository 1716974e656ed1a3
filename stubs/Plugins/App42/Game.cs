// Stand-in for the App42 back-end SDK's leaderboard result (headless stand-in): a board's list of scores.
using System.Collections.Generic;

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public class Game
	{
		private readonly IList<Score> m_Scores;

		public Game(IList<Score> zScores)
		{
			m_Scores = zScores;
		}

		public IList<Score> GetScoreList()
		{
			return m_Scores;
		}

		/// <summary>One player's score on a board, with its rank ("1" is the top) when known.</summary>
		public class Score
		{
			private readonly string m_UserName;
			private readonly double m_Value;
			private readonly string m_Rank;

			public Score(string zUserName, double zValue, string zRank)
			{
				m_UserName = zUserName;
				m_Value = zValue;
				m_Rank = zRank;
			}

			public string GetUserName()
			{
				return m_UserName;
			}

			public double GetValue()
			{
				return m_Value;
			}

			public string GetRank()
			{
				return m_Rank;
			}
		}
	}
}
