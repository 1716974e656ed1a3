/*
 * Asks the player to confirm a real-money store purchase, showing the product's name, image and
 * price and the currency it grants. SetupPopup copies the product info from an
 * rcRTMConfirmIAPPopupData into the labels, choosing a one- or two-currency layout, and stores the
 * yes and no callbacks. ProcessInput fires the matching callback once and logs an analytics event
 * built from the title and the store product name. Confirm takes priority over deny when both are
 * in one click list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMConfirmIAPPopup : rcRTMPopupBase
{
	private UILabel m_yesButtonLabel;

	private UILabel m_noButtonLabel;

	private UILabel m_nameLabel;

	public TextureResourceLoader m_imageTexture;

	private UILabel m_costLabel;

	private UILabel m_valueLabel;

	private UISprite m_currencySprite;

	private UILabel m_valueLabel2;

	private UISprite m_currencySprite2;

	/// <summary>
	/// Set only from the data in SetupPopup and nulled after firing, so each setup allows one yes
	/// call and one no call.
	/// </summary>
	public PopupButtonPressed YesButtonPressed;

	public PopupButtonPressed NoButtonPressed;

	/// <summary>
	/// Store product name, used only in analytics names.
	/// </summary>
	private string m_originalLabel;

	public rcRTMConfirmIAPPopup(Transform zRoot, CommonScreenUI _commonUI)
		: base(zRoot, _commonUI, true, false)
	{
		m_yesButtonLabel = Panel.transform.Find("Button_Confirm/Label").GetComponent<UILabel>();
		m_noButtonLabel = Panel.transform.Find("Button_Deny/Label").GetComponent<UILabel>();
		m_nameLabel = Panel.transform.Find("Name").GetComponent<UILabel>();
		m_imageTexture = Panel.transform.Find("IAPTexture").GetComponent<TextureResourceLoader>();
		m_costLabel = Panel.transform.Find("Cost").GetComponent<UILabel>();
		m_valueLabel = Panel.transform.Find("Value").GetComponent<UILabel>();
		m_currencySprite = Panel.transform.Find("CurrencyIcon").GetComponent<UISprite>();
		m_valueLabel2 = Panel.transform.Find("Value2").GetComponent<UILabel>();
		m_currencySprite2 = Panel.transform.Find("CurrencyIcon2").GetComponent<UISprite>();
	}

	public override void SetupPopup(rcRTMPopupDataBase zData)
	{
		base.SetupPopup(zData);
		// With data of another type, both handlers stay null and the labels keep what the base
		// setup gave them.
		rcRTMConfirmIAPPopupData rcRTMConfirmIAPPopupData = zData as rcRTMConfirmIAPPopupData;
		YesButtonPressed = null;
		NoButtonPressed = null;
		if (rcRTMConfirmIAPPopupData != null)
		{
			if (rcRTMConfirmIAPPopupData.m_YesButtonPressed != null)
			{
				YesButtonPressed = rcRTMConfirmIAPPopupData.m_YesButtonPressed;
				// NotifyCommonScreen is raised only when at least one callback is supplied.
				NotifyCommonScreen = true;
			}
			if (rcRTMConfirmIAPPopupData.m_NoButtonPressed != null)
			{
				NoButtonPressed = rcRTMConfirmIAPPopupData.m_NoButtonPressed;
				NotifyCommonScreen = true;
			}
			m_titleLabel.text = rcRTMConfirmIAPPopupData.m_TitleText.ToUpper();
			m_originalTitle = rcRTMConfirmIAPPopupData.m_OriginalTitleText.ToUpper();
			m_messageLabel.text = rcRTMConfirmIAPPopupData.m_MessageText;
			m_originalLabel = rcRTMConfirmIAPPopupData.info.m_StoreProductName;
			m_nameLabel.text = Localization.Get(rcRTMConfirmIAPPopupData.info.m_Name);
			// Example: sprite pack_small loads Shop/HD/pack_small when HD assets are on, and
			// Shop/SD/pack_small otherwise.
			m_imageTexture.ChangeResource("Shop/" + ((!rcQualityController.UseHDAssets) ? "SD/" : "HD/") + rcRTMConfirmIAPPopupData.info.m_iapSprite);
			m_costLabel.text = rcRTMConfirmIAPPopupData.info.m_RealCost;
			rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_" + m_originalTitle + "_" + m_originalLabel);
			// Bundles that grant both currencies show cash in the first slot and gold in the
			// second, each scaled by factor, with no sale override.
			if (rcRTMConfirmIAPPopupData.info.m_CurrencyCashValue > 0 && rcRTMConfirmIAPPopupData.info.m_CurrencyGoldValue > 0)
			{
				m_valueLabel.text = (rcRTMConfirmIAPPopupData.info.m_CurrencyCashValue * rcRTMConfirmIAPPopupData.factor).ToString();
				m_valueLabel.color = rcObjectMgr.colourPicker.m_SoftCurrencyGreen;
				m_currencySprite.spriteName = "dollar_Vsmall_green";
				m_valueLabel2.gameObject.SetActive(true);
				m_valueLabel2.text = (rcRTMConfirmIAPPopupData.info.m_CurrencyGoldValue * rcRTMConfirmIAPPopupData.factor).ToString();
				m_valueLabel2.color = rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
				m_currencySprite2.gameObject.SetActive(true);
				m_currencySprite2.spriteName = "gold_bar_Vsmall";
			}
			else
			{
				// Single currency: cash if its value is positive, otherwise gold, scaled by factor
				// and truncated to int.
				bool flag = rcRTMConfirmIAPPopupData.info.m_CurrencyCashValue > 0;
				int num = ((!flag) ? ((int)(rcRTMConfirmIAPPopupData.info.m_CurrencyGoldValue * rcRTMConfirmIAPPopupData.factor)) : ((int)(rcRTMConfirmIAPPopupData.info.m_CurrencyCashValue * rcRTMConfirmIAPPopupData.factor)));
				// The sale value applies only at factor 1, and only when it is larger. Example:
				// cash 1000 with sale 1500 shows 1500 at factor 1; at factor 2 it shows 2000 and
				// the sale value is ignored.
				if (rcRTMConfirmIAPPopupData.factor == 1f)
				{
					int num2 = (flag ? rcRTMConfirmIAPPopupData.info.m_CurrencyCashSaleValue : rcRTMConfirmIAPPopupData.info.m_CurrencyGoldSaleValue);
					if (num2 > num)
					{
						num = num2;
					}
				}
				m_valueLabel.text = num.ToString();
				m_valueLabel.color = ((!flag) ? rcObjectMgr.colourPicker.m_PremiumCurrencyYellow : rcObjectMgr.colourPicker.m_SoftCurrencyGreen);
				m_currencySprite.spriteName = ((!flag) ? "gold_bar_Vsmall" : "dollar_Vsmall_green");
				m_valueLabel2.gameObject.SetActive(false);
				m_currencySprite2.gameObject.SetActive(false);
			}
			m_yesButtonLabel.text = rcRTMConfirmIAPPopupData.m_YesButtonText;
			m_noButtonLabel.text = rcRTMConfirmIAPPopupData.m_NoButtonText;
			m_yesButtonLabel.color = rcRTMConfirmIAPPopupData.m_YesTextColor;
			m_noButtonLabel.color = rcRTMConfirmIAPPopupData.m_NoTextColor;
			// Each button is the parent of its label, so the tints are set on those UIButton
			// components.
			UIButton component = m_yesButtonLabel.transform.parent.GetComponent<UIButton>();
			UIButton component2 = m_noButtonLabel.transform.parent.GetComponent<UIButton>();
			component.defaultColor = rcRTMConfirmIAPPopupData.m_YesButtonTint;
			component2.defaultColor = rcRTMConfirmIAPPopupData.m_NoButtonTint;
		}
	}

	public override void ProcessInput(List<rcRTMButton.eButton> onClicks)
	{
		base.ProcessInput(onClicks);
		if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			if (YesButtonPressed != null)
			{
				// Confirm and deny always log value 0.
				rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "PaymentConfirmPopUp_" + m_originalTitle + "_" + m_originalLabel, 0L);
				YesButtonPressed();
				YesButtonPressed = null;
			}
		}
		else if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny) || Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape counts as deny, and the back event fires even when there is no handler.
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
			if (NoButtonPressed != null)
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "PaymentConfirmPopUp_" + m_originalTitle + "_" + m_originalLabel, 0L);
				NoButtonPressed();
				NoButtonPressed = null;
			}
		}
	}
}
