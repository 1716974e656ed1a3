/*
 * Shows a pre-race service prompt based on the current car's RepairState and routes its buttons to
 * callbacks supplied by an rcRTMServicePopupData. SetupPopup must run first. It copies the
 * callbacks, stores currentService and the low-service threshold that ProcessInput later uses to
 * pick analytics labels, and lays out the race, pay, watch-advert and cancel buttons. ProcessInput
 * clears each callback after firing it, so a callback runs at most once per setup. The advert path
 * hands off to the reward-ad manager and fires its callback only from AdFinished. update counts
 * down the timed cancel button shown when service is at or below the threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcRTMServicePopup : rcRTMPopupBase
{
    GameObject raceButton;
    UIWidget serviceButtonPay;
    UIWidget serviceButtonWatch;
    GameObject cancelButton;
    GameObject cancelButtonTimer;
    UILabel cancelLabelTimer;
    UILabel serviceCostLabel;
    UILabel serviceFreeLabel;
    GameObject serviceCostGoldIcon;

    /// <summary>
    /// These positions are captured once at construction. SetupPopup restores them on every call
    /// because it can move the pay button onto the race button's spot.
    /// </summary>
    Vector3 servicePayLocalPos;
    Vector3 serviceWatchLocalPos;
    Vector3 raceLocalPos;

    public PopupButtonPressed raceButtonPressed;
    public PopupButtonPressed serviceGoldButtonPressed;
    public PopupButtonPressed serviceAdvertButtonPressed;
    public PopupButtonPressed cancelButtonPressed;
    /// <summary>
    /// Set by SetupPopup and read by ProcessInput: the repair state at setup time, and the
    /// threshold (0.25, or 0.3 on Speedway) at or below which clicks are logged with the
    /// ServiceRunningLow label.
    /// </summary>
    private float currentService;
    private float serviceToShowLowMessage;

    public rcRTMServicePopup(Transform zRoot, CommonScreenUI _commonUI)
        : base(zRoot, _commonUI)
    {
        raceButton = Panel.transform.Find("Button_Race").gameObject;
        raceLocalPos = raceButton.transform.localPosition;

        serviceButtonPay = Panel.transform.Find("Button_Service_Pay").GetComponent<UIWidget>();
        servicePayLocalPos = serviceButtonPay.transform.localPosition;

        serviceButtonWatch = Panel.transform.Find("Button_Service_Watch").GetComponent<UIWidget>();
        serviceWatchLocalPos = serviceButtonWatch.transform.localPosition;

        cancelButton = Panel.transform.Find("Button_Deny").gameObject;
        cancelButtonTimer = Panel.transform.Find("Button_DenyTimer").gameObject;
        cancelLabelTimer = Panel.transform.Find("Button_DenyTimer/LabelTimer").gameObject.GetComponent<UILabel>();

        serviceCostLabel = Panel.transform.Find("Button_Service_Pay/ServiceCostLabel").gameObject.GetComponent<UILabel>();
        serviceCostGoldIcon = Panel.transform.Find("Button_Service_Pay/ServiceCostGoldIcon").gameObject;

        serviceFreeLabel = Panel.transform.Find("Button_Service_Pay/ServiceFreeLabel").gameObject.GetComponent<UILabel>();
        // The free label text is set only here. DisplayServiceCost just toggles which of the free
        // and cost displays is visible.
        serviceFreeLabel.text = Localization.Get("STAFF_FREE");
    }

    /// <summary>
    /// After the first free service, the pay button shows serviceMaxGoldCost with the gold icon.
    /// Before it, only the free label shows.
    /// </summary>
    private void DisplayServiceCost(bool hasHadFreeService)
    {
        if (hasHadFreeService)
        {
            serviceCostLabel.gameObject.SetActive(true);
            serviceCostLabel.text = rcObjectMgr.playerSettings.serviceMaxGoldCost.ToString();
            serviceCostGoldIcon.SetActive(true);
            serviceFreeLabel.gameObject.SetActive(false); 
        }
        else
        {
            serviceCostLabel.gameObject.SetActive(false);
            serviceCostGoldIcon.SetActive(false);
            serviceFreeLabel.gameObject.SetActive(true); 
        }
    }

    protected override void update(float zDT)
    {
        base.update(zDT);

        // Only the timed cancel button, which SetupPopup shows for disastrous service, drives this
        // countdown.
        if (cancelButtonTimer.activeSelf)
        {
            // The threshold passed on is 0.25, or 0.3 on Speedway tracks.
            float stopAt = 0.25f;
            if (rtmGameData.Instance.ActiveChampionship.ChampionshipTrack == rcTrackFactory.eTrackType.Speedway)
            {
                stopAt = 0.3f;
            }

            // The seconds returned for the chosen threshold feed the timer. Once they are no
            // longer positive, the popup dismisses itself.
            float secondsUntilStaminaReachesZero = rcObjectMgr.gameController.TimeUntilStaminaFullWithPercent(stopAt);

            if (secondsUntilStaminaReachesZero > 0.0f)
            {
                // Only the minute and second components are shown, both zero-padded. For example,
                // 125.7 seconds gives 02:05, and any whole hours are left out of the text.
                System.TimeSpan timeLeft = System.TimeSpan.FromSeconds(secondsUntilStaminaReachesZero);
                string seconds = string.Format("{0:00}", timeLeft.Seconds);
                string minutes = string.Format("{0:00}", timeLeft.Minutes);

                cancelLabelTimer.text = minutes + ":" + seconds;
            }
            else
            {
                Dismiss();
            }
        }
    }

    public override void SetupPopup(rcRTMPopupDataBase zData)
    {
        base.SetupPopup(zData);
        // This runs before the data cast, so the cost display is refreshed even when zData is not
        // an rcRTMServicePopupData. In that case the rest of the setup is skipped.
        DisplayServiceCost(rcObjectMgr.playerSettings.hasHadFreeService);

        rcRTMServicePopupData popupData = zData as rcRTMServicePopupData;
        NotifyCommonScreen = true;

        if (popupData != null)
        {
            // The watch button is offered only when reward videos are enabled for service and the
            // advert cap allows another. A MaxNumRewardAdverts of -1 means no cap, while a cap of
            // 3 with 3 already seen hides the button.
            bool showWatchVid = rcObjectMgr.playerSettings.ShouldOfferRewardVideosService &&
                (rcObjectMgr.playerSettings.MaxNumRewardAdverts == -1 || rcObjectMgr.playerSettings.numRewardAdvertsSeen < rcObjectMgr.playerSettings.MaxNumRewardAdverts);

            m_titleLabel.text = popupData.m_TitleText.ToUpper();
            m_originalTitle = popupData.m_OriginalTitleText.ToUpper();

            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_" + m_originalTitle);

            raceButtonPressed = popupData.m_raceButtonPressed;
            serviceGoldButtonPressed = popupData.m_serviceGoldButtonPressed;
            serviceAdvertButtonPressed = popupData.m_serviceAdvertButtonPressed;
            cancelButtonPressed = popupData.m_cancelButtonPressed;

            // The race button exists only when the data supplies a race callback, and the
            // disastrous branch below can still hide it.
            bool showRaceButton = raceButtonPressed != null;

            // Visibility and positions are reset to a default layout before the thresholds run,
            // since each branch only changes what differs from it.
            serviceButtonPay.gameObject.SetActive(true);
            serviceButtonWatch.gameObject.SetActive(showWatchVid);
            cancelButton.SetActive(true);
            cancelButtonTimer.SetActive(false);

            serviceButtonPay.transform.localPosition = servicePayLocalPos;
            serviceButtonWatch.transform.localPosition = serviceWatchLocalPos;
            raceButton.transform.localPosition = raceLocalPos;

            currentService = rtmGameData.Instance.user.currentCar.RepairState;
            serviceToShowLowMessage = 0.25f;
            if (rtmGameData.Instance.ActiveChampionship.ChampionshipTrack == rcTrackFactory.eTrackType.Speedway)
            {
                serviceToShowLowMessage = 0.3f;
            }

            // RepairState falls into four bands. Exactly 1.0 hides both service buttons. Above
            // 0.55 shows the OK message, and above the threshold shows the low message. Otherwise
            // the race button is hidden, the pay button takes its place and the plain cancel
            // button is swapped for the timed one. For example, 0.28 shows the low message on most
            // tracks but counts as disastrous on Speedway, where the threshold is 0.3.
            if (currentService == 1.0f) // No need for service
            {
                m_messageLabel.text = Localization.Get("MESSAGING_PERFECTSERVICE");
                serviceButtonPay.gameObject.SetActive(false);
                serviceButtonWatch.gameObject.SetActive(false);
            }
            else if (currentService > 0.55f) // Good service
            {
                m_messageLabel.text = Localization.Get("MESSAGING_OKSERVICE");
            }
            else if (currentService > serviceToShowLowMessage) // bad service
            {
                m_messageLabel.text = Localization.Get("MESSAGING_LOWSERVICE");
            }
            else // Disastrous service
            {
                m_messageLabel.text = Localization.Get("MESSAGING_0SERVICE");
                showRaceButton = false;
                serviceButtonPay.transform.localPosition = raceLocalPos;
                cancelButton.SetActive(false);
                cancelButtonTimer.SetActive(true);
            }

            raceButton.SetActive(showRaceButton);

            // Vertical anchor offsets stack the visible buttons. With a race button, the pay
            // button sits at 240 over the watch button at 100, or alone at 100. Without a race
            // button the stack drops to 140 and 0, or 0 alone. Top and bottom anchors always get
            // the same offset.
            if (showRaceButton)
            {
                if (showWatchVid)
                {
                    serviceButtonPay.bottomAnchor.absolute = 240;
                    serviceButtonPay.topAnchor.absolute = 240;
                    serviceButtonWatch.bottomAnchor.absolute = 100;
                    serviceButtonWatch.topAnchor.absolute = 100;
                }
                else
                {
                    serviceButtonPay.bottomAnchor.absolute = 100;
                    serviceButtonPay.topAnchor.absolute = 100;
                }
            }
            else
            {
                if (showWatchVid)
                {
                    serviceButtonPay.bottomAnchor.absolute = 140;
                    serviceButtonPay.topAnchor.absolute = 140;
                    serviceButtonWatch.bottomAnchor.absolute = 0;
                    serviceButtonWatch.topAnchor.absolute = 0;
                }
                else
                {
                    serviceButtonPay.bottomAnchor.absolute = 0;
                    serviceButtonPay.topAnchor.absolute = 0;
                }
            }

            // With no race callback, the pay button also moves to the race button's spot, as it
            // does in the disastrous band.
            if (raceButtonPressed == null)
            {
                serviceButtonPay.transform.localPosition = raceLocalPos;
            }
        }
    }

    public override void ProcessInput(List<rcRTMButton.eButton> onClicks)
    {
        // The branches form one else-if chain, so a call handles only the first matching button.
        // None of them act while the ad manager is waiting to show an advert.
        base.ProcessInput(onClicks);

        if (onClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm) && !rcObjectMgr.fuseManager.WaitingToShowAd)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

            // The race callback is cleared after it runs, so further confirm presses only fire the
            // select event until SetupPopup supplies a new callback. The analytics label gains
            // ServiceRunningLow when the setup-time repair state was at or below the threshold.
            if (raceButtonPressed != null)
            {
                if (currentService <= serviceToShowLowMessage)
                {
                    rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked",
                        "ServiceNotifyPopUp_ServiceRunningLow_" + m_originalTitle);
                }
                else
                {
                    rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked",
                        "ServiceNotifyPopUp_" + m_originalTitle);
                }

                raceButtonPressed();
                raceButtonPressed = null;
            }
        }
        else if ((onClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny) || Input.GetKeyDown(KeyCode.Escape)) && !rcObjectMgr.fuseManager.WaitingToShowAd)
        {            
            // Reached by the deny button or the Escape key. The cancel callback is logged the same
            // way as confirm and is also cleared after one use.
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");

            if (cancelButtonPressed != null)
            {
                if (currentService <= serviceToShowLowMessage)
                {
                    rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked",
                        "ServiceNotifyPopUp_ServiceRunningLow_" + m_originalTitle);
                }
                else
                {
                    rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked",
                        "ServiceNotifyPopUp_" + m_originalTitle);
                }

                cancelButtonPressed();
                cancelButtonPressed = null;
            }
        }
        else if (onClicks.Contains(rcRTMButton.eButton.BuyStaminaGold) && !rcObjectMgr.fuseManager.WaitingToShowAd)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

            if (serviceGoldButtonPressed != null)
            {
                // The pay button is logged as a gold purchase only after the free service has been
                // used, matching the cost shown by DisplayServiceCost. Before that it is logged as
                // free.
                if (rcObjectMgr.playerSettings.hasHadFreeService)
                {
                    if (currentService <= serviceToShowLowMessage)
                    {
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "BuyStaminaGold_Clicked",
                            "ServiceNotifyPopUp_ServiceRunningLow_" + m_originalTitle);
                    }
                    else
                    {
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "BuyStaminaGold_Clicked",
                            "ServiceNotifyPopUp_" + m_originalTitle);
                    }
                }
                else
                {
                    if (currentService <= serviceToShowLowMessage)
                    {
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "BuyStaminaFree_Clicked",
                            "ServiceNotifyPopUp_ServiceRunningLow_" + m_originalTitle);
                    }
                    else
                    {
                        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "BuyStaminaFree_Clicked",
                            "ServiceNotifyPopUp_" + m_originalTitle);
                    }
                }

                serviceGoldButtonPressed();
                serviceGoldButtonPressed = null;
            }
        }
        else if (onClicks.Contains(rcRTMButton.eButton.BuyStaminaAdvert) && !rcObjectMgr.fuseManager.WaitingToShowAd)
        {
            // serviceAdvertButtonPressed is not called here. This branch shows a wait indicator
            // and asks for a reward advert, and the callback runs only if AdFinished reports a
            // finished video.
            if (currentService <= serviceToShowLowMessage)
            {
                rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "StaminaVideo_Clicked",
                    "ServiceNotifyPopUp_ServiceRunningLow_" + m_originalTitle);
            }
            else
            {
                rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "StaminaVideo_Clicked",
                    "ServiceNotifyPopUp_" + m_originalTitle);
            }

            rcObjectMgr.etceteraManager.ShowActivity(Localization.Get("MESSAGE_WAIT"), rcEtceteraManager.ActivityPos.CENTRE);
            rcObjectMgr.fuseManager.ShowRewardAd(AdReady, AdFinished);
        }
        else if (onClicks.Contains(rcRTMButton.eButton.Common_Invite_Friends) && !rcObjectMgr.fuseManager.WaitingToShowAd)
        {
            if (currentService <= serviceToShowLowMessage)
            {
                rcObjectMgr.googleAnalyticsManager.LogEvent("Social", "InviteFriendsButton_Clicked",
                    "ServiceNotifyPopUp_ServiceRunningLow_" + m_originalTitle);
            }
            else
            {
                rcObjectMgr.googleAnalyticsManager.LogEvent("Social", "InviteFriendsButton_Clicked",
                    "ServiceNotifyPopUp_" + m_originalTitle);
            }

            // The service popup is dismissed first. A logged-in player goes straight to the invite
            // screen. Otherwise a login popup is queued: its login-finished path dismisses it and
            // makes the same transition, and its no button just dismisses it.
            rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();

            if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
            {
                rcObjectMgr.gameController.GetMode(rcObjectMgr.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_InviteFriends, true, 0.5f, false);
            }
            else
            {
                rcRTMLoginFacebookPopupData popup = new rcRTMLoginFacebookPopupData("MESSAGE_FACEBOOK_INVITE_FRIENDS",
                    Localization.Get("FACEBOOK_LOGIN_INVITE_FRIENDS_MESSAGE"), Localization.Get("MESSAGE_FACEBOOK_CONNECT"), Localization.Get("BUTTON_CANCEL"),
                    Localization.Get("MESSAGE_FACEBOOK_CONNECTING"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
                popup.m_LoginFinished = () =>
                    {
                        rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
                        rcObjectMgr.gameController.GetMode(rcObjectMgr.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_InviteFriends, true, 0.5f, false);
                    };
                popup.m_NoButtonPressed = rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow;

                rcObjectMgr.gameController.CommonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.FacebookLogin, popup, 475));
            }
        }
    }

    /// <summary>
    /// On success nothing happens here, so the wait indicator stays up until AdFinished hides it.
    /// On failure the indicator is hidden and an advert-failed message is shown.
    /// </summary>
    private void AdReady(bool success)
    {
        if (!success)
        {
            rcObjectMgr.etceteraManager.HideActivity();
            rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("ADVERT_FAILED_TITLE"), Localization.Get("ADVERT_FAILED_MESSAGE"), new string[] { Localization.Get("BUTTON_OK") });
        }
    }

    /// <summary>
    /// The wait indicator is hidden in every case. A successful but skipped video only shows a
    /// message. A finished video fires the advert callback once and clears it. A failed advert
    /// shows the failure message.
    /// </summary>
    private void AdFinished(bool success, bool didFinish)
    {
        rcObjectMgr.etceteraManager.HideActivity();

        if (success)
        {
            if (!didFinish)
            {
                rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("VIDEO_SKIPPED_TITLE"), Localization.Get("VIDEO_SKIPPED_DESC"), new string[] { Localization.Get("BUTTON_OK") });
            }
            else
            {
                //Advert Pressed
                if (serviceAdvertButtonPressed != null)
                {
                    serviceAdvertButtonPressed();
                    serviceAdvertButtonPressed = null;
                }
            }
        }
        else
        {
            rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("ADVERT_FAILED_TITLE"), Localization.Get("ADVERT_FAILED_MESSAGE"), new string[] { Localization.Get("BUTTON_OK") });
        }
    }
}
