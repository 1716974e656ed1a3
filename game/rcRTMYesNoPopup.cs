using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Two-button popup. SetupPopup takes the Yes/No callbacks from the data, and each callback runs at
/// most once per setup because it is cleared after it is called.
/// </summary>
public class rcRTMYesNoPopup : rcRTMPopupBase
{
    private UILabel m_yesButtonLabel;
    private UILabel m_noButtonLabel;

    public PopupButtonPressed YesButtonPressed;
    public PopupButtonPressed NoButtonPressed;

    private string m_messageKey;

    public rcRTMYesNoPopup(Transform zRoot, CommonScreenUI _commonUI) : base(zRoot, _commonUI, true, false)
    {
        m_yesButtonLabel = Panel.transform.Find("Button_Confirm/Label").GetComponent<UILabel>();
        m_noButtonLabel = Panel.transform.Find("Button_Deny/Label").GetComponent<UILabel>();
    }

    public override void SetupPopup(rcRTMPopupDataBase zData)
    {
        base.SetupPopup(zData);

        var data = zData as rcRTMYesNoPopupData;

        // Clear the previous callbacks first. Otherwise a reused popup would still call an earlier
        // popup's handlers when the new data sets none or is not yes/no data.
        YesButtonPressed = null;
        NoButtonPressed = null;

        if (data != null)
        {
            if (data.m_YesButtonPressed != null)
            {
                YesButtonPressed = data.m_YesButtonPressed;

                //We need to know about google analytics when a user clicks the yes button
                NotifyCommonScreen = true;
            }

            if (data.m_NoButtonPressed != null)
            {
                NoButtonPressed = data.m_NoButtonPressed;

                //We need to know about google analytics when a user clicks the no button
                NotifyCommonScreen = true;
            }

            // Both titles are upper-cased, and the analytics checks below match the upper-case
            // "ARE_YOU_SURE" and "EVENT".
            m_titleLabel.text = data.m_TitleText.ToUpper();
            m_originalTitle = data.m_OriginalTitleText.ToUpper();
            m_messageKey = data.m_MessageKey;
            m_messageLabel.text = data.m_MessageText;
            m_yesButtonLabel.text = data.m_YesButtonText;
            m_noButtonLabel.text = data.m_NoButtonText;
            m_yesButtonLabel.color = data.m_YesTextColor;
            m_noButtonLabel.color = data.m_NoTextColor;

            // Each UIButton is the parent of its label (Button_Confirm, Button_Deny), so the tint
            // goes on the parent's defaultColor.
            UIButton S_YesButton = m_yesButtonLabel.transform.parent.GetComponent<UIButton>();
            UIButton S_NoButton = m_noButtonLabel.transform.parent.GetComponent<UIButton>();

            S_YesButton.defaultColor = data.m_YesButtonTint;
            S_NoButton.defaultColor = data.m_NoButtonTint;

            //Creating Custom localisation keys for google analytics
            if (!m_originalTitle.Contains("ARE_YOU_SURE") && !m_originalTitle.Contains("EVENT"))
            {
                // Titles without ARE_YOU_SURE or EVENT are logged as plain popups. For example,
                // original title STATS_DRIVER logs "Screen_PopUp_STATS_DRIVER".
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_" + m_originalTitle);
            }
            else
            {
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_SuggestionPopUp_" + m_originalTitle);
            }

        }
    }

    public override void ProcessInput(List<rcRTMButton.eButton> onClicks)
    {
        base.ProcessInput(onClicks);

        // Confirm is checked first, so if Confirm and Deny/Escape happen in the same frame, only
        // Confirm is handled.
        if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm))
        {
            // The select event fires even when no Yes callback is set. Analytics and the callback
            // only run when one is set.
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            if (YesButtonPressed != null)
            {
                //Send event for Custom message for Google Analytics
                //Is it suggestion pop up? then assign custom localization implementation
                //Why? All popups are sharing same data container(data.originalTitleText) to pass this custom message
                //So in order to distinguish those two different custom events, use suggestion localisation key
                if (m_originalTitle.Contains("EVENT"))
                {
                    // Any title containing EVENT logs the same fixed label, whatever the rest of
                    // the title says.
                    rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "MechanicSuggestionYNPopUp_" + "StartNewChampionShip", 0);
                }
                else
                {
                    // An empty key comes from the message-text constructor and logs the title
                    // only. A set key gives title_key, e.g.
                    // "MechanicSuggestionYNPopUp_STATS_DRIVER_MESSAGING_AFFORDTRAINDRIVER".
                    if (!m_messageKey.Equals(string.Empty))
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "MechanicSuggestionYNPopUp_" + m_originalTitle + "_" + m_messageKey, 0);
                    else
                    {
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "MechanicSuggestionYNPopUp_" + m_originalTitle, 0);
                    }
                }

                // Log before invoking, so the event is sent even if the callback switches screens.
                YesButtonPressed();
                // Cleared after the call, so repeated Confirm input does nothing until SetupPopup
                // runs again.
                YesButtonPressed = null;
            }

        }
        else if ((onClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny)) || (Input.GetKeyDown(KeyCode.Escape)))
        {
            // Reached by the Deny button or the Escape key. Both fire the back event whether or
            // not a No callback is set.
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
            if (NoButtonPressed != null)
            {
                //Send event for Custom message for Google Analytics
                //Is it suggestion pop up? then assign custom localization implementation
                //Why? All popups are sharing same data container(data.originalTitleText) to pass this custom message
                //So in order to distinguish those two different custom events, use suggestion localisation key
                if (m_originalTitle.Contains("EVENT"))
                {
                    rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "MechanicSuggestionYNPopUp_" + "StartNewChampionShip", 0);
                }
                else
                {
                    if (!m_messageKey.Equals(string.Empty))
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "MechanicSuggestionYNPopUp_" + m_originalTitle + "_" + m_messageKey, 0);
                    else
                    {
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "MechanicSuggestionYNPopUp_" + m_originalTitle, 0);
                    }
                }

                NoButtonPressed();
                // Cleared so the No callback fires at most once per setup.
                NoButtonPressed = null;
            }
        }
    }

}
