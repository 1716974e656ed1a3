/*
 * Gathers challenge app requests exchanged between the player and installed friends, and attaches
 * them to the matching friend objects. The requests come from the Graph API apprequests endpoint,
 * first for the player and then for each installed friend. DoAction brackets the whole fetch with
 * StartChallengeGet and EndChallengeGet on installed friends. For each request it sets the shared
 * waitingForChallengeResponse flag and polls with WaitForChallengeResponse until challengeHandler
 * clears the flag or the timeout passes. challengeHandler parses one page at a time and passes
 * itself to GetNextPage for further pages, so the flag clears only after the last page. A timeout
 * fails the action and skips the remaining requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcFacebookActionGetFriendChallenges : rcFacebookAction
{
	/// <summary>
	/// Set true before each request and cleared by challengeHandler on an error or after the last
	/// page; if it is still true after the wait, the request timed out.
	/// </summary>
	bool waitingForChallengeResponse = false;
	string publicAppId;
	
	public rcFacebookActionGetFriendChallenges(rcFacebookManager theFacebookManager,float timeoutSecs,bool isVerbose,string thePublicAppId)
	: base(theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose)
		{
		}
		publicAppId = thePublicAppId;
	}

	/// <summary>
	/// Polls in half-second steps until the flag clears or timeoutSecs have passed since the start.
	/// It ends the same way in both cases, so callers read the flag afterwards to tell success from
	/// timeout.
	/// </summary>
	protected IEnumerator WaitForChallengeResponse()
	{
		float startTime = Time.time;
		while (waitingForChallengeResponse  && ((Time.time - startTime) < timeoutSecs))
		{
			yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		}
	}
		                    
	public override IEnumerator DoAction()
	{
		StartAction();
		
		// Every installed friend is put into challenge-gathering state before any request is sent;
		// the loop at the end of DoAction pairs each of these with EndChallengeGet.
		foreach (rcFacebookFriend thisFriend in facebookManager.Friends)
		{
			if (thisFriend.installed)
			{
				thisFriend.StartChallengeGet();
			}
		}
		
		if (!isError)
		{
			// get all the players's friends who the player got a request from
			waitingForChallengeResponse = true;
			
			string URL = string.Format("{0}/me/apprequests", facebookManager.facebookGraphApiVersion);
			if (verbose)
			{
			}
				
			Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, challengeHandler);
			yield return facebookManager.StartCoroutine(WaitForChallengeResponse());
			// The flag is still set only if the wait ran out of time.
			if (waitingForChallengeResponse)
			{
				isError = true;
			}
		}
		
		if (!isError)
		{
			// for each friend, get the challenges that the player sent them
			foreach (rcFacebookFriend thisFriend in facebookManager.Friends)
			{
				if (thisFriend.installed)
				{
					waitingForChallengeResponse = true;
					
					// Queries the requests held by this friend, so the handler can also see
					// challenges the player sent to them.
					string URL = string.Format("{0}/{1}/apprequests", facebookManager.facebookGraphApiVersion,thisFriend.id);
					if (verbose)
					{
					}
						
					Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, challengeHandler);
					yield return facebookManager.StartCoroutine(WaitForChallengeResponse());
					if (waitingForChallengeResponse)
					{
						isError = true;
						// The first timeout stops the queries for the remaining friends.
						break;
					}
				}
			}
		}
		
		didSucceed = !isError;
		// Once hasFinished is set, challengeHandler ignores any callbacks that arrive late.
		hasFinished = true;
		
		
		// Runs on failure as well, so friends are not left in the state set by StartChallengeGet.
		foreach (rcFacebookFriend thisFriend in facebookManager.Friends)
		{
			if (thisFriend.installed)
			{
				thisFriend.EndChallengeGet();
			}
		}
	}

	
	public override string GetSaveString ()
	{
		return string.Format("rcFacebookActionGetFriendChallenges {0}",
			RetryOnFail);
	}
	
	protected void challengeHandler(string error, object result)
	{
		if (hasFinished)
		{
			return;
		}
		if (error != null)
		{
			waitingForChallengeResponse = false;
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
						if (dataDict.ContainsKey("application"))
						{
							Dictionary<string,object> applicationDict = (Dictionary<string,object>)dataDict["application"];
							if (applicationDict.ContainsKey("id"))
							{
								string applicationId = (string)applicationDict["id"];
								// Requests from other apps are skipped; an entry with no
								// application or no application id passes this check.
								if (applicationId != publicAppId)
								{
									// not our app id
									continue;
								}
							}
						}
						
						string requestId = string.Empty;
						if (dataDict.ContainsKey("id"))
						{
							requestId = (string)dataDict["id"];
						}
						else
						{
							// no request id
							continue;
						}
						
						string fromId = string.Empty;
						if (dataDict.ContainsKey("from"))
						{
							Dictionary<string,object> fromDict = (Dictionary<string,object>)dataDict["from"];
							if (fromDict.ContainsKey("id"))
							{
								fromId = (string)fromDict["id"];
							}
						}
						else
						{
							// no from id
							continue;
						}

						string toId = string.Empty;
						if (dataDict.ContainsKey("to"))
						{
							Dictionary<string,object> toDict = (Dictionary<string,object>)dataDict["to"];
							if (toDict.ContainsKey("id"))
							{
								toId = (string)toDict["id"];
							}
						}
						else
						{
							// no to id
							continue;
						}
						
						string created_time;
						if (dataDict.ContainsKey("created_time"))
						{
							created_time = (string)dataDict["created_time"];
						}
						else
						{
							// no created_time
							continue;
						}
						
						string requestData = string.Empty;
						if (dataDict.ContainsKey("data"))
						{
							requestData = (string)dataDict["data"];
							// A string such as "Challenge-Level3-1200" splits into three parts:
							// the tag, part 1 passed as the challenge's first argument, and the
							// integer score 1200. A part 1 that contains a dash gives more than
							// three parts, so the entry is skipped.
							string[] splitString = requestData.Split('-');
							if (splitString.Length != 3)
							{
								// not our data string
								continue;
							}
							if (splitString[0] != "Challenge")
							{
								// not our data
								continue;
							}
							int score = 0;
							if (int.TryParse(splitString[2],out score) == false)
							{
								continue;
							}
							
							// find out if its one between the player and a friend
							if (toId == facebookManager.Me.id)
							{
								rcFacebookFriend friend = facebookManager.GetFriend(fromId);
								if (friend == null)
								{
									// not our friend!!
									continue;
								}
								friend.AddIssuedChallenge(splitString[1],created_time,requestId, score);
							}
							else if (fromId == facebookManager.Me.id)
							{
								rcFacebookFriend friend = facebookManager.GetFriend(toId);
								if (friend == null)
								{
									// not our friend!!
									continue;
								}
								friend.AddReceivedChallenge(splitString[1],created_time,requestId,score);
							}
							else
							{
								// invalid data
								continue;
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
			// A further page is fetched with this same handler, so the wait continues; only a page
			// with no next link ends it.
			if (!string.IsNullOrEmpty(nextPage))
			{
				GetNextPage(nextPage, challengeHandler, false);
			}
			else
			{
				waitingForChallengeResponse = false;
			}
		}
	}

}
