/*
 * Builds and drives a purchase prompt that offers an item for soft currency, premium currency or a
 * plain continue action, plus a cancel button. SetupPopup reads an rcRTMBuyPopupData and picks
 * which buttons and which preview image to show: an upgrade texture, a car render or a sprite. It
 * writes the cost label and stores the caller's callbacks in the public delegate fields.
 * ProcessInput later matches clicks against those fields, logs an analytics event whose value is
 * parsed back out of the cost label, then calls and clears the matching delegate. releaseTextures
 * undoes the texture loading done in setup, but only when the data asked for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMBuyPopup : rcRTMPopupBase
{
	private UIButton m_closeBtn;

	private UILabel m_noButtonLabel;

	private UILabel m_premiumCostLabel;

	private UILabel m_softCostLabel;

	private UITexture displayTexture;

	private UISprite displaySprite;

	private GameObject m_softButton;

	/// <summary>
	/// Layout slot of the soft button as placed in the panel; it is restored whenever both currency
	/// buttons are shown.
	/// </summary>
	private Vector3 softPos;

	private GameObject m_premiumButton;

	private GameObject m_continueButton;

	/// <summary>
	/// Layout slot of the premium button; the soft button is moved here when it is the only
	/// currency button.
	/// </summary>
	private Vector3 premPos;

	private UILabel m_nameLabel;

	private UILabel m_costLabel;

	/// <summary>
	/// Button callbacks. Each one runs at most once per setup, because ProcessInput nulls it right
	/// after calling it.
	/// </summary>
	public PopupButtonPressed m_SoftButtonPressed;

	public PopupButtonPressed m_PremiumButtonPressed;

	public PopupButtonPressed m_ContinueButtonPressed;

	public PopupButtonPressed m_NoButtonPressed;

	private GameObject softMarkerPrice;

	private GameObject premMarkerPrice;

	/// <summary>
	/// Currency icons outside the buttons, shown in place of the in-button price icons when the
	/// cost is hidden.
	/// </summary>
	private GameObject softMarkerInsufficient;

	private GameObject premMarkerInsufficient;

	/// <summary>
	/// Car whose textures were acquired from rcRTMCarTextureManager in SetupPopup; null when no car
	/// is shown or after it has been released.
	/// </summary>
	private rcVehicleFactory.eCarType? carType;

	private Texture upgradeTex;

	/// <summary>
	/// Copied from the data. When false, releaseTextures only detaches the texture and leaves the
	/// car and upgrade textures loaded.
	/// </summary>
	private bool unloadTexture;

	private rcRTMEventHub.PurchaseType m_purchaseType;

	private string m_itemName;

	private string m_itemDisplayName;

	public rcRTMBuyPopup(Transform root, CommonScreenUI _commonUI)
		: base(root, _commonUI, true, false)
	{
		m_closeBtn = Panel.transform.Find("CloseButton").GetComponent<UIButton>();
		m_noButtonLabel = Panel.transform.Find("CloseButton/Label").GetComponent<UILabel>();
		m_softButton = Panel.transform.Find("Button_Dollar").gameObject;
		softPos = m_softButton.transform.localPosition;
		m_premiumButton = Panel.transform.Find("Button_Gold").gameObject;
		premPos = m_premiumButton.transform.localPosition;
		m_continueButton = Panel.transform.Find("Button_Continue").gameObject;
		softMarkerPrice = Panel.transform.Find("Button_Dollar/cash_Sprite").gameObject;
		premMarkerPrice = Panel.transform.Find("Button_Gold/gold_Sprite").gameObject;
		softMarkerInsufficient = Panel.transform.Find("cash_Sprite").gameObject;
		premMarkerInsufficient = Panel.transform.Find("gold_Sprite").gameObject;
		displayTexture = Panel.transform.Find("displayTexture").GetComponent<UITexture>();
		displaySprite = Panel.transform.Find("displaySprite").GetComponent<UISprite>();
		m_premiumCostLabel = Panel.transform.Find("Button_Gold/Label").GetComponent<UILabel>();
		m_softCostLabel = Panel.transform.Find("Button_Dollar/Label").GetComponent<UILabel>();
		m_nameLabel = Panel.transform.Find("name_Label").GetComponent<UILabel>();
		m_costLabel = Panel.transform.Find("cost_Label").GetComponent<UILabel>();
	}

	protected override void releaseTextures()
	{
		// The widget is detached first so it no longer refers to anything unloaded below.
		displayTexture.mainTexture = null;
		if (unloadTexture)
		{
			if (carType.HasValue)
			{
				rcRTMCarTextureManager.Instance.ReleaseTextures(carType.Value);
				// Nulling the fields makes a repeated release skip these assets.
				carType = null;
			}
			if (upgradeTex != null)
			{
				Resources.UnloadAsset(upgradeTex);
				upgradeTex = null;
			}
		}
		base.releaseTextures();
	}

	public override void SetupPopup(rcRTMPopupDataBase zData)
	{
		// Set on the caller's data object before the base setup runs, so base.SetupPopup sees it
		// as false.
		zData.m_SetStaffTex = false;
		base.SetupPopup(zData);
		ChangeMainAlignment(TextAlignment.Center);
		// Default handler that only closes the popup; it serves for cancel and as the fallback for
		// buttons without a callback.
		PopupButtonPressed popupButtonPressed = delegate
		{
			Dismiss();
		};
		m_SoftButtonPressed = null;
		m_PremiumButtonPressed = null;
		m_ContinueButtonPressed = null;
		m_NoButtonPressed = popupButtonPressed;
		if (zData is rcRTMBuyPopupData)
		{
			rcRTMBuyPopupData rcRTMBuyPopupData = (rcRTMBuyPopupData)zData;
			NotifyCommonScreen = true;
			unloadTexture = rcRTMBuyPopupData.unloadTextureOnDismiss;
			m_originalTitle = zData.m_OriginalTitleText.ToUpper();
			m_titleLabel.text = zData.m_TitleText.ToUpper();
			m_messageLabel.text = rcRTMBuyPopupData.m_MessageText;
			m_purchaseType = rcRTMBuyPopupData.m_PurchaseType;
			m_itemName = rcRTMBuyPopupData.m_OriginalItemName;
			m_itemDisplayName = rcRTMBuyPopupData.m_OriginalItemDisplayName;
			m_NoButtonPressed = rcRTMBuyPopupData.m_NoButtonPressed;
			// Both button captions start as the purchase text; later steps blank the caption of a
			// hidden button.
			m_softCostLabel.text = (m_premiumCostLabel.text = Localization.Get("LABEL_PURCHASE"));
			rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_" + m_originalTitle + "_" + m_itemDisplayName);
			// The soft button shows when there is a soft callback with a nonzero cost, or when
			// m_ForceSoftFree forces it even at cost 0. The premium button needs both a callback
			// and a nonzero cost; the continue button needs only a callback.
			bool flag = (rcRTMBuyPopupData.m_SoftButtonPressed != null && rcRTMBuyPopupData.m_softCost != 0) || rcRTMBuyPopupData.m_ForceSoftFree;
			bool flag2 = rcRTMBuyPopupData.m_PremiumButtonPressed != null && rcRTMBuyPopupData.m_premiumCost != 0;
			bool flag3 = rcRTMBuyPopupData.m_ContinueButtonPressed != null;
			m_nameLabel.text = rcRTMBuyPopupData.m_itemDisplayName;
			carType = rcRTMBuyPopupData.m_CarType;
			upgradeTex = rcRTMBuyPopupData.m_UpgradeTex;
			// Preview precedence is upgrade texture, then car render, then sprite; with none of
			// them, both preview widgets are hidden.
			if (upgradeTex != null)
			{
				displayTexture.gameObject.SetActive(true);
				displaySprite.gameObject.SetActive(false);
				displayTexture.mainTexture = upgradeTex;
				rcRTMStaffTexture_Utility.Instance.SetUITextureForHeight(displayTexture, 0);
			}
			else if (carType.HasValue)
			{
				displayTexture.gameObject.SetActive(true);
				displaySprite.gameObject.SetActive(false);
				// Acquired here and released through carType in releaseTextures when unloadTexture
				// is set.
				displayTexture.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(carType.Value, rcRTMCarTextureManager.CarView.ThreeQuarters);
				rcRTMStaffTexture_Utility.Instance.SetUITextureForHeight(displayTexture, 0);
			}
			else if (!string.IsNullOrEmpty(rcRTMBuyPopupData.spriteName))
			{
				displayTexture.gameObject.SetActive(false);
				displaySprite.gameObject.SetActive(true);
				displaySprite.spriteName = rcRTMBuyPopupData.spriteName;
				displaySprite.width = rcRTMBuyPopupData.spriteWidth;
				displaySprite.height = rcRTMBuyPopupData.spriteHeight;
			}
			else
			{
				displayTexture.gameObject.SetActive(false);
				displaySprite.gameObject.SetActive(false);
			}
			// This branch hides the premium button, but the flag2 block after the chain turns it
			// back on, so both buttons can appear. Example: soft 500 and premium 5, both with
			// callbacks. The soft button keeps softPos, and the cost label ends up as 5 in premium
			// yellow because the later block overwrites it.
			if (flag)
			{
				m_SoftButtonPressed = rcRTMBuyPopupData.m_SoftButtonPressed;
				m_softButton.SetActive(true);
				m_costLabel.text = string.Empty + rcRTMBuyPopupData.m_softCost;
				m_costLabel.color = rcObjectMgr.colourPicker.m_SoftCurrencyGreen;
				// With no premium button, the lone soft button takes the premium button's slot.
				if (!flag2)
				{
					m_softButton.transform.localPosition = premPos;
				}
				else
				{
					m_softButton.transform.localPosition = softPos;
				}
				m_premiumButton.SetActive(false);
				m_continueButton.SetActive(false);
			}
			else if (flag2)
			{
				m_PremiumButtonPressed = rcRTMBuyPopupData.m_PremiumButtonPressed;
				m_premiumButton.SetActive(true);
				m_costLabel.color = rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
				m_costLabel.text = string.Empty + rcRTMBuyPopupData.m_premiumCost;
				m_softButton.SetActive(false);
				m_continueButton.SetActive(false);
			}
			else if (flag3)
			{
				m_ContinueButtonPressed = rcRTMBuyPopupData.m_ContinueButtonPressed;
				m_softButton.SetActive(false);
				m_premiumButton.SetActive(false);
				m_continueButton.SetActive(true);
			}
			else
			{
				// No purchase action at all: the soft handler falls back to dismiss while every
				// action button stays hidden.
				m_SoftButtonPressed = popupButtonPressed;
				m_softCostLabel.text = string.Empty;
				m_softButton.SetActive(false);
				m_premiumButton.SetActive(false);
				m_continueButton.SetActive(false);
			}
			// Runs after the chain above, whatever branch was taken, so premium state is settled
			// last. When premium is absent, its handler becomes the dismiss delegate and its
			// caption is blanked.
			if (flag2)
			{
				m_PremiumButtonPressed = rcRTMBuyPopupData.m_PremiumButtonPressed;
				m_premiumButton.SetActive(true);
				m_costLabel.color = rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
				m_costLabel.text = string.Empty + rcRTMBuyPopupData.m_premiumCost;
			}
			else
			{
				m_PremiumButtonPressed = popupButtonPressed;
				m_premiumCostLabel.text = string.Empty;
				m_premiumButton.SetActive(false);
			}
			// An empty or null custom caption falls back to the localized cancel text.
			if (string.IsNullOrEmpty(rcRTMBuyPopupData.m_cancelButtonText))
			{
				m_noButtonLabel.text = Localization.Get("BUTTON_CANCEL");
			}
			else
			{
				m_noButtonLabel.text = rcRTMBuyPopupData.m_cancelButtonText;
			}
			m_closeBtn.defaultColor = rcRTMBuyPopupData.m_closeButtonTint;
			m_noButtonLabel.color = rcRTMBuyPopupData.m_closeButtonTextColor;
			SetCelebrationTexture(rcRTMBuyPopupData.m_staffTexture);
			// Hiding the cost blanks the label and swaps the in-button price icons for the
			// standalone icons of whichever currencies are offered.
			if (!rcRTMBuyPopupData.displayCost)
			{
				m_costLabel.text = string.Empty;
				softMarkerInsufficient.SetActive(flag);
				premMarkerInsufficient.SetActive(flag2);
				softMarkerPrice.SetActive(false);
				premMarkerPrice.SetActive(false);
			}
			else
			{
				softMarkerInsufficient.SetActive(false);
				premMarkerInsufficient.SetActive(false);
				softMarkerPrice.SetActive(true);
				premMarkerPrice.SetActive(true);
			}
			// Applied after the displayCost step, so the free text shows even when costs are
			// hidden.
			if (rcRTMBuyPopupData.forceFree)
			{
				m_costLabel.text = Localization.Get("STAFF_FREE");
			}
			// Compares the player's purse with each offered cost. If a currency can't cover its
			// cost, the popup closes at once and FailedToBuy is reported, with true for soft and
			// false for premium. Both checks can fire in the same setup.
			if (rcRTMBuyPopupData.m_skipIfNotEnoughFunds)
			{
				if (flag && ProfileManager.Instance().purseManager.PlayerSoftCurrency < rcRTMBuyPopupData.m_softCost && m_SoftButtonPressed != null)
				{
					Dismiss();
					rcObjectMgr.eventHub.FailedToBuy(m_purchaseType, true, m_itemName);
				}
				if (flag2 && ProfileManager.Instance().purseManager.PlayerPremiumCurrency < rcRTMBuyPopupData.m_premiumCost && m_PremiumButtonPressed != null)
				{
					Dismiss();
					rcObjectMgr.eventHub.FailedToBuy(m_purchaseType, false, m_itemName);
				}
			}
		}
		else
		{
			// Data of any other type makes every button simply dismiss.
			m_NoButtonPressed = popupButtonPressed;
			m_SoftButtonPressed = popupButtonPressed;
			m_PremiumButtonPressed = popupButtonPressed;
		}
		// Final fallback so a premium click always has a handler.
		if (m_PremiumButtonPressed == null)
		{
			m_PremiumButtonPressed = popupButtonPressed;
		}
	}

	public override void ProcessInput(List<rcRTMButton.eButton> onClicks)
	{
		base.ProcessInput(onClicks);
		// Deny and Escape are checked apart from the purchase chain below, so a deny and a buy in
		// the same click list are both handled.
		if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny) || Input.GetKeyDown(KeyCode.Escape))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
			if (m_NoButtonPressed != null)
			{
				long result = 0L;
				// The analytics value comes from the cost label text. A blank or non-numeric
				// label, such as a hidden cost or the free text, logs the event with a _Free
				// suffix and value 0.
				if (long.TryParse(m_costLabel.text, out result))
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "PurchasePopUp_" + m_originalTitle + "_" + m_itemDisplayName, result);
				}
				else
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "PurchasePopUp_" + m_originalTitle + "_" + m_itemDisplayName + "_Free", 0L);
				}
				m_NoButtonPressed();
				// Cleared after the call so later frames don't fire it again before the next
				// SetupPopup.
				m_NoButtonPressed = null;
			}
		}
		// Premium has priority: when it is in the list, soft and confirm clicks in the same list
		// are not handled.
		if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_BuyPremium))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			if (m_PremiumButtonPressed != null)
			{
				long result2 = 0L;
				if (long.TryParse(m_costLabel.text, out result2))
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "GoldPurchaseButton_Clicked", "PurchasePopUp_" + m_originalTitle + "_" + m_itemDisplayName, result2);
				}
				else
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "GoldPurchaseButton_Clicked", "PurchasePopUp_" + m_originalTitle + "_" + m_itemDisplayName + "_Free", 0L);
				}
				m_PremiumButtonPressed();
				m_PremiumButtonPressed = null;
			}
		}
		else if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_BuySoft))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			if (m_SoftButtonPressed != null)
			{
				long result3 = 0L;
				// Same label-based value as above. When both currencies are offered the label
				// holds the premium cost, so a soft click logs that number.
				if (long.TryParse(m_costLabel.text, out result3))
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "CashPurchaseButton_Clicked", "PurchasePopUp_" + m_originalTitle + "_" + m_itemDisplayName, result3);
				}
				else
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "CashPurchaseButton_Clicked", "PurchasePopUp_" + m_originalTitle + "_" + m_itemDisplayName + "_Free", 0L);
				}
				m_SoftButtonPressed();
				m_SoftButtonPressed = null;
			}
		}
		else if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			if (m_ContinueButtonPressed != null)
			{
				// Continue clicks always log value 0, since no cost is tied to them.
				rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ContinueButton_Clicked", "PurchasePopUp_" + m_originalTitle + "_" + m_itemDisplayName, 0L);
				m_ContinueButtonPressed();
				m_ContinueButtonPressed = null;
			}
		}
	}
}
