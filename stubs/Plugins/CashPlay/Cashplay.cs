// Stand-in for the CashPlay paid-match plug-in (headless): no billing; every paid entry is cancelled unless a test sets the client to pay.
using System;
using UnityEngine;

public class Cashplay
{
	/// <summary>Why a client call could not be carried out.</summary>
	public enum ErrorCode
	{
		NoMatchInProgress
	}

	/// <summary>
	/// The paid-match client. Entry is never paid on its own: FindGame closes the menu
	/// (OnCanceled) unless a test has set TestEntryPaid, in which case a match starts. After a
	/// match is reported or forfeited the results menu shows and the player leaves it, so
	/// OnGameFinished is followed by OnCanceled. Replies are delivered straight away through the
	/// static events.
	/// </summary>
	public static class Client
	{
		public static event Action<string> OnGameStarted;
		public static event Action<string> OnGameFinished;
		public static event Action OnCanceled;
		public static event Action<ErrorCode> OnError;

		/// <summary>Set only by a test's own call: entry fees count as paid. Off by default.</summary>
		public static bool TestEntryPaid;

		private static string s_MatchId;
		private static int s_NextMatch = 1;

		/// <summary>Score reported for the last finished match (kept for tests).</summary>
		public static int LastReportedScore { get; private set; }

		public static void Init()
		{
			Debug.Log("[Cashplay stand-in] Init");
		}

		public static void FindGame()
		{
			if (!TestEntryPaid)
			{
				Debug.Log("[Cashplay stand-in] FindGame: entry not paid, menu closed");
				if (OnCanceled != null)
				{
					OnCanceled();
				}
				return;
			}
			s_MatchId = "match" + s_NextMatch++;
			Debug.Log("[Cashplay stand-in] FindGame: match " + s_MatchId + " started");
			if (OnGameStarted != null)
			{
				OnGameStarted(s_MatchId);
			}
		}

		public static void ReportGameFinish(int zScore)
		{
			if (s_MatchId == null)
			{
				RaiseError();
				return;
			}
			LastReportedScore = zScore;
			EndMatch("finished with score " + zScore);
		}

		public static void ForfeitGame()
		{
			if (s_MatchId == null)
			{
				RaiseError();
				return;
			}
			LastReportedScore = 0;
			EndMatch("forfeited");
		}

		public static void ForceAbandonGame()
		{
			Debug.Log("[Cashplay stand-in] ForceAbandonGame" + (s_MatchId != null ? " (" + s_MatchId + ")" : string.Empty));
			s_MatchId = null;
		}

		private static void EndMatch(string zHow)
		{
			string id = s_MatchId;
			s_MatchId = null;
			Debug.Log("[Cashplay stand-in] match " + id + " " + zHow);
			if (OnGameFinished != null)
			{
				OnGameFinished(id);
			}
			Debug.Log("[Cashplay stand-in] results menu closed");
			if (OnCanceled != null)
			{
				OnCanceled();
			}
		}

		private static void RaiseError()
		{
			Debug.Log("[Cashplay stand-in] no match in progress");
			if (OnError != null)
			{
				OnError(ErrorCode.NoMatchInProgress);
			}
		}
	}
}
