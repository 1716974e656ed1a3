// Stand-in for the platform's game services client (Google Play Games on Android: sign-in and the achievements screen), headless: sign-in completes at once as the local player; the achievements calls are printed.
using UnityEngine;

public class GameServicesClient
{
	public bool IsLoggedIn { get; private set; }

	/// <summary>Sign-in completes within Login, so it is never in progress.</summary>
	public bool IsLoggingIn
	{
		get { return false; }
	}

	/// <summary>The service is present on the device.</summary>
	public bool IsReady()
	{
		return true;
	}

	public void Initialise()
	{
		Debug.Log("[Game services stand-in] initialised");
	}

	public void Login()
	{
		IsLoggedIn = true;
		Debug.Log("[Game services stand-in] signed in as the local player");
	}

	public void ShowAchievements()
	{
		Debug.Log("[Game services stand-in] show achievements");
	}

	public void ResetAchievements()
	{
		Debug.Log("[Game services stand-in] reset achievements");
	}
}
