/*
 * Drives a service meter. Each frame, Update eases a displayed repair value toward the current
 * car's real repair state at a capped rate, and sizes the background sprite from it. While the
 * value rises it pulses a muffs icon, and below 0.25 repair it blinks red. A clock hand turns at a
 * rate chosen by game mode, and a coroutine flashes the clock when the tracked driving style
 * changes. Clicking opens an OK popup for a fully repaired car or a service popup; that popup's
 * buttons call Service, which pays premium currency or uses the one free service, or
 * ServiceAdvert, which gives a partial repair. Both save the profile and notify the event hub.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Code to drive the stamina bar widget
/// </summary>
public class rcRTMStaminaBar : MonoBehaviour {

	public rcGameController GameContoller;

	/// <summary>
	/// Parent object containing the whole object
	/// </summary>
	public GameObject masterContainer;
	
	/// <summary>
	/// The empty part of the bar
	/// </summary>
	public UISprite background;
	
	/// <summary>
	/// The element of the bar that reflects the stamina level
	/// </summary>
	public UISprite forground;
	
	/// <summary>
	/// The timer icon and its hand
	/// </summary>
	public UISprite clockIcon, clockHand;

    // Services
    public UISprite muffsIcon;
	
	private int staminaRegenTimeSeconds;

	private int timeRemainingSeconds;

	/// <summary>
	/// Lags behind the car's real repair state; Update moves it toward that state, and
	/// SetRepairFollower and ExternalLerpAndDie overwrite it so a fill can animate from a chosen
	/// start.
	/// </summary>
	public float repairStateDisplayed;

	const float fullRefillMaxTime = 3.0f;

	/// <summary>
	/// Caps the rise at 1/3 per second, so an empty-to-full fill takes 3 seconds of unscaled time.
	/// </summary>
	const float maxRepairDisplayDelta = 1.0f / fullRefillMaxTime;

    public bool blockPopup;

    Color clockColor;
    /// <summary>
    /// Compared each race frame to the current style so a change triggers a clock flash.
    /// </summary>
    rcRTMRacer.DrivingStyle last_rtmRacerDrivingStyle = rcRTMRacer.DrivingStyle.Normal;

	bool firstFrame_Screen_PlayRace = true;

    rtmCar lastCarDisplayed;

    /// <summary>
    /// Flash state for the muffs icon: whether it pulses, the pulses left, and the phase in
    /// radians.
    /// </summary>
    private bool flashMuffsIcon;
    private int flashMuffsIconCount;
    private float muffsIconAlpha;
	
	/// <summary>
	/// Static, so it is shared by every instance and stays set until SnapToTarget clears it.
	/// </summary>
	private static bool fillQuickly = false;
	
	private float handRot = 360.0f;
	
	/// <summary>
	/// During the service tutorial the meter starts at 0.2; otherwise it starts at the real value
	/// so no fill plays when the screen opens.
	/// </summary>
	void Awake () {
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.ServiceExplanation)) {
			repairStateDisplayed = 0.2f;
		}
		else
			repairStateDisplayed = rcObjectMgr.playerSettings.GetCarRepairState(rtmGameData.Instance.user.currentCar);

        lastCarDisplayed = rtmGameData.Instance.user.currentCar;

        muffsIcon.gameObject.SetActive(false);
	}

    /// <summary>
    /// The alpha (1-cos)/2 fades 0 to 1 to 0 over each 2π of phase. The phase advances 3π per
    /// second, so one pulse lasts about 0.67 s and three pulses about 2 s. Update keeps
    /// flashMuffsIcon true while the meter is still climbing, so pulsing carries on until the fill
    /// ends and the count runs out.
    /// </summary>
    void UpdateFlashingMuffsIcon()
    {
        if (flashMuffsIcon)
        {
            muffsIcon.gameObject.SetActive(true);
            muffsIconAlpha += Mathf.PI * Time.unscaledDeltaTime * 3.0f;
            var c = muffsIcon.color;
            c.a = (1.0f - Mathf.Cos(muffsIconAlpha)) * 0.5f;
            muffsIcon.color = c;
            if (muffsIconAlpha > Mathf.PI * 2)
            {
                muffsIconAlpha -= Mathf.PI * 2;
                flashMuffsIconCount--;

                if (flashMuffsIconCount <= 0)
                {
                    flashMuffsIcon = false;
                    flashMuffsIconCount = 0;
                }
            }
        }
        else
        {
            muffsIcon.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Captures the clock's resting colour before any flash so StopClockFlash can restore it. The
	/// foreground width serves as the full-bar width that Update scales.
	/// </summary>
	void Start () {
        clockColor = clockIcon.color;
		background.width = forground.width;
		GameContoller = rcObjectMgr.FindObjectOfType<rcGameController>();
	}
	
	void OnEnable(){
		
	}
	
	// Purchase has gone through, so fill up quickly
	public static void FillQuickly(){
		fillQuickly = true;		
	}
	

	static bool snapToTarget = false;
	
	/// <summary>
	/// Also cancels the fast fill started by FillQuickly.
	/// </summary>
	public static void SnapToTarget(){
		snapToTarget = true;
		fillQuickly = false;
	}
	
	// Update is called once per frame
	void Update () {
		float actualRepair = rcObjectMgr.playerSettings.GetCarRepairState(rtmGameData.Instance.user.currentCar);
		// Positive when the displayed value is behind the real value.
		float followerDiff = actualRepair - repairStateDisplayed;
		
		// Only rises are capped; a drop in repair is applied in full at once. At 60 fps the cap is
		// about 0.0056 per frame. A gap smaller than that closes in one step and starts no
		// flashing.
		if(followerDiff >= maxRepairDisplayDelta * Time.unscaledDeltaTime) {
			followerDiff = maxRepairDisplayDelta * Time.unscaledDeltaTime;

            // Sets the count only when not already flashing, so a continuing fill does not restart
            // the three pulses.
            if (!flashMuffsIcon)
            {
                flashMuffsIconCount = 3;
            }

            flashMuffsIcon = true;
		}

		// Applied after the cap, so a fast fill runs five times quicker, about 0.6 s from empty to
		// full; a negative gap is multiplied too.
		if(fillQuickly) {
			followerDiff *= 5;
		}

		repairStateDisplayed += followerDiff;
		
		// flash muffs icon during servicing
		UpdateFlashingMuffsIcon();

        if (snapToTarget || lastCarDisplayed != rtmGameData.Instance.user.currentCar)
        {
            snapToTarget = false;
        }

		
		
		
        // Example: a foreground 200 wide and a displayed value of 0.5 give a background 100 wide.
        background.width = (int)(forground.width * repairStateDisplayed);

        // change backing if red
        if (actualRepair < 0.25f) {
            // The integer part of realtime×3.2 changes about every 0.31 s, toggling between red
            // and fully transparent.
            if ((int)(Time.realtimeSinceStartup * 3.2f) % 2 == 0)
            {
                background.color = Color.red;
            }
            else
            {
                background.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            }
        } else {
            background.color = Color.white;
        }

        lastCarDisplayed = rtmGameData.Instance.user.currentCar;

        // Hand speed in degrees per second, 20 unless overridden below. In a race, the style
        // selects the speed and the flash count (Cautious −20/1, Normal −50/2, Aggressive −90/3).
        float rotDelta = 20;
        if (rcObjectMgr.gameController.CurrentMode == rcModeBase.Mode.Screen_PlayRace) {
            rcRTMRacer.DrivingStyle playerDrivingStyle = rcRTMRacer.DrivingStyle.Normal;
			
            // Syncs the tracked style on the first race frame so entering a race does not fire a
            // flash.
            if(firstFrame_Screen_PlayRace){
                firstFrame_Screen_PlayRace = false;
                last_rtmRacerDrivingStyle = playerDrivingStyle;
            }
            
            int flashCount = 2;
            switch (playerDrivingStyle) {
            case rcRTMRacer.DrivingStyle.Cautious:
                rotDelta = -20;
                flashCount = 1;
                break;
            case rcRTMRacer.DrivingStyle.Normal:
                rotDelta = -50;
                flashCount = 2;
                break;
            case rcRTMRacer.DrivingStyle.Aggressive:
                rotDelta = -90;
                flashCount = 3;
                break;
            }

            if (last_rtmRacerDrivingStyle != playerDrivingStyle) {
                StartCoroutine(StartClockFlash(flashCount));
            }
            last_rtmRacerDrivingStyle = playerDrivingStyle;
        }
        else
        {
            // Leaving the race clears the first-frame flag and stops any flash. The hand turns at
            // 90°/s once repair reaches 1.0.
            firstFrame_Screen_PlayRace = true;
            StopClockFlash();
			if (actualRepair >= 1.0f)
				rotDelta = 90;
        }


        handRot += Time.unscaledDeltaTime * rotDelta;

		// Wraps the angle into 0 to 360. At exactly full repair the hand stops at 360 instead of
		// wrapping.
		if ((handRot<0)) {
			handRot+=360;
		}
		
		if((handRot>360)) {
			if(actualRepair==1.0f) {
	            handRot=360;	// Clamp the max range			
			} else {
				handRot-=360;
			}
		}
		
        Vector3 rot = new Vector3(0.0f, 0.0f, handRot);
		clockHand.transform.rotation = Quaternion.Euler(rot);
	}

	bool flashingClock = false;
	/// <summary>
	/// The flag lets only one flash run at a time. The angle grows 6π per second of scaled time, so
	/// each flash takes 1/3 s. The colour starts at the resting colour (cos 0 = 1) and dips to
	/// white on each cycle. StopClockFlash clears the flag, which also ends a running loop early.
	/// </summary>
	IEnumerator StartClockFlash(int flashCount){
		if (!flashingClock) {
			flashingClock = true;
			Color fashColor = Color.white;
			float finalAngle = Mathf.PI*2*flashCount;
			float angle = 0.0f;
			while (angle < finalAngle && flashingClock) {
				angle += Time.deltaTime*Mathf.PI*6;
				float flash = (Mathf.Cos(angle)+1)*0.5f;
				clockIcon.color = Color.Lerp(fashColor, clockColor, flash);
                clockHand.color = clockIcon.color;
				yield return null;
			}

			StopClockFlash();
		}
	}
	
	void StopClockFlash(){
		clockIcon.color = clockColor;
		clockHand.color = clockColor;
		flashingClock = false;
	}

	/// <summary>
	/// Loads the service pop-up when clicking on the stamina mask.
	/// </summary>
	public void LaunchServicePopup(){
        // Returns without opening anything while popups are blocked, the meter is not clickable, a
        // popup is fully shown, or the buy-currency screen is up.
        if (blockPopup || rcObjectMgr.gameController.StaminaDisplayClickable == false ||
            GameContoller.CommonScreenUI.PopupWindowFullyActive || rcObjectMgr.gameController.CommonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
        {
            return;
        }

        // Also stays closed during a race, every listed micro-game, mode NONE and the
        // service-explanation tutorial step.
        if (GameContoller.CurrentMode == rcModeBase.Mode.NONE ||
            GameContoller.CurrentMode == rcModeBase.Mode.MicroGame_CornerOvertake ||
            GameContoller.CurrentMode == rcModeBase.Mode.MicroGame_PileUpAvoid ||
            GameContoller.CurrentMode == rcModeBase.Mode.MicroGame_PitStopFuel ||
            GameContoller.CurrentMode == rcModeBase.Mode.MicroGame_PitStopTyres ||
            GameContoller.CurrentMode == rcModeBase.Mode.MicroGame_SlipStream ||
            GameContoller.CurrentMode == rcModeBase.Mode.Screen_PlayRace ||
            rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.ServiceExplanation)
        {
            return;
        }

        // We might be trying to launch this PopupWind doo over an existing pop-up so check and deactivate prior to setting active ourselves
        bool dismissPopup = false;
        // Exact comparison: only a value of exactly 1.0 shows the perfect-service OK popup;
        // anything less shows the service popup.
        if (rtmGameData.Instance.user.currentCar.RepairState == 1.0f)
        {
            rcRTMOKPopupData data = new rcRTMOKPopupData("TITLE_SERVICE", Localization.Get("MESSAGING_PERFECTSERVICE"), Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic);
            data.m_OKButtonPressed = GameContoller.CommonScreenUI.DismissPopupWindow;
            if (GameContoller.CommonScreenUI.PopupWindowActive)
            {
                data.invert = GameContoller.CommonScreenUI.PopupWindowControl.Inverted;
                data.m_ActivateImmediate = true;
                data.keepStaffStatus = true;
                GameContoller.CommonScreenUI.PopupWindowControl.m_deactivateImmediate = true; // force the OK popup to move on immediately
                dismissPopup = true; // after the OK popup is up we need to deactivate the current pop-up
            }
            BaseUI.QueuedPopup qp = new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.OK, data);
            GameContoller.CommonScreenUI.AddPopupToQueue(qp);
        }
        else
        {
            rcRTMServicePopupData data = new rcRTMServicePopupData("TITLE_SERVICE");
            data.m_cancelButtonPressed = GameContoller.CommonScreenUI.DismissPopupWindow;
            data.m_serviceGoldButtonPressed = Service;
            data.m_serviceAdvertButtonPressed = ServiceAdvert;
            if (GameContoller.CommonScreenUI.PopupWindowActive)
            {
                data.invert = GameContoller.CommonScreenUI.PopupWindowControl.Inverted;
                data.m_ActivateImmediate = true;
                data.keepStaffStatus = true;
                GameContoller.CommonScreenUI.PopupWindowControl.m_deactivateImmediate = true; // force the service popup to move on immediately
                dismissPopup = true; // after the service up we need to deactivate the current pop-up
            }
            BaseUI.QueuedPopup qp = new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.Service, data);
            GameContoller.CommonScreenUI.AddPopupToQueue(qp);
        }

        // Set this last so that if pop-up active, the pop-up is brought down after the service is launched
        if (dismissPopup)
        {
            GameContoller.CommonScreenUI.DismissPopupWindow();
        }
	}
	
	/// <summary>
	/// Queues a buy popup whose premium button runs Service and whose No button dismisses it. The
	/// flag set below makes the current popup leave at once.
	/// </summary>
	void BuyService(){
        rcRTMBuyPopupData data = new rcRTMBuyPopupData(1, -1, rcRTMEventHub.PurchaseType.service,
			"TITLE_SERVICE", 
			"LABEL_PURCHASE",
            Localization.Get("MESSAGING_LOWSERVICE"), "TITLE_SERVICE", string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic);

        data.m_NoButtonPressed = GameContoller.CommonScreenUI.DismissPopupWindow;
        data.m_PremiumButtonPressed = Service;

        data.m_ActivateImmediate = true;
        data.keepStaffStatus = true;
        GameContoller.CommonScreenUI.PopupWindowControl.m_deactivateImmediate = true; // force the buy popup to move on immediately

		GameContoller.CommonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.Buy, data));

        // Set this last so that if pop-up active, the pop-up is brought down after the service is launched
        if (GameContoller.CommonScreenUI.PopupWindowActive)
        {
            GameContoller.CommonScreenUI.DismissPopupWindow();
        }
	}
	
	/// <summary>
	/// Adds 0.3 repair. Update then animates the meter up to the new value, and the profile is
	/// saved before the analytics events are sent.
	/// </summary>
	void ServiceAdvert(){
		rtmGameData.Instance.user.currentCar.IncRepairState(0.3f);
		
		rcObjectMgr.eventHub.AttemptedToBuyService(true);		
		GameContoller.CommonScreenUI.DismissPopupWindow();
		
		ProfileManager.Instance().Save();

        FuseSDK.RegisterEvent("game", "Service", "Video", "Count", 1);

        rcObjectMgr.googleAnalyticsManager.LogEvent("Advertisement", "Repair_VideoWatched", "Service");
	}

    /// <summary>
    /// The first service is free whatever the currency; after that it needs at least
    /// serviceMaxGoldCost. Without enough currency nothing is repaired, but the event hub still
    /// hears false and the popup closes.
    /// </summary>
    void Service()
    {
        bool bPurchase = false;
        if (ProfileManager.Instance().purseManager.PlayerPremiumCurrency >= rcObjectMgr.playerSettings.serviceMaxGoldCost || rcObjectMgr.playerSettings.hasHadFreeService == false)
        {
            if (rcObjectMgr.playerSettings.hasHadFreeService)
            {
                ProfileManager.Instance().purseManager.SpendPremiumCurrency(rcObjectMgr.playerSettings.serviceMaxGoldCost, "service");

                FuseSDK.RegisterEvent("game", "Service", "Gold", "Cost", rcObjectMgr.playerSettings.serviceMaxGoldCost);
                rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", "Repair_Gold", "Service", rcObjectMgr.playerSettings.serviceMaxGoldCost);
            }
            else
            {
                rcObjectMgr.playerSettings.hasHadFreeService = true;

                FuseSDK.RegisterEvent("game", "Service", "Gold", "Cost", 0);
                rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "Repair_Free", "Service");
            }

            rtmGameData.Instance.user.currentCar.IncRepairState(1.0f);
            bPurchase = true;

            ProfileManager.Instance().Save();
        }
		// Contact the event hub and notify others that we have pressed this button. This will cause the service tutorial to move on
        rcObjectMgr.eventHub.AttemptedToBuyService(bPurchase);
		GameContoller.CommonScreenUI.DismissPopupWindow();
    }

    /// <summary>
    /// Starts the move first and then overwrites the displayed value, so the meter refills from
    /// followerSet while it travels.
    /// </summary>
    public void ExternalLerpAndDie(Vector3 startPos, Vector3 endPos, float followerSet) {	
		gameObject.SetActive(true);
		StartCoroutine(LerpAndDie(startPos, endPos));
		repairStateDisplayed = followerSet;
	}

    /// <summary>
    /// Setting an older value before a repair makes the meter animate up from it.
    /// </summary>
    public void SetRepairFollower(float followerSet) {
        repairStateDisplayed = followerSet;
    }
	
	/// <summary>
	/// Moves linearly over about one second of scaled time; Vector3.Lerp clamps, so the overshoot
	/// of timer past 1 still lands exactly on endPos.
	/// </summary>
	public IEnumerator LerpAndDie(Vector3 startPos, Vector3 endPos){
		float timer = 0;
		while (timer<1) {
			timer += Time.deltaTime;
			transform.position = Vector3.Lerp(startPos, endPos, timer);
			yield return null;	
		}
	}
	
	void OnDestroy(){
		
	}

}
