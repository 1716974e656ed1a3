/*
 * Posts one level score to the App42 leaderboard under the player's Facebook id. DoAction passes a
 * PostScoreCallback to the leaderboard manager and waits frame by frame until either callback
 * method sets hasFinished. It then copies the callback's success into didSucceed and isError.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;

public class rcFacebookActionPostApp42LevelScore : rcFacebookAction
{
	long theScore;
	string theLevelName;
	
	public rcFacebookActionPostApp42LevelScore(rcFacebookManager theFacebookManager,float timeoutSecs,bool isVerbose,string zLevelName, long zScore)
	: base (theFacebookManager,timeoutSecs,isVerbose)
	{
		if (verbose)
		{
		}
		theLevelName = zLevelName;
		theScore = zScore;
	}

	public override IEnumerator DoAction()
	{
		StartAction();
		isError = false;
	
		yield return null;

		PostScoreCallback callback = new PostScoreCallback();
		rcObjectMgr.app42LeaderboardManager.PostUserScore(theLevelName,facebookManager.Me.id,theScore, callback);
		// There is no timeout here; the action waits until App42 calls OnSuccess or OnException.
		while (callback.hasFinished == false)
		{
			yield return null;
		}
		didSucceed = callback.success;
		hasFinished = true;
		
		isError = !didSucceed;
	}
	public override string GetSaveString ()
	{
		// The level name and score are saved with the retry flag, so the save string holds
		// everything needed to post the same score again.
		return string.Format("rcFacebookActionPostApp42LevelScore {0} {1} {2}",
			RetryOnFail, theLevelName, theScore);
	}
	
	/// <summary>
	/// Collects the App42 result for the polling loop in DoAction.
	/// </summary>
	private class PostScoreCallback : com.shephertz.app42.paas.sdk.csharp.App42CallBack
	{
		public bool hasFinished = false;
		public bool success = false;

	    public void OnSuccess(object obj)
		{
			// Any successful reply counts as success, whatever type of object it carries.
			hasFinished = true;
			success = true;
			
			if (obj is com.shephertz.app42.paas.sdk.csharp.game.Game)
			{
				com.shephertz.app42.paas.sdk.csharp.game.Game game = (com.shephertz.app42.paas.sdk.csharp.game.Game)obj;
				if (game.GetScoreList()!=null)
				{
					IList<com.shephertz.app42.paas.sdk.csharp.game.Game.Score> scoreList = game.GetScoreList();
					for(int i=0;i<scoreList.Count;i++)
					{
					}
				}
			}
	    }

	    public void OnException( System.Exception e )
		{
			hasFinished = true;
			success = false;
		}
	}
}
