// Stand-in for NGUI's UITweener (headless): moves a value from its start to its end over time while enabled, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_factor = 0f;
	float m_direction = 1f;
	float m_waited = 0f;

	/// <summary>
	/// Each frame: after the delay, the factor moves by the frame time over the duration and the value follows.
	/// A "once" tween stops (disables itself) at the end and runs onFinished.
	/// </summary>
	protected void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_waited < delay)
		{
			m_waited += dt;
			if (m_waited < delay)
			{
				return;
			}
			dt = m_waited - delay;
		}
		float step = duration > 0f ? dt / duration : 1f;
		m_factor += step * m_direction;

		if (style == Style.Loop)
		{
			if (m_factor > 1f)
			{
				m_factor -= Mathf.Floor(m_factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f)
			{
				m_factor = 1f - (m_factor - 1f);
				m_direction = -1f;
			}
			else if (m_factor < 0f)
			{
				m_factor = -m_factor;
				m_direction = 1f;
			}
		}

		if (style == Style.Once && m_factor >= 1f)
		{
			m_factor = Mathf.Clamp01(m_factor);
			OnUpdate(m_factor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(Mathf.Clamp01(m_factor), false);
		}
	}

	protected virtual void OnUpdate(float zFactor, bool zIsFinished)
	{
	}
}
