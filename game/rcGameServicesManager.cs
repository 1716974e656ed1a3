using UnityEngine;

/// <summary>
/// Achievements through the platform's game services. GameServices is the client the screens
/// talk to.
/// </summary>
public class rcGameServicesManager : MonoBehaviour
{
	private GameServicesClient m_GameServices;

	public GameServicesClient GameServices
	{
		get
		{
			if (m_GameServices == null)
			{
				m_GameServices = new GameServicesClient();
			}
			return m_GameServices;
		}
	}
}
