/*
 * Shows a single-button popup. SetupPopup copies an rcRTMOKPopupData into the shared title,
 * message and button labels and logs a screen view. ProcessInput later runs the stored callback
 * once when the button or Escape is pressed. The callback field is the state carried between the
 * two, and it is set only when setup receives OK data that has a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMOKPopup : rcRTMPopupBase {
    UILabel m_okButtonLabel;
    public PopupButtonPressed OKButtonPressed;

    public rcRTMOKPopup(Transform zRoot, CommonScreenUI _commonUI) : base(zRoot, _commonUI) {
        // Needs Panel to have been found by the base constructor, because the button label lives
        // under it.
        m_okButtonLabel = Panel.transform.Find("Button_OK/Label").GetComponent<UILabel>();
    }

    public override void SetupPopup(rcRTMPopupDataBase zData)
    {
        base.SetupPopup(zData);

        rcRTMOKPopupData data = zData as rcRTMOKPopupData;

        // Cleared first so a callback from an earlier setup never survives; data of another type
        // leaves the popup with no callback and its labels unchanged.
        OKButtonPressed = null;

        if (data != null) {
            if (data.m_OKButtonPressed != null) {
                OKButtonPressed = data.m_OKButtonPressed;
                // The base setup has just reset this to false, so it is true only while a callback
                // is waiting.
                NotifyCommonScreen = true;
            }

            m_titleLabel.text = data.m_TitleText.ToUpper();
            m_originalTitle = data.m_OriginalTitleText.ToUpper();
            m_messageLabel.text = data.m_MessageText;
            m_okButtonLabel.text = data.m_OKButtonText;

            // GA TRACKING: Pop-Up screen type
            if(m_originalTitle.Equals("BUY")) {
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_BUYCar");
            } else {
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_" + m_originalTitle);
            }
        }
    }

    public override void ProcessInput(List<rcRTMButton.eButton> onClicks) {
        base.ProcessInput(onClicks);

        // The select event fires on every press, even with no callback, and the popup does not
        // dismiss itself here.
        if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_Single) || Input.GetKeyDown (KeyCode.Escape)) {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

            if (OKButtonPressed != null) {
                // The callback is set only after setup with OK data, so the title has been filled
                // in by now. The checks run in order, so a title containing both BUY and OFFER
                // logs as a purchase. Titles containing AWARDED or SPONSOR_TRIAL log nothing.
                if (m_originalTitle.Contains ("PURCHASE") || m_originalTitle.Contains ("BUY")) {
                    rcObjectMgr.googleAnalyticsManager.LogEvent ("PopUpWindow", "ContinueButton_Clicked", "PurchaseConfirmPopUp_" + m_originalTitle, 0);
                } else if (m_originalTitle.Contains ("OFFER")) {
                    rcObjectMgr.googleAnalyticsManager.LogEvent ("PopUpWindow", "ContinueButton_Clicked", "OfferPopUp_" + m_originalTitle, 0);
                } else if (m_originalTitle.Contains ("PIT")) {
                    rcObjectMgr.googleAnalyticsManager.LogEvent ("PopUpWindow", "ContinueButton_Clicked", "PitStopNotNeededPopUp_" + m_originalTitle, 0);
                } else if (!m_originalTitle.Contains ("AWARDED") && !m_originalTitle.Contains ("SPONSOR_TRIAL")) {
                    rcObjectMgr.googleAnalyticsManager.LogEvent ("PopUpWindow", "ContinueButton_Clicked", "GeneralOKPopUp_" + m_originalTitle, 0);
                }

                PopupButtonPressed pressed = OKButtonPressed;
                // Cleared before invoking, so a second press does nothing. A callback that sets
                // this popup up again keeps its new callback.
                OKButtonPressed = null;
                pressed.Invoke();
            }
        }
    }
}
