// Stand-in for NGUI's UIProgressBar (headless): a 0..1 value; a change runs its onChange delegates. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (m_value == v)
			{
				return;
			}
			m_value = v;
			EventDelegate.Execute(onChange);
		}
	}
}
