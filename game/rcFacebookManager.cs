/*
 * Runs a Facebook session on Android through the Prime31 plugin: it logs in with read permissions,
 * checks on the server that the session is still valid, and refreshes the player, friends, scores
 * and challenges. Most other work is wrapped in rcFacebookAction objects, often grouped in an
 * rcFacebookActionComposite, and placed on a first-in first-out queue. Update starts queued
 * actions one at a time while logged in and no refresh is running, and it also triggers the timed
 * auto refresh. Dialog calls (share, invites, challenges) share the waitingForDialog,
 * dialogSuccess and dialogCancelled flags, which the plugin event handlers set, so overlapping
 * dialogs would read each other's results. Initialise must run, from Start or Go, before any of
 * this so the plugin events are subscribed and the login behaviour is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using Prime31;

using System.Text.RegularExpressions;

#region Public Code

public class rcFacebookManager : MonoBehaviour
{
	/// <summary>
	/// Passed unchanged into the friend list, my-info, challenge and notification actions.
	/// </summary>
	public string 				publicAppId = "YOUR_FACEBOOK_APP_ID";
	
	/// <summary>
	/// This and the score and challenge names below are passed unchanged to the level-score and
	/// challenge actions.
	/// </summary>
	public string 				appNamespace = "examplescorestest";
	public string 				facebookGraphApiVersion = "v2.0";

	public string 				scoreObjectName = "new_high_score";
	public string 				scorePostActionName = "post";

	public string 				challengeEndActionName = "challengeend";
	public string 				challengeResultObjectName = "challengeresult";

	/// <summary>
	/// Passed as the refreshScores argument of DoRefreshAll by login and RefreshData, so it
	/// controls whether those refreshes fetch level and leaderboard scores.
	/// </summary>
	public bool 				getPlayerLevelScores = false;

	/// <summary>
	/// Read permissions requested by loginWithReadPermissions in DoFacebookLogin.
	/// </summary>
	public string[] 			defaultPermissions;
	
	/// <summary>
	/// A level name in this list makes PostLevelScore use the App42 post and fetch actions instead
	/// of the publish-permission path. Initialise makes an empty entry in globalLeaderboardEntries
	/// for each name present at that time.
	/// </summary>
	public List<string> 		App42Leaderboards = new List<string>();
	public int					App42LeaderboardsTopN = 5;
	
	public bool					useSingleSignOn = false;
	
	/// <summary>
	/// Given to every action this class creates.
	/// </summary>
	public float 				timeout = 20.0f;

	/// <summary>
	/// Passed as the refreshChallenges argument of DoRefreshAll, so when false neither login nor
	/// any refresh fetches challenges.
	/// </summary>
	public bool 				getAppRequests = false;

	/// <summary>
	/// Initialise sets this to false, so every action built after initialisation gets verbose
	/// false.
	/// </summary>
	public bool verbose = true;
	
	private bool initialised = false;
	/// <summary>
	/// While true, Update neither finishes nor starts queued actions and the auto refresh does not
	/// fire.
	/// </summary>
	private bool doingRefresh = false;
	/// <summary>
	/// Seconds between auto refreshes. It starts at 120 and DoRefreshAll raises it to twice the
	/// longest refresh it has measured.
	/// </summary>
	private float refreshTime = 120.0f;

	/// <summary>
	/// Actions waiting to run, taken from index 0 by Update.
	/// </summary>
	List<rcFacebookAction> 		actionList = new List<rcFacebookAction> ();
	/// <summary>
	/// Finished actions that failed with RetryOnFail set. RetryFailedActions moves them back to the
	/// queue.
	/// </summary>
	List<rcFacebookAction> 		failedActionList = new List<rcFacebookAction> ();

	public Texture2D			defaultProfilePicture;
	public Texture2D			defaultProfilePictureHd;

	public bool					cacheProfilePictures = true;

	/// <summary>
	/// Replaced with a fresh object on each successful login before the refresh fills it.
	/// </summary>
	rcFacebookFriend			me = new rcFacebookFriend ();
	List<rcFacebookFriend>		friends = new List<rcFacebookFriend>();

	private List<rcFacebookFriend>	invitableFriends = new List<rcFacebookFriend>();
	/// <summary>
	/// Keyed by leaderboard name. Entries are made only in Initialise.
	/// </summary>
	Dictionary<string, List<rcFacebookFriend>> globalLeaderboardEntries = new Dictionary<string, List<rcFacebookFriend>>();
	
	/// <summary>
	/// The one action Update has started. While it is not null no other queued action starts.
	/// </summary>
	rcFacebookAction actionInProgress = null;

	bool isLoggedIn = false;
	bool isLoggingIn = false;
	bool isLoggingOut = false;

	/// <summary>
	/// Set just before loginWithReadPermissions and cleared by either login event. DoFacebookLogin
	/// polls it to know the plugin has answered.
	/// </summary>
	bool internalIsLoggingIn = false;
	
	/// <summary>
	/// Set true before a dialog is shown and false by any dialog event handler. The dialog
	/// coroutines poll it.
	/// </summary>
	public 	bool waitingForDialog = false;
	public 	bool dialogSuccess = false;
	public 	bool dialogCancelled = false;
	/// <summary>
	/// Only ever holds "apprequests" in this class, so onDialogCompletedSuccessful always parses
	/// request ids from a successful request URL.
	/// </summary>
	string  waitingForDialogType = "apprequests";
	/// <summary>
	/// Filled by onDialogCompletedSuccessful and cleared only by InviteFriendsInternal, which also
	/// hands this same list to its callback.
	/// </summary>
	List<string> dialogResultAppRequestIds = new List<string> ();

	public enum AutoRefreshMode
	{
		NONE,
		CHALLENGES_ONLY,
		ALL
	};

	/// <summary>
	/// Compared with Time.realtimeSinceStartup in Update.
	/// </summary>
	float 		timeNextRefresh = 0.0f;
	AutoRefreshMode	autoRefreshMode = AutoRefreshMode.NONE;

	/// <summary>
	/// Result of the last server validity check. Callers of CheckServerValidity read it after the
	/// coroutine ends.
	/// </summary>
	bool serverSessionValid = false;
	/// <summary>
	/// True from the request until sessionValidResult runs.
	/// </summary>
	bool serverSessionValidWaitingResult = false;
	/// <summary>
	/// Lets only one validity request be outstanding. Later callers wait until it is cleared.
	/// </summary>
	bool CheckServerValidityInProgress = false;
	
	/// <summary>
	/// Duplicate names are ignored. A name added after Initialise gets no entry in
	/// globalLeaderboardEntries.
	/// </summary>
	public void AddApp42Leaderboard( string name)
	{
		if( !App42Leaderboards.Contains( name))
			App42Leaderboards.Add( name);
	}
	
	public bool IsLoggedIn
	{
		get { return isLoggedIn; }
	}

	public bool IsLoggingIn
	{
		get { return isLoggingIn; }
	}

	public bool IsLoggingOut
	{
		get { return isLoggingOut; }
	}

	public bool IsLoggingInOrOut()
	{
		return IsLoggingIn || isLoggingOut;
	}

	/// <summary>
	/// True while a refresh runs, an action is running or any action is queued. Update holds back
	/// the auto refresh while this is true.
	/// </summary>
	public bool IsBusy
	{
		get { return doingRefresh || actionInProgress != null || actionList.Count > 0; }
	}

	public rcFacebookFriend Me
	{
		get { return me; }
	}

	public List< rcFacebookFriend> Friends
	{
		get { return friends; }
	}
		
	public List< rcFacebookFriend> InvitableFriends
	{
		get { return invitableFriends; }
	}

	public Dictionary< string, List< rcFacebookFriend>> GlobalLeaderboardEntries
	{
		get { return globalLeaderboardEntries;}
	}

	/// <summary>
	/// Setting the next refresh time to now makes the first Update that sees the player logged in
	/// and not busy refresh at once, or in mode NONE only reschedule.
	/// </summary>
	public void SetAutoRefreshMode( AutoRefreshMode newMode)
	{
		autoRefreshMode = newMode;
		timeNextRefresh = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Public entry to Initialise. The initialised flag makes calling both this and Start harmless.
	/// </summary>
	public void Go()
	{
		Initialise ();
	}

	void Start()
	{
		Initialise ();
	}
	
	/// <summary>
	/// Runs once. It subscribes the login and dialog handlers, initialises the Android plugin, sets
	/// the login behaviour and API version, and precreates the leaderboard lists.
	/// </summary>
	void Initialise()
	{
		if( !initialised)
		{
			FacebookManager.sessionOpenedEvent += onLoginSuccessful;
			FacebookManager.loginFailedEvent += onLoginFailed;

			FacebookManager.dialogCompletedWithUrlEvent += onDialogCompletedSuccessful;
			FacebookManager.dialogFailedEvent += onDialogFailed;
			
			FacebookManager.shareDialogSucceededEvent += onShareDialogCompletedSuccessful;
			FacebookManager.shareDialogFailedEvent += onShareDialogFailed;
			
			FacebookAndroid.init( true);

			// Without single sign-on the login always goes through the dialog. With it, dialog
			// login is only the fallback.
			FacebookSessionLoginBehavior	loginBehaviour = FacebookSessionLoginBehavior.ForcingDialogAuth;
			if( useSingleSignOn)
				loginBehaviour = FacebookSessionLoginBehavior.WithFallbackToDialogAuth;
			FacebookAndroid.setSessionLoginBehavior( loginBehaviour);
			
			FacebookAndroid.setAppVersion( facebookGraphApiVersion);
			
			// Precreate the leaderboard lists
			for( int i = 0; i < App42Leaderboards.Count; ++i)
			{
				globalLeaderboardEntries.Add( App42Leaderboards[i], new List<rcFacebookFriend>());
			}
			
			verbose = false;
			initialised = true;
		}
	}

	public void SetAppVersion()
	{
	}

	/// <summary>
	/// Parses parts[index] with bool.TryParse, which accepts "True" or "false" in any case. Text
	/// that does not parse gives false, and an index past the end of parts throws.
	/// </summary>
	bool GetPartAsBool( string[] parts, int index)
	{
		bool result = false;
		if( !bool.TryParse( parts[index], out result))
		{

		}
		return result;
	}

	/// <summary>
	/// Sums the per-friend counts over the current friends list. It is 0 when the list is empty,
	/// for example right after DoFacebookLogin clears it.
	/// </summary>
	public int GetTotalNumberOfChallegesIssuedToMe()
	{
		int count = 0;
		foreach( rcFacebookFriend friend in Friends)
		{
			count += friend.GetNumberChallegesIssuedToMe();
		}
		
		return count;
	}
	public int GetTotalNumberOfChallengesIssuedToMeForLocation( string location)
	{
		int count = 0;
		foreach( rcFacebookFriend friend in Friends)
		{
			count += friend.GetNumberChallegesIssuedToMeForLocation( location);
		}
		
		return count;
	}

	public int GetTotalNumberOfChallengesIssuedToMeForLevel( string level)
	{
		int count = 0;
		foreach( rcFacebookFriend friend in Friends)
		{
			count += friend.GetNumberChallegesIssuedToMeForLevel( level);
		}
		
		return count;
	}
	
	/// <summary>
	/// Rebuilds an action from text. A composite is "rcFacebookActionComposite &lt;retry&gt;"
	/// followed by ';'-separated inner action strings, each parsed recursively. Any other action is
	/// space-separated: the type name, the retry flag, then its constructor arguments. For example,
	/// "rcFacebookActionPostGlobalScore True 1500" gives a global score post of 1500 with
	/// RetryOnFail true. Arguments therefore cannot contain spaces, and inner strings cannot
	/// contain ';'. An unknown type name gives null.
	/// </summary>
	private rcFacebookAction CreateFacebookActionFromString( string actionString)
	{
		rcFacebookAction	action = null;

		if( actionString.StartsWith( "rcFacebookActionComposite"))
		{
			string[] compositeString = actionString.Split( new char[] { ';' });

			// A rebuilt composite has no completion callback.
			rcFacebookActionComposite compositeAction = new rcFacebookActionComposite( this, timeout, verbose, null);
			
			// parts[1] of the composite header is its retry flag.
			string[] parts = compositeString[0].Split( new char[] { ' ' });
			compositeAction.RetryOnFail = GetPartAsBool( parts, 1);

			for( int i = 1; i < compositeString.Length; ++i)
			{
				rcFacebookAction	innerAction = CreateFacebookActionFromString( compositeString[i]);
				compositeAction.AddAction( innerAction);
			}

			action = compositeAction;
		}
		else
		{
			// parts[0] picks the action type and parts[1] is always its retry flag. Later indexes
			// depend on the type.
			string[] parts = actionString.Split( new char[] { ' ' });
			
			switch( parts[0])
			{
			case "rcFacebookActionDeleteAppRequest":
				action = new rcFacebookActionDeleteAppRequest( this, timeout, verbose, parts[2], parts[3]);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;
				
			case "rcFacebookActionGetChallengeResults":
				action = new rcFacebookActionGetChallengeResults( this, timeout, verbose, appNamespace, challengeEndActionName, challengeResultObjectName);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;
	
			case "rcFacebookActionGetChallengeResultNotifications":
				action = new rcFacebookActionGetChallengeResultNotifications( this, timeout, verbose, publicAppId);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;
				
			case "rcFacebookActionGetFriendChallenges":
				action = new rcFacebookActionGetFriendChallenges( this, timeout, verbose, publicAppId);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;
				
			case "rcFacebookActionGetFriendList":
				action = new rcFacebookActionGetFriendList( this, timeout, verbose, cacheProfilePictures, publicAppId, defaultProfilePicture);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;

			case "rcFacebookActionGetLevelScores":
				action = new rcFacebookActionGetLevelScores( this, timeout, verbose, appNamespace, scoreObjectName, scorePostActionName);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;
				
			case "rcFacebookActionGetMyInfo":
				action = new rcFacebookActionGetMyInfo( this, timeout, verbose, cacheProfilePictures, publicAppId, defaultProfilePicture);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;
				
			case "rcFacebookActionAcceptChallenge":
				action = new rcFacebookActionAcceptChallenge( this, timeout, verbose, parts[2], parts[3], appNamespace, challengeEndActionName, challengeResultObjectName, parts[4]);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;
	
			case "rcFacebookActionPostChallengeResult":
				// For this type parts[4] is the win flag, parts[5] the draw flag and parts[6] the
				// last constructor argument.
				bool didWin = GetPartAsBool( parts, 4);
				bool didDraw = GetPartAsBool( parts, 5);
				
				action = new rcFacebookActionPostChallengeResult( this, timeout, verbose, parts[2], parts[3], didWin, didDraw, appNamespace, challengeEndActionName, challengeResultObjectName, parts[6]);
				action.RetryOnFail = GetPartAsBool( parts, 1);
				break;

			case "rcFacebookActionPostGlobalScore":
				long saveGlobalScoreValue;
				// If the score does not parse as a long, no action is made and null is returned.
				if( long.TryParse( parts[2], out saveGlobalScoreValue))
				{
					action = new rcFacebookActionPostGlobalScore( this, timeout, verbose, saveGlobalScoreValue);
					action.RetryOnFail = GetPartAsBool( parts, 1);
				}
				
				break;
				
			case "rcFacebookActionPostLevelScore":
				long saveLevelScoreValue;
				if( long.TryParse( parts[3], out saveLevelScoreValue))
				{
					action = new rcFacebookActionPostLevelScore( this, timeout, verbose, parts[2], saveLevelScoreValue, appNamespace, scoreObjectName, scorePostActionName);
					action.RetryOnFail = GetPartAsBool( parts, 1);
				}
			break;
				
			case "rcFacebookActionPostShare":
			action = new rcFacebookActionPostShare( this, timeout, verbose, parts[2], parts[3], parts[4], parts[5], parts[6]);
			action.RetryOnFail = GetPartAsBool( parts, 1);
			break;

			case "rcFacebookGetPublishPermissions":
			// parts[2] is the reauthorize flag and every part from index 3 on is a permission
			// name.
			bool reauthorize = GetPartAsBool( parts, 2);			
			List<string> perms = new List<string> ();
			for( int i = 3; i < parts.Length; ++i)
			{
				perms.Add( parts[i]);
			}
			
			action = new rcFacebookActionGetPublishPermissions( this, timeout, verbose, reauthorize, perms.ToArray ());
			action.RetryOnFail = GetPartAsBool( parts, 1);
			break;
			
			case "rcFacebookActionPostImage":
			// The image bytes are not in the string, so the rebuilt action gets an empty array and
			// only the caption in parts[2].
			byte[] bytes = new byte[0];
			
			action = new rcFacebookActionPostImage( this, timeout, verbose, parts[2], bytes);
			action.RetryOnFail = GetPartAsBool( parts, 1);
			break;
			}
		}
		
		return action;
	}

	/// <summary>
	/// Failed actions go to the end of the queue in the order they failed, behind anything already
	/// waiting.
	/// </summary>
	void RetryFailedActions()
	{
		foreach( rcFacebookAction action in failedActionList)
		{
			actionList.Add( action);
		}
		
		failedActionList.Clear ();
	}
	
	/// <summary>
	/// Runs two independent steps each frame: the timed auto refresh when logged in, and advancing
	/// the action queue when no refresh is running.
	/// </summary>
	void Update()
	{
		if( isLoggedIn)
		{
			if( Time.realtimeSinceStartup > timeNextRefresh)
			{
				// isLoggedIn is checked again together with IsBusy, so a refresh never starts
				// while any action is queued or running.
				if( isLoggedIn && !IsBusy)
				{
					switch( autoRefreshMode)
					{
					case AutoRefreshMode.ALL:
						// The one-hour delay only lasts until DoRefreshAll finishes with a valid
						// session, which resets the time to now plus refreshTime.
						timeNextRefresh = Time.realtimeSinceStartup + 3600.0f;
						RefreshData ();
						RetryFailedActions ();
						break;
					case AutoRefreshMode.CHALLENGES_ONLY:
						timeNextRefresh = Time.realtimeSinceStartup + 3600.0f;
						RefreshChallenges ();
						RetryFailedActions ();
						break;
					case AutoRefreshMode.NONE:
						// With auto refresh off, Update only pushes the time forward and checks
						// again after refreshTime.
						timeNextRefresh = Time.realtimeSinceStartup + refreshTime;
						break;
					}
				}
			}	
		}
		
		if( !doingRefresh)
		{
			if( actionInProgress != null)
			{
				// A succeeded action is dropped. A failed one is kept for retry only if
				// RetryOnFail is set, otherwise it is dropped too.
				if( actionInProgress.HasFinished)
				{
					if( actionInProgress.DidSucceed)
						actionInProgress = null;
					else
					{
						if( actionInProgress.RetryOnFail)
							failedActionList.Add( actionInProgress);
						
						actionInProgress = null;
					}
				}
			}
			else if( actionList.Count > 0 && isLoggedIn)
			{
				actionInProgress = actionList[0];
				actionList.RemoveAt( 0);
				// The action runs as its own coroutine. Update only watches HasFinished and
				// DidSucceed afterwards.
				StartCoroutine( actionInProgress.DoAction ());
			}
		}
	}
	
	public bool IsChallengeCompleted( string challengeId)
	{
		return false;
	}
	
	/// <summary>
	/// Full refresh: my info, friends, scores if getPlayerLevelScores, and challenges if
	/// getAppRequests. It is ignored when not logged in or while logging in.
	/// </summary>
	public void RefreshData()
	{
		if( IsLoggedIn && !IsLoggingIn)
			StartCoroutine( DoRefreshAll( true, true, true, getPlayerLevelScores, getAppRequests));
	}
	
	/// <summary>
	/// Refreshes the friends list and, if getAppRequests is set, the challenges. It does not fetch
	/// my info or scores.
	/// </summary>
	public void RefreshChallenges()
	{
		if( IsLoggedIn && !IsLoggingIn)
			StartCoroutine( DoRefreshAll( true, false, true, false, getAppRequests));
	}
	
	/// <summary>
	/// Sets doingRefresh so Update stops advancing the queue, then waits for any running action to
	/// finish and checks the session on the server. It adds the selected fetches to one composite
	/// and runs it inside this coroutine. Then it fires onRefreshCompleted and adapts refreshTime.
	/// If a refresh took 75 seconds, twice that is 150, which is above 120, so refreshTime becomes
	/// 150. A 40-second refresh gives 80 and leaves it unchanged.
	/// </summary>
	IEnumerator DoRefreshAll( bool doCallback, bool refreshMe, bool refreshFriendsList, bool refreshScores, bool refreshChallenges)
	{
		doingRefresh = true;
		// Waits one frame before looking at actionInProgress.
		yield return null;

		while( actionInProgress != null && !actionInProgress.HasFinished)
		{
			yield return null;	// Don't start a refresh whilst another action is in progress
		}

		float startRefreshTime = Time.realtimeSinceStartup;


		// Queued behind any other validity check by CheckServerValidity. A failed check also
		// clears isLoggedIn in sessionValidResult.
		yield return StartCoroutine( CheckServerValidity());
		if( serverSessionValid)
		{
			// Get my info
			rcFacebookActionComposite		refreshAction = new rcFacebookActionComposite( this, timeout, verbose, null);
			if( refreshMe)
			{
				rcFacebookActionGetMyInfo		myInfoAction = new rcFacebookActionGetMyInfo( this, timeout, verbose, cacheProfilePictures, publicAppId, defaultProfilePicture);
				refreshAction.AddAction( myInfoAction);
			}
			
			if( refreshFriendsList)
			{
				rcFacebookActionGetFriendList	getFriendListAction = new rcFacebookActionGetFriendList( this, timeout, verbose, cacheProfilePictures, publicAppId, defaultProfilePicture);
				refreshAction.AddAction( getFriendListAction);
			}
			
			if( refreshScores)
			{				
				rcFacebookActionGetLevelScores	getLevelScoresAction = new rcFacebookActionGetLevelScores( this, timeout, verbose, appNamespace, scoreObjectName, scorePostActionName);
				refreshAction.AddAction( getLevelScoresAction);
				
				rcFacebookActionGetApp42LevelScores getApp42LevelScoresAction = new rcFacebookActionGetApp42LevelScores( this, timeout, verbose);
				refreshAction.AddAction( getApp42LevelScoresAction);
				
				rcFacebookActionGetApp42GlobalScores getApp42GlobalScoresAction = new rcFacebookActionGetApp42GlobalScores( this, timeout, verbose);
				refreshAction.AddAction( getApp42GlobalScoresAction);
			}
			
			if( refreshChallenges)
			{
				rcFacebookActionGetFriendChallenges getFriendChallengesAction = new rcFacebookActionGetFriendChallenges( this, timeout, verbose, publicAppId);
				refreshAction.AddAction( getFriendChallengesAction);
				
				rcFacebookActionGetChallengeResults	getChallengeResultsAction = new rcFacebookActionGetChallengeResults( this, timeout, verbose, appNamespace, challengeEndActionName, challengeResultObjectName);
				refreshAction.AddAction( getChallengeResultsAction);
				
				rcFacebookActionGetChallengeResultNotifications getChallengeResultNotificationsAction = new rcFacebookActionGetChallengeResultNotifications( this, timeout, verbose, publicAppId);
				refreshAction.AddAction( getChallengeResultNotificationsAction);
			}
			
			// Yielding on the composite keeps doingRefresh set, and the timer running, for the
			// whole fetch.
			yield return StartCoroutine( refreshAction.DoAction());
			
			if( doCallback)
			{
			if( onRefreshCompleted != null)
					onRefreshCompleted(); 
			}

			// The measured time includes the wait for the running action and the validity check.
			float totalRefreshTime = Time.realtimeSinceStartup - startRefreshTime;
			if( refreshTime < totalRefreshTime * 2.0f)
				refreshTime = totalRefreshTime * 2.0f;

			doingRefresh = false;
			timeNextRefresh = Time.realtimeSinceStartup + refreshTime;
		}
	}
	
	/// <summary>
	/// Ignored while logged in, logging in or logging out. forceLogout makes DoFacebookLogin drop
	/// any existing session and log in again.
	/// </summary>
	public void StartLogin( bool forceLogout = false)
	{
		if( !IsLoggedIn && !IsLoggingIn && !IsLoggingOut)
		{
			StartCoroutine( DoFacebookLogin( forceLogout));
		}
	}
	
	/// <summary>
	/// Clearing isLoggedIn at once stops Update from starting queued actions and auto refreshes.
	/// Queued and failed actions are kept for the next login.
	/// </summary>
	public void Logout()
	{
		if( IsLoggedIn && !IsLoggingIn)
		{
			isLoggedIn = false;

			FacebookAndroid.logout();
		}
	}
	
	public void RenewCredentials()
	{
	}

	/// <summary>
	/// Callback given to checkSessionValidityOnServer. Clearing the waiting flag ends the poll in
	/// CheckServerValidity.
	/// </summary>
	void sessionValidResult( bool isValid)
	{
		serverSessionValid = isValid;
		serverSessionValidWaitingResult = false;
		if( !serverSessionValid)
			isLoggedIn = false;
	}
	
	/// <summary>
	/// Waits for any other check to finish, then sends its own request and polls each frame until
	/// sessionValidResult answers. Callers read serverSessionValid afterwards.
	/// </summary>
	protected IEnumerator CheckServerValidity()
	{
		while( CheckServerValidityInProgress)
			yield return null;
		
		CheckServerValidityInProgress = true;
		serverSessionValidWaitingResult = true;
		Facebook.instance.checkSessionValidityOnServer( sessionValidResult);

		while( serverSessionValidWaitingResult)
			yield return null;
		
		CheckServerValidityInProgress = false;		
	}

	/// <summary>
	/// Checks whether the current session is still valid on the server. If not, or if forced, it
	/// logs out and logs in again with the read permissions. With a valid session it runs a full
	/// refresh. Finally it sets isLoggedIn and fires exactly one of the success or fail events.
	/// </summary>
	protected IEnumerator DoFacebookLogin( bool forceLogout)
	{
		isLoggingIn = true;
		yield return null;		
		
		// The friends list is cleared before the new session's refresh fills it again.
		friends.Clear();
		yield return StartCoroutine( CheckServerValidity());
		if( !serverSessionValid || forceLogout)
		{
			FacebookAndroid.logout();
			// Pauses one second between the logout and the new login request.
			yield return StartCoroutine( rcUtils.WaitForSecondsFrozen( 1.0f));

			internalIsLoggingIn = true;
			FacebookAndroid.loginWithReadPermissions( defaultPermissions );
			// Polls every half second until onLoginSuccessful or onLoginFailed clears the flag.
			// The plugin's answer does not set the login state; the validity check that follows
			// does.
			while( internalIsLoggingIn)
				yield return StartCoroutine( rcUtils.WaitForSecondsFrozen( 0.5f));

			yield return StartCoroutine( CheckServerValidity());
		}

		if( serverSessionValid)
		{
			me = new rcFacebookFriend();

			// isLoggedIn is still false during this refresh, so Update cannot start queued actions
			// in the meantime.
			yield return StartCoroutine( DoRefreshAll( true, true, true, getPlayerLevelScores, getAppRequests));
		}
		else
		{
			FacebookAndroid.logout();
		}
		
		isLoggingIn = false;
		// The login result is simply the last server validity result.
		isLoggedIn = serverSessionValid;
		if( isLoggedIn)
		{
			timeNextRefresh = Time.time + refreshTime;
			// After a successful login, actions that failed before go back on the queue.
			RetryFailedActions ();
		}

		if( isLoggedIn)
		{
			if( onFacebookLoginSuccess != null)
				onFacebookLoginSuccess();
		}

		if( !isLoggedIn)
		{
			if( onFacebookLoginFail != null)
				onFacebookLoginFail();
		}
	}

	/// <summary>
	/// Linear search by id. Returns null if no friend matches.
	/// </summary>
	public rcFacebookFriend GetFriend( string id)
	{
		for( int i = 0; i < friends.Count; ++i)
		{
			rcFacebookFriend	friend = friends[i];
			if( friend.id == id)
				return friend;
		}

		return null;
	}

	/// <summary>
	/// Returns null if the leaderboard name has no entry or no entry has that id.
	/// </summary>
	public rcFacebookFriend GetGlobalLeaderboardFriend( string leaderboardName, string id)
	{
		List <rcFacebookFriend> leaderboard;
		if( globalLeaderboardEntries.TryGetValue( leaderboardName, out leaderboard))
		{
			for( int i = 0; i < leaderboard.Count; ++i)
			{
				rcFacebookFriend	friend = leaderboard[i];
				if( friend.id == id)
					return friend;
			}
		}
		
		return null;
	}
	
	public rcFacebookFriend GetInvitableFriend( string id)
	{
		foreach( var friend in invitableFriends)
		{
			if( friend.id == id)
				return friend;
		}
		
		return null;
	}
	
	/// <summary>
	/// Appends to the end of the queue. The action starts when Update reaches it while logged in
	/// and no refresh is running.
	/// </summary>
	public void QueueAction( rcFacebookAction newAction, bool save = true)
	{
		// This needs to go on a queue of actions to be attempted
		actionList.Add( newAction);
	}

	/// <summary>
	/// Only removes an action that is still waiting. An action that Update has already started
	/// keeps running.
	/// </summary>
	public void RemoveActionFromQueue( rcFacebookAction action)
	{
		if( action != null)
			actionList.Remove( action);
	}
	
	/// <summary>
	/// Queues publish permission (without reauthorizing), then the score post, then a my-info
	/// fetch, as one composite that is not retried on failure.
	/// </summary>
	public void PostGlobalScore( long newScore)
	{
		rcFacebookActionComposite	postScoreActionComposite = new rcFacebookActionComposite( this, timeout, verbose, null);
		postScoreActionComposite.RetryOnFail = false;
		rcFacebookActionGetPublishPermissions getPublishPermissionsAction = new rcFacebookActionGetPublishPermissions( this, timeout, verbose, false, new string[] {"publish_actions"});
		postScoreActionComposite.AddAction ( getPublishPermissionsAction);
		
		rcFacebookActionPostGlobalScore postGlobalScoreAction = new rcFacebookActionPostGlobalScore( this, timeout, verbose, newScore);
		postScoreActionComposite.AddAction ( postGlobalScoreAction);
		
		rcFacebookActionGetMyInfo		myInfoAction = new rcFacebookActionGetMyInfo( this, timeout, verbose, cacheProfilePictures, publicAppId, defaultProfilePicture);
		postScoreActionComposite.AddAction( myInfoAction);
		
		QueueAction( postScoreActionComposite, true);
	}

	/// <summary>
	/// Requests publish permission with reauthorize true before posting. The callback goes to the
	/// composite.
	/// </summary>
	public void PostImage( byte[] bytes, string caption, rcFacebookActionComposite.ActionCompleteCallback callback)
	{
		rcFacebookActionComposite	postImageActionComposite = new rcFacebookActionComposite( this, timeout, verbose, callback);
		postImageActionComposite.RetryOnFail = false;
		rcFacebookActionGetPublishPermissions getPublishPermissionsAction = new rcFacebookActionGetPublishPermissions( this, timeout, verbose, true, new string[] {"publish_actions"});
		postImageActionComposite.AddAction ( getPublishPermissionsAction);
		
		rcFacebookActionPostImage postImageAction = new rcFacebookActionPostImage( this, timeout, verbose, caption, bytes);
		postImageActionComposite.AddAction ( postImageAction);
		
		QueueAction( postImageActionComposite, true);
	}

	/// <summary>
	/// Posts a global score of 0, then deletes the level scores, as one composite that is not
	/// retried.
	/// </summary>
	public void DeleteFriendScores()
	{
		rcFacebookActionComposite actionComposite = new rcFacebookActionComposite( this, timeout, verbose, null);
		actionComposite.RetryOnFail = false;
		
		rcFacebookActionPostGlobalScore postGlobalScoreAction = new rcFacebookActionPostGlobalScore( this, timeout, verbose, 0);
		actionComposite.AddAction( postGlobalScoreAction);
		
		rcFacebookActionDeleteLevelScores deleteLevelScoresAction = new rcFacebookActionDeleteLevelScores( this, timeout, verbose, appNamespace, scoreObjectName, scorePostActionName);
		actionComposite.AddAction( deleteLevelScoresAction);
		
		QueueAction( actionComposite, true);
	}
	
	/// <summary>
	/// The composite is retried on failure. Levels named in App42Leaderboards post and re-fetch
	/// through the App42 actions. Other levels ask for publish permission, post the level score and
	/// re-fetch the level scores.
	/// </summary>
	public void PostLevelScore( string levelName, long newScore)
	{
		rcFacebookActionComposite	levelPostComposite = new rcFacebookActionComposite( this, timeout, verbose, null);
		levelPostComposite.RetryOnFail = true;
		
		if( App42Leaderboards.Contains( levelName))
		{
			rcFacebookActionPostApp42LevelScore postApp42LevelScoreAction = new rcFacebookActionPostApp42LevelScore( this, timeout, verbose, levelName, newScore);
			levelPostComposite.AddAction( postApp42LevelScoreAction);
			
			rcFacebookActionGetApp42LevelScores	getApp42LevelScoresAction = new rcFacebookActionGetApp42LevelScores( this, timeout, verbose);
			levelPostComposite.AddAction( getApp42LevelScoresAction);
			
			rcFacebookActionGetApp42GlobalScores getApp42GlobalScoresAction = new rcFacebookActionGetApp42GlobalScores( this, timeout, verbose);
			levelPostComposite.AddAction( getApp42GlobalScoresAction);
		}
		else
		{
			rcFacebookActionGetPublishPermissions getPublishPermissionsAction = new rcFacebookActionGetPublishPermissions( this, timeout, verbose, false, new string[] {"publish_actions"});
			levelPostComposite.AddAction ( getPublishPermissionsAction);

			rcFacebookActionPostLevelScore postLevelScoreAction = new rcFacebookActionPostLevelScore( this, timeout, verbose, levelName, newScore, appNamespace, scoreObjectName, scorePostActionName);
			levelPostComposite.AddAction( postLevelScoreAction);
			
			rcFacebookActionGetLevelScores	getLevelScoresAction = new rcFacebookActionGetLevelScores( this, timeout, verbose, appNamespace, scoreObjectName, scorePostActionName);
			levelPostComposite.AddAction( getLevelScoresAction);
		}
		
		QueueAction( levelPostComposite, true);
	}
	
	/// <summary>
	/// Queued on its own rather than inside a composite.
	/// </summary>
	public void RefreshLevelScores()
	{
		rcFacebookActionGetLevelScores	getLevelScoresAction = new rcFacebookActionGetLevelScores( this, timeout, verbose, appNamespace, scoreObjectName, scorePostActionName);
		QueueAction( getLevelScoresAction, true);
	}

	/// <summary>
	/// Queued, so the dialog appears only when Update reaches it. It is not retried, and the
	/// callback goes to the composite.
	/// </summary>
	public void ShowShareDialog( string link, string name, string caption, string description, string picture, rcFacebookActionComposite.ActionCompleteCallback callback)
	{
		// Queue this share dialog to be run in the future

		rcFacebookActionComposite	shareActionComposite = new rcFacebookActionComposite( this, timeout, verbose, callback);
		shareActionComposite.RetryOnFail = false;
		
		rcFacebookActionPostShare postShareAction = new rcFacebookActionPostShare( this, timeout, verbose, link, name, caption, description, picture);
		shareActionComposite.AddAction( postShareAction);
		
		QueueAction( shareActionComposite, true);
	}
	
	#region Share Dialog
	
	/// <summary>
	/// Adds only the non-empty fields, resets the dialog flags, shows the share dialog and polls
	/// until a share dialog event clears waitingForDialog. It then reports dialogSuccess to the
	/// callback.
	/// </summary>
	IEnumerator ShowShareDialogInternal( string link, string name, string caption, string description, string picture, rcFacebookActionComposite.ActionCompleteCallback callback)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		
		if( !string.IsNullOrEmpty( link))		parameters.Add ("link", link);
		if( !string.IsNullOrEmpty( name))		parameters.Add ("name", name);
		if( !string.IsNullOrEmpty( caption))	parameters.Add ("caption", caption);
		if( !string.IsNullOrEmpty( description))parameters.Add ("description", description);
		if( !string.IsNullOrEmpty( picture))	parameters.Add ("picture", picture);
		
		dialogSuccess = false;
		dialogCancelled = false;
		waitingForDialog = true;
		
		FacebookAndroid.showFacebookShareDialog (parameters);
		
		while( waitingForDialog)
			yield return null;
		
		if( callback != null)
			callback( dialogSuccess);
	}
	
	#endregion

	#region Challenges

	/// <summary>
	/// Starts the request dialog at once rather than through the action queue.
	/// </summary>
	public void SendChallenge( rcFacebookFriend f, string levelName, int score, SendChallengeResultCallback callback)
	{
		StartCoroutine( SendChallengeInternal( f, levelName, score, callback));
	}
	
	/// <summary>
	/// Shared by SendChallengeInternal and SendChallengeCompletedInternal, and cleared after each
	/// use.
	/// </summary>
	SendChallengeResultCallback	sendChallengeResultCallback;
	
	/// <summary>
	/// The request data has the form "Challenge-&lt;level&gt;-&lt;score&gt;", so level "L3" with
	/// score 500 gives "Challenge-L3-500". It is limited to one recipient, the friend's id. The
	/// callback always gets string.Empty as its error text.
	/// </summary>
	IEnumerator SendChallengeInternal( rcFacebookFriend f, string levelName, int score, SendChallengeResultCallback callback)
	{
		sendChallengeResultCallback = callback;
		
		Dictionary<string,string> parameters = new Dictionary<string,string> {
			{ "title", "Challenge " + f.Name },
			{ "message", Localization.Get( "FACEBOOK_CHALLENGE_TEXT") },
			{ "data", "Challenge-" + levelName + "-" + score},
			{ "max_recipients", "1" },
			{ "to", f.id }
		};
		
		
		// send the appRequest
		waitingForDialog = true;
		dialogCancelled = false;
		dialogSuccess = false;
		FacebookAndroid.showDialog( "apprequests", parameters);
		
		while( waitingForDialog)
			yield return null;
		
		if( dialogSuccess)
		{
			if( sendChallengeResultCallback != null)
				sendChallengeResultCallback( true, string.Empty);
		}
		else
		{
			if( sendChallengeResultCallback != null)
				sendChallengeResultCallback( false, string.Empty);
		}
		sendChallengeResultCallback = null;
	}
	
	/// <summary>
	/// Deletes the request with this id for the current player's id in Me.
	/// </summary>
	public void DeleteChallengeResultNotification( string notificationId)
	{
		rcFacebookActionDeleteAppRequest deleteChallengeResultNotificationAction = new rcFacebookActionDeleteAppRequest( this, timeout, verbose, notificationId, Me.id);
		QueueAction( deleteChallengeResultNotificationAction, true);
	}
	
	/// <summary>
	/// The composite runs publish permission (reauthorize true), deleting the challenge request,
	/// then accepting it, and is not retried. actionOut hands the composite back so the caller can,
	/// for example, pass it to RemoveActionFromQueue.
	/// </summary>
	public void AcceptChallenge( string friendId, string challengeId, rcFacebookActionComposite.ActionCompleteCallback callback, out rcFacebookAction actionOut)
	{
		rcFacebookActionGetPublishPermissions		getPublishPermissionsAction = new rcFacebookActionGetPublishPermissions( this, timeout, verbose, true, new string[] { "publish_actions"});
		rcFacebookActionDeleteAppRequest				deleteAppRequestAction = new rcFacebookActionDeleteAppRequest( this, timeout, verbose, challengeId, Me.id);
		rcFacebookActionAcceptChallenge				acceptChallengeAction = new rcFacebookActionAcceptChallenge( this, timeout, verbose, friendId, challengeId, appNamespace, challengeEndActionName, challengeResultObjectName, Me.id);

		rcFacebookActionComposite actionComposite = new rcFacebookActionComposite( this, timeout, verbose, callback);
		actionComposite.RetryOnFail = false;
		actionComposite.AddAction( getPublishPermissionsAction);
		actionComposite.AddAction( deleteAppRequestAction);
		actionComposite.AddAction( acceptChallengeAction);
		
		actionOut = actionComposite;
		
		QueueAction( actionComposite, false);
	}
	
	/// <summary>
	/// Queues publish permission and the result post as one composite with no callback. Me.id must
	/// already be filled by a refresh.
	/// </summary>
	public void PostChallengeResult( bool didWin, bool didDraw, rcFacebookFriend f, string challengeId)
	{
		rcFacebookActionGetPublishPermissions		getPublishPermissionsAction = new rcFacebookActionGetPublishPermissions( this, timeout, verbose, false, new string[] { "publish_actions"});
		rcFacebookActionPostChallengeResult		postChallengeResultAction = new rcFacebookActionPostChallengeResult( this, timeout, verbose, f.id, challengeId, didWin, didDraw, appNamespace, challengeEndActionName, challengeResultObjectName, Me.id);
		
		rcFacebookActionComposite actionComposite = new rcFacebookActionComposite( this, timeout, verbose, null);
		actionComposite.AddAction( getPublishPermissionsAction);
		actionComposite.AddAction( postChallengeResultAction);
		
		QueueAction( actionComposite, true);
	}
	#endregion

	/// <summary>
	/// Adds 100 placeholder friends named "Friend 1" to "Friend 100", one every half second, so it
	/// takes about 50 seconds, then reports success.
	/// </summary>
	IEnumerator EditorGetInviteFriends( rcFacebookActionComposite.ActionCompleteCallback callback)
	{
		int i = 0;
		while( i < 100)
		{
			rcFacebookFriend f = new rcFacebookFriend();
			f.Name = "Friend " + (i+1);
			
			invitableFriends.Add( f);
			yield return new WaitForSeconds(0.5f);
			
			++i;
		}

		if( callback != null)
			callback( true);
	}
		
	/// <summary>
	/// Clears the list, then runs the fetch composite straight away with StartCoroutine. This skips
	/// the queue, the login check and the refresh pause.
	/// </summary>
	public void GetInvitableFriendsList( rcFacebookActionComposite.ActionCompleteCallback callback)
	{
		invitableFriends.Clear ();
		rcFacebookActionComposite	getInvitableFriendsListActionComposite = new rcFacebookActionComposite( this, timeout, verbose, callback);
		getInvitableFriendsListActionComposite.RetryOnFail = true;
		
		rcFacebookActionGetInvitableFriendList	getInvitableFriendsListAction = new rcFacebookActionGetInvitableFriendList( this, timeout, verbose, cacheProfilePictures, publicAppId, defaultProfilePicture);
		getInvitableFriendsListActionComposite.AddAction( getInvitableFriendsListAction);
		
		StartCoroutine( getInvitableFriendsListActionComposite.DoAction());
	}

	public void InviteFriends( List<string> ids, string title, string message, SendInviteResultCallback callback)
	{
		StartCoroutine( InviteFriendsInternal( ids, title, message, callback));	
	}

	IEnumerator InviteFriendsInternal( List<string> ids, string title, string message, SendInviteResultCallback callback)
	{
		// Joins the ids with commas, so ["1","2","3"] gives "1,2,3" and an empty list gives an
		// empty string.
		string friendIds = string.Empty;
		for( int i = 0; i < ids.Count; ++i)
		{
			friendIds += ids[i];
			if( i < ids.Count - 1)
				friendIds += ",";
		}
		
		Dictionary<string,string> parameters = new Dictionary<string,string> {
			{ "title", title },
			{ "message", message },
			{ "data", "From " + me.id},
			{ "to", friendIds }
		};
		
		waitingForDialog = true;
		dialogSuccess = false;
		dialogCancelled = false;
		// The request ids are rebuilt from the dialog URL into dialogResultAppRequestIds, which is
		// cleared here first. The callback receives that same list object.
		waitingForDialogType = "apprequests";
		dialogResultAppRequestIds.Clear();
		FacebookAndroid.showDialog( "apprequests", parameters);
		
		while( waitingForDialog)
			yield return null;

		if( callback != null)
			callback( dialogSuccess, dialogCancelled, dialogResultAppRequestIds);
	}
	
	/// <summary>
	/// The data has the form "ChallengeResultNotification-&lt;challengeId&gt;-&lt;True|False&gt;",
	/// because bool converts to "True" or "False".
	/// </summary>
	IEnumerator SendChallengeCompletedInternal( rcFacebookFriend f, string challengeId, bool didWin, SendChallengeResultCallback callback)
	{
		sendChallengeResultCallback = callback;
		
		Dictionary<string,string> parameters = new Dictionary<string,string> {
			{ "title", "Challenge " + f.Name },
			{ "message", didWin ? "I beat you" : "You beat me" },
			{ "data", "ChallengeResultNotification-" + challengeId + "-" + didWin},
			{ "max_recipients", "1" },
			{ "to", f.id }
		};
		
		waitingForDialog = true;
		dialogSuccess = false;
		dialogCancelled = false;
		FacebookAndroid.showDialog( "apprequests", parameters);
		
		while( waitingForDialog)
			yield return null;
		
		if( dialogSuccess)
		{
			if( sendChallengeResultCallback != null)
				sendChallengeResultCallback( true, string.Empty);
		}
		else
		{
			if( sendChallengeResultCallback != null)
				sendChallengeResultCallback( false, string.Empty);
		}
		sendChallengeResultCallback = null;
	}
	

	#region Callbacks

	#region Login
	
	/// <summary>
	/// Only ends the poll in DoFacebookLogin. Whether the login counts is decided by the validity
	/// check that follows.
	/// </summary>
	void onLoginSuccessful()
	{
		internalIsLoggingIn = false;
	}
	
	/// <summary>
	/// Ends the login poll and clears the logged-in and logging-out flags.
	/// </summary>
	void onLoginFailed( P31Error error)
	{
		internalIsLoggingIn = false;

		isLoggedIn = false;
		isLoggingOut = false;
	}

	void onGetAppAccessToken( string accessToken)
	{
	}

	#endregion Login

	#region Dialogs
	
	void onDialogCompletedSuccessful( string url)
	{
		waitingForDialog = false;
		
		if( url.Contains( "request=") || url.Contains( "post_id="))
		{
			if( !url.Contains( "error_code"))
			{
				if( waitingForDialogType == "apprequests")
				{
					string		request_id = string.Empty;
					// Captures the digits after the first '=' that follows "request".
					string regexPattern = "request.*?=(\\d*)";
					Regex r = new Regex(regexPattern);
					//get the request ID
					Match m = r.Match(url);
					if (m.Success)
					    request_id = m.Groups[1].ToString();
					
					if( !string.IsNullOrEmpty (request_id))
					{
						// Each match captures the digits after the first '=' that follows a "to",
						// giving one recipient per match.
						regexPattern = "to.*?=(\\d*)";
						r = new Regex(regexPattern);
						MatchCollection matches = r.Matches (url);
						
						for( int i = 0; i < matches.Count; ++i)
						{
						    Match m2 = matches[i];
						    // The combination of the request id and the Requested User Id comprise the App request id.
						    
						    dialogResultAppRequestIds.Add( request_id + "_" + m2.Groups [1]);
						}
					}
				}
				
				dialogSuccess = true;
			}
			else if( url.Contains( "canceled"))
			{
				dialogCancelled = true;
				dialogSuccess = false;
			}
			else
			{
				dialogSuccess = false;
			}
		}
		else if( url.Contains("canceled"))
		{
			dialogCancelled = true;
			dialogSuccess = false;
		}
		else
		{
			// Something went wrong
			dialogSuccess = false;
		}
	}
	
	/// <summary>
	/// A failed dialog counts as neither a success nor a cancel.
	/// </summary>
	void onDialogFailed( P31Error error)
	{
		waitingForDialog = false;
		
		dialogSuccess = false;
		dialogCancelled = false;
	}
	
	/// <summary>
	/// Any completed share counts as a success. The result dictionary is not read.
	/// </summary>
	void onShareDialogCompletedSuccessful( Dictionary<string, object> dict)
	{
		waitingForDialog = false;

		dialogSuccess = true;
		dialogCancelled = false;
	}
	
	void onShareDialogFailed( P31Error error)
	{
		waitingForDialog = false;
		
		dialogSuccess = false;
		dialogCancelled = false;
	}
	
	#endregion
	#endregion

	#region Callback Delegates
	public delegate void FacebookLoginSuccessCallback();
	public delegate void FacebookLoginFailCallback();

	/// <summary>
	/// DoFacebookLogin fires exactly one of these two events at the end of every login attempt.
	/// </summary>
	public event FacebookLoginSuccessCallback onFacebookLoginSuccess;
	public event FacebookLoginFailCallback onFacebookLoginFail;

	public delegate void RefreshCompletedCallback();
	/// <summary>
	/// Fired after each refresh that finds the session valid, since every call in this class passes
	/// doCallback true.
	/// </summary>
	public event RefreshCompletedCallback onRefreshCompleted;
	
	public delegate void SendChallengeResultCallback( bool success, string error);
	/// <summary>
	/// inviteIds is the shared dialogResultAppRequestIds list, which the next InviteFriends call
	/// clears.
	/// </summary>
	public delegate void SendInviteResultCallback( bool success, bool userCancelled, List<string> inviteIds);
	public delegate void ShareResultCallback( bool success, string error);
	#endregion


	#region Cleanup
	
	void OnDestroy()
	{
	}

	void OnDisable() {
	}
		
	void OnEnable() {
	}
	#endregion
}

#endregion
