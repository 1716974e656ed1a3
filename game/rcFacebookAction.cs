/*
 * Base class for Facebook Graph actions that run as coroutines on the Facebook manager. A
 * subclass's DoAction calls StartAction to reset the shared flags, does its requests, and sets
 * hasFinished and didSucceed when it ends. GetSaveString turns an action into text, and
 * RetryOnFail is part of that text. GetNextPage lets a response handler follow a paging "next"
 * link by sending the link again as a relative Graph path.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Prime31;
// This is just a superclass - it is not used directly
public abstract class rcFacebookAction {


	protected bool						hasFinished;
	protected bool						didSucceed;
	protected bool						isError;

	protected bool						verbose;
	protected rcFacebookManager			facebookManager;
	protected float						timeoutSecs;

	/// <summary>
	/// Defaults to true. Every subclass save string shown writes this value as its first field
	/// after the type name.
	/// </summary>
	private bool retryOnFail = true;

	public rcFacebookAction( rcFacebookManager theFacebookManager, float timeout, bool isVerbose )
	{
		hasFinished = false;
		didSucceed	= false;
		verbose = isVerbose;
		facebookManager = theFacebookManager;
		timeoutSecs = timeout;
	}	

	// The checking whether or not the above states have completed is left to the implementing class
	public abstract IEnumerator		DoAction();
	public abstract string	GetSaveString();

	public bool HasFinished
	{
		get{ return hasFinished; }
	}
	public bool		DidSucceed
	{
		get{ return didSucceed; }
	}

	public bool		RetryOnFail
	{
		get{ return retryOnFail;}
		set{ retryOnFail = value;}
	}

	// initialize common state
	protected void StartAction()
	{
		isError		= false;
		hasFinished	= false;
		didSucceed	= false;
	}


	protected void GetNextPage( string nextPage, System.Action<string, object> handler, bool onlyDoOffset = false )
	{
		// snip off host component
		string[] hostSplit = nextPage.Split (new string[] { ".com/" }, 0);

		string nextPageSnip = hostSplit[1];

		// A path that starts with 'm', such as "me/...", is left without a leading slash. Any
		// other path gets one.
		if (nextPageSnip [0] != 'm')
		{
			nextPageSnip = "/" + nextPageSnip;
		}


		// Splitting on both '?' and '&' leaves the path in element 0 and one query pair in each
		// later element. The loop then rejoins the kept pairs, putting "?" before the first and
		// "&" before the rest.
		string[] argsSplit = nextPageSnip.Split (new char[] { '&', '?' });

		string nextStr = argsSplit [0];
		int added = 0;
		for (int i = 1; i < argsSplit.Length; i++)
		{
			// With onlyDoOffset, only pairs containing "offset" are kept. Otherwise every pair is
			// kept except those containing access_token or __after_id.
			if (onlyDoOffset) {
				if (argsSplit [i].Contains ("offset")) {
					nextStr += (added == 0) ? "?" : "&";
					nextStr += argsSplit [i];
					added++;					
				}
			} 
			else if (!argsSplit[i].Contains( "access_token" ) && !argsSplit[i].Contains( "__after_id" ))
			{
				nextStr += (added == 0) ? "?" : "&";
				nextStr += argsSplit [i];
				added++;			
			}
		}

		if (verbose) {
		}
		// The same handler receives the next page, so a handler that passes itself keeps paging
		// until it chooses to stop.
		Facebook.instance.graphRequest( nextStr, HTTPVerb.GET, null, handler );
	}
}
