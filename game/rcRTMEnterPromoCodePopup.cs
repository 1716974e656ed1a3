/*
 * Shows a promo code entry popup with confirm and skip buttons. SetupPopup reads
 * rcRTMEnterPromoCodePopupData, sets texts and tints, and wires confirm to a check of the typed
 * code. ProcessInput sends clicks to those handlers. A correct code calls the data's
 * m_ValidCodeEntered, and skip or Escape runs the data's skip callback once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A variation of the rcRTMConfirmPopup that contains an input field for 
/// entering in a promo code.
/// </summary>
public class rcRTMEnterPromoCodePopup : rcRTMPopupBase
{
	// Widgets
	private UILabel m_confirmButtonLabel;
	private UILabel m_skipButtonLabel;
	private UILabel m_inputLabel;

	private rcRTMEnterPromoCodePopupData data;

	public PopupButtonPressed ConfirmButtonPressed;
	public PopupButtonPressed SkipButtonPressed;

	public rcRTMEnterPromoCodePopup(Transform zRoot, CommonScreenUI _commonUI)
		: base(zRoot, _commonUI, true, false)
	{
		m_confirmButtonLabel = Panel.transform.Find("Button_Confirm/Label").GetComponent<UILabel>();
		m_skipButtonLabel = Panel.transform.Find("Button_Deny/Label").GetComponent<UILabel>();
		m_inputLabel = Panel.transform.Find("InputLabel").GetComponent<UILabel>();
	}

	/// <summary>
	/// Checks the text currently in the input label. Only a Correct result with a callback set does
	/// anything; any other result is silently ignored here.
	/// </summary>
	private void OnConfirmButtonPressed()
	{
		rcPromoCodeManager.PromoCodeResult promoCodeResult = rcObjectMgr.promoCodeManager.CheckPromoCode(m_inputLabel.text);
		if (promoCodeResult == rcPromoCodeManager.PromoCodeResult.Correct && data.m_ValidCodeEntered != null)
		{
			data.m_ValidCodeEntered();
		}
	}

    public override void SetupPopup(rcRTMPopupDataBase zData)
    {
		base.SetupPopup(zData);

		data = zData as rcRTMEnterPromoCodePopupData;

		// Clears both handlers so callbacks from an earlier setup do not survive reuse. If zData
		// is null or of another type, both stay null and the buttons only fire menu events.
		ConfirmButtonPressed = null;
		SkipButtonPressed = null;

		if (data != null)
		{
			ConfirmButtonPressed = OnConfirmButtonPressed;
			NotifyCommonScreen = true;

			// The skip callback is optional; without it, Deny and Escape only fire the back event.
			if (data.m_SkipButtonPressed != null)
			{
				SkipButtonPressed = data.m_SkipButtonPressed;
				NotifyCommonScreen = true;
			}

			m_titleLabel.text = data.m_TitleText.ToUpper();
			m_originalTitle = data.m_OriginalTitleText.ToUpper();
			m_messageLabel.text = data.m_MessageText;
			m_confirmButtonLabel.text = data.m_ConfimButtonText;
			m_skipButtonLabel.text = data.m_SkipButtonText;

			rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_EnterPromotionCode");

			UIButton confirmButton  = m_confirmButtonLabel.transform.parent.GetComponent<UIButton>();
			UIButton skipButton		= m_skipButtonLabel.transform.parent.GetComponent<UIButton>();

			confirmButton.defaultColor 	= data.m_ConfirmButtonTint;
			skipButton.defaultColor		= data.m_SkipButtonTint;
		}
    }
    
    public override void ProcessInput(List<rcRTMButton.eButton> onClicks)
    {
		base.ProcessInput(onClicks);

        // Confirm is checked first, so if both buttons appear in the same click list only confirm
        // is handled.
        if ( onClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm) )
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

			if (ConfirmButtonPressed != null)
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Advertisement", "ConfirmButton_Clicked",
				                                            m_originalTitle);
				ConfirmButtonPressed();
			}
        }
		else if ( onClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny) || Input.GetKeyDown(KeyCode.Escape) )
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");

			if (SkipButtonPressed != null)
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Advertisement", "DenyButton_Clicked",
				                                            m_originalTitle);
				SkipButtonPressed();
				// Cleared after one call so repeated Deny or Escape presses cannot rerun it. The
				// confirm handler is kept, so each confirm checks the code again.
				SkipButtonPressed = null;
			}
        }
    }
}
