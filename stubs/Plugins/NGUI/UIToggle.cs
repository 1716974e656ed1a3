// Stand-in for NGUI's UIToggle (headless): an on/off control; a tap (OnClick) flips it and a change runs its onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool m_value = false;

	public bool value
	{
		get { return m_value; }
		set
		{
			if (m_value == value)
			{
				return;
			}
			m_value = value;
			EventDelegate.Execute(onChange);
		}
	}

	protected void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}
