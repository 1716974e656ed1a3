/*
 * Static Twitter interface whose calls change nothing and report success. showLoginDialog
 * immediately raises loginSucceededEvent with a fixed username, and isLoggedIn and canUserTweet
 * always return true.
 */
using UnityEngine;
using Prime31;


public class rcTwitterDummy : MonoBehaviour
{
	public delegate void LoginSucceededDelegate( string username );
	public static event LoginSucceededDelegate	loginSucceededEvent;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update () {
	}

	public static void	init(string zApiKey, string zApiSecret) {
	}

	public static void	showLoginDialog() {
		// With no subscribers the event is null, so it is raised only when someone has subscribed.
		if ( loginSucceededEvent != null )
			loginSucceededEvent("Foo");
	}

	public static void	postStatusUpdate( string message) {
	}

	public static void	postStatusUpdate( string message, string image ) {
	}

	public static bool	isLoggedIn() {
		return true;
	}

	public static bool	canUserTweet() {
		return true;
	}

}
