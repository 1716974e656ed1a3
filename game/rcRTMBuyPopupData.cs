/*
 * Carries everything rcRTMBuyPopup.SetupPopup needs: costs, callbacks, preview source, button
 * styling and behaviour switches. The constructor localizes the raw title, item and display-name
 * keys for display. It also keeps a copy of each with the TITLE_, _TITLE and LABEL_ markers
 * stripped, which the popup uses in analytics names. Callbacks start null and are assigned by the
 * caller after construction.
 */
using UnityEngine;

public class rcRTMBuyPopupData : rcRTMPopupDataBase
{
	public string m_NoButtonText;

	public int m_premiumCost;

	public int m_softCost;

	public rcRTMPopupBase.PopupButtonPressed m_SoftButtonPressed;

	public rcRTMPopupBase.PopupButtonPressed m_PremiumButtonPressed;

	public rcRTMPopupBase.PopupButtonPressed m_ContinueButtonPressed;

	public rcRTMPopupBase.PopupButtonPressed m_NoButtonPressed;

	public string m_itemDisplayName;

	public string m_OriginalItemDisplayName;

	public string spriteName;

	public int spriteWidth;

	public int spriteHeight;

	public bool forceFree;

	public string m_cancelButtonText;

	public rcRTMEventHub.PurchaseType m_PurchaseType;

	public string m_ItemName;

	public string m_OriginalItemName;

	/// <summary>
	/// Defaults: the cost is shown, textures are unloaded on dismiss, and the popup is skipped when
	/// funds are short.
	/// </summary>
	public bool displayCost = true;

	public bool m_ForceSoftFree;

	public bool unloadTextureOnDismiss = true;

	public Texture m_UpgradeTex;

	public rcVehicleFactory.eCarType? m_CarType;

	/// <summary>
	/// The text colour default is replaced with m_RTMBlue in the constructor.
	/// </summary>
	public Color m_closeButtonTint = Color.white;

	public Color m_closeButtonTextColor = Color.white;

	public bool m_skipIfNotEnoughFunds = true;

	public rcRTMStaffTextureManager.StaffMember m_staffTexture = rcRTMStaffTextureManager.StaffMember.Mechanic;

	public rcRTMBuyPopupData(int premiumCost, int softCost, rcRTMEventHub.PurchaseType zPurchaseType, string zOriginalItemName, string zOriginalTitleText = "", string zMessageText = "", string zOriginalItemDisplayName = "", string zCancelButtonText = "", rcRTMStaffTextureManager.StaffMember staffTexture = rcRTMStaffTextureManager.StaffMember.Mechanic)
		: base(false, rcRTMStaffTextureManager.StaffMember.Mechanic, 0, string.Empty, string.Empty)
	{
		// Example: a key TITLE_ENGINE_UPGRADE is stored here as ENGINE_UPGRADE, while m_TitleText
		// gets the localized text of the full key.
		m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
		m_TitleText = Localization.Get(zOriginalTitleText);
		m_MessageText = zMessageText;
		m_SoftButtonPressed = null;
		m_PremiumButtonPressed = null;
		m_ContinueButtonPressed = null;
		m_NoButtonPressed = null;
		m_OriginalItemDisplayName = zOriginalItemDisplayName.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
		m_itemDisplayName = Localization.Get(zOriginalItemDisplayName);
		m_premiumCost = premiumCost;
		m_softCost = softCost;
		// The staff member is kept on this object, while the base constructor always receives
		// Mechanic.
		m_staffTexture = staffTexture;
		m_cancelButtonText = zCancelButtonText;
		m_PurchaseType = zPurchaseType;
		m_OriginalItemName = zOriginalItemName.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
		m_ItemName = Localization.Get(zOriginalItemName);
		m_closeButtonTextColor = rcObjectMgr.colourPicker.m_RTMBlue;
	}
}
