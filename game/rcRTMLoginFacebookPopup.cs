/*
 * Runs a Facebook login popup with confirm and deny buttons and a connecting label. SetupPopup
 * copies texts, button tints and the deny and login-finished callbacks from
 * rcRTMLoginFacebookPopupData. ProcessInput handles confirm, deny or Escape and then calls
 * UpdateButtons, which swaps the confirm button for the connecting label while a login is in
 * progress and fires LoginFinished once the player is logged in. Both callbacks are cleared after
 * they run, so each fires at most once until it is assigned again.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcRTMLoginFacebookPopup : rcRTMPopupBase
{
    GameObject m_yesButton;

    UILabel    m_yesButtonLabel;
    UILabel    m_noButtonLabel;
    UILabel    m_connectingLabel;

    public PopupButtonPressed NoButtonPressed    = null;
    public PopupButtonPressed LoginFinished      = null;

    public rcRTMLoginFacebookPopup( Transform zRoot, CommonScreenUI _commonUI )
        : base( zRoot, _commonUI, true, false )
    {
        // The panel must contain children at these exact paths.
        m_yesButton = Panel.transform.Find( "Button_Confirm" ).gameObject;
        m_yesButtonLabel = Panel.transform.Find( "Button_Confirm/Label" ).GetComponent<UILabel>();
        m_noButtonLabel = Panel.transform.Find( "Button_Deny/Label" ).GetComponent<UILabel>();
        m_connectingLabel = Panel.transform.Find( "ConnectingLabel" ).GetComponent<UILabel>();
    }

    public void LoginButtonPressed()
    {
        // Starts a login only when none is finished or running, so repeated confirm clicks do not
        // start a second one.
        if ( !rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn &&
             !rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn )
        {
            rcObjectMgr.facebookManager.StartLogin();
        }
    }

    public void UpdateButtons()
    {
        // Does nothing while the popup is inactive.
        if ( IsActive )
        {
            if ( rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn )
            {
                // Visibility is changed only when it differs from the target, which avoids
                // repeated SetActive calls.
                if ( !m_connectingLabel.gameObject.activeInHierarchy )
                {
                    m_connectingLabel.gameObject.SetActive( true );
                }

                if ( m_yesButton.gameObject.activeInHierarchy )
                {
                    m_yesButton.gameObject.SetActive( false );
                }
            }
            else if ( !rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn )
            {
                if ( m_connectingLabel.gameObject.activeInHierarchy )
                {
                    m_connectingLabel.gameObject.SetActive( false );
                }

                if ( !m_yesButton.gameObject.activeInHierarchy )
                {
                    m_yesButton.gameObject.SetActive( true );
                }
            }
            else if ( rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn &&
                      LoginFinished != null )
            {
                LoginFinished();
                LoginFinished = null;
            }
        }
    }

    public override void SetupPopup( rcRTMPopupDataBase zData )
    {
        base.SetupPopup( zData );

        rcRTMLoginFacebookPopupData popupData = zData as rcRTMLoginFacebookPopupData;

        // The deny callback is reset on every setup, but LoginFinished keeps its earlier value
        // unless the new data supplies one.
        NoButtonPressed = null;

        if ( popupData != null )
        {
            if ( popupData.m_NoButtonPressed != null )
            {
                NoButtonPressed = popupData.m_NoButtonPressed;
                NotifyCommonScreen = true;
            }

            if ( popupData.m_LoginFinished != null )
            {
                LoginFinished = popupData.m_LoginFinished;
                NotifyCommonScreen = true;
            }

            m_titleLabel.text = popupData.m_TitleText.ToUpper();
            m_originalTitle = popupData.m_OriginalTitleText.ToUpper();
            m_messageLabel.text = popupData.m_MessageText;
            m_yesButtonLabel.text = popupData.m_YesButtonText;
            m_noButtonLabel.text = popupData.m_NoButtonText;
            m_connectingLabel.text = popupData.m_ConnectingText;

            // The screen is logged under the uppercased original title.
            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_" + m_originalTitle);

            var yesButton = m_yesButtonLabel.transform.parent.GetComponent<UIButton>();
            var noButton = m_noButtonLabel.transform.parent.GetComponent<UIButton>();

            yesButton.defaultColor = popupData.m_YesButtonTint;
            noButton.defaultColor = popupData.m_NoButtonTint;
        }
    }

    public override void ProcessInput( List<rcRTMButton.eButton> onClicks )
    {
        base.ProcessInput( onClicks );

        // Button testing ...
        if ( onClicks.Contains( rcRTMButton.eButton.PopupWindow_Confirm ) )
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("Social", "ConfirmButton_Clicked", m_originalTitle, 0);
			rcObjectMgr.eventMgr.Fire ("ID_EVENT_MENU_SELECT");
            LoginButtonPressed();
        }
        else if ( onClicks.Contains( rcRTMButton.eButton.PopupWindow_Deny ) || Input.GetKeyDown( KeyCode.Escape ) )
        {
            // Escape counts as deny; the back event fires on every press, but the callback runs
            // once and is then cleared.
            rcObjectMgr.eventMgr.Fire ("ID_EVENT_MENU_BACK");
            
            if( NoButtonPressed != null )
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Social", "DenyButton_Clicked", m_originalTitle, 0);
                NoButtonPressed();
                NoButtonPressed = null;
            }
        }

        // Runs after every input pass, with or without clicks, so the popup follows the login
        // progress.
        UpdateButtons();
    }
}
