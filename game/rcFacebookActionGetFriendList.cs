/*
 * Loads the player's friends, with their installed flag and scores, from the Graph API and merges
 * them into facebookManager.Friends. DoAction sends one request and polls gettingFriendsList in
 * half-second steps until friendHandler clears it or timeoutSecs pass; a timeout marks the action
 * as failed. friendHandler updates known friends in place and adds new friends only if they have
 * the app installed, optionally caching their profile pictures. It follows paging links back into
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcFacebookActionGetFriendList : rcFacebookAction
{
	bool cacheProfilePictures;
	string publicAppId;
	Texture2D defaultProfilePicture;
	/// <summary>
	/// Stays true until friendHandler handles an error or a page with no next link.
	/// </summary>
	bool gettingFriendsList = false;
	
	public rcFacebookActionGetFriendList(rcFacebookManager theFacebookManager,float timeoutSecs,bool isVerbose,bool shouldCacheProfilePictures,string thePublicAppId,Texture2D theDefaultProfilePicture)
	: base(theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose)
		{
		}
		cacheProfilePictures = shouldCacheProfilePictures;
		publicAppId = thePublicAppId;
		defaultProfilePicture = theDefaultProfilePicture;
	}

	public override IEnumerator DoAction()
	{
		StartAction();
		
		gettingFriendsList = true;
		
		string URL = string.Format("{0}/me/friends?fields=id,name,installed,score", facebookManager.facebookGraphApiVersion);
		if (verbose)
		{
		}
		
			
		Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, friendHandler);
		float startTime = Time.time;
		while ((gettingFriendsList == true) && ((Time.time - startTime) < timeoutSecs))
		{
			yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		}
		
		// The flag is still set only if the poll ran out of time.
		if (gettingFriendsList == true)
		{
			isError = true;
		}
		
		didSucceed = !isError;
		hasFinished = true;
	}
	
	public override string GetSaveString ()
	{
		return string.Format("rcFacebookActionGetFriendList {0}",
			RetryOnFail);
	}
	
	protected void friendHandler(string error, object result)
	{
		if (error != null)
		{
			gettingFriendsList = false;
			isError = true;
		}
		else
		{
			string nextPage = string.Empty;
            if (verbose)
			{
				Prime31.Utils.logObject(result);
			}
			
	        Dictionary<string, object> dict = (Dictionary<string, object>)result;
			foreach (KeyValuePair<string, object> item in dict)
			{
				if (item.Key == "data")
				{
					List<object> dataList = (List<object>)item.Value;
					
					foreach (object dataObj in dataList)
					{
						Dictionary<string, object> dataDict = (Dictionary<string,object>)dataObj;
						
						
						// Every entry must carry an id and a name; the indexer throws if either is
						// missing.
						string theId = (string)dataDict["id"];
						bool newFriend = false;
						// is this one of ours?
						rcFacebookFriend thisFriend = facebookManager.GetFriend(theId);
						// A friend already in the list is reused, so its existing state is kept
						// and only refreshed here.
						if (thisFriend == null)
						{
							// new one
							thisFriend = new rcFacebookFriend();
							newFriend = true;
						}
						thisFriend.Name = (string)dataDict["name"];
						thisFriend.id = (string)dataDict["id"];
						if (dataDict.ContainsKey("installed"))
						{
							// Only ever sets installed to true; an entry without the flag leaves
							// an existing friend's value unchanged.
							if ((bool)dataDict["installed"] == true)
							{
								thisFriend.installed = true;
							}
						}
						// New friends without the app are discarded; friends already in the list
						// stay there whatever this entry says.
						if ((newFriend == true) && (thisFriend.installed == true))
						{
							facebookManager.Friends.Add(thisFriend);
							if (cacheProfilePictures == true)
							{
								// retrieve the picture URL
								thisFriend.CacheProfilePicture(defaultProfilePicture);
							}
						}
						if (dataDict.ContainsKey("score"))
						{
							Dictionary<string, object> scoreDict = (Dictionary<string,object>)dataDict["score"];
							
							if (scoreDict.ContainsKey("data"))
							{
								List<object> scoresList = (List<object>)scoreDict["data"];
								// The first score entry for publicAppId becomes the friend's
								// globalScore, and the loop stops there. The value must be boxed
								// as a long for the cast to work.
								foreach (object scoreObj in scoresList)
								{
									bool gotOurScore = false;
									Dictionary<string, object> oneScoreDict = (Dictionary<string,object>)scoreObj;
									if (oneScoreDict.ContainsKey("application"))
									{
										Dictionary<string,object> applicationDict = (Dictionary<string,object>)oneScoreDict["application"];
										if (applicationDict.ContainsKey("id"))
										{
											string applicationId = (string)applicationDict["id"];
											if (applicationId == publicAppId)
											{
												gotOurScore = true;
											}
										}
									}
									if ((gotOurScore == true) && (oneScoreDict.ContainsKey("score")))
									{
										long score = (long)oneScoreDict["score"];
										thisFriend.globalScore = score;
										break;
									}
								}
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
			// Paging is followed with this same handler, so the flag clears only after the final
			// page.
			if (!string.IsNullOrEmpty(nextPage))
			{
				GetNextPage(nextPage, friendHandler, false);
			}
			else
			{
				gettingFriendsList = false;
			}
		}
	}
}
