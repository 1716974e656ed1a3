// Stand-in for NGUI's UIButtonColor (headless): a control that tints its target widget by state (normal or disabled colour), at once.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	/// <summary>
	/// The object whose widget is tinted; the control's own object unless set (null: nothing is tinted).
	/// </summary>
	public GameObject tweenTarget;

	public Color disabledColor = Color.grey;

	Color m_defaultColor = Color.white;
	State m_state = State.Normal;
	bool m_initDone = false;

	/// <summary>
	/// The colour of the normal state (and of hover and pressed, which have no colour of their own headless).
	/// </summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return m_defaultColor;
		}
		set
		{
			Init();
			m_defaultColor = value;
			if (m_state != State.Disabled)
			{
				ApplyColor();
			}
		}
	}

	public State state
	{
		get { return m_state; }
		set { SetState(value); }
	}

	protected void Awake()
	{
		Init();
	}

	/// <summary>
	/// The first time: the target defaults to this object and the default colour is taken from its widget.
	/// </summary>
	protected void Init()
	{
		if (m_initDone)
		{
			return;
		}
		m_initDone = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w != null)
		{
			m_defaultColor = w.color;
		}
	}

	protected virtual void SetState(State zState)
	{
		Init();
		m_state = zState;
		ApplyColor();
	}

	void ApplyColor()
	{
		if (tweenTarget == null)
		{
			return;
		}
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null)
		{
			w.color = m_state == State.Disabled ? disabledColor : m_defaultColor;
		}
	}
}
