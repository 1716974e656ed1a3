/*
 * Fetches the per-level high scores saved as custom Graph objects under the app namespace, for the
 * player and then for each installed friend. The shared field currentGetScoresFriend tells
 * scoresHandler whose record to fill, so the requests go out one at a time and each is awaited
 * before the next. scoresHandler stores each entry's level name, score and object id, and asks for
 * more pages while pages are non-empty. A timeout fails the action and stops the remaining
 * requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcFacebookActionGetLevelScores : rcFacebookAction
{
	string appNamespace;
	string scoreObjectName;
	string scorePostActionName;

	/// <summary>
	/// Names the friend the in-flight response belongs to; it must not change until
	/// waitingForScoresResponse clears.
	/// </summary>
	rcFacebookFriend currentGetScoresFriend;
	bool waitingForScoresResponse = false;

	public rcFacebookActionGetLevelScores(rcFacebookManager theFacebookManager,float timeoutSecs,bool isVerbose,string theAppNamespace,string theScoreObjectName,string theScorePostActionName)
	: base(theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose)
		{
		}
		appNamespace = theAppNamespace;
		scoreObjectName = theScoreObjectName;
		scorePostActionName = theScorePostActionName;
	}
	
	public override IEnumerator DoAction()
	{
		StartAction();
		
		isError = false;
		
		// all players
		
		yield return null;
		
		
		
		// get all the players score data
		if (!isError)
		{
			currentGetScoresFriend = facebookManager.Me;
			
			// The placeholders are out of order so that the Graph version comes first, giving
			// version/me/namespace:action/object.
			string URL = string.Format("{3}/me/{0}:{1}/{2}",appNamespace,scorePostActionName,scoreObjectName,facebookManager.facebookGraphApiVersion);
			if (verbose)
			{
			}
				
			waitingForScoresResponse = true;
			Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, scoresHandler);
			yield return facebookManager.StartCoroutine(WaitForScoresResponse());
			
			if (waitingForScoresResponse)
			{
				isError = true;
			}
		}
		
		if (!isError)
		{
			foreach (rcFacebookFriend thisFriend in facebookManager.Friends)
			{
				// friend scores
				if (thisFriend.installed)
				{
					currentGetScoresFriend = thisFriend;
					
					// Same path for a friend, with the friend's id in place of me.
					string URL = string.Format("{4}/{0}/{1}:{2}/{3}",thisFriend.id,appNamespace,scorePostActionName,scoreObjectName,facebookManager.facebookGraphApiVersion);
					if (verbose)
					{
					}
						
					waitingForScoresResponse = true;
					Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, scoresHandler);
					yield return facebookManager.StartCoroutine(WaitForScoresResponse());
					
					if (waitingForScoresResponse)
					{
						isError = true;
					}
				}
				// Stops at the first timeout or handler error, leaving later friends unqueried.
				if (isError)
				{
					break;
				}
			}
		}
		
		hasFinished = true;
		didSucceed = !isError;
	}

	protected IEnumerator WaitForScoresResponse()
	{
		float startTime = Time.time;
		while (waitingForScoresResponse  && ((Time.time - startTime) < timeoutSecs))
		{
			yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		}
	}
	
	protected void scoresHandler(string error, object result)
	{
		if (error != null)
		{
			waitingForScoresResponse = false;
			isError = true;
		}
		else
		{
			string nextPage = string.Empty;
            if (verbose)
			{
				Prime31.Utils.logObject(result);
			}
			
			int scoresFound = 0;
	        Dictionary<string, object> dict = (Dictionary<string, object>)result;
			foreach (KeyValuePair<string, object> item in dict)
			{
				if (item.Key == "data")
				{
					List<object> dataList = (List<object>)item.Value;
					
					foreach (object dataObj in dataList)
					{
						scoresFound++;
						Dictionary<string, object> dataDict = (Dictionary<string,object>)dataObj;
						string objectId = string.Empty;
						if (dataDict.ContainsKey("id"))
						{
							objectId = (string)dataDict["id"];
						}
						if (dataDict.ContainsKey("data"))
						{
							string recordName = string.Empty;
							string recordValue = string.Empty;
							// -1 marks a missing the_score. A value that does not parse becomes 0
							// through TryParse and is still recorded.
							int score = -1;
							
							Dictionary<string,object> scoresDataDict = (Dictionary<string,object>)dataDict["data"];
							if (scoresDataDict.ContainsKey("level_name"))
							{
								recordName = (string)scoresDataDict["level_name"];
							}
							if (scoresDataDict.ContainsKey("the_score"))
							{
								recordValue = (string)scoresDataDict["the_score"];
								int.TryParse(recordValue,out score);
							}
							
							if ((string.IsNullOrEmpty(recordName) == false) &&
								(score != -1))
							{
								currentGetScoresFriend.AddLevelHighScore(recordName,score);
								// Keeps the object id under the level name; it is empty when the
								// entry had no id.
								currentGetScoresFriend.levelHighScoresObjectIds[recordName] = objectId;
							}
						}
					}
				}
				
				if (item.Key == "paging")
				{
					Dictionary<string, object> pagingDict = (Dictionary<string,object>)item.Value;
					if (pagingDict.ContainsKey("next"))
					{
						nextPage = (string)pagingDict["next"];
					}
				}
			}
			// Paging stops on an empty page even if a next link is present, and also ends when
			// there is no link.
			if ((scoresFound > 0) && (string.IsNullOrEmpty(nextPage) == false))
			{
				GetNextPage(nextPage, scoresHandler, true);
			}
			else
			{
				waitingForScoresResponse = false;
			}
		}
	}
	
	
	public override string GetSaveString ()
	{
		return string.Format("rcFacebookActionGetLevelScores {0}",
			RetryOnFail);
	}
}
