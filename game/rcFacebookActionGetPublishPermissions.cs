/*
 * Makes sure the session holds every requested permission. It reads the current permissions, asks
 * the Android plugin to reauthorize with any that are missing, then reads them again and checks
 * that all were granted. GetCurrentPermissions fills permissionsGot and permissionsRefused through
 * permissionHandler, whose coroutine clears waitingForPermissions when it finishes. The
 * reauthorization result comes through FacebookManager events, which are subscribed only while the
 * action waits for them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class rcFacebookActionGetPublishPermissions : rcFacebookAction
{
	/// <summary>
	/// Rebuilt on every GetCurrentPermissions call from entries whose status is granted or
	/// declined.
	/// </summary>
	List<string> permissionsGot = new List<string>();
	List<string> permissionsRefused = new List<string>();
	string[] permissionsToAskFor;
	bool waitingForPermissions = false;
	/// <summary>
	/// When false, a permission the user declined before fails the action without asking again.
	/// </summary>
	bool forceRequestPermissions;
	bool waitingToReauth;
	
	public rcFacebookActionGetPublishPermissions(rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, bool force, params string[] permissions)
	: base(theFacebookManager, timeoutSecs, isVerbose)
	{
		if (verbose)
		{
		}
		forceRequestPermissions = force;
		permissionsToAskFor = permissions;
	}
	
	protected IEnumerator GetCurrentPermissions()
	{
		permissionsGot.Clear();
		permissionsRefused.Clear();
		
		waitingForPermissions = true;
		
		string URL = string.Format("{0}/me/permissions", facebookManager.facebookGraphApiVersion);
		if (verbose)
		{
		}
		Prime31.Facebook.instance.graphRequest(URL, Prime31.HTTPVerb.GET, null, permissionHandler);
		float startTime = Time.time;
		while (waitingForPermissions  && ((Time.time - startTime) < timeoutSecs))
		{
			yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		}
		if (waitingForPermissions)
		{
			isError = true;
		}
	}
	
	public override IEnumerator DoAction()
	{
		StartAction();
		
		isError = false;
		
		yield return null;

		if (verbose)
		{
		}
		
		// A one-second pause before the first permissions read.
		yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(1.0f));
		if (!isError)
		{
			yield return facebookManager.StartCoroutine(GetCurrentPermissions());
		}
		
		List<string> permissionsNeeded = new List<string>();
		if (!isError)
		{
			foreach (string p in permissionsToAskFor)
			{
				// Declined permissions are also missing from the granted list, so with force set
				// they are asked for again.
				if (!permissionsGot.Contains(p))
				{
					// dont have this one, see if we have asked before
					permissionsNeeded.Add(p);
				}
				if (!forceRequestPermissions)
				{
					if (permissionsRefused.Contains(p))
					{
						// explicitly declined before, dont bother
						isError = true;
					}
				}
				yield return null;
			}
		}
		
		if (!isError && (permissionsNeeded.Count > 0))
		{
			// attempt to reauth with new permissions
			FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceeded;
			FacebookManager.reauthorizationFailedEvent += reauthorizationFailed;
			waitingToReauth = true;
			FacebookAndroid.reauthorizeWithPublishPermissions(permissionsNeeded.ToArray(), FacebookSessionDefaultAudience.Friends);

			// This wait has no timeout; it ends only when one of the two event handlers clears the
			// flag.
			while (waitingToReauth)
			{
				yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
			}
			if (waitingToReauth)
			{
				isError = true;
			}
			FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceeded;
			FacebookManager.reauthorizationFailedEvent -= reauthorizationFailed;
		}
		// wait and check permissions again
		if (!isError)
		{
			// Waits two seconds and then reads the permissions again to confirm what the
			// reauthorization actually granted.
			yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(2.0f));
			yield return facebookManager.StartCoroutine(GetCurrentPermissions());
		}
		if (!isError)
		{
			foreach (string neededPermission in permissionsToAskFor)
			{
				yield return null;
				if (!permissionsGot.Contains(neededPermission))
				{
					// didnt get
					isError = true;
				}
				// A declined permission also turns off RetryOnFail, so the action is not queued
				// for another attempt.
				if (permissionsRefused.Contains(neededPermission))
				{
					// refused, no point in retrying this one
					RetryOnFail = false;
					isError = true;
				}
			}

		}
		
		didSucceed = !isError;
		hasFinished = true;

		if (verbose)
		{
		}
	}
	
	protected void permissionHandler(string error, object result)
	{
		facebookManager.StartCoroutine(permissionHandlerAsync(error,result));
	}
	
	/// <summary>
	/// Yields a frame before each entry. An entry missing permission or status marks an error and
	/// stops the reading of later entries; statuses other than granted or declined are ignored.
	/// </summary>
	protected IEnumerator permissionHandlerAsync(string error, object result)
	{
		if (error != null)
		{
			waitingForPermissions = false;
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
					if (verbose)
					{
					}
					
					List<object> dataList = (List<object>)item.Value;
					
					foreach (object dataObj in dataList)
					{
						yield return null;
						Dictionary<string, object> permissionDict = (Dictionary<string,object>)dataObj;
						object permissionNameObj = null;
						object permissionStatusObj = null;
						string permissionName = string.Empty;
						string permissionStatus = string.Empty;
						if (permissionDict.TryGetValue("permission", out permissionNameObj) == false)
						{
							isError = true;
							break;
						}
						permissionName = (string)permissionNameObj;
						if (permissionDict.TryGetValue("status", out permissionStatusObj) == false)
						{
							isError = true;
							break;
						}
						permissionStatus = (string)permissionStatusObj;
						
						if (permissionStatus == "granted")
						{
							permissionsGot.Add(permissionName);
						}
						else if (permissionStatus == "declined")
						{
							permissionsRefused.Add(permissionName);
						}
					}
				}
			}
		}
		// Cleared in every path, so GetCurrentPermissions stops polling once parsing ends.
		waitingForPermissions = false;
	}
	
	void reauthorizationSucceeded()
    {
        waitingToReauth = false;
    }


    void reauthorizationFailed( P31Error error )
    {
        waitingToReauth = false;
		isError = true;
    }

	
	/// <summary>
	/// With RetryOnFail true, force false and one permission p, this gives
	/// "rcFacebookGetPublishPermissions True False  p", with two spaces because each appended
	/// permission carries its own leading space.
	/// </summary>
	public override string GetSaveString ()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(string.Format("rcFacebookGetPublishPermissions {0} {1} ",
			RetryOnFail,
			forceRequestPermissions));
		foreach (string s in permissionsToAskFor)
		{
			sb.Append(string.Format(" {0}", s));
		}
		return sb.ToString();
	}
}
