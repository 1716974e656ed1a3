using UnityEngine;

/// <summary>
/// A light flare that sweeps across a piece of UI text: AnimateFlare moves it from one world
/// position to another over a given time, fading it in at the start and out at the end, and
/// IsFlareRunning stays true until the sweep is over, so a caller can wait for it.
/// </summary>
public class rcRTMFlare : MonoBehaviour
{
	/// <summary>
	/// Share of the sweep spent fading in, and again fading out.
	/// </summary>
	private const float c_FadeShare = 0.2f;
	/// <summary>
	/// Seconds a fading TurnOff takes.
	/// </summary>
	private const float c_TurnOffFadeTime = 0.2f;

	private bool m_IsFlareRunning = false;
	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Duration;
	private float m_Timer;
	private bool m_FadingOut = false;
	private float m_FadeOutTimer;
	private float m_FadeOutFromAlpha;
	private float m_Alpha = 1.0f;

	/// <summary>
	/// True while a sweep is under way.
	/// </summary>
	public bool IsFlareRunning
	{
		get { return m_IsFlareRunning; }
	}

	/// <summary>
	/// Sweeps the flare from zFrom to zTo (world positions) in zDuration seconds of real time.
	/// </summary>
	public void AnimateFlare(Vector3 zFrom, Vector3 zTo, float zDuration)
	{
		m_From = zFrom;
		m_To = zTo;
		m_Duration = Mathf.Max(zDuration, 0.0001f);
		m_Timer = 0.0f;
		m_FadingOut = false;
		m_IsFlareRunning = true;

		gameObject.SetActive(true);
		transform.position = m_From;
		setAlpha(0.0f);
	}

	/// <summary>
	/// Draws the flare's widgets at the given NGUI depth, the layer of the text it crosses.
	/// </summary>
	public void SetDepth(int zDepth)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; i++)
		{
			widgets[i].depth = zDepth;
		}
	}

	/// <summary>
	/// Stops any sweep. zFade lets the flare fade out where it is; otherwise it vanishes at once.
	/// </summary>
	public void TurnOff(bool zFade)
	{
		m_IsFlareRunning = false;
		if (zFade)
		{
			m_FadingOut = true;
			m_FadeOutTimer = 0.0f;
			m_FadeOutFromAlpha = m_Alpha;
		}
		else
		{
			m_FadingOut = false;
			setAlpha(0.0f);
		}
	}

	void Update()
	{
		float dt = Time.unscaledDeltaTime;

		if (m_IsFlareRunning)
		{
			m_Timer += dt;
			float t = Mathf.Clamp01(m_Timer / m_Duration);
			transform.position = Vector3.Lerp(m_From, m_To, t);

			// Fade in over the first part, full brightness in the middle, fade out at the end.
			float alpha = 1.0f;
			if (t < c_FadeShare)
			{
				alpha = t / c_FadeShare;
			}
			else if (t > 1.0f - c_FadeShare)
			{
				alpha = (1.0f - t) / c_FadeShare;
			}
			setAlpha(alpha);

			if (t >= 1.0f)
			{
				m_IsFlareRunning = false;
				setAlpha(0.0f);
			}
		}
		else if (m_FadingOut)
		{
			m_FadeOutTimer += dt;
			float t = Mathf.Clamp01(m_FadeOutTimer / c_TurnOffFadeTime);
			setAlpha(Mathf.Lerp(m_FadeOutFromAlpha, 0.0f, t));
			if (t >= 1.0f)
			{
				m_FadingOut = false;
			}
		}
	}

	private void setAlpha(float zAlpha)
	{
		m_Alpha = zAlpha;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; i++)
		{
			widgets[i].alpha = zAlpha;
		}
	}
}
