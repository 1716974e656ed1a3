/*
 * Tallies wins, losses and draws between the local player and each installed friend from challenge
 * results stored as Graph objects. For each poster, the player first and then each installed
 * friend, GetChallengeResultsPostedBy lists that poster's challenge-end actions to collect result
 * object ids, then fetches those objects in batches for challengeResultHandlerAsync to credit.
 * Each request sets waitingForChallengeResultResponse and waits until a handler clears it; a
 * timeout or Graph error sets isError, which skips all later posters. Tallies are closed with
 * EndGetChallengeResults only when the whole run succeeded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prime31;

public class rcFacebookActionGetChallengeResults : rcFacebookAction
{
	public rcFacebookActionGetChallengeResults( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string theAppNamespace, string theChallengeEndActionName, string theChallengeResultObjectName ) : base( theFacebookManager, timeoutSecs, isVerbose )
	{
		appNamespace = theAppNamespace;
		challengeEndActionName = theChallengeEndActionName;
		challengeResultObjectName = theChallengeResultObjectName;
	}

	/// <summary>
	/// Checks every 0.5 seconds until a handler clears the flag or timeoutSecs pass; a flag still
	/// set at that point is turned into an error here.
	/// </summary>
	private IEnumerator WaitForChallengeResultResponse()
	{
		float startTime = Time.time;
		while( waitingForChallengeResultResponse && ( Time.time - startTime ) < timeoutSecs )
		{
			yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( 0.5f ) );
		}
		if( waitingForChallengeResultResponse )
		{
			isError = true;
		}
	}

	private IEnumerator GetChallengeResultsPostedBy( rcFacebookFriend poster )
	{
		if( !isError )
		{
			waitingForChallengeResultResponse = true;
			// Remembered so challengeResultHandlerAsync knows whose results it reads; clearing the
			// id set keeps each poster's batches to their own results.
			challengeResultSender = poster;
			
			challengeResultIds.Clear();
			
			// Get all challenge response actions...
			string senderString = (poster == facebookManager.Me ? "me" : String.Format( "{0}", poster.id ) );
			
			// find out id's of the challenge ends, to request later
			string url = String.Format( "{3}/{0}/{1}:{2}", senderString, appNamespace, challengeEndActionName, facebookManager.facebookGraphApiVersion );
			// The path is the API version, then "me" or the friend's id, then namespace:action,
			// e.g. namespace ns and action end give .../me/ns:end.
			Facebook.instance.graphRequest( url, HTTPVerb.GET, null, challengeEndHandler );
			
			yield return facebookManager.StartCoroutine( WaitForChallengeResultResponse() );
		}

		if( !isError && challengeResultIds.Keys.Count > 0 )
		{
			// Get the required challenge results in batches of 25
			int numAtOnce = 25;
			int totalNumberChallengeResultsRequested = 0;
			while( totalNumberChallengeResultsRequested < challengeResultIds.Keys.Count )
			{
				StringBuilder idString = new StringBuilder();
				// Batch bounds: with 60 ids, maxIndex is 24, then 49, then 59, giving requests of
				// 25, 25 and 10 ids.
				int maxIndex = Mathf.Min( totalNumberChallengeResultsRequested + numAtOnce - 1, challengeResultIds.Keys.Count - 1 );
				for( int i = totalNumberChallengeResultsRequested; i <= maxIndex; i++ )
				{
					idString.Append( challengeResultIds.Keys.ElementAt( i ) ); // assume challengeend returned at most one challenge result of the given type
					if( i != maxIndex )
					{
						idString.Append(',');
					}
					totalNumberChallengeResultsRequested++;
				}
				
				waitingForChallengeResultResponse = true;
				string url = String.Format( "{1}/?ids={0}", idString.ToString(), facebookManager.facebookGraphApiVersion );
				Facebook.instance.graphRequest( url, HTTPVerb.GET, null, challengeResultHandler );
				
				yield return facebookManager.StartCoroutine( WaitForChallengeResultResponse() );
			}
		}
	}

	private rcFacebookFriend challengeResultSender = null;
	private string challengeEndActionName;
	private string challengeResultObjectName;
	private string appNamespace;
	private bool waitingForChallengeResultResponse;
	/// <summary>
	/// Used as an ordered set of result ids; the int value is unused, and sorting keeps ElementAt
	/// positions stable across the batch loop.
	/// </summary>
	private SortedDictionary<string, int> challengeResultIds = new SortedDictionary<string, int>();
	
	public override IEnumerator DoAction()
	{
		StartAction();
		
		foreach( rcFacebookFriend f in facebookManager.Friends )
		{
			if( f.installed )
			{
				f.StartGetChallengeResults();
			}
		}
		
		yield return facebookManager.StartCoroutine( GetChallengeResultsPostedBy( facebookManager.Me ) );
		
		foreach( rcFacebookFriend f in facebookManager.Friends )
		{
			if( f.installed )
			{
				yield return facebookManager.StartCoroutine( GetChallengeResultsPostedBy( f ) );
			}
		}
		
		didSucceed = !isError;
		hasFinished = true;
		
		// Start was called on every installed friend, but the tallies are closed only when no
		// error occurred.
		if( didSucceed )
		{
			foreach( rcFacebookFriend f in facebookManager.Friends )
			{
				if( f.installed )
				{
					f.EndGetChallengeResults();
				}
			}
		}
	}
	
	public override string GetSaveString()
	{
		return string.Format( "rcFacebookActionGetChallengeResults {0}", RetryOnFail );
	}

	/// <summary>
	/// Runs the parsing as a coroutine on the manager so one action entry is read per frame.
	/// </summary>
	private void challengeEndHandler( string error, object result )
	{
		facebookManager.StartCoroutine( challengeEndHandlerAync( error, result ) );
	}
	
	/// <summary>
	/// Collects ids at data[i].data.&lt;challengeResultObjectName&gt;.id, ignoring duplicates, and
	/// follows paging links through GetNextPage back into challengeEndHandler; the flag is cleared
	/// only after the last page.
	/// </summary>
	private IEnumerator challengeEndHandlerAync( string error, object result )
	{
		if( error != null )
		{
			waitingForChallengeResultResponse = false;
			isError = true;
		}
		else
		{
			string nextPage = string.Empty;
			if( verbose )
			{
				Utils.logObject( result );
			}
			
			Dictionary<string,object> dict = (Dictionary<string,object>)result;
			foreach( KeyValuePair<string,object> entry in dict )
			{
				if( entry.Key == "data" )
				{
					List<object> dataList = (List<object>)entry.Value;
					foreach( object dataObj in dataList )
					{
						Dictionary<string,object> challengeEndDict = (Dictionary<string,object>)dataObj;

						if( challengeEndDict.ContainsKey( "data" ) )
						{
							Dictionary<string,object> data2Dict = (Dictionary<string,object>)challengeEndDict["data"];
							if( data2Dict.ContainsKey( challengeResultObjectName ) )
							{
								// for each id in "data", requests information on it ("data[i].data.challengeResult.id")
								Dictionary<string,object> challengeResultDict = (Dictionary<string,object>)data2Dict[challengeResultObjectName];
								if( challengeResultDict.ContainsKey( "id" ) )
								{
									string challengeResultId = (string)challengeResultDict["id"];
									
									if( !challengeResultIds.ContainsKey( challengeResultId ) )
									{
										challengeResultIds.Add( challengeResultId, 0 );
									}
								}
							}
						}
						yield return null;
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
			
			if( !string.IsNullOrEmpty( nextPage ) )
			{
				GetNextPage( nextPage, challengeEndHandler, false );
			}
			else
			{
				waitingForChallengeResultResponse = false;
			}
		}
	}
	
	private void challengeResultHandler( string error, object result )
	{
		facebookManager.StartCoroutine( challengeResultHandlerAsync( error, result ) );
	}
	
	/// <summary>
	/// The reply maps each requested id to its object. An unfinished result whose updated_time is
	/// 10 minutes or more in the past counts as finished; newer unfinished ones are skipped.
	/// did_win, is_draw and opponent default to false, false and empty.
	/// </summary>
	private IEnumerator challengeResultHandlerAsync( string error, object result )
	{
		if( error != null )
		{
			waitingForChallengeResultResponse = false;
			isError = true;
		}
		else
		{
			if( verbose )
			{
				Utils.logObject( result );
			}
			
			// for each id, test if there is data
			Dictionary<string,object> dict = (Dictionary<string,object>)result;
			foreach( KeyValuePair<string,object> item in dict )
			{
				Dictionary<string,object> itemDict = (Dictionary<string,object>)item.Value;

				if( itemDict.ContainsKey( "data" ) )
				{
					Dictionary<string,object> dataDict = (Dictionary<string,object>)itemDict["data"];

					bool hasCompleted = false;
					if( dataDict.ContainsKey( "has_completed" ) )
					{
						hasCompleted = (bool)dataDict["has_completed"];
					}
					else
					{
						// in case a clever user on IOS decides to delete the value, we should just use the presence of the data here...
						hasCompleted = true;
					}
						
					if( !hasCompleted )
					{
						if( itemDict.ContainsKey( "updated_time" ) )
						{
							string updatedTimeStr = (string)itemDict["updated_time"];
							DateTime updatedTime;
							if( DateTime.TryParse( updatedTimeStr, out updatedTime ) )
							{
								TimeSpan timeSinceUpdate = DateTime.Now - updatedTime;
								if( timeSinceUpdate.TotalMinutes >= 10 )
								{
									hasCompleted = true;
								}
							}	
						}
					}
					
					if( !hasCompleted )
					{
						continue;
					}
					
					bool didWin = false;
					if( dataDict.ContainsKey( "did_win" ) )
					{
						didWin = (bool)dataDict["did_win"];
					}
					
					bool isDraw = false;
					if( dataDict.ContainsKey( "is_draw" ) )
					{
						isDraw = (bool)dataDict["is_draw"];
					}
					
					string opponent = string.Empty;
					if( dataDict.ContainsKey( "opponent" ) )
					{
						opponent = (string)dataDict["opponent"];
					}
					
					rcFacebookFriend f = facebookManager.GetFriend( opponent );
					if( f == null && opponent == facebookManager.Me.id )
					{
						f = facebookManager.Me;
					}
					
					if( f != null )
					{
						// Result posted by the player: did_win is the poster's, so a win is
						// recorded on the opponent as a loss against me, e.g. did_win true gives
						// AddLossAgainstMe(false).
						if( challengeResultSender == facebookManager.Me )
						{
							if( !isDraw )
							{
								if( didWin )
								{
									f.AddLossAgainstMe( false );
								}
								else
								{
									f.AddWinAgainstMe( false );
								}
							}
							else
							{
								f.AddDrawAgainstMe( false );
							}
						}
						else if( f == facebookManager.Me )
						{
							// Result posted by a friend against the player: did_win is the
							// friend's and is recorded on the sender with true as argument;
							// results between a friend and anyone other than the player are
							// ignored.
							if( !isDraw )
							{
								if( didWin )
								{
									challengeResultSender.AddWinAgainstMe( true );
								}
								else
								{
									challengeResultSender.AddLossAgainstMe( true );
								}
							}
							else
							{
								challengeResultSender.AddDrawAgainstMe( true );
							}
						}
					}
				}
				yield return null;
			}
		}
		
		// Cleared once every item is processed, on success or error; results are not paged, so no
		// follow-up request is made.
		waitingForChallengeResultResponse = false;
	}
}
