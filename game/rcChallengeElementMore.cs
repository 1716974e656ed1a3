/*
 * List entry offering an extra challenge for gold. Strings are localised in Awake, and Init shows
 * them with the current gold cost and keeps the challenges screen for the callback. BuyNewClicked
 * opens a buy popup. On confirmation, ReallyBuy closes the popup, asks the screen to add a
 * challenge and then spends the premium currency.
 */
using UnityEngine;

public class rcChallengeElementMore : rcChallengeElementBase
{
	public UILabel challengeTitle;
	public UILabel desc;
	public UnityEngine.Animation removeAnimation;
	public UILabel costText;
	/// <summary>
	/// The raw key goes to the buy popup as title and item name, while localisedItemName is the
	/// text shown in the list.
	/// </summary>
	private string originalItemName;
	private string localisedItemName;
	private string descLocalised;
	
	/// <summary>
	/// Set by Init; ReallyBuy calls through it, so Init must run before a purchase can be
	/// confirmed.
	/// </summary>
	private rcScreen_Challenges challengesScreen = null;
	
	private void Awake()
	{
		originalItemName = "TITLE_MORE_CHALLENGES";
		localisedItemName = Localization.Get(originalItemName);
		descLocalised = Localization.Get("DESC_MORE_CHALLENGES");
	}
	
	public void Init(rcScreen_Challenges zChallengesScreen)
	{
		challengeTitle.text = localisedItemName;
		desc.text = descLocalised;
		costText.color = rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
		costText.text = rcObjectMgr.playerSettings.GetNewChallengeGoldCost().ToString();
		
		challengesScreen = zChallengesScreen;
	}
	
	
	private void Update()
	{

	}
	
	public void PlayRemoveAnimation()
	{
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CHALLENGE_REMOVED");
		
		// perform the animation
		removeAnimation.enabled = true;
		removeAnimation.Rewind("challenge_element_gone");
		removeAnimation.Play("challenge_element_gone");		
	}
	
	private void ReallyBuy()
	{
		rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
		
		challengesScreen.BuyNewChallenge();
		
		// The cost is fetched again after BuyNewChallenge has run, not taken from the price the
		// popup showed.
		ProfileManager.Instance().purseManager.SpendPremiumCurrency(rcObjectMgr.playerSettings.GetNewChallengeGoldCost(), "Challenges", true);
	}
	
	public void BuyNewClicked()
	{
		rcRTMBuyPopupData data = new rcRTMBuyPopupData(
			rcObjectMgr.playerSettings.GetNewChallengeGoldCost(),
			0,
			rcRTMEventHub.PurchaseType.upgrade,
			originalItemName,
			"LABEL_PURCHASE",
			Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY"),
			originalItemName,
			string.Empty,
			rcRTMStaffTextureManager.StaffMember.Sponsor
			);
		
		data.m_PremiumButtonPressed = ReallyBuy;
		data.m_NoButtonPressed = rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow;
		
		data.spriteName = "challengebadge";
		data.spriteWidth = 80;
		data.spriteHeight = 80;
		rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Buy, data, 0);
	}
}
