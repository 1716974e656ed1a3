/*
 * Offers two in-app packs of Stigs, 3 and 10, with each price taken from the IAP manager's cost
 * lookup for its product id. SetupPopup fills the text and acquires the Stig texture. ProcessInput
 * starts at most one store purchase at a time, guarded by purchaseInProgress. BuyStigsCallback
 * clears that guard and closes the popup on success, and releaseTextures frees the texture
 * acquired in setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMBuyStigPopup : rcRTMPopupBase
{
	private UILabel buy3StigsLabel;

	private UILabel buy10StigsLabel;

	private UILabel numStigsLabel;

	/// <summary>
	/// True from StartPurchase until BuyStigsCallback runs; while it is set, the buy and cancel
	/// buttons are ignored.
	/// </summary>
	private bool purchaseInProgress;

	public rcRTMBuyStigPopup(Transform zRoot, CommonScreenUI _commonUI)
		: base(zRoot, _commonUI, true, false)
	{
		buy3StigsLabel = Panel.transform.Find("Buy3Button/Label").GetComponent<UILabel>();
		buy10StigsLabel = Panel.transform.Find("Buy10Button/Label").GetComponent<UILabel>();
		numStigsLabel = Panel.transform.Find("NumStigsLabel").GetComponent<UILabel>();
	}

	public override void SetupPopup(rcRTMPopupDataBase zData)
	{
		base.SetupPopup(zData);
		NotifyCommonScreen = true;
		purchaseInProgress = false;
		m_titleLabel.text = Localization.Get("BUY_STIG_TITLE");
		m_originalTitle = "BUY_STIG_TITLE";
		rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_" + m_originalTitle);
		string text = Localization.Get("BUY_STIG_MESSAGE");
		m_messageLabel.text = text;
		m_TeamMemberTexture.gameObject.SetActive(true);
		m_TeamMemberTexture.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForStig(rcRTMStaffTextureManager.StaffExpression.Neutral);
		// Hides the sponsor texture's parent object so only the neutral Stig texture shows.
		m_SponsorMemberTexture.transform.parent.gameObject.SetActive(false);
		// BUY_STIGS is a format string taking the pack size and the store price.
		buy3StigsLabel.text = string.Format(Localization.Get("BUY_STIGS"), 3, rcObjectMgr.iapManager.GetCastCostForProductId("uk.co.privolor.rtm.3_stigs"));
		buy10StigsLabel.text = string.Format(Localization.Get("BUY_STIGS"), 10, rcObjectMgr.iapManager.GetCastCostForProductId("uk.co.privolor.rtm.10_stigs"));
	}

	public override void ProcessInput(List<rcRTMButton.eButton> onClicks)
	{
		base.ProcessInput(onClicks);
		if (!purchaseInProgress)
		{
			if (onClicks.Contains(rcRTMButton.eButton.Buy_3_Stigs))
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "Buy_3_StigsButton_Clicked", "PurchasePopUp_" + m_originalTitle, 3L);
				purchaseInProgress = true;
				rcObjectMgr.iapManager.StartPurchase("uk.co.privolor.rtm.3_stigs", 1, false, BuyStigsCallback);
			}
			else if (onClicks.Contains(rcRTMButton.eButton.Buy_10_Stigs))
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "Buy_10_StigsButton_Clicked", "PurchasePopUp_" + m_originalTitle, 10L);
				purchaseInProgress = true;
				rcObjectMgr.iapManager.StartPurchase("uk.co.privolor.rtm.10_stigs", 1, false, BuyStigsCallback);
			}
			else if (onClicks.Contains(rcRTMButton.eButton.BuyStigCancel))
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "PurchasePopUp_" + m_originalTitle, 0L);
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
			}
		}
		// Refreshed on every input pass, outside the guard, so the count updates once a purchase
		// lands.
		numStigsLabel.text = "x " + rcObjectMgr.playerSettings.NumStigs;
	}

	private void BuyStigsCallback(bool result)
	{
		purchaseInProgress = false;
		// On failure the popup stays open and the buttons respond again.
		if (result)
		{
			rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
		}
	}

	protected override void releaseTextures()
	{
		base.releaseTextures();
		// Pairs with AcquireTextureForStig in SetupPopup.
		rcRTMStaffTextureManager.Instance.ReleaseTexturesForStig();
	}
}
