/*
 * Deletes every score action the user has published for this namespace, action and object type.
 * DoAction first lists them: scoresHandler adds each item's id to foundIDs and follows paging
 * links until a page is empty or has no next link. DoAction then sends a DELETE for each collected
 * id in turn and waits on waitingForDeleteResponse up to timeoutSecs per id. Only the listing step
 * can mark the action as failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class rcFacebookActionDeleteLevelScores : rcFacebookAction
{
	private string appNamespace;
	private string scoreObjectName;
	private string scorePostActionName;

	private bool waitingForScoresResponse;
	private bool waitingForDeleteResponse;

	/// <summary>
	/// Filled by scoresHandler across all listing pages, then read by the delete loop.
	/// </summary>
	List<string>			foundIDs = new List<string>();

	public rcFacebookActionDeleteLevelScores( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string theAppNamespace, string theScoreObjectName, string theScorePostActionName ) 
		: base (theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose) {
		}
		appNamespace		= theAppNamespace;
		scoreObjectName		= theScoreObjectName;
		scorePostActionName	= theScorePostActionName;
	}
	
	public override IEnumerator		DoAction() {
		StartAction();
		isError = false;
		yield return null;

		if ( !isError ) {
			// Builds "{version}/me/{namespace}:{action}/{object}". The first placeholder is always
			// "me".
			var url = string.Format("{4}/{0}/{1}:{2}/{3}", "me", appNamespace, scorePostActionName, scoreObjectName, facebookManager.facebookGraphApiVersion );
			if (verbose) {
			}
			waitingForScoresResponse = true;
			Facebook.instance.graphRequest( url, HTTPVerb.GET, null, scoresHandler );
			
			yield return facebookManager.StartCoroutine(WaitForScoresResponse());
			
			if ( waitingForScoresResponse ) {
				isError = true;
			}
			
		}

		if ( !isError ) {
			// deleteHandler clears the flag on error and on success alike, and a timed-out delete
			// simply moves on to the next id. So a failed delete does not change didSucceed.
			for ( var i = 0; i < foundIDs.Count; i++ ) {
				string idToDelete = foundIDs[i];

				var url = string.Format("{0}/{1}", facebookManager.facebookGraphApiVersion, idToDelete );
				if (verbose) {
				}
				waitingForDeleteResponse = true;
				Facebook.instance.graphRequest( url, HTTPVerb.DELETE, null, deleteHandler );
				
				float startTime = Time.time;
				while ( waitingForDeleteResponse && Time.time - startTime < timeoutSecs ) {
					yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen(0.5f ));
				}
				if ( waitingForScoresResponse ) {
				}
			}
		}

		hasFinished = true;
		didSucceed	= !isError;

	}
	IEnumerator		WaitForScoresResponse() {
		float startTime = Time.time;
		while ( waitingForScoresResponse && Time.time - startTime < timeoutSecs ) {
			yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen(0.5f ));
		}
	}

	void	deleteHandler( string error, object result ) {
		if ( verbose ) {
			Utils.logObject( result );
		}		
		waitingForDeleteResponse = false;
	}	
	/// <summary>
	/// Counts every listed item but records only those that have an "id". The flag stays set while
	/// more pages are fetched with offset-only queries. So WaitForScoresResponse's single
	/// timeoutSecs window covers the whole listing.
	/// </summary>
	private void scoresHandler( string error, object result ) {
		if ( error != null ) {
			waitingForScoresResponse = false;
			isError = true;
		}
		else {
			string	next = string.Empty;
			
			if ( verbose ) {
				Utils.logObject( result );
			}
			int		dataCount = 0;
			// result should be a list of objects
			var data = (Dictionary<string, object>) result;
			
			foreach ( KeyValuePair<string, object> kvp in data ) {
				
				if ( kvp.Key == "data" ) {
					
					var scoresList = (List<object>) kvp.Value;
					foreach ( var scoreObject in scoresList ) {
						dataCount++;
						var scoreDict = (Dictionary<string,object>) scoreObject;
						var id = string.Empty;
						
						if ( scoreDict.ContainsKey( "id" )) {
							id = (string)scoreDict["id"];
							foundIDs.Add ( id );
						}
					}
				}	
				if ( kvp.Key == "paging" ) {
					var nextDict = (Dictionary<string, object> ) kvp.Value;
					if ( nextDict.ContainsKey( "next" ) )
						next = (string)nextDict[ "next" ];
				}		
			}
			
			// Stops paging on an empty page or when there is no next link. Clearing the flag then
			// lets DoAction start deleting.
			if ( dataCount > 0 && !string.IsNullOrEmpty( next )) {
				
				if ( verbose ) {
				}
				GetNextPage( next, scoresHandler, true );
			}
			else {
				waitingForScoresResponse = false;
			}
		}
	}

	
	public override string GetSaveString() {
		return string.Format( "rcFacebookActionDeleteLevelScores {0}", RetryOnFail );
	}


}
