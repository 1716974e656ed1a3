using UnityEngine;

/// <summary>
/// One card of an rcRTMCarousel. NGUI sends OnClick to the card's collider; the card only records
/// the press, and the carousel manager decides on its next update whether it selects the card or
/// scrolls to it.
/// </summary>
public class rcRTMCarouselItem2 : MonoBehaviour
{
	/// <summary>
	/// Off for cards that cannot be chosen (e.g. "coming soon"): presses are then ignored.
	/// </summary>
	public bool CheckClicks = true;

	/// <summary>
	/// Set while a card must not be chosen yet, e.g. until its unlock has been shown. It can still
	/// be scrolled to.
	/// </summary>
	[HideInInspector]
	public bool BlocksInput;

	/// <summary>
	/// Set by a press and cleared by the manager when it handles it.
	/// </summary>
	[HideInInspector]
	public bool Pressed;

	/// <summary>
	/// Cards that show their started state whatever the player's progress (the event cards).
	/// </summary>
	public bool ForceUnlockStarted;

	/// <summary>
	/// A card only shown for a look (nothing can be bought or raced from it).
	/// </summary>
	public virtual bool IsPreview()
	{
		return false;
	}

	/// <summary>
	/// Called by the carousel whenever the cards are placed: zActive for the card in focus, zDepth
	/// the drawing depth for its place (cards further from the centre draw behind).
	/// </summary>
	public virtual void SetActive(bool zActive, int zDepth)
	{
	}

	public void OnClick()
	{
		if (CheckClicks)
		{
			Pressed = true;
		}
	}
}
