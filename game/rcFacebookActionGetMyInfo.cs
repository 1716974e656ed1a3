/*
 * Fills facebookManager.Me with two sequential Graph requests: /me for id and name, then
 * /me/scores for the global score. Both requests share the waitingForMeResponse flag, which each
 * handler clears whether or not it got an error. A timeout on the first request skips the second.
 * meHandler can also start caching the player's profile picture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcFacebookActionGetMyInfo : rcFacebookAction
{
	bool waitingForMeResponse = false;
	bool cacheProfilePictures;
	string publicAppId;
	Texture2D defaultProfilePicture;
	
	public rcFacebookActionGetMyInfo(rcFacebookManager theFacebookManager,float timeoutSecs,bool isVerbose,bool shouldCacheProfilePictures,string thePublicAppId,Texture2D theDefaultProfilePicture)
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
		
		// Clears any error left from an earlier run so both requests are attempted.
		isError = false;
		
		yield return null;
		
		// get logged in persons info
		if (!isError)
		{
			string URL = string.Format("{0}/me",facebookManager.facebookGraphApiVersion);
			if (verbose)
			{
			}
				
			waitingForMeResponse = true;
			Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, meHandler);
			float startTime = Time.time;
			while (waitingForMeResponse  && ((Time.time - startTime) < timeoutSecs))
			{
				yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
			}
			if (waitingForMeResponse)
			{
				isError = true;
			}
		}
		
		// get logged in persons global score
		if (!isError)
		{
			string URL = string.Format("{0}/me/scores",facebookManager.facebookGraphApiVersion);
			if (verbose)
			{
			}
				
			waitingForMeResponse = true;
			Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, meGlobalScoreHandler);
			float startTime = Time.time;
			while (waitingForMeResponse  && ((Time.time - startTime) < timeoutSecs))
			{
				yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
			}
			if (waitingForMeResponse)
			{
				isError = true;
			}
		}
		
		// Only failure is set here; on success didSucceed keeps the true set by meHandler.
		if (isError)
		{
			didSucceed = false;
		}
		hasFinished = true;
	}
	
	
	protected void meHandler(string error, object result)
	{
		if (error != null)
		{
			didSucceed = false;
			isError = true;
		}
		else
		{
            if (verbose)
			{
				Prime31.Utils.logObject(result);
			}
			
	        Dictionary<string, object> dict = (Dictionary<string, object>)result;
			object id;
	        if (dict.TryGetValue("id", out id))
			{
				facebookManager.Me.id = (string)id;
			}
			
			object name;
            if (dict.TryGetValue("name", out name))
			{
				facebookManager.Me.Name = (string)name;
			}
			// Done after the id is stored, so the cache works with the id just received.
			if (cacheProfilePictures == true)
			{
				facebookManager.Me.CacheProfilePicture(defaultProfilePicture);
			}
			didSucceed = true;
		}
		// Cleared in both branches, so the poll in DoAction ends as soon as any reply arrives.
		waitingForMeResponse = false;
	}
	

	protected void meGlobalScoreHandler(string error, object result)
	{
		if (error != null)
		{
			isError = true;
		}
		else
		{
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
						if (dataDict.ContainsKey("application"))
						{
							Dictionary<string,object> applicationDict = (Dictionary<string,object>)dataDict["application"];
							if (applicationDict.ContainsKey("id"))
							{
								string applicationId = (string)applicationDict["id"];
								// Only the score belonging to publicAppId is used. The first match
								// is kept and the inner loop stops; the value must be boxed as a
								// long.
								if (applicationId == publicAppId)
								{
									if (dataDict.ContainsKey("score"))
									{
										facebookManager.Me.globalScore = (long)dataDict["score"];
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		waitingForMeResponse = false;
	}
	
	
	public override string GetSaveString ()
	{
		return string.Format("rcFacebookActionGetMyInfo {0}",
			RetryOnFail);
	}
}
