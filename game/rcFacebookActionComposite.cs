/*
 * Runs a list of child actions one after another and stops at the first one that fails. didSucceed
 * is true only if every child that ran succeeded, so an empty list succeeds. The optional callback
 * then receives that result. The save string is a header followed by each child's save string,
 * each joined with ';'.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Prime31;
public class rcFacebookActionComposite : rcFacebookAction
{
	public delegate void	ActionCompleteCallback( bool success );

	private ActionCompleteCallback		actionCompleteCallback;

    private List<rcFacebookAction>		actions = new List<rcFacebookAction>();

	public rcFacebookActionComposite( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, ActionCompleteCallback callback )
		: base (theFacebookManager, timeoutSecs, isVerbose )
	{
		if (verbose) {
		}
		actionCompleteCallback = callback;
	}


	public void	AddAction( rcFacebookAction action ) {
		actions.Add( action );
	}

	public override IEnumerator		DoAction() {
		StartAction();
		bool			allSucceeded = true;

		foreach ( var action in actions ) {

			// Each child runs as a nested coroutine on the manager, so the next child starts only
			// after this one ends.
			yield return facebookManager.StartCoroutine( action.DoAction() );

			if ( !action.DidSucceed ) {
				if ( verbose ) {
				}
				allSucceeded = false;
				// The children after a failed one never run.
				break;
			}
		}
		didSucceed = allSucceeded;
		hasFinished = true;
		if ( actionCompleteCallback != null )
			actionCompleteCallback( didSucceed );

	}

	public override string GetSaveString() {
		var		saveString = new StringBuilder();

		saveString.Append( string.Format( "rcFacebookActionComposite {0}", RetryOnFail ));

		foreach( var action in actions ) 
		{
			saveString.Append( ";" + action.GetSaveString() );
		}
		return ( saveString.ToString() );
	}

}
