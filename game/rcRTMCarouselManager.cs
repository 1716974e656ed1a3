using UnityEngine;

/// <summary>
/// Drives one rcRTMCarousel for a screen: the screen (or rcGoRace_CarouselManager) calls
/// Initialise once, Activate/Deactivate as the carousel comes and goes, and UpdateManual every
/// frame. A press on the card in focus selects it (IsItemSelected, SelectedButton) for the screen
/// to act on and clear; a press on another card scrolls the row to it.
/// </summary>
public class rcRTMCarouselManager : MonoBehaviour
{
	public rcRTMCarousel m_Carousel;

	/// <summary>
	/// The 3D part of the carousel, shown only while it is active.
	/// </summary>
	public GameObject m_3DRoot;

	/// <summary>
	/// Set when the card in focus has been chosen; the screen clears it after acting on it.
	/// </summary>
	[HideInInspector]
	public bool IsItemSelected;

	[HideInInspector]
	public rcRTMCarouselItem2 SelectedButton;

	/// <summary>
	/// The card in focus when the carousel was last left, so it can come back to it.
	/// </summary>
	[HideInInspector]
	public int previousFocusItemIndex;

	/// <summary>
	/// The card nearest the centre.
	/// </summary>
	public int FocusItemIndex
	{
		get { return m_Carousel.FocusIndex; }
	}

	public virtual void Initialise(rcGameController zController, Camera zCamera)
	{
		findCarousel();
		m_Carousel.InputCamera = zCamera;
		m_Carousel.Initialise();
	}

	public virtual void StartManual()
	{
		clearPresses();
	}

	/// <summary>
	/// Shows the carousel and lets it take input. With zReset it starts again on zStartIndex.
	/// </summary>
	public virtual void Activate(bool zReset, int zStartIndex = 0)
	{
		if (m_3DRoot != null)
		{
			m_3DRoot.SetActive(true);
		}
		IsItemSelected = false;
		SelectedButton = null;
		clearPresses();
		SetCarouselAllowInput(true);
		if (zReset)
		{
			ChangeImmediateSelection(zStartIndex);
		}
	}

	/// <summary>
	/// Hides the carousel and stops its input. zOnAwake is true for the pass made while the screen
	/// is first set up.
	/// </summary>
	public virtual void Deactivate(bool zOnAwake)
	{
		SetCarouselAllowInput(false);
		IsItemSelected = false;
		SelectedButton = null;
		if (m_3DRoot != null)
		{
			m_3DRoot.SetActive(false);
		}
	}

	public virtual void UpdateManual(float zRealDT, float zDT)
	{
		m_Carousel.UpdateCarousel(zRealDT);
		handlePresses();
	}

	/// <summary>
	/// True while a scripted animation of the carousel runs; the base carousel has none.
	/// </summary>
	public virtual bool IsRunningAnimation()
	{
		return false;
	}

	public void SetCarouselAllowInput(bool zAllow)
	{
		findCarousel();
		m_Carousel.AllowInput = zAllow;
		if (!zAllow)
		{
			clearPresses();
		}
	}

	/// <summary>
	/// Scrolls to zIndex.
	/// </summary>
	public void ChangeSelection(int zIndex)
	{
		m_Carousel.MoveTo(zIndex);
	}

	/// <summary>
	/// Puts zIndex in focus at once (clamped to the cards there are).
	/// </summary>
	public void ChangeImmediateSelection(int zIndex)
	{
		m_Carousel.JumpTo(zIndex);
	}

	/// <summary>
	/// Places the cards again for the current position, e.g. after their states changed.
	/// </summary>
	public void UpdateItems()
	{
		m_Carousel.PlaceItems();
	}

	private void handlePresses()
	{
		rcRTMCarouselItem2[] items = m_Carousel.m_CarouselItems;
		if (items == null)
		{
			return;
		}

		// Presses made while the row moves, or while input is off, are dropped.
		if (!m_Carousel.AllowInput || m_Carousel.IsMoving || IsItemSelected)
		{
			clearPresses();
			return;
		}

		for (int i = 0; i < items.Length; i++)
		{
			rcRTMCarouselItem2 item = items[i];
			if (item == null || !item.Pressed)
			{
				continue;
			}
			item.Pressed = false;

			if (i != FocusItemIndex)
			{
				ChangeSelection(i);
			}
			else if (!item.BlocksInput)
			{
				IsItemSelected = true;
				SelectedButton = item;
			}
		}
	}

	/// <summary>
	/// The carousel is normally set in the inspector; otherwise it is the one among the children.
	/// </summary>
	private void findCarousel()
	{
		if (m_Carousel == null)
		{
			m_Carousel = GetComponentInChildren<rcRTMCarousel>();
		}
	}

	private void clearPresses()
	{
		if (m_Carousel == null || m_Carousel.m_CarouselItems == null)
		{
			return;
		}
		foreach (rcRTMCarouselItem2 item in m_Carousel.m_CarouselItems)
		{
			if (item != null)
			{
				item.Pressed = false;
			}
		}
	}
}
