/*
 * Makes sure the logged-in user owns an Open Graph challenge-result object for this uid, and
 * creates and publishes one if none exists. DoAction runs three Graph requests in order: it lists
 * the existing objects (following pages), POSTs a new object, then POSTs the end action that
 * refers to the new object's id. Before each request DoAction sets
 * waitingForChallengeResultResponse, and the handler clears it. The handlers also fill in isError,
 * alreadyExists and newChallengeResultId, which decide whether the later steps run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class rcFacebookActionAcceptChallenge : rcFacebookAction
{
	private string opponentId;
	private string uid;
	private string newChallengeResultId;
	private bool alreadyExists;
	private string appNamespace;
	private string challengeEndActionName;
	private string challengeResultObjectName;

	private bool waitingForChallengeResultResponse;

	private string userId;

	public rcFacebookActionAcceptChallenge( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string theOpponentId, string theUid, string theAppNamespace, string theChallengeEndActionName, string theChallengeResultObjectName, string theUserId)
		: base (theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose) {
		}
		opponentId					= theOpponentId;
		uid							= theUid;
		userId						= theUserId;
		appNamespace				= theAppNamespace;
		challengeEndActionName		= theChallengeEndActionName;
		challengeResultObjectName	= theChallengeResultObjectName;
	}


	/// <summary>
	/// Polls in 0.5-second steps until a handler clears the flag or timeoutSecs have passed since
	/// the poll started. It returns early as soon as the flag is cleared.
	/// </summary>
	IEnumerator		WaitForChallengeResultResponse() {
		float startTime = Time.time;
		while ( waitingForChallengeResultResponse && Time.time - startTime < timeoutSecs ) {
			yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( 0.5f ));
		}
	}

	public override IEnumerator		DoAction() {
		StartAction();
		yield return null;

		// Reset on every run, so a retried action does not reuse the previous run's lookup result
		// or object id.
		alreadyExists				= false;
		newChallengeResultId		= string.Empty;

		if ( !isError )
		{
			// The action goes ahead only when the stored userId matches the logged-in user. On a
			// mismatch it fails without sending any request.
			if ( userId != facebookManager.Me.id ) {
				isError = true;					// incorrect user!
			}
		}

		if ( !isError ) {
			waitingForChallengeResultResponse = true;

			// Placeholder 3 is the API version prefix, giving
			// {version}/me/ns:action/object?limit=5000.
			var url = string.Format("{3}/me/{0}:{1}/{2}?limit=5000", appNamespace, challengeEndActionName, challengeResultObjectName, facebookManager.facebookGraphApiVersion );
			if (verbose) {
			}
			Facebook.instance.graphRequest( url, HTTPVerb.GET, null, challengeResultHandler );

			yield return facebookManager.StartCoroutine(WaitForChallengeResultResponse());

			// If the flag is still set after the wait, no handler finished in time, and the
			// timeout counts as an error.
			if ( waitingForChallengeResultResponse ) {
				isError = true;
			}
		}
		// create the challenge result object
		if ( !isError && !alreadyExists ) {
			var url = string.Format("{2}/me/objects/{1}:{0}", challengeResultObjectName, appNamespace, facebookManager.facebookGraphApiVersion );
			if (verbose) {
			}
			waitingForChallengeResultResponse = true;

			var	parameters = new Dictionary<string,object>();
			// Doubled braces are literal braces in string.Format. Boolean placeholders print as
			// "False". Example: uid "u1" and opponent "o2" give data
			// {"did_win":"False","uid":"u1","opponent":"o2","has_completed":"False"}, with the
			// localized in-progress text as the description.
			parameters.Add( "object", string.Format( "{{\"title\":\"ChallengeResult\", \"description\":\"{4}\", \"data\":{{\"did_win\":\"{0}\",\"uid\":\"{1}\",\"opponent\":\"{2}\",\"has_completed\":\"{3}\"}}}}", false, uid, opponentId, false, Localization.Get( "FACEBOOK_CHALLENGE_IN_PROGRESS" ) ) );

			Facebook.instance.graphRequest( url, HTTPVerb.POST, parameters, createNewChallengeResultHandler );
			yield return facebookManager.StartCoroutine(WaitForChallengeResultResponse());

			if ( waitingForChallengeResultResponse ) {
				isError = true;
			}
		}

		// Publishing needs the id read by createNewChallengeResultHandler. If the create call
		// succeeded but returned no "id", this step is skipped and the action still reports
		// success.
		if ( !isError && !alreadyExists && !string.IsNullOrEmpty( newChallengeResultId ) ) {
			var url = string.Format("{2}/me/{1}:{0}", challengeEndActionName, appNamespace, facebookManager.facebookGraphApiVersion );
			if (verbose) {
			}
			waitingForChallengeResultResponse = true;

			var	parameters = new Dictionary<string,object>();
			parameters.Add( challengeResultObjectName, newChallengeResultId );

			Facebook.instance.graphRequest( url, HTTPVerb.POST, parameters, publishChallengeResultStoryHandler );
			yield return facebookManager.StartCoroutine(WaitForChallengeResultResponse());

			if ( waitingForChallengeResultResponse ) {
				isError = true;
			}
		}

		if ( !isError ) {
			rcFacebookFriend f = facebookManager.GetFriend( opponentId );

			if ( f != null ) {
			}
		}

		hasFinished = true;
		didSucceed	= !isError;
	}

	public override string GetSaveString() {
		// Space-separated fields in this order: RetryOnFail, opponentId, uid, userId.
		return string.Format( "rcFacebookActionAcceptChallenge {0} {1} {2} {3}", RetryOnFail, opponentId, uid, userId );
	}

	private void	publishChallengeResultStoryHandler( string error, object result ) {
		if ( error != null )
		{
			isError = true;
		}
		else if ( verbose ) {
			Utils.logObject( result );
		}
		waitingForChallengeResultResponse = false;

	}	

	/// <summary>
	/// On success, takes the "id" entry from the response dictionary as the new object's id. On
	/// error, clears the id and flags the action as failed.
	/// </summary>
	void	createNewChallengeResultHandler( string error, object result ) {
		if ( error != null ) {
			newChallengeResultId = string.Empty;
			isError = true;
		}	
		else {
			if ( verbose ) {
				Utils.logObject( result );
			}
			var data = (Dictionary<string, object>) result;

			foreach ( KeyValuePair<string, object> kvp in data ) {

				if ( kvp.Key == "id" ) {
					newChallengeResultId = (string) kvp.Value;
				}
			}
		}

		waitingForChallengeResultResponse = false;
	}
	/// <summary>
	/// Scans the page's "data" list for an item whose data.uid equals uid. The break leaves only
	/// the inner loop, so "paging.next" is still read afterwards. The flag stays set while further
	/// pages are requested, so a single timeoutSecs window covers the whole paged lookup.
	/// </summary>
	private void	challengeResultHandler( string error, object result ) {

		bool		foundData		= false;
		string		next			= string.Empty;

		if ( error != null )
		{
			waitingForChallengeResultResponse = false;
			isError = true;
		}
		else {
			if ( verbose ) {
				Utils.logObject( result );
			}
			// result should be a list of objects
			var data = (Dictionary<string, object>) result;

			foreach ( KeyValuePair<string, object> kvp in data ) {

				if ( kvp.Key == "data" ) {

					var scoresList		= (List<object>)kvp.Value;
					if ( scoresList.Count > 0 ) {
						foundData		= true;
					}
					foreach ( var scoreObject in scoresList ) {
						var		scoreDict = (Dictionary<string,object>) scoreObject;
						if ( scoreDict.ContainsKey( "data" ))
						{
							var		scoreDataDict = (Dictionary<string, object>) scoreDict["data"];
							var		userid = string.Empty;

							if ( scoreDataDict.ContainsKey( "uid" ))  {
								userid = (string)scoreDataDict[ "uid"];
								if ( userid == uid ) {
									alreadyExists = true;
									break;
								}
							}
						}
					}					
				}
				if ( kvp.Key == "paging" ) {
					var		next2Dict = (Dictionary<string, object> ) kvp.Value;
					if ( next2Dict.ContainsKey( "next" ))
						next = (string ) next2Dict[ "next" ];
				}
			}

			// Asks for the next page (offset-only query) only when this page had items, no match
			// was found, and a next link exists. Otherwise the lookup is over and the waiting
			// coroutine is released.
			if ( foundData && !alreadyExists && !string.IsNullOrEmpty( next )) {
				if ( verbose ) {
				}
				GetNextPage( next, challengeResultHandler, true );
			}
			else {
				if (verbose) {
				}
				waitingForChallengeResultResponse = false;
			}

		}
	}
}
