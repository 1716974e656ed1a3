/*
 * Wraps the EtceteraAndroid plugin for native alerts, a progress "activity" dialog, a rate-the-app
 * prompt and web views, and logs analytics screens and events. ShowActivity and HideActivity keep
 * a static counter and flags that other code can read. OnApplicationFocus uses that counter to
 * clear s_ActivityShowing at the end of a frame once no dialog is open. AskForReview subscribes
 * handlers to the plugin's alert events, and rateAppButtonClicked removes them again after
 * handling one answer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class rcEtceteraManager : MonoBehaviour
{
    public enum ActivityPos
    {
        CENTRE,
        BOTTOM_LEFT,
        BOTTOM_RIGHT,
        MIDDLE_CENTRE
    };

    static int s_dialogThemeTraditional = 0x01; // 1
    static int s_dialogThemeAndroid = 0x05; // 5
    /// <summary>
    /// Incremented by ShowActivity and decremented by HideActivity, so it is zero when no progress
    /// dialog is open.
    /// </summary>
    static int s_activityMonitor = 0;

    private string activityLabel;
    private int activityGravity;
    private int progressWidth;
    private int progressHeight;

    /// <summary>
    /// Unlike IsShowingActivity, this stays true after HideActivity until the next focus event
    /// finds the monitor at zero.
    /// </summary>
    static public bool s_ActivityShowing { get; private set; }
    static public bool IsShowingActivity { get; private set; }
    static public bool IsShowingLoadingActivity { get; private set; }

    void Awake()
    {
        s_ActivityShowing = false;
        s_activityMonitor = 0;
    }

    // Use this for initialization
    private void Start()
    {
        EtceteraAndroid.setAlertDialogTheme(GetTheme());
    }

    private int GetTheme()
    {
        // API level 14 or higher selects theme value 5. Older devices get theme value 1.
        if (rcDeviceName.GetAndroidAPIVersion() >= 14)
        {
            return s_dialogThemeAndroid;
        }
        else
        {
            return s_dialogThemeTraditional;
        }
    }

    public void ShowSystemMessage(string zTitle, string zMessage, string[] zButtons)
    {
        // Only one or two buttons are ever shown. Extra entries are ignored, and an empty array
        // throws IndexOutOfRangeException.
        if (zButtons.Length == 1)
        {
            EtceteraAndroid.showAlert(zTitle, zMessage, zButtons[0]);
        }
        else
        {
            EtceteraAndroid.showAlert(zTitle, zMessage, zButtons[0], zButtons[1]);
        }

        // The message text is checked first, so a Twitter or Facebook message logs a fixed screen
        // name. Any other message logs one built from the title.
        if (zMessage.Contains("Twitter"))
        {
            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_SystemMessage_LikeOnTwitter");
        }
        else if (zMessage.Contains("Facebook"))
        {
            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_SystemMessage_LikeOnFacebook");
        }
        else
        {
            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_SystemMessage_" + zTitle);
        }
    }

    public void ShowActivity(string zLabel, ActivityPos zActivityPos)
    {
        // A second call while a dialog is showing does nothing, so the monitor count cannot rise
        // above one.
        if (!IsShowingActivity)
        {
            IsShowingActivity = true;
            s_activityMonitor++;
            s_ActivityShowing = true;

            activityLabel = zLabel;
            activityGravity = EtceteraAndroid.GRAVITY_CENTRE;

            if (zActivityPos == ActivityPos.BOTTOM_RIGHT)
            {
                activityGravity = EtceteraAndroid.GRAVITY_RIGHT | EtceteraAndroid.GRAVITY_BOTTOM;
            }
            else if (zActivityPos == ActivityPos.BOTTOM_LEFT)
            {
                activityGravity = EtceteraAndroid.GRAVITY_LEFT | EtceteraAndroid.GRAVITY_BOTTOM;
            }
            else if (zActivityPos == ActivityPos.MIDDLE_CENTRE)
            {
                activityGravity = EtceteraAndroid.GRAVITY_LEFT | EtceteraAndroid.GRAVITY_CENTRE;
            }

            // Sizes are given for 160 dpi and scaled by density. A 320 dpi device gets 500 by 200
            // pixels.
            progressWidth = (int)(250f * (AndroidDeviceMetrics.DensityDPI / 160f));
            progressHeight = (int)(100f * (AndroidDeviceMetrics.DensityDPI / 160f));

            EtceteraAndroid.showProgressDialog(string.Empty, activityLabel, activityGravity, GetTheme(), progressWidth, progressHeight);
        }
    }

    public void HideActivity()
    {
        if (IsShowingActivity)
        {
            EtceteraAndroid.hideProgressDialog();
            s_activityMonitor--;
            IsShowingActivity = false;
        }
    }
    void OnApplicationFocus()
    {
        // The flag is cleared one frame later, and only when no dialog is counted as open.
        if (s_ActivityShowing && s_activityMonitor == 0)
        {
            StartCoroutine(endActivity_Coroutine());
        }
    }
    IEnumerator endActivity_Coroutine()
    {
        yield return new WaitForEndOfFrame();
        s_ActivityShowing = false;
    }

    public void AskForReview(string zTitle,string zMessage,string[] zButtons)
    {
        //Register delegates
        EtceteraAndroidManager.alertButtonClickedEvent += rateAppButtonClicked;
        // These subscriptions last until rateAppButtonClicked removes them after one answer.
        EtceteraAndroidManager.alertCancelledEvent += rateAppCancelled;

        // Only the first and third button labels are used; the second entry is skipped.
        EtceteraAndroid.showAlert( zTitle, zMessage, zButtons[0], zButtons[2]);
    }

    void rateAppYesPressed()
    {		
        rcObjectMgr.playerSettings.HasRatedApp = true;
		
        bool openStoreOnFailure = false;
        EtceteraAndroid.openReviewPageInPlayStore(openStoreOnFailure);
    }

    void rateAppNoPressed()
    {
        rcObjectMgr.playerSettings.HasRatedApp = true;
    }

    /// <summary>
    /// A dismissed alert is handled as a "maybe later" answer, so the handlers are still removed.
    /// </summary>
    void rateAppCancelled()
    {
        rateAppButtonClicked(Localization.Get("MAYBE_LATER"));
    }

    void rateAppButtonClicked(string buttonPressed)
    {
        // The pressed button is identified by comparing its text with the localized strings. A
        // label that matches none of them still saves the profile and removes the handlers.
        if(buttonPressed == Localization.Get("BUTTON_OK"))
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "SystemMessage_RateApp", 0);
            rateAppYesPressed();
        }
        else if(buttonPressed == Localization.Get("NO_THANKS"))
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "SystemMessage_RateApp", 0);
            rateAppNoPressed();
        }
        else if(buttonPressed == Localization.Get("MAYBE_LATER"))
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "LaterButton_Clicked", "SystemMessage_RateApp", 0);
        }
        ProfileManager.Instance().Save(false);
        EtceteraAndroidManager.alertButtonClickedEvent -= rateAppButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent -= rateAppCancelled;
    }

    public void ShowWebPage(string zURI)
    {
        EtceteraAndroid.showWebView(zURI);
    }

    void OnApplicationPause(bool paused)
    {
        // HideActivity clears IsShowingActivity and lowers the monitor count while the app is
        // paused.
        if (paused && IsShowingActivity)
        {
            HideActivity();
        }

        if (!paused && IsShowingActivity)
        {
            EtceteraAndroid.showProgressDialog(string.Empty, activityLabel, activityGravity, GetTheme(), progressWidth, progressHeight);
        }
    }
}
