// Stand-in for NGUI's TweenAlpha (headless): tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect m_rect;

	UIRect cachedRect
	{
		get
		{
			if (m_rect == null)
			{
				m_rect = GetComponent<UIRect>();
			}
			return m_rect;
		}
	}

	/// <summary>
	/// The current alpha of the widget or panel (1 without one).
	/// </summary>
	public float value
	{
		get
		{
			UIRect r = cachedRect;
			return r != null ? r.alpha : 1f;
		}
		set
		{
			UIRect r = cachedRect;
			if (r != null)
			{
				r.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float zFactor, bool zIsFinished)
	{
		value = Mathf.Lerp(from, to, zFactor);
	}
}
