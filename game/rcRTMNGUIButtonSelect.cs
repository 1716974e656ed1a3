using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a short "pressed" pulse on a button: it grows to m_PulseScale and comes back to its own
/// size, on real time. Used when the game presses a button for the player (e.g. the race launch).
/// </summary>
public class rcRTMNGUIButtonSelect : MonoBehaviour
{
	public float m_PulseScale = 1.2f;
	public float m_PulseTime = 0.25f;

	private Vector3 m_restScale;
	private bool m_running;

	public void RunButtonSelectAnim()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		if (!m_running)
		{
			m_restScale = transform.localScale;
		}
		StopAllCoroutines();
		StartCoroutine(pulse_Coroutine());
	}

	private IEnumerator pulse_Coroutine()
	{
		m_running = true;
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		while (factor < 1.0f)
		{
			// Up during the first half, back down during the second.
			float size = 1.0f + (m_PulseScale - 1.0f) * Mathf.Sin(factor * Mathf.PI);
			transform.localScale = m_restScale * size;
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / m_PulseTime;
		}
		transform.localScale = m_restScale;
		m_running = false;
	}
}
