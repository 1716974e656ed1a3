// Stand-in for NGUI's UIButton (headless): a button that runs its onClick delegates when it receives OnClick while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool m_isEnabled = true;
	string m_normalSprite;
	bool m_normalSpriteSet = false;

	/// <summary>
	/// Whether taps reach the button; a disabled button shows its disabled colour and ignores OnClick.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled && m_isEnabled; }
		set
		{
			if (m_isEnabled == value)
			{
				return;
			}
			m_isEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	/// <summary>
	/// The sprite name shown in the normal state (by the sprite on the target); at first the sprite's own name.
	/// </summary>
	public string normalSprite
	{
		get
		{
			if (!m_normalSpriteSet)
			{
				UISprite sp = GetSprite();
				return sp != null ? sp.spriteName : null;
			}
			return m_normalSprite;
		}
		set
		{
			m_normalSprite = value;
			m_normalSpriteSet = true;
			if (state == State.Normal)
			{
				UISprite sp = GetSprite();
				if (sp != null)
				{
					sp.spriteName = value;
				}
			}
		}
	}

	UISprite GetSprite()
	{
		Init();
		return tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
	}

	protected override void SetState(State zState)
	{
		base.SetState(zState);
		if (zState == State.Normal && m_normalSpriteSet)
		{
			UISprite sp = GetSprite();
			if (sp != null)
			{
				sp.spriteName = m_normalSprite;
			}
		}
	}

	/// <summary>
	/// The tap, as NGUI sends it to the tapped object.
	/// </summary>
	protected virtual void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}
