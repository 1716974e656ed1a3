/*
 * Reads the local player's Facebook app requests and turns challenge-result requests from friends
 * into notifications on those friends. DoAction opens a notification fetch on each installed
 * friend, issues the Graph request and waits on waitingForChallengeResponse, which
 * challengeHandler clears after the last page or on error. The fetch is closed on each installed
 * friend whether or not it worked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class rcFacebookActionGetChallengeResultNotifications : rcFacebookAction
{
	public rcFacebookActionGetChallengeResultNotifications( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string thePublicAppId ) : base( theFacebookManager, timeoutSecs, isVerbose )
	{
		publicAppId = thePublicAppId;
	}

	/// <summary>
	/// Checks every 0.5 seconds until the flag clears or timeoutSecs of Time.time have passed; the
	/// caller decides what a flag still set means.
	/// </summary>
	private IEnumerator WaitForChallengeResponse()
	{
		float startTime = Time.time;
		while( waitingForChallengeResponse && ( Time.time - startTime ) < timeoutSecs )
		{
			yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( 0.5f ) );
		}
	}
	
	/// <summary>
	/// Set before the request and cleared by challengeHandler; if still true after the wait,
	/// DoAction reports an error.
	/// </summary>
	private bool waitingForChallengeResponse = false;
	private string publicAppId;
	
	public override IEnumerator DoAction()
	{
		StartAction();
		
		foreach( rcFacebookFriend f in facebookManager.Friends )
		{
			if( f.installed )
			{
				f.StartChallengeResultNotificationsGet();
			}
		}

		if( !isError )
		{
			waitingForChallengeResponse = true;
			string url = String.Format( "{0}/me/apprequests", facebookManager.facebookGraphApiVersion );
			Facebook.instance.graphRequest( url, HTTPVerb.GET, null, challengeHandler );
			
			yield return facebookManager.StartCoroutine( WaitForChallengeResponse() );
			
			// A flag still set means the time limit passed before the last page was handled.
			if( waitingForChallengeResponse )
			{
				isError = true;
			}
		}
		
		didSucceed = !isError;
		hasFinished = true;
		
		foreach( rcFacebookFriend f in facebookManager.Friends )
		{
			if( f.installed )
			{
				f.EndChallengeResultNotificationsGet();
			}
		}
	}
	
	public override string GetSaveString()
	{
		return string.Format( "rcFacebookActionGetChallengeResultNotifications {0}", RetryOnFail );
	}

	/// <summary>
	/// Parses one page at once, without yielding. Requests naming another application are skipped,
	/// as are ones lacking id, from or to. The data text must split on '-' into three parts, the
	/// first "ChallengeResultNotification" and the third a bool, e.g.
	/// "ChallengeResultNotification-x-true" gives didWin true. Only requests sent to the player by
	/// a known friend are recorded, together with the request id.
	/// </summary>
	private void challengeHandler( string error, object result )
	{
		if( error != null )
		{
			waitingForChallengeResponse = false;
			isError = true;
		}
		else
		{
			//the response is in json format with a paging variable and a data var which holds an array of user values (as we requested it to be an array)
			string nextPage = string.Empty;
			if( verbose )
			{
				Utils.logObject( result );
			}
			
			Dictionary<string,object> dict = (Dictionary<string,object>)result;
			foreach( KeyValuePair<string,object> entry in dict )
			{
				// notification id -> app namespace:challengeResultNotification

				if( entry.Key == "data" )
				{
					List<object> dataList = (List<object>)entry.Value;
					foreach( object dataObj in dataList )
					{
						Dictionary<string,object> dataDict = (Dictionary<string,object>)dataObj;
						
						if( dataDict.ContainsKey( "application" ) )
						{
							Dictionary<string,object> applicationDict = (Dictionary<string,object>)dataDict["application"];
							if( applicationDict.ContainsKey( "id" ) )
							{
								string appId = (string)applicationDict["id"];
								if( appId != publicAppId )
								{
									continue;
								}
							}
						}
						
						string id = string.Empty;
						if( dataDict.ContainsKey( "id" ) )
						{
							id = (string)dataDict["id"];
						}
						else
						{
							continue;
						}
						
						string from = string.Empty;
						if( dataDict.ContainsKey( "from" ) )
						{
							Dictionary<string,object> fromDict = (Dictionary<string,object>)dataDict["from"];
							// A from without an id leaves from empty, so no friend matches it
							// later.
							if( fromDict.ContainsKey( "id" ) )
							{
								from = (string)fromDict["id"];
							}
						}
						else
						{
							continue;
						}
						
						string to = string.Empty;
						if( dataDict.ContainsKey( "to" ) )
						{
							Dictionary<string,object> toDict = (Dictionary<string,object>)dataDict["to"];
							if( toDict.ContainsKey( "id" ) )
							{
								to = (string)toDict["id"];
							}
						}
						else
						{
							continue;
						}
						
						string data = string.Empty;
						if( dataDict.ContainsKey( "data" ) )
						{
							data = (string)dataDict["data"];
							string[] dataArray = data.Split('-');
							if( dataArray.Length != 3 )
							{
								continue;
							}
							else if( dataArray[0] != "ChallengeResultNotification" )
							{
								continue;
							}
							else
							{
								bool didWin;
								if( !bool.TryParse( dataArray[2], out didWin ) )
								{
									continue;
								}
								else
								{
									if( to == facebookManager.Me.id )
									{
										rcFacebookFriend fr = facebookManager.GetFriend( from );
										
										if( fr == null )
										{
											continue;
										}
										else
										{
											fr.AddChallengeResultNotification( didWin, id );
										}
									}
									else if( from == facebookManager.Me.id )
									{
										continue;
									}
								}
							}
						}
						
						
					}
				}
					
				if( entry.Key == "paging" )
				{
					Dictionary<string,object> pagingDict = (Dictionary<string,object>)entry.Value;
					if( pagingDict.ContainsKey( "next" ) )
					{
						nextPage = (string)pagingDict["next"];
					}
				}	
			}
			
			// Further pages come back through this same handler, keeping the flag set until the
			// last one.
			if( !string.IsNullOrEmpty( nextPage ) )
			{
				GetNextPage( nextPage, challengeHandler, false );
			}
			else
			{
				waitingForChallengeResponse = false;
			}
		}
	}
}
