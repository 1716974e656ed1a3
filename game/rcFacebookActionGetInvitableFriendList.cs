/*
 * Rebuilds facebookManager.InvitableFriends from the Graph API invitable_friends list. DoAction
 * empties the list, sends the request and polls gettingFriendsList until it clears or the timeout
 * marks an error. friendHandler hands each page to FriendHandlerCoroutine, which runs on the
 * manager and adds one friend per entry. That coroutine can start a picture download for each
 * friend, yields a frame after every five entries and follows paging links through friendHandler
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcFacebookActionGetInvitableFriendList : rcFacebookAction
{
	bool cacheProfilePictures;
	
	/// <summary>
	/// Counts entries across every page of one run; DoAction resets it to zero.
	/// </summary>
	int numberFound = 0;
	private bool gettingFriendsList = false;
	
	public rcFacebookActionGetInvitableFriendList(rcFacebookManager theFacebookManager,float timeoutSecs,bool isVerbose,bool shouldCacheProfilePictures,string thePublicAppId,Texture2D theDefaultProfilePicture)
	: base(theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose)
		{
		}
		cacheProfilePictures = shouldCacheProfilePictures;
	}
	
	public override IEnumerator DoAction()
	{
		StartAction();
		
		numberFound = 0;
		
		// Cleared before the request, so the list holds only this run's results and no duplicates
		// from earlier runs.
		facebookManager.InvitableFriends.Clear();
		
		gettingFriendsList = true;
		
		string URL = string.Format("{0}/me/invitable_friends", facebookManager.facebookGraphApiVersion);
		if (verbose)
		{
		}
		
			
		Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, friendHandler);
		float startTime = Time.time;
		while (gettingFriendsList  && ((Time.time - startTime) < timeoutSecs))
		{
			yield return facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		}
		
		if (gettingFriendsList == true)
		{
			isError = true;
		}
		
		didSucceed = !isError;
		hasFinished = true;
	}
	
	public override string GetSaveString ()
	{
		return string.Format("rcFacebookActionGetInviteFriendList {0}",
				RetryOnFail);
	}
	
	void friendHandler(string error, object result)
	{
		// Returns at once; gettingFriendsList stays true until the coroutine reaches a page with
		// no next link.
		facebookManager.StartCoroutine(FriendHandlerCoroutine(error,result));
    }
	
	IEnumerator FriendHandlerCoroutine(string error, object result)
	{
		int count = 0;
		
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
						Dictionary<string, object> friendDict = (Dictionary<string,object>)dataObj;

						rcFacebookFriend newFriend = new rcFacebookFriend();
						
						
						numberFound++;
						newFriend.Name = (string)friendDict["name"];
						newFriend.id = (string)friendDict["id"];
						// Each entry must contain picture.data.url; a missing key throws and stops
						// the parse.
						Dictionary<string,object> pictureDict = (Dictionary<string,object>)friendDict["picture"];
						Dictionary<string,object> pictureDataDict = (Dictionary<string,object>)pictureDict["data"];
						string pictureUrl = (string)pictureDataDict["url"];
						facebookManager.InvitableFriends.Add(newFriend);
						if (cacheProfilePictures == true)
						{
							// retrieve the picture URL
							newFriend.CacheProfilePictureFromUrl(pictureUrl);
						}
						count++;
						// count is per page, so a page of 12 entries yields after the 5th and the
						// 10th, spreading the work over frames.
						if ((count % 5) == 0)
						{
							yield return null;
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
