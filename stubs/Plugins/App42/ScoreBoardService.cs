// Stand-in for the App42 back-end SDK's leaderboard service (headless): no network; posted scores are kept in memory and every query is answered from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	/// <summary>
	/// Boards are keyed by name; each holds every score posted to it. A player's place on a
	/// board is decided by their best score in the order asked for; the callback is called
	/// before each method returns.
	/// </summary>
	public class ScoreBoardService
	{
		private static readonly Dictionary<string, List<KeyValuePair<string, double>>> s_Boards = new Dictionary<string, List<KeyValuePair<string, double>>>();

		public void SaveUserScore(string zGameName, string zUserName, double zScore, App42CallBack zCallBack)
		{
			List<KeyValuePair<string, double>> board;
			if (!s_Boards.TryGetValue(zGameName, out board))
			{
				board = new List<KeyValuePair<string, double>>();
				s_Boards.Add(zGameName, board);
			}
			board.Add(new KeyValuePair<string, double>(zUserName, zScore));
			Debug.Log("[App42 stand-in] " + zGameName + ": " + zUserName + " scored " + zScore);
			List<Game.Score> saved = new List<Game.Score>();
			saved.Add(new Game.Score(zUserName, zScore, string.Empty));
			zCallBack.OnSuccess(new Game(saved));
		}

		/// <summary>The best score of each player, ranked, from place zOffset+1 on, at most zMax of them.</summary>
		public void GetTopNRankings(string zGameName, int zOffset, int zMax, LEADERBOARD_SCORE_ORDER zOrder, App42CallBack zCallBack)
		{
			List<Game.Score> ranked = Rank(zGameName, zOrder);
			List<Game.Score> page = new List<Game.Score>();
			for (int i = Math.Max(0, zOffset); i < ranked.Count && page.Count < zMax; i++)
			{
				page.Add(ranked[i]);
			}
			zCallBack.OnSuccess(new Game(page));
		}

		/// <summary>The player's best score with its rank; fails when the player has none on the board.</summary>
		public void GetUserRanking(string zGameName, string zUserName, LEADERBOARD_SCORE_ORDER zOrder, App42CallBack zCallBack)
		{
			Game.Score found = FindUser(zGameName, zUserName, zOrder);
			if (found == null)
			{
				zCallBack.OnException(new Exception("No score for user " + zUserName + " on " + zGameName));
				return;
			}
			List<Game.Score> result = new List<Game.Score>();
			result.Add(found);
			zCallBack.OnSuccess(new Game(result));
		}

		/// <summary>The player's best score; fails when the player has none on the board.</summary>
		public void GetHighestScoreByUser(string zGameName, string zUserName, LEADERBOARD_SCORE_ORDER zOrder, App42CallBack zCallBack)
		{
			GetUserRanking(zGameName, zUserName, zOrder, zCallBack);
		}

		private static Game.Score FindUser(string zGameName, string zUserName, LEADERBOARD_SCORE_ORDER zOrder)
		{
			foreach (Game.Score score in Rank(zGameName, zOrder))
			{
				if (score.GetUserName() == zUserName)
				{
					return score;
				}
			}
			return null;
		}

		private static List<Game.Score> Rank(string zGameName, LEADERBOARD_SCORE_ORDER zOrder)
		{
			bool lowestFirst = zOrder == LEADERBOARD_SCORE_ORDER.ASCENDING;
			Dictionary<string, double> best = new Dictionary<string, double>();
			List<string> users = new List<string>();
			List<KeyValuePair<string, double>> board;
			if (s_Boards.TryGetValue(zGameName, out board))
			{
				foreach (KeyValuePair<string, double> entry in board)
				{
					double current;
					if (!best.TryGetValue(entry.Key, out current))
					{
						best.Add(entry.Key, entry.Value);
						users.Add(entry.Key);
					}
					else if (lowestFirst ? entry.Value < current : entry.Value > current)
					{
						best[entry.Key] = entry.Value;
					}
				}
			}
			// Stable order: equal scores keep the order the players first posted in.
			List<int> order = new List<int>();
			for (int i = 0; i < users.Count; i++)
			{
				order.Add(i);
			}
			order.Sort(delegate(int a, int b)
			{
				int cmp = best[users[a]].CompareTo(best[users[b]]);
				if (!lowestFirst)
				{
					cmp = -cmp;
				}
				return cmp != 0 ? cmp : a.CompareTo(b);
			});
			List<Game.Score> ranked = new List<Game.Score>();
			for (int i = 0; i < order.Count; i++)
			{
				string user = users[order[i]];
				ranked.Add(new Game.Score(user, best[user], (i + 1).ToString(CultureInfo.InvariantCulture)));
			}
			return ranked;
		}
	}
}
