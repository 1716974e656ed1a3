using UnityEngine;

/// <summary>
/// The team logo swipe at the start of qualifying: the logo slides in from one side, holds, and
/// slides out to the other. StartAnimation rewinds it; the owner calls UpdateAnimation every frame
/// until it returns true. Runs on real time.
/// </summary>
public class rcLogoAnimation : MonoBehaviour
{
	/// <summary>
	/// The logo to move; this object's transform when not set.
	/// </summary>
	public Transform m_Logo;

	/// <summary>
	/// Local positions: off screen before, in the middle while holding, off screen after.
	/// </summary>
	public Vector3 m_StartPosition = new Vector3(-1500.0f, 0.0f, 0.0f);
	public Vector3 m_HoldPosition = Vector3.zero;
	public Vector3 m_EndPosition = new Vector3(1500.0f, 0.0f, 0.0f);

	public float m_EnterTime = 0.3f;
	public float m_HoldTime = 0.8f;
	public float m_ExitTime = 0.3f;

	private float m_startTime;
	private bool m_running;

	public void StartAnimation()
	{
		if (m_Logo == null)
		{
			m_Logo = transform;
		}
		m_startTime = Time.realtimeSinceStartup;
		m_running = true;
		m_Logo.gameObject.SetActive(true);
		m_Logo.localPosition = m_StartPosition;
	}

	/// <summary>
	/// Moves the logo for the time passed since StartAnimation. Returns true once the logo has left
	/// (also when the animation was never started).
	/// </summary>
	public bool UpdateAnimation()
	{
		if (!m_running)
		{
			return true;
		}

		float time = Time.realtimeSinceStartup - m_startTime;
		if (time < m_EnterTime)
		{
			m_Logo.localPosition = Vector3.Lerp(m_StartPosition, m_HoldPosition, Mathf.SmoothStep(0.0f, 1.0f, time / m_EnterTime));
			return false;
		}

		time -= m_EnterTime;
		if (time < m_HoldTime)
		{
			m_Logo.localPosition = m_HoldPosition;
			return false;
		}

		time -= m_HoldTime;
		if (time < m_ExitTime)
		{
			m_Logo.localPosition = Vector3.Lerp(m_HoldPosition, m_EndPosition, Mathf.SmoothStep(0.0f, 1.0f, time / m_ExitTime));
			return false;
		}

		m_Logo.localPosition = m_EndPosition;
		m_running = false;
		return true;
	}
}
