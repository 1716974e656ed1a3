using UnityEngine;

/// <summary>
/// One row of the facilities list. The facilities screen fills its labels and reads its toggle;
/// the row itself only knows which currency its price is in (isGold: premium, otherwise soft) and
/// shows the matching currency sprite.
/// </summary>
public class rtmNGUIScrollViewButton : MonoBehaviour
{
	/// <summary>
	/// The facility this row stands for (rcFacility.FacilityType).
	/// </summary>
	[HideInInspector]
	public int buttonID;

	/// <summary>
	/// The price is in premium currency (gold).
	/// </summary>
	public bool isGold;

	public UIToggle selectionToggle;
	public rcAtlasCustomShader customShader;
	public UISprite backgroundSprite;
	public UISprite tickSprite;

	public UILabel buttonLabel;
	public UILabel priceLeftLabel;
	public UILabel deliveryTimeLabel;
	public UILabel newLabel;
	public UILabel specLabel;

	public UISprite softCurrencySprite;
	public UISprite goldCurrencySprite;

	/// <summary>
	/// Shows the sprite of the row's currency beside the price, or hides both (e.g. when the
	/// facility is owned and no price is shown).
	/// </summary>
	public void SetCurrencySpriteActive(bool zActive)
	{
		if (softCurrencySprite != null)
		{
			softCurrencySprite.gameObject.SetActive(zActive && !isGold);
		}
		if (goldCurrencySprite != null)
		{
			goldCurrencySprite.gameObject.SetActive(zActive && isGold);
		}
	}
}
