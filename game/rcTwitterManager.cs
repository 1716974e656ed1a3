/*
 * Wraps the Prime31 Android Twitter plugin. Go subscribes to the plugin's TwitterManager events
 * and starts the plugin with apiKey and apiSecret. The login event handlers update isLoggedIn and
 * isLoggingIn. PostToTwitter stores one callback, which the request-finished and request-failed
 * events then call with true or false.
 */
using UnityEngine;
using Prime31;

public class rcTwitterManager : MonoBehaviour
{
	public string apiKey;
	public string apiSecret;

	public delegate void PostCompleted( bool success );

	PostCompleted	postCompleteCallback = null;

	private bool isLoggedIn		= false;
	private bool isLoggingIn	= false;

	public bool		IsLoggedIn {
		get {return isLoggedIn;}
	}

	public bool		IsLoggingIn {
		get {return isLoggingIn; }
	}

	/// <summary>
	/// Must run before StartLogin or PostToTwitter. Otherwise their results never reach the flags
	/// or the callback.
	/// </summary>
	public void		Go() {
		TwitterManager.loginSucceededEvent += loginSucceeded;
		TwitterManager.loginFailedEvent += loginFailed;
		TwitterManager.requestDidFinishEvent += requestDidFinishEvent;
		TwitterManager.requestDidFailEvent += requestDidFailEvent;
		TwitterManager.tweetSheetCompletedEvent += tweetSheetCompletedEvent;
		TwitterAndroid.init( apiKey, apiSecret, "twitterplugin" );
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void	CheckedLoggedIn() {
		isLoggedIn = TwitterAndroid.isLoggedIn();
	}
	/// <summary>
	/// isLoggingIn stays true until loginSucceeded or loginFailed runs.
	/// </summary>
	public void	StartLogin() {
		TwitterAndroid.showLoginDialog( false );
		isLoggingIn = true;
	}
	/// <summary>
	/// bytes must not be null. A text-only update is sent only when pathToImage is empty and bytes
	/// has length 0. Otherwise the bytes are sent, and the path itself is never passed on. When not
	/// logged in, nothing is posted, the callback is not stored, and isLoggedIn is cleared.
	/// </summary>
	public void PostToTwitter( string message, string pathToImage, byte[] bytes, PostCompleted callback ) {
		if ( TwitterAndroid.isLoggedIn() ) {
			postCompleteCallback = callback;

			if ( string.IsNullOrEmpty( pathToImage ) && bytes.Length == 0) {
				TwitterAndroid.postStatusUpdate( message );
			}
			else {
				TwitterAndroid.postStatusUpdate( message, bytes );
			}
		}
		else {
			isLoggedIn = false;
		}
	}
	void	loginSucceeded( string username ) {
		isLoggedIn		= true;
		isLoggingIn		= false;
	}
	void	loginFailed( string error ) {
		isLoggedIn	= false;
		isLoggingIn	= false;
	}
	/// <summary>
	/// Reports failure to the callback stored by the most recent PostToTwitter.
	/// </summary>
	void	requestDidFailEvent( string error )
	{
		if ( postCompleteCallback != null )
			postCompleteCallback( false );
	}
	void	requestDidFinishEvent( object result )
	{
		if ( result != null ) {
			Utils.logObject( result );
		}
		if ( postCompleteCallback != null )
			postCompleteCallback( true );
	}	
	void		tweetSheetCompletedEvent( bool didSucceed ) {
	}
}
