using UnityEngine;

/// <summary>
/// The Facebook service behind rcObjectMgr.facebookManager. FacebookManager is the
/// rcFacebookManager on the same object, which does the work (login, friends, scores,
/// challenges); this component adds the few calls the screens make without going through it,
/// and hosts coroutines for the Facebook actions.
/// </summary>
public class rcFacebookController : MonoBehaviour
{
	private const string c_BestTimeLeaderboard = "ZalneRenFastestLapFriends";

	private rcFacebookManager m_FacebookManager;

	public rcFacebookManager FacebookManager
	{
		get
		{
			if (m_FacebookManager == null)
			{
				m_FacebookManager = GetComponent<rcFacebookManager>();
				if (m_FacebookManager == null)
				{
					m_FacebookManager = gameObject.AddComponent<rcFacebookManager>();
				}
			}
			return m_FacebookManager;
		}
	}

	private void Awake()
	{
		FacebookManager.onFacebookLoginSuccess += OnLoginSucceeded;
	}

	/// <summary>
	/// Remembers that the player is logged in, so the next start logs in again on its own
	/// (rcGameController reads the flag).
	/// </summary>
	private void OnLoginSucceeded()
	{
		if (rcObjectMgr.playerSettings != null)
		{
			rcObjectMgr.playerSettings.loggedIntoFacebook = true;
		}
	}

	/// <summary>
	/// Starts a login unless one is running or the player is logged in already.
	/// </summary>
	public void StartLogin()
	{
		FacebookManager.StartLogin(false);
	}

	/// <summary>
	/// Logs out and remembers that the player is no longer logged in, so the next start does
	/// not log in again on its own.
	/// </summary>
	public void Logout()
	{
		FacebookManager.Logout();
		if (rcObjectMgr.playerSettings != null)
		{
			rcObjectMgr.playerSettings.loggedIntoFacebook = false;
		}
	}

	/// <summary>
	/// Screens that show friends' scores keep them fresh while they are open.
	/// </summary>
	public void TurnOnRefresh()
	{
		FacebookManager.SetAutoRefreshMode(rcFacebookManager.AutoRefreshMode.ALL);
	}

	public void TurnOffRefresh()
	{
		FacebookManager.SetAutoRefreshMode(rcFacebookManager.AutoRefreshMode.NONE);
	}

	/// <summary>
	/// Posts the player's best fastest-lap time to the friends' leaderboard, once the player is
	/// logged in and has set a time.
	/// </summary>
	public void PostBestTime()
	{
		if (rcObjectMgr.playerSettings == null || !FacebookManager.IsLoggedIn)
		{
			return;
		}

		long bestTimeMS = rcObjectMgr.playerSettings.bestFastestLapTimeMS;
		if (bestTimeMS > 0)
		{
			FacebookManager.PostLevelScore(c_BestTimeLeaderboard, bestTimeMS);
		}
	}
}
