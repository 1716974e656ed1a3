/*
 * Fills each friend's per-level high scores from App42: for every leaderboard, DoAction fetches
 * the best score of the local player and then of each friend, one request at a time.
 * GetLeaderboardScoreForUser polls its callback each frame and stores the result with
 * AddLevelHighScore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;

public class rcFacebookActionGetApp42LevelScores : rcFacebookAction
{
	public rcFacebookActionGetApp42LevelScores( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose ) : base( theFacebookManager, timeoutSecs, isVerbose )
	{
	}

	private class GetUserScoreCallback : App42CallBack 
	{
		public bool hasFinished = false;
		public bool success = false;
		/// <summary>
		/// Stays -1 when a successful result carries no score; with several rows, the last row's
		/// value is kept.
		/// </summary>
		public double score = -1;
		
		public void OnSuccess(object obj)
		{
			hasFinished = true;
			success = true;
			if( obj != null && obj is Game )
			{
				Game gameObj = (Game)obj;
				if( gameObj.GetScoreList() != null )
				{
					
					IList<Game.Score> scoreList = gameObj.GetScoreList();
					for( int i = 0; i < scoreList.Count; i++ )
					{
                        score = scoreList[i].GetValue();
					}
				}
			}
		}
		
		public void OnException(System.Exception e)
		{
			hasFinished = true;
			success = false;
		}
	}
	
	public IEnumerator GetLeaderboardScoreForUser(  string leaderboardName, rcFacebookFriend facebookFriend )
	{
		GetUserScoreCallback callback = new GetUserScoreCallback();
		
		rcObjectMgr.app42LeaderboardManager.GetUserBestScore( leaderboardName, facebookFriend.id, callback );
		while( !callback.hasFinished )
		{
			yield return null;
		}
		
		if( callback.success )
		{
			double score = callback.score;
			
			// Negated for ascending boards, e.g. a best of 30 is stored as -30; the cast to int
			// then drops any fraction.
			if( rcObjectMgr.app42LeaderboardManager.GetLeaderboardScoreOrder( leaderboardName ) == LEADERBOARD_SCORE_ORDER.ASCENDING ) // switch lowest to highest to see ranking
			{
				score = -score;
			}
			
			facebookFriend.AddLevelHighScore( leaderboardName, (int)score );
		}
		else
		{
			// A failed lookup still records 0, so every friend gets a value for every leaderboard.
			facebookFriend.AddLevelHighScore( leaderboardName, 0 );
		}
	}
	
	public override IEnumerator DoAction()
	{
		StartAction();
		isError = false;
		
		yield return null;

		for( int i = 0; i < facebookManager.App42Leaderboards.Count; i++ )
		{
			string leaderboardName = facebookManager.App42Leaderboards[i];
			
			yield return rcObjectMgr.facebookManager.StartCoroutine( GetLeaderboardScoreForUser( leaderboardName, facebookManager.Me ) );
		
			// Every friend is queried, not only those with the app installed.
			for( int j = 0; j < facebookManager.Friends.Count; j++ ) 
			{
				rcFacebookFriend f = facebookManager.Friends[j];
			
				yield return rcObjectMgr.facebookManager.StartCoroutine( GetLeaderboardScoreForUser( leaderboardName, f ) );
			}
		}
		
		hasFinished = true;
		didSucceed = !isError;
	}
				
	public override string GetSaveString()
	{
		return string.Format( "rcFacebookActionGetApp42LevelScores {0}", RetryOnFail );
	}
}
