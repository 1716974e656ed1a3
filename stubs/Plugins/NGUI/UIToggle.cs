// Stand-in for NGUI's UIToggle (headless): an on/off control; a tap (OnClick) flips it and a change runs its onChange delegates;
// toggles sharing a non-zero group act as radio buttons.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static List<UIToggle> s_all = new List<UIToggle>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public int group = 0;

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
			if (value && group != 0)
			{
				s_all.RemoveAll(t => t == null);
				foreach (UIToggle other in s_all.ToArray())
				{
					if (other != this && other.group == group)
					{
						other.value = false;
					}
				}
			}
			EventDelegate.Execute(onChange);
		}
	}

	void Awake()
	{
		s_all.Add(this);
	}

	protected void OnClick()
	{
		if (enabled && !(group != 0 && m_value))
		{
			value = !value;
		}
	}
}
