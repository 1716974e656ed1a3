// Stand-in for NGUI's UIScrollView (headless): scrolls the contents of its clipped panel by moving the panel against its clip offset.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	UIPanel m_panel;
	bool m_startKept = false;
	Vector3 m_startPosition;
	Vector2 m_startClipOffset;

	/// <summary>
	/// The panel on the same object.
	/// </summary>
	public UIPanel panel
	{
		get
		{
			if (m_panel == null)
			{
				m_panel = GetComponent<UIPanel>();
			}
			return m_panel;
		}
	}

	protected void Awake()
	{
		KeepStart();
	}

	/// <summary>
	/// The unscrolled place: remembered the first time the scroll view is used.
	/// </summary>
	void KeepStart()
	{
		if (m_startKept)
		{
			return;
		}
		m_startKept = true;
		m_startPosition = transform.localPosition;
		m_startClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	/// <summary>
	/// Moves the contents by the offset (in the panel's parent space); the clip region stays where it is on screen.
	/// </summary>
	public void MoveRelative(Vector3 zRelative)
	{
		KeepStart();
		transform.localPosition = transform.localPosition + zRelative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= zRelative.x;
			co.y -= zRelative.y;
			p.clipOffset = co;
		}
	}

	/// <summary>
	/// Scrolls back to the start.
	/// </summary>
	public void ResetPosition()
	{
		KeepStart();
		transform.localPosition = m_startPosition;
		UIPanel p = panel;
		if (p != null)
		{
			p.clipOffset = m_startClipOffset;
		}
	}

	/// <summary>
	/// NGUI moves the contents to match linked scroll bars here; headless no scroll bar is linked to a view.
	/// </summary>
	public void UpdatePosition()
	{
	}

	/// <summary>
	/// NGUI sets linked scroll bars from the position here; headless no scroll bar is linked to a view.
	/// </summary>
	public void UpdateScrollbars()
	{
		UpdateScrollbars(true);
	}

	public void UpdateScrollbars(bool zRecalculateBounds)
	{
	}
}
