using UnityEngine;

/// <summary>
/// A row of cards (its children) that scrolls sideways. The scroll position is counted in cards:
/// at position 2.0 the third card is in the centre, and every card stands m_ItemSpacing to the
/// side and m_ItemDepth further back per card it is away from the centre. Dragging moves the
/// position with the pointer; when the drag ends the row settles on the nearest card.
/// m_activeItemIndex is the card the row has settled on, m_pendingActiveItem the one it is moving
/// to; they are equal when the row is at rest.
/// </summary>
public class rcRTMCarousel : MonoBehaviour
{
	public rcRTMCarouselItem2[] m_CarouselItems;

	public int m_activeItemIndex;
	[HideInInspector]
	public int m_pendingActiveItem;

	/// <summary>
	/// Local distance between neighbouring cards, sideways and backwards.
	/// </summary>
	public float m_ItemSpacing = 2.5f;
	public float m_ItemDepth = 1.0f;

	/// <summary>
	/// Settling speed in cards per second.
	/// </summary>
	public float m_SettleSpeed = 6.0f;

	/// <summary>
	/// Drawing depth of the card in focus; each card further out draws m_DepthStep lower.
	/// </summary>
	public int m_FocusDepth = 100;
	public int m_DepthStep = 10;

	/// <summary>
	/// Pointer travel (pixels) before a press counts as a drag rather than a click.
	/// </summary>
	public float m_DragThreshold = 10.0f;

	private float m_position;
	private bool m_scrolling;
	private bool m_allowInput = true;
	private Camera m_inputCamera;

	private bool m_pointerDown;
	private bool m_pointerDragging;
	private float m_pointerStartX;
	private float m_dragStartPosition;

	/// <summary>
	/// The card nearest the centre at this moment, also while the row moves.
	/// </summary>
	public int FocusIndex
	{
		get { return clampIndex(Mathf.RoundToInt(m_position)); }
	}

	public bool IsMoving
	{
		get { return m_scrolling || m_pendingActiveItem != m_activeItemIndex || !Mathf.Approximately(m_position, m_pendingActiveItem); }
	}

	public bool AllowInput
	{
		get { return m_allowInput; }
		set
		{
			m_allowInput = value;
			if (!value)
			{
				cancelPointer();
			}
		}
	}

	public Camera InputCamera
	{
		set { m_inputCamera = value; }
	}

	/// <summary>
	/// Puts the row at rest on its active card. Card placement is left to PlaceItems, because the
	/// cards may not be set up yet.
	/// </summary>
	public void Initialise()
	{
		m_activeItemIndex = clampIndex(m_activeItemIndex);
		m_pendingActiveItem = m_activeItemIndex;
		m_position = m_activeItemIndex;
		m_scrolling = false;
		cancelPointer();
	}

	/// <summary>
	/// The row follows the drag from now on instead of settling.
	/// </summary>
	public void StartScrolling()
	{
		m_scrolling = true;
	}

	/// <summary>
	/// Ends a drag: the row settles on the nearest card over the next frames.
	/// </summary>
	public void EndScrolling(bool zPlaySound)
	{
		m_scrolling = false;
		cancelPointer();
		setPending(FocusIndex, zPlaySound);
	}

	/// <summary>
	/// Ends a drag and puts the row on the nearest card at once.
	/// </summary>
	public void EndScrollingNow(bool zPlaySound)
	{
		EndScrolling(zPlaySound);
		JumpTo(m_pendingActiveItem);
	}

	/// <summary>
	/// Settles on zIndex over the next frames.
	/// </summary>
	public void MoveTo(int zIndex)
	{
		m_scrolling = false;
		setPending(clampIndex(zIndex), false);
	}

	/// <summary>
	/// Puts the row on zIndex at once.
	/// </summary>
	public void JumpTo(int zIndex)
	{
		m_scrolling = false;
		m_pendingActiveItem = clampIndex(zIndex);
		m_activeItemIndex = m_pendingActiveItem;
		m_position = m_activeItemIndex;
		PlaceItems();
	}

	/// <summary>
	/// One step: reads the drag, moves the row and places the cards.
	/// </summary>
	public void UpdateCarousel(float zRealDT)
	{
		updatePointer();

		if (!m_scrolling)
		{
			float step = m_SettleSpeed * zRealDT;
			m_position = Mathf.MoveTowards(m_position, m_pendingActiveItem, step);
			if (Mathf.Approximately(m_position, m_pendingActiveItem))
			{
				m_position = m_pendingActiveItem;
				m_activeItemIndex = m_pendingActiveItem;
			}
		}
		PlaceItems();
	}

	/// <summary>
	/// Places every card for the current position and tells it whether it is in focus and its
	/// drawing depth.
	/// </summary>
	public void PlaceItems()
	{
		if (m_CarouselItems == null)
		{
			return;
		}

		int focus = FocusIndex;
		for (int i = 0; i < m_CarouselItems.Length; i++)
		{
			rcRTMCarouselItem2 item = m_CarouselItems[i];
			if (item == null)
			{
				continue;
			}
			float offset = i - m_position;
			Vector3 position = item.transform.localPosition;
			position.x = offset * m_ItemSpacing;
			position.z = Mathf.Abs(offset) * m_ItemDepth;
			item.transform.localPosition = position;

			int distance = Mathf.Abs(i - focus);
			item.SetActive(i == focus, m_FocusDepth - distance * m_DepthStep);
		}
	}

	private void setPending(int zIndex, bool zPlaySound)
	{
		if (zPlaySound && zIndex != m_pendingActiveItem)
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CAR_SWOOSH");
		}
		m_pendingActiveItem = zIndex;
	}

	/// <summary>
	/// A press that travels further than m_DragThreshold becomes a drag: one card per third of the
	/// view's width.
	/// </summary>
	private void updatePointer()
	{
		if (!m_allowInput || !Input.GetMouseButton(0))
		{
			if (m_pointerDragging)
			{
				EndScrolling(true);
			}
			cancelPointer();
			return;
		}

		float x = Input.mousePosition.x;
		if (!m_pointerDown)
		{
			m_pointerDown = true;
			m_pointerStartX = x;
			m_dragStartPosition = m_position;
			return;
		}

		float travel = x - m_pointerStartX;
		if (!m_pointerDragging && Mathf.Abs(travel) > m_DragThreshold)
		{
			m_pointerDragging = true;
			StartScrolling();
		}
		if (m_pointerDragging)
		{
			float pixelsPerItem = ((m_inputCamera != null) ? m_inputCamera.pixelWidth : 960.0f) / 3.0f;
			m_position = Mathf.Clamp(m_dragStartPosition - travel / pixelsPerItem, 0.0f, Mathf.Max(0, itemCount() - 1));
		}
	}

	private void cancelPointer()
	{
		m_pointerDown = false;
		m_pointerDragging = false;
	}

	private int itemCount()
	{
		return (m_CarouselItems != null) ? m_CarouselItems.Length : 0;
	}

	private int clampIndex(int zIndex)
	{
		return Mathf.Clamp(zIndex, 0, Mathf.Max(0, itemCount() - 1));
	}
}
