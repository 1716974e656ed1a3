using System.Collections;
using UnityEngine;

/// <summary>
/// Achievements through the platform's game services. GameServices is the client the screens
/// talk to. This build has no game-services plug-in, so the client is never ready and a login
/// ends, a frame later, without signing in; the screens then show their "could not sign in"
/// message.
/// </summary>
public class rcGameServicesManager : MonoBehaviour
{
	/// <summary>
	/// The sign-in state and the achievement calls of the platform service.
	/// </summary>
	public class GameServicesClient
	{
		private rcGameServicesManager m_Owner;
		private bool m_Initialised;

		public GameServicesClient(rcGameServicesManager zOwner)
		{
			m_Owner = zOwner;
		}

		public bool IsLoggedIn { get; private set; }

		public bool IsLoggingIn { get; private set; }

		/// <summary>
		/// True when a game-services back-end is present on the device; none is in this build.
		/// </summary>
		public bool IsReady()
		{
			return false;
		}

		public void Initialise()
		{
			m_Initialised = true;
		}

		public void Login()
		{
			if (IsLoggedIn || IsLoggingIn)
			{
				return;
			}
			IsLoggingIn = true;
			m_Owner.StartCoroutine(login_Coroutine());
		}

		private IEnumerator login_Coroutine()
		{
			yield return null;
			Debug.Log("rcGameServicesManager: no game services in this build, not signed in");
			IsLoggedIn = false;
			IsLoggingIn = false;
		}

		public void ShowAchievements()
		{
			if (!IsLoggedIn)
			{
				return;
			}
			Debug.Log("rcGameServicesManager: show achievements");
		}

		public void ResetAchievements()
		{
			if (!IsLoggedIn)
			{
				return;
			}
			Debug.Log("rcGameServicesManager: reset achievements");
		}
	}

	private GameServicesClient m_GameServices;

	public GameServicesClient GameServices
	{
		get
		{
			if (m_GameServices == null)
			{
				m_GameServices = new GameServicesClient(this);
			}
			return m_GameServices;
		}
	}
}
