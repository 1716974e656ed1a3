/*
 * Deletes one app request by id, but only if it still exists. DoAction first GETs the versioned id
 * path, then sends a DELETE only when that GET found the object. Each request sets
 * waitingForDeleteResponse before it is sent, its handler clears the flag, and
 * WaitForDeleteResponse polls every 0.5 seconds for up to timeoutSecs. A flag still set after the
 * wait counts as an error.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Prime31;

public class rcFacebookActionDeleteAppRequest : rcFacebookAction
{
	private bool			waitingForDeleteResponse;

	private bool						objectExists;	
	private string userId;
	private string idToDelete;

	public rcFacebookActionDeleteAppRequest( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string appRequestIdToDelete, string theUserId ) 
		: base (theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose) {
		}
		idToDelete = appRequestIdToDelete;
		userId = theUserId;
	}

	IEnumerator		WaitForDeleteResponse() {
		float	startTime = Time.time;
		while ( waitingForDeleteResponse && Time.time - startTime < timeoutSecs ) {
			yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( 0.5f ));
		}
	}

	public override IEnumerator		DoAction() {
		StartAction();
		yield return null;

		objectExists = false;
		if ( !isError )
		{
			// The action fails without sending any request if the stored userId is not the
			// logged-in user's id.
			if ( userId != facebookManager.Me.id ) {
				isError = true;					// incorrect user!
			}
		}

		if ( !isError ) {
			var url = string.Format("{0}/{1}", facebookManager.facebookGraphApiVersion, idToDelete );
			if (verbose) {
			}
			waitingForDeleteResponse = true;

			Facebook.instance.graphRequest( url, HTTPVerb.GET, null, checkHandler );
			yield return facebookManager.StartCoroutine(WaitForDeleteResponse());

			if ( waitingForDeleteResponse ) {
				isError = true;
			}

		}

		// When the GET showed the object is already gone, no DELETE is sent and the action still
		// succeeds.
		if ( !isError && objectExists ) {
			if (verbose) {
			}
			var url = string.Format("{0}/{1}", facebookManager.facebookGraphApiVersion, idToDelete );
			if (verbose) {
			}

			waitingForDeleteResponse = true;

			Facebook.instance.graphRequest( url, HTTPVerb.DELETE, null, deleteHandler );
			yield return facebookManager.StartCoroutine(WaitForDeleteResponse());

			if ( waitingForDeleteResponse ) {
				isError = true;
			}
		}

		didSucceed	= !isError;
		hasFinished = true;
	}
	public override string GetSaveString() {
		// Fields in this order: RetryOnFail, idToDelete, userId.
		return string.Format( "rcFacebookActionDeleteAppRequest {0} {1} {2}", RetryOnFail, idToDelete,  userId  );
	}

	private void	deleteHandler( string error, object result ) {
		if ( error != null )
		{
			isError = true;
		}
		else if ( verbose ) {
			Utils.logObject( result );
		}
		waitingForDeleteResponse = false;

	}

	/// <summary>
	/// An error containing "bad request" or "not found" is read as "object already gone" rather
	/// than as a failure. Any other error fails the action.
	/// </summary>
	void	checkHandler( string error, object result ) {
		if ( error != null ) {
			if ( error.Contains( "bad request" ) || error.Contains( "not found" )) {
				objectExists = false;
			}
			else {
				isError = true;
			}
			if ( result != null && verbose ) {
				Utils.logObject( result );
			}
		}	
		else {
			if ( verbose ) {
				Utils.logObject( result );
			}
			objectExists = true;
		}

		waitingForDeleteResponse = false;
	}


}
