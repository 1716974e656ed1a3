/*
 * Runs the Go Race menu screen. Entering it turns on the UI root and 3D cameras, reads and clears
 * cross data, and picks which carousel to show, starting unlock animations for newly won
 * championships at most once each. Each frame, UpdateManual handles popup clicks by popup ID, the
 * back, go-race and challenge buttons, challenge onboarding and the carousel manager. A race
 * launch goes through WaitTheGoRace, an optional service popup and the repair-wait coroutines into
 * doGoRace, which starts the championship on race 1 and moves to qualifying or to a car-loan
 * offer. Leaving records the focused carousel item in lastChampionship so the next visit can
 * return to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static rtmStaffEvents;
using Championship = rtmChampionships.Championship;

/// <summary>
/// Screen mode for Mode.Screen_GoRace; cross data written by other screens is read on the first
/// entry frame and then cleared.
/// </summary>
public class rcScreen_GoRace : rcModeBase
{

    //*******************POPUP WINDOW IDs, OPTIONAL QUES*************************
    public enum ePopupWindowID
    {
        /// <summary>
        /// Values are cast to int as popup IDs for ActivatePopupWindow and matched against
        /// PopupWindowID in UpdateManual; IDs without their own case there fall to the default
        /// single-button dismissal.
        /// </summary>
        Challenge,
        Sponsorship,
        Friends,
        NoSelection,
        Dilemna,
        Incident,
        SingleRating,
        DoubleRating,
        SponsorChange,
        Message,
        TutorialStamina,
        TutorialEvents,
        ChampionshipExplanation,
        Service,
        InvitationEvent
    }

    //******************** HELPER CLASSES ********************

    public class UIRaceEventButton
    {
        /// <summary>
        /// Filled in AwakeManual from the SponsorshipEvent button's child label and sprite objects.
        /// </summary>
        public UILabel title;
        public UILabel desc;
        public UISprite background;
        public bool selected;

        /// <summary>
        /// Select and Deselect only flip the flag; they do not change the labels or the sprite.
        /// </summary>
        public void Select()
        {
            selected = true;
        }

        public void Deselect()
        {
            selected = false;
        }
    }

    //******************** INSPECTOR ********************

    public rcGoRace_CarouselManager m_CarouselManager;
    /// <summary>
    /// Refreshed on each entry, and shown or hidden there according to hideSocial.
    /// </summary>
    public rcGoRace_SponsorshipEvent sponsershipEvent;
    /// <summary>
    /// Off from Awake; switched on in the first frame of the entry transition and off when the exit
    /// transition finishes.
    /// </summary>
    public GameObject m_3DNGUICameras;

    /// <summary>
    /// Set on entry when the active championship has ID 1 and its progress race number is 2;
    /// together with SeenChallenge being false it triggers the onboarding popup in UpdateManual.
    /// </summary>
    private bool shouldShowChallengeOnboarding;

    //******************** MEMBERS ********************

    //Stamina bar
    rcRTMStaminaBar serviceMeter;
    /// <summary>
    /// Seconds of real delta time that transitionAfterStaminaDelay accumulates in staminaTimer
    /// before it starts the championship.
    /// </summary>
    float staminaWaitTime = 1f;
    /// <summary>
    /// Starts true, so the sponsorship event object is hidden on entry unless
    /// DebugMenu_Toggle_Social has flipped it.
    /// </summary>
    private bool hideSocial = true;

    /// <summary>
    /// Reset to false on every entry; when true, doGoRace defers to transitionAfterStaminaDelay
    /// instead of starting the race at once.
    /// </summary>
    bool tutorialPopupShown = false;

    /// <summary>
    /// Cached from the game data each time PrepareEvents runs.
    /// </summary>
    rtmChampionship activeChampionship;
    /// <summary>
    /// First entry of GetSponsorEvents, or null when that list is empty.
    /// </summary>
    rtmRaceEvent sponsorEvent;
    rtmRaceEvent friendEvent;

    /// <summary>
    /// Last value given to SetCarouselAllowInput; forced to false on entry so the following call
    /// with true is seen as a change.
    /// </summary>
    bool m_carouselAllowInput = false;

    /// <summary>
    /// Read from the SkipDilemna cross data on entry; when true, the end of the entry transition
    /// does not call CheckIncidentDilemna.
    /// </summary>
    bool skipDilemna = false;

    /// <summary>
    /// -1 means the main carousel. 101 to 103 denote ZalneRen carousel items, not championship ids.
    /// </summary>
    public int lastChampionship = -1;

    UIRaceEventButton sponsorshipButton;
    /// <summary>
    /// Cleared when the entry transition finishes, so the daily challenge check in UpdateManual
    /// runs once per visit.
    /// </summary>
    bool checkedForNewChallenges = false;

    /// <summary>
    /// Reset only on entry, so a second stamina-delay run in the same visit finds the delay already
    /// spent.
    /// </summary>
    float staminaTimer = 0f;
    /// <summary>
    /// Set by doGoRace on the non-special path and cleared on entry; it blocks a second
    /// stamina-delay coroutine and stops the Facebook refresh countdown.
    /// </summary>
    bool isExiting = false;
    /// <summary>
    /// Set by ExternalEnterSpecialRace and cleared on both entry and exit, so it only affects the
    /// launch that set it.
    /// </summary>
    bool enteringSpecialEvent = false;

    /// <summary>
    /// Signature of the accept callback that GotoCarLoan stores under CALLBACK_ON_ACCEPT; it is
    /// bound to StartChampionship.
    /// </summary>
    public delegate void OnAcceptLoanCallback();

    public int facebookChallengesRecieved = 0;
    /// <summary>
    /// When true, the next doGoRace clears it and returns before it dismisses popups or starts
    /// anything.
    /// </summary>
    public bool cancelRaceLoad = false;


    /// <summary>
    /// Seconds until the next Facebook challenge refresh. It starts at 0, so the first idle frame
    /// refreshes; after that it is reset to 30 and counts down.
    /// </summary>
    float facebookChallengesRefreshTimer = 0;

    /// <summary>
    /// Initialised from SeenChallenge on entry and set once the onboarding popup has been raised;
    /// it also decides whether the challenge button is visible on entry.
    /// </summary>
    private bool shownChallengeOnboarding = false;

    /// <summary>
    /// Set on entry when a main-carousel unlock animation has been started; it stops
    /// lastChampionship from choosing the carousel in that visit.
    /// </summary>
    private bool m_screenChosen = false;


    /// <summary>
    /// Static and shared by every instance; AnimationCheck writes it on each fully active frame and
    /// IsAnimationPlaying reads it.
    /// </summary>
    private static bool s_AnimationPlaying = false;

    //******************** CACHED STRINGS ********************

    private string localisedEventsTutorialMessage;
    /// <summary>
    /// Filled by cacheTranslatedStrings. Fields named original hold raw localisation keys and the
    /// others hold text already passed through Localization.Get.
    /// </summary>
    private string localisedButtonOK;
    private string localisedAttemptNumber;
    private string originalStatsSponsor;
    private string localisedChangeSponsor;
    private string localisedChangeSponsorBtn;
    private string originalChampionshipStartTitle;
    private string localisedChampionshipProgressText;
    private string originalStaffEventTitle;
    private string localisedContinueButton;
    private string localisedPageTitle;

    //******************** ACCESSORS ********************

    protected override Mode GetMode()
    {
        return Mode.Screen_GoRace;
    }

    protected override string GetLayerName()
    {
        return "Layer_Screen_GoRace";
    }

    //******************** CLASS FUNCTIONS ********************

    //------------------------------------------------------------
    //Function: AwakeManual
    //Use: Derived, called at time of Unity Awake().
    //------------------------------------------------------------

    private GameObject goRaceUIRoot;
    /// <summary>
    /// Shown on entry only when the challenge onboarding has already been seen.
    /// </summary>
    public GameObject goRaceChallengeButton;
    /// <summary>
    /// Hides the sibling GoRaceUIRoot and sets this screen's flags before base.AwakeManual runs. It
    /// then wires the sponsorship button from the UI panel, wakes the carousel manager and hides
    /// the 3D cameras until the screen is entered. Transform.Find returns null for a missing path,
    /// so a renamed child makes the following .gameObject or GetComponent access throw.
    /// </summary>
    public override void AwakeManual()
    {
        goRaceUIRoot = transform.parent.Find("GoRaceUIRoot").gameObject;
        goRaceUIRoot.SetActive(false);
        hasCheckerBackground = false;
        // Back presses are handled in UpdateManual, which either leaves the screen or returns to
        // the main carousel.
        overrideBackButton = true;

        base.AwakeManual();

        sponsorshipButton = new UIRaceEventButton();
        Transform eventTransform = thisUI.uiPanel.transform.Find("Anchor Centre").Find("Additional Races/SponsorshipEvent").Find("Button");
        sponsorshipButton.title = eventTransform.Find("lbl_EventTitle").GetComponent<UILabel>();
        sponsorshipButton.desc = eventTransform.Find("lbl_EventDesc").GetComponent<UILabel>();
        sponsorshipButton.background = eventTransform.Find("spr_EventBg").GetComponent<UISprite>();

        m_CarouselManager.AwakeManual();

        m_3DNGUICameras.gameObject.SetActive(false);

        // The stamina bar belongs to the shared top section; each entry sets its visibility from
        // the tutorial progress.
        serviceMeter = commonScreenUI.topSection.transform.FindChild("Stamina Display").GetComponent<rcRTMStaminaBar>();
    }

    /// <summary>
    /// Forwards Start to the base first and then to the carousel manager, in the same order as
    /// AwakeManual.
    /// </summary>
    public override void StartManual()
    {
        base.StartManual();
        m_CarouselManager.StartManual();
    }

    /// <summary>
    /// Called each frame while the TutorialStamina popup is fully shown. On confirm it marks the
    /// tutorial seen and complete, dismisses the popup and resumes the race flow through
    /// WaitTheGoRace, which first waits for the popup to close.
    /// </summary>
    private void TutorialStaminaPopupLogic()
    {
        if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
        {
            rcTutorialController.Instance().UserSeenCurrentTutorial();
            rcTutorialController.Instance().CompleteCurrentTutorial();

            commonScreenUI.DismissPopupWindow();

            StartCoroutine(WaitTheGoRace(1));
        }
    }

    /// <summary>
    /// Only dismisses the popup on confirm; unlike the stamina tutorial, it does not go on to the
    /// race.
    /// </summary>
    private void TutorialEventsPopupLogic()
    {
        if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
        {
            commonScreenUI.DismissPopupWindow();
        }
    }
    

    /// <summary>
    /// Coroutine that polls once per frame until no popup is showing, then auto-transitions to the
    /// given mode.
    /// </summary>
    public IEnumerator GoToRace(rcModeBase.Mode zMode)
    {
        while (commonScreenUI.PopupWindowActive)
        {
            yield return null;
        }

        StartAutoTrans(zMode, false);
    }

    /// <summary>
    /// Raises an OK popup tagged SponsorChange when the team has no active sponsor;
    /// SponsorChangePopupLogic then sends the player to the hire screen.
    /// </summary>
    void CheckSponsorRating()
    {
        if (!rtmGameData.Instance.user.userTeam.sponsorActive)
        {
            rcRTMOKPopupData popupData  = new rcRTMOKPopupData(originalStatsSponsor, localisedChangeSponsor, localisedChangeSponsorBtn, rcRTMStaffTextureManager.StaffMember.Mechanic);
            commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, popupData, (int)ePopupWindowID.SponsorChange);
        }
    }

    /// <summary>
    /// On the single button, writes the sponsor staff type under StaffMemberID for the hire screen
    /// and transitions there.
    /// </summary>
    void SponsorChangePopupLogic()
    {
        if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
        {
            commonScreenUI.DismissPopupWindow();

            gameController.AddCrossData("StaffMemberID", (int)rtmStaff.StaffType.Sponsor);
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            StartAutoTrans(Mode.Screen_Hire_StaffMember, false);
        }
    }

    /// <summary>
    /// Hands a loan offer to later screens through cross-data keys: the tier, the car, the accept
    /// and decline targets, the championship to activate, the StartChampionship callback and
    /// whether the track is the Test1ZalneRen type. It then fades to the black screen, with
    /// Screen_TierGarage named as the next screen. The offer is flagged in
    /// ActiveChampionshipOfferedLoan and saved, so ShouldOfferCarLoan will not raise it again for
    /// this championship.
    /// </summary>
    public void GotoCarLoan(rtmChampionship champ, int carId, Mode modeOnDecline)
    {
        rcObjectMgr.gameController.AddCrossData("TIER", champ.ChampionshipID);
        rcObjectMgr.gameController.AddCrossData("LOANOFFER", carId);
        rcObjectMgr.gameController.AddCrossData("SCREEN_AFTER_DECISION_ACCEPT", Mode.Screen_Qualify);
        rcObjectMgr.gameController.AddCrossData("SCREEN_AFTER_DECISION_DECLINE", modeOnDecline);
        rcObjectMgr.gameController.AddCrossData("SET_ACTIVE_CHAMP_ON_ACCEPT", champ.ChampionshipID);
        rcObjectMgr.gameController.AddCrossData("CALLBACK_ON_ACCEPT", new OnAcceptLoanCallback(StartChampionship));
        rcObjectMgr.gameController.AddCrossData("ISZALNERENCAR", champ.ChampionshipTrack == rcTrackFactory.eTrackType.Test1ZalneRen);
        rcObjectMgr.gameController.AddCrossData("Screen_After_Black", Mode.Screen_TierGarage );
        rcObjectMgr.gameController.AddCrossData("Garbage_Collect", true );

        // The fade starts on whichever mode is current, because this public method can be called
        // while another screen is active.
        rcObjectMgr.gameController.GetMode(rcObjectMgr.gameController.CurrentMode).StartAutoTrans(Mode.Screen_Black, true, 0.5f, false);

        rcObjectMgr.playerSettings.ActiveChampionshipOfferedLoan[champ.ChampionshipID] = true;
		ProfileManager.Instance().Save(false);
    }

    /// <summary>
    /// True only when all of these hold: the active championship names a first-time loan car
    /// (OfferLoanCarFirstTime not -1), GetCarWithID finds that car, the player is on race 1, no
    /// offer has been raised for this championship and the car is not in the player's garage.
    /// Example: on race 1 with an unowned loan car it returns true; once GotoCarLoan has set the
    /// flag it returns false.
    /// </summary>
    bool ShouldOfferCarLoan()
    {
        bool needToOfferCarLoan = false;

        rtmCar carFirstTime = rtmGameData.Instance.ActiveChampionship.OfferLoanCarFirstTime != -1 ? rtmGameData.Instance.cars.GetCarWithID(rtmGameData.Instance.ActiveChampionship.OfferLoanCarFirstTime) : null;

        if( carFirstTime != null )
        {
            int raceNumber = rcObjectMgr.playerSettings.carChampionships[rtmGameData.Instance.ActiveChampionship.ChampionshipID].RaceNumber;
            
            bool alreadyRaised = rcObjectMgr.playerSettings.ActiveChampionshipOfferedLoan[rtmGameData.Instance.ActiveChampionship.ChampionshipID];

            if( !alreadyRaised && rtmGameData.Instance.ActiveChampionship.OfferLoanCarFirstTime != -1 && raceNumber == 1 && !rcObjectMgr.playerSettings.userGarage.Contains(carFirstTime.carID) )
            {
                needToOfferCarLoan = true;
            }
        }

        return needToOfferCarLoan;
    }

    /// <summary>
    /// When a loan is due, a declined offer goes to qualifying if the current car's RepairState is
    /// above 0.45 and to the home garage otherwise. For example, a RepairState of 0.3 sends a
    /// decline to Screen_HomeGarage. With no loan due, it goes straight to qualifying.
    /// </summary>
    void GoToChampOrCarLoan()
    {
        rtmCar carFirstTime = rtmGameData.Instance.ActiveChampionship.OfferLoanCarFirstTime != -1 ? rtmGameData.Instance.cars.GetCarWithID(rtmGameData.Instance.ActiveChampionship.OfferLoanCarFirstTime) : null;

        if( carFirstTime != null && ShouldOfferCarLoan() )
        {
            float minimumConditionForDamaged = 0.45f;
            GotoCarLoan( rtmGameData.Instance.ActiveChampionship, carFirstTime.carID, (rtmGameData.Instance.user.currentCar.RepairState > minimumConditionForDamaged) ? Mode.Screen_Qualify : Mode.Screen_HomeGarage );
        }
        else
        {
            StartAutoTrans(rcModeBase.Mode.Screen_Qualify);
        }
        
    }

    /// <summary>
    /// Coroutine that adds real delta time to staminaTimer until staminaWaitTime has passed, then
    /// waits until no popup is showing. It then starts the championship when on race 1. A special
    /// event is only flagged as in progress; otherwise it fires the qualify event and goes to
    /// qualifying or the loan offer.
    /// </summary>
    IEnumerator transitionAfterStaminaDelay()
    {
        while (staminaTimer < staminaWaitTime)
        {
            staminaTimer += rcGameController.TimeRealDT;
            yield return null;
        }

        while (commonScreenUI.PopupWindowActive)
        {
            yield return null;
        }

        if (tutorialPopupShown)
        {
            commonScreenUI.DismissPopupWindow();
        }

        StartChampionship();

        if (enteringSpecialEvent)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_START_SPECIAL_EVENT");
            rcObjectMgr.playerSettings.specialEvent.inProgress = true;
        }
        else
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_START_QUALIFY");
            GoToChampOrCarLoan();
        }
    }

    /// <summary>
    /// Starts the active championship only when the current car's championship info shows race 1,
    /// so calls on later races do nothing. GotoCarLoan also uses it as the accept callback.
    /// </summary>
    void StartChampionship()
    {
        rtmGameData data   = rtmGameData.Instance;

        if (data.GetCurrentCarChampionshipInfo().RaceNumber == 1)
        {
            data.ActiveChampionship.StartChampionship();
        }
    }

    /// <summary>
    /// Coroutine entry to racing. It waits until no popup is showing and does nothing more if
    /// waitingToGoRace is set. Otherwise it races at once when a car loan is due, or opens the
    /// Service popup, whose four callbacks cancel, race, service for gold, or finish an advert
    /// service.
    /// </summary>
    IEnumerator WaitTheGoRace(float wait)
    {
        while (commonScreenUI.PopupWindowActive)
        {
            yield return null;
        }

        if (!waitingToGoRace)
        {
            // A due loan offer skips the service popup; on the normal path doGoRace reaches
            // GoToChampOrCarLoan, which presents the offer.
            if( ShouldOfferCarLoan() )
            {
            doGoRace();
        }
        else
        {

            // The Service ID has no case of its own in UpdateManual's switch, so only the default
            // branch runs there; the popup's actions come from these callbacks.
            rcRTMServicePopupData popupData = new rcRTMServicePopupData("TITLE_GO_RACE");
            popupData.m_cancelButtonPressed = () =>
            {
                                commonScreenUI.DismissPopupWindow();
                                        };
            popupData.m_raceButtonPressed = () =>
            {
                                doGoRace();
                                        };
            popupData.m_serviceGoldButtonPressed = () =>
            {
                                ServiceAndGo();
                                        };
            popupData.m_serviceAdvertButtonPressed = () =>
            {
                                ServiceAndGoAdvertFinished();
                                        };
            popupData.member = rcRTMStaffTextureManager.StaffMember.Mechanic;

            commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Service, popupData, (int)ePopupWindowID.Service);
            }
        }
    }

    /// <summary>
    /// Queues a Buy popup for one service, and its premium button runs ServiceAndGo. If a popup is
    /// already showing, the new one copies that popup's inversion and keeps the staff status, and
    /// the current popup is set to close immediately and is dismissed after the queueing.
    /// </summary>
    void serviceFromRacePopup()
    {
        rcRTMBuyPopupData popupData = new rcRTMBuyPopupData(1, -1, rcRTMEventHub.PurchaseType.service, "TITLE_SERVICE", "LABEL_PURCHASE", Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY"), "TITLE_SERVICE", string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic);
        popupData.m_NoButtonPressed = () =>
        {
            commonScreenUI.DismissPopupWindow();
        };

        popupData.m_PremiumButtonPressed = () =>
        {
            ServiceAndGo();
        };

        popupData.m_ActivateImmediate = true;
        popupData.blockStaffTextureReload = true;


        if (commonScreenUI.PopupWindowActive)
        {
            popupData.invert = commonScreenUI.PopupWindowControl.Inverted;
            popupData.m_ActivateImmediate = true;
            popupData.keepStaffStatus = true;

            commonScreenUI.PopupWindowControl.m_deactivateImmediate = true;
        }

        commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.Buy, popupData, 0));

        if (commonScreenUI.PopupWindowActive)
        {
            commonScreenUI.DismissPopupWindow();
        }
    }

    /// <summary>
    /// Advert reward path. It dismisses the popup, reports a successful service attempt and saves,
    /// then passes 0.3 to ServiceAndGoRepairWait. The gold path instead passes 1 to IncRepairState
    /// directly and then another 1 through the wait. The view is logged to FuseSDK and Google
    /// Analytics.
    /// </summary>
    void ServiceAndGoAdvertFinished()
    {
        commonScreenUI.DismissPopupWindow();

        rcObjectMgr.eventHub.AttemptedToBuyService(true);
        ProfileManager.Instance().Save(false);
        StartCoroutine(ServiceAndGoRepairWait(0.3f));

        FuseSDK.RegisterEvent("game", "Service", "Video", "Count", 1);
        rcObjectMgr.googleAnalyticsManager.LogEvent("Advertisement", "Repair_VideoWatched_FromSuggest", "Service", 0);
    }

    /// <summary>
    /// Goes ahead when the player can afford serviceMaxGoldCost or has never had a free service.
    /// The first service is free: it sets hasHadFreeService and logs a cost of zero, while later
    /// ones spend the gold. A successful service repairs, dismisses, reports success, saves and
    /// starts the repair wait; if the player cannot pay, it only dismisses and reports failure.
    /// Example: with no gold and hasHadFreeService false, no gold is spent and the next call needs
    /// gold.
    /// </summary>
    void ServiceAndGo()
    {
        if (ProfileManager.Instance().purseManager.HasEnoughPremiumCurrency(rcObjectMgr.playerSettings.serviceMaxGoldCost, true) ||
            !rcObjectMgr.playerSettings.hasHadFreeService)
        {
			if(rcObjectMgr.playerSettings.hasHadFreeService)
			{
            ProfileManager.Instance().purseManager.SpendPremiumCurrencyImmediate(rcObjectMgr.playerSettings.serviceMaxGoldCost, "service");

            FuseSDK.RegisterEvent("game", "Service", "Gold", "Cost", rcObjectMgr.playerSettings.serviceMaxGoldCost);
            rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", "Repair_Gold", "Service", rcObjectMgr.playerSettings.serviceMaxGoldCost);
			}
			else
			{
            rcObjectMgr.playerSettings.hasHadFreeService = true;
            FuseSDK.RegisterEvent("game", "Service", "Gold", "Cost", 0d);
            rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "Repair_Free", "Service", 0);
        }

            rtmGameData.Instance.user.currentCar.IncRepairState(1f);

            commonScreenUI.DismissPopupWindow();
            rcObjectMgr.eventHub.AttemptedToBuyService(true);
            ProfileManager.Instance().Save(false);
            StartCoroutine(ServiceAndGoRepairWait(1));
        }
        else
        {
            commonScreenUI.DismissPopupWindow();
            rcObjectMgr.eventHub.AttemptedToBuyService(false);
        }
    }

    /// <summary>
    /// Passes repairIncrease to IncRepairState and saves, then sets waitingForService, which makes
    /// UpdateManual skip input handling, and waits 2 seconds of scaled time. If the flag is still
    /// set, a RepairState above 0.5 starts the race; otherwise the flag is cleared and
    /// WaitTheGoRace runs again. A RepairState of exactly 0.5 therefore brings the service popup
    /// back. doGoRace clears the flag, so a race that starts during the wait leaves this coroutine
    /// with nothing to do.
    /// </summary>
    IEnumerator ServiceAndGoRepairWait(float repairIncrease)
    {
        rtmGameData.Instance.user.currentCar.IncRepairState(repairIncrease);
        ProfileManager.Instance().Save(false);

        waitingForService = true;

        yield return new WaitForSeconds(2f);

        if (waitingForService)
        {
            if (rtmGameData.Instance.user.currentCar.RepairState > 0.5f)
            {
                doGoRace();
            }
            else
            {
                waitingForService = false;
                StartCoroutine(WaitTheGoRace(0f));
            }
        }
    }

    /// <summary>
    /// Cleared on entry; while true, WaitTheGoRace stops after its popup wait.
    /// </summary>
    bool waitingToGoRace = false;
    /// <summary>
    /// True while a repair wait is pending; during that time UpdateManual only runs auto
    /// transitions.
    /// </summary>
    bool waitingForService = false;

    /// <summary>
    /// Last step before a race. It clears waitingForService so that a pending repair wait stops,
    /// snaps the stamina bar and honours cancelRaceLoad. A special event is flagged as in progress
    /// and its event is fired. Otherwise, after a tutorial popup it defers to
    /// transitionAfterStaminaDelay unless the screen is already exiting. If not, it starts the
    /// championship on race 1, fires the qualify event, writes team and championship levels to the
    /// FPS overlay, and goes to qualifying or the loan offer.
    /// </summary>
    void doGoRace()
    {
        waitingForService = false;

        rcRTMStaminaBar.SnapToTarget();
        if (cancelRaceLoad) { cancelRaceLoad = false; return; }
        if (commonScreenUI.PopupWindowActive)
        {
            commonScreenUI.DismissPopupWindow();
        }

        if (enteringSpecialEvent)
        {
            rcObjectMgr.playerSettings.specialEvent.inProgress = true;

            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_START_SPECIAL_EVENT");
        }
        else
        {
            if (tutorialPopupShown)
            {
                if (!isExiting)
                {
                    StartCoroutine(transitionAfterStaminaDelay());
                }
            }
            else
            {
                rtmGameData data = rtmGameData.Instance;
                if (data.GetCurrentCarChampionshipInfo().RaceNumber == 1)
                {
                    data.ActiveChampionship.StartChampionship();
                }
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_START_QUALIFY");
                rcShowFPS.extraString0 = "Avg Team Level=" + rtmGameData.Instance.user.userTeam.GetTeamAvgLevel() + ". Champ Level=" + data.ActiveChampionship.ChampStaffXP;
                GoToChampOrCarLoan();
            }

            // Set on both non-special branches; it stays set until the next entry, so later calls
            // in this visit start no further stamina-delay coroutine.
            isExiting = true;
        }
    }

    void GoToChamp()
    {
    }

    /// <summary>
    /// Passes the tier through cross data and fades to the black screen, with Screen_TierGarage
    /// named as the next screen. ISPREVIEW is written only when it is true, so in other cases the
    /// key is absent rather than false.
    /// </summary>
    public void GoToTierGarage(int zTierID, bool isPreview)
    {
        gameController.AddCrossData("TIER", zTierID);

        if (isPreview)
        {
            gameController.AddCrossData("ISPREVIEW", true);
        }

        rcObjectMgr.gameController.AddCrossData("Screen_After_Black", Mode.Screen_TierGarage);
        rcObjectMgr.gameController.AddCrossData("Garbage_Collect", true );

        rcObjectMgr.gameController.GetMode(rcObjectMgr.gameController.CurrentMode).StartAutoTrans(Mode.Screen_Black, true, 0.5f, false);
    }

    /// <summary>
    /// Starts the same flow that the stamina tutorial confirm uses, through WaitTheGoRace.
    /// </summary>
    public void GoToRace()
    {
		StartCoroutine(WaitTheGoRace(1));
    }

    //------------------------------------------------------------
    //Function: UpdateManual
    //Use: Derived, called every frame.
    //------------------------------------------------------------

    public override void UpdateManual(float zRealDT, float zDT)
    {
        // While the screen is fully active, each frame re-enables the bottom grid input, which the
        // first entry frame disabled, and refreshes the animation flag. If no service wait is
        // pending, a fully shown popup is handled by its ID and carousel input is held off. With
        // no popup, the buttons, the onboarding, the daily challenge check, the carousel update
        // and the Facebook actions run. In every other case the auto transition advances.
        base.UpdateManual(zRealDT, zDT);

        if( FullyActive )
        {
            rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(true);
            AnimationCheck();
        }

        if (FullyActive && !waitingForService)
        {
            if (commonScreenUI.PopupWindowActive)
            {
                if (commonScreenUI.PopupWindowFullyActive)
                {

                    switch (commonScreenUI.PopupWindowID)
                    {
                        // Dilemna, Incident and the two rating IDs have empty cases, which keeps
                        // them out of the default dismissal.
                        case (int)ePopupWindowID.Dilemna:
                        break;

                        case (int)ePopupWindowID.Incident:
                        break;

                        case (int)ePopupWindowID.SingleRating:
                        break;
                        case (int)ePopupWindowID.DoubleRating:
                        break;

                        case (int)ePopupWindowID.SponsorChange:
                        SponsorChangePopupLogic();
                        break;
                        case (int)ePopupWindowID.TutorialStamina:
                        TutorialStaminaPopupLogic();
                        break;
                        case (int)ePopupWindowID.TutorialEvents:
                        TutorialEventsPopupLogic();
                        break;
                        case (int)ePopupWindowID.ChampionshipExplanation:
                        seenChampionshipExplanation();
                        break;
                        // The challenge onboarding popup is raised with this ID; its own
                        // m_OKButtonPressed callback closes it.
                        case (int)ePopupWindowID.InvitationEvent:
                        swapInvitiationMessages();
                        break;

                        // Any other ID, for example Message, Service or the 0 used by queued and
                        // special-race popups, is dismissed by the single popup button.
                        default:
                        if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
                        {
                            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                            commonScreenUI.DismissPopupWindow();
                        }
                        break;
                    }

                }

                // Runs on every popup frame, including while the popup is still animating in.
                SetCarouselAllowInput(false);
            }
            else
            {
                // Back is ignored while an ad is pending, the buy-currency panel is up or the
                // screen wiper is animating. On a sub-carousel it returns to the main carousel;
                // only on the main carousel does it leave through BackButton.
                if( commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Back) 
                    && !rcObjectMgr.fuseManager.WaitingToShowAd
                    && !commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen
                    && !commonScreenUI.ScreenWiper.AnimsInProgress )
                {
                    if( m_CarouselManager.IsMainScreen() )
                    {
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
                        BackButton();
                    }
                    else
                    {
                        m_CarouselManager.TrainsitionBackToMain();
                    }
                }
                else if( commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.GoRace) 
                    && !rcObjectMgr.fuseManager.WaitingToShowAd
                    && !commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen
                    && !commonScreenUI.ScreenWiper.AnimsInProgress)
                {
                    // Go Race only returns to the main carousel from a sub-carousel; on the main
                    // carousel this branch does nothing.
                    if( !m_CarouselManager.IsMainScreen() )
                    {
                        m_CarouselManager.TrainsitionBackToMain();
                    }
                }
                else if( thisUI.OnClicks.Contains(rcRTMButton.eButton.Common_Challenges))
                {
                    rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                    StartAutoTrans( Mode.Screen_Challenges );
                }

                // Onboarding needs the entry flag, SeenChallenge false, no popup raised yet this
                // visit and no running carousel animation. Because shownChallengeOnboarding is
                // then set, the popup appears at most once per visit.
                if( shouldShowChallengeOnboarding && !rcObjectMgr.playerSettings.SeenChallenge && !shownChallengeOnboarding && !m_CarouselManager.IsRunningAnimation())
                {
                    rcObjectMgr.fuseManager.PostUserFunnelEvent("Show Challenges Onboarding", false);

                    rcRTMOKPopupData popupData  = new rcRTMOKPopupData("TITLE_CHALLENGES", Localization.Get("CHALLENGE_ONBOARDING"), localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Sponsor);
                    popupData.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
                    commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, popupData, (int)ePopupWindowID.InvitationEvent);

                    shownChallengeOnboarding = true;
                }
                else if( !checkedForNewChallenges && shownChallengeOnboarding && !m_CarouselManager.IsRunningAnimation() )
                {
                    rcObjectMgr.playerSettings.CreateDailyChallenge( false );
                    checkedForNewChallenges                 = true;

                    if( rcObjectMgr.playerSettings.ShouldShowNewChallengesScreen() )
                    {
                        StartAutoTrans( Mode.Screen_Challenges );
                    }
                    rcObjectMgr.playerSettings.lastDailyChallengeCheckTime = System.DateTime.Now;
                    rcObjectMgr.playerSettings.lastDailyChallengeCreateTime = System.DateTime.Now;
                    ProfileManager.Instance().Save(false); 
                }

                DoCommonButtons();

                m_CarouselManager.UpdateManual( zRealDT, zDT );
                // Carousel input follows the buy-currency panel each frame; while the panel is up,
                // thisUI clicks are cleared below.
                SetCarouselAllowInput( !commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen );
            
                if( !commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen )
                {
                    if( thisUI.OnClicks.Contains( rcRTMButton.eButton.FacebookSignIn ) )
                    {
                        rcObjectMgr.facebookManager.FacebookManager.Go();
                        rcObjectMgr.facebookManager.FacebookManager.StartLogin(false);
                    }
                    else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Statistics ) )
                    {
                        // Standings need championship progress past race 1; with no active
                        // championship, or on race 1, a Message popup shows the championship
                        // progress text instead.
                        if(rtmGameData.Instance.ActiveChampionship != null && rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber > 1)
                        {
                            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_START_QUALIFY");
                            StartAutoTrans( Mode.Screen_StandingsChampionship);
                        }
                        else
                        {
                            rcRTMOKPopupData popupData = new rcRTMOKPopupData(originalChampionshipStartTitle, localisedChampionshipProgressText, localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic);
                            commonScreenUI.ActivatePopupWindow( BaseUI.ePopupWindowType.OK, popupData, (int)ePopupWindowID.Message );
                        }
                    }
                    else if (!isExiting)
                    {
                        // Refreshes Facebook challenges at most every 30 seconds of scaled time.
                        // The countdown runs only in this idle, non-exiting branch, so it pauses
                        // while a popup or the buy panel is up.
                        if (facebookChallengesRefreshTimer <= 0)
                        {
                            rcObjectMgr.facebookManager.FacebookManager.RefreshChallenges();
                            facebookChallengesRefreshTimer = 30;
                        }
                        facebookChallengesRefreshTimer -= Time.deltaTime;
                    }
                }
                else
                {
                    thisUI.OnClicks.Clear();
                }
            }
        }
        else
        {
            RunAutoTrans(zRealDT);
        }
    }

    /// <summary>
    /// true restores the cached localised page title; false sets zNewTitle, which defaults to
    /// empty.
    /// </summary>
    public void ChangeTitle(bool zToDefault, string zNewTitle = "")
    {
        commonScreenUI.SetPageTitle
        ( 
          zToDefault ?
          localisedPageTitle :
          zNewTitle
        );
    }

    private void swapInvitiationMessages()
    {

    }

    /// <summary>
    /// Stores the requested state in m_carouselAllowInput only when it differs from the stored
    /// value.
    /// </summary>
    private void SetCarouselAllowInput(bool allowInput)
    {
        if (m_carouselAllowInput != allowInput)
        {
            m_carouselAllowInput = allowInput;
        }
    }

    /// <summary>
    /// On the single button, completes the current tutorial step and dismisses the explanation
    /// popup.
    /// </summary>
    private void seenChampionshipExplanation()
    {
        if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

            rcTutorialController.Instance().CompleteCurrentTutorial();

            commonScreenUI.DismissPopupWindow();
        }
    }

    /// <summary>
    /// Marks the next launch as a special event and starts WaitTheGoRace; the next entry or exit
    /// transition clears the mark.
    /// </summary>
    public void ExternalEnterSpecialRace()
    {
        enteringSpecialEvent = true;
        StartCoroutine(WaitTheGoRace(1));
    }

    /// <summary>
    /// Uses popup ID 0, which equals Challenge, so UpdateManual applies the default single-button
    /// dismissal to it.
    /// </summary>
    public void LaunchSpecialRaceConfirmPopup(rcRTMSpecialRaceYNPopupData popupData)
    {
        commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.SpecialRaceConfirm, popupData, 0 );
    }

    //------------------------------------------------------------
    //Function: DeselectAll
    //Use: Deselects all UI elements.
    //------------------------------------------------------------

    void DeselectAll()
    {
        sponsorshipButton.Deselect();
    }

    //------------------------------------------------------------
    //Function: PrepareEvents
    //Use: Refreshes all interface elements (for when transition is
    //complete.)
    //------------------------------------------------------------

    void PrepareEvents()
    {
        activeChampionship = rtmGameData.Instance.ActiveChampionship;
        if (activeChampionship != null)
        {
            string champNewDesc = Localization.Get("CHAMPIONSHIP_EVENT_CONTINUE") + "\n";
            // Car types without a case add nothing after the newline.
            switch( rtmGameData.Instance.user.currentCar.carType )
            {
                case rtmCar.CarTypes.TOURING:
                champNewDesc += Localization.Get("CHAMPIONSHIP_GRAND") + "";
                    break;
                case rtmCar.CarTypes.GT:
                champNewDesc += Localization.Get("CHAMPIONSHIP_LEMANS") + "";
                    break;
                case rtmCar.CarTypes.HYPER:
                champNewDesc += Localization.Get("CHAMPIONSHIP_OPEN") + "";
                    break;
                case rtmCar.CarTypes.COMPACT:
                champNewDesc += Localization.Get("CHAMPIONSHIP_TOURING") + "";
                    break;
            }

            // localisedAttemptNumber is used as a format string, with the championship attempt
            // count as its single argument.
            champNewDesc = champNewDesc + "\n" + string.Format(localisedAttemptNumber, rtmGameData.Instance.GetCurrentCarChampionshipInfo().ChampionshipAttempt);
        }

        // The sponsorship button shows the first sponsor event's name; an empty list gives the
        // no-race text and clears sponsorEvent.
        List<rtmRaceEvent> lcRaceEvents = rtmGameData.Instance.GetSponsorEvents();
        if (lcRaceEvents.Count > 0)
        {
            sponsorEvent = lcRaceEvents[0];

            sponsorshipButton.desc.text = sponsorEvent.raceEventName;
        }
        else
        {
            // No sponsors?
            sponsorshipButton.desc.text = Localization.Get("DESCRIPTION_NO_RACE_AVAILABLE");
            sponsorEvent = null;
        }
    }

    //------------------------------------------------------------
    //Function: Transition
    //Use: Derived, allows for a custom transition-between-screens.
    //------------------------------------------------------------

    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
    {
        // A positive zDirection means entering. The first entry frame resets per-visit state,
        // picks the carousel, reads and clears cross data and refreshes the UI; the last entry
        // frame may raise a staff event. When leaving, the first frame hides the mode objects, and
        // the last frame records the carousel position unless the next mode is qualifying, then
        // turns off the UI root and cameras.
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

        if (zDirection > 0)
        {
            if (zFirstFrame)
            {
                rcObjectMgr.gameController.CommonScreenUI.DeactivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, (int)Mode.Screen_GoRace, true);
                rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(false);

                m_3DNGUICameras.SetActive(true);

                // Example: championship ID 1 with progress race number 2 enables the onboarding;
                // any other pair disables it.
                shouldShowChallengeOnboarding = rtmGameData.Instance.ActiveChampionship.ChampionshipID == 1 && rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber == 2;
                shownChallengeOnboarding = rcObjectMgr.playerSettings.SeenChallenge;

                goRaceChallengeButton.gameObject.SetActive(shownChallengeOnboarding);

                // Change tutorial status
                if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.BuyCar))
                {
                    rcTutorialController.Instance().CompleteCurrentTutorial();
                }
                else if ( !rcTutorialController.Instance().IsTutorialComplete() && rcTutorialController.Instance().IsTutorialChampionshipComplete() )
                {
                    rcTutorialController.Instance().RemoveCurrentHighlight(true);
                }

                // Cleared first so that the following call with true counts as a change and is
                // stored.
                m_carouselAllowInput = false;

                SetCarouselAllowInput(true);

                goRaceUIRoot.SetActive(true);
                modeGameObjectsContainer.gameObject.SetActive(true);

                m_screenChosen = false;

                // Each Done check marks its flag as it reads it, so each unlock plays once. Both
                // main-carousel unlocks can start in the same entry.
                if (rcObjectMgr.playerSettings.doGoRaceUnlockAnimations)
                {
                    if( rcObjectMgr.playerSettings.ChampionshipsWon.Contains( (int)Championship.Champ1_Compact ) && !ZalneRenSpeedwayUnlockAnimationDone() )
                    {
                        ((rcGoRace_MainCarouselManager)m_CarouselManager.m_Carousels[0]).DoZalneRenSpeedwayUnlock();
                        m_screenChosen = true;
                    }

                    if( rcObjectMgr.playerSettings.ChampionshipsWon.Contains( (int)Championship.Champ2_Touring ) && !ClassicsUnlockAnimationDone() )
                    {
                        ((rcGoRace_MainCarouselManager)m_CarouselManager.m_Carousels[0]).DoClassicsUnlock();
                        m_screenChosen = true;
                    }

                    // Receives lastChampionship as it was left on the previous exit, before cross
                    // data can replace it below.
                    UnlockSeriesAnimationCheck(lastChampionship);
                }

                // Returns to item 103 rather than 102 until hasPlayedZalneRenSlalomChallenge is
                // set.
                if(!rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomChallenge && lastChampionship == 102)
                {
                    lastChampionship = 103;
                }

                // Cross data overrides the saved value; it has to be read before ClearCrossData
                // below removes every key.
                if (gameController.GetCrossData("LastChampionship") != null)
                {
                    lastChampionship = (int)gameController.GetCrossData("LastChampionship");
                }

                // Don't show the dilemma select window after certain screens
                skipDilemna = false;
                if (gameController.GetCrossData("SkipDilemna") != null)
                {
                    skipDilemna = (bool)gameController.GetCrossData("SkipDilemna");
                }

                int gotoUnlockedChampionship = -1; 
                if (gameController.GetCrossData("GotoUnlockedChamp") != null)
                {	
                    gotoUnlockedChampionship = (int)gameController.GetCrossData("GotoUnlockedChamp");
                }

                // Priority: the saved or passed lastChampionship, unless an unlock animation chose
                // the screen; then GotoUnlockedChamp with animation; otherwise the main carousel.
                // Example: lastChampionship 102 with no unlock started calls
                // SetCurrentCarousel(102).
                if (lastChampionship != -1 && !m_screenChosen)
                {
                    m_CarouselManager.ActivateActiveCarousel(false);

                    m_CarouselManager.SetCurrentCarousel(lastChampionship);
                }
                else if (gotoUnlockedChampionship != -1)
                {
                    m_CarouselManager.ActivateActiveCarousel(false);
                    m_CarouselManager.SetCurrentCarouselWithAnimation(gotoUnlockedChampionship);
                }
                else
                {
                    m_CarouselManager.ActivateActiveCarousel(true);
                }

                // Removes every cross-data key, including those this screen does not read, so the
                // values passed for this entry are consumed.
                gameController.ClearCrossData();


                // Per-visit launch state is reset here, so an exit lock or special-event flag from
                // the previous visit does not carry over.
                isExiting = false;
                enteringSpecialEvent = false;
                staminaTimer = 0;


                PrepareEvents();

                commonScreenUI.DisplayBackbutton(false);

                DeselectAll();
                ChangeTitle(true );
                commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
                tutorialPopupShown = false;

                if (sponsershipEvent != null)
                {
                    sponsershipEvent.RefreshDisplay();
                }

                commonScreenUI.mainButtonGrid.SelectButton((int)Mode.Screen_GoRace);

                // The stamina meter only appears once the tutorial is past the
                // ServiceExplanation stage.
                serviceMeter.gameObject.SetActive(rcTutorialController.Instance().CurrentTutorialState > rcTutorialController.TutorialState.ServiceExplanation);

                facebookChallengesRecieved = 0;
                waitingToGoRace = false;

                sponsershipEvent.gameObject.SetActive(!hideSocial);

                // refresh facebook data
                if (rcObjectMgr.playerSettings.loggedIntoFacebook)
                {
                    rcObjectMgr.facebookManager.FacebookManager.RefreshData();
                    rcObjectMgr.facebookManager.FacebookManager.RefreshChallenges();
                }
            }

            // Staff incidents and dilemmas can appear only once Champ2_Touring is unlocked, no
            // carousel animation is running and the previous screen did not ask to skip them.
            if (zDone)
            {
                if (rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)Championship.Champ2_Touring) && !m_CarouselManager.IsRunningAnimation())
                {
                    if (!skipDilemna)
                    {
                        CheckIncidentDilemna();
                    }
                }

                if (!rcObjectMgr.eventHub.usedChampionshipIntroduction)
                {
                    rcObjectMgr.eventHub.usedChampionshipIntroduction = true;
                }

                // Lets UpdateManual run its daily challenge check once in this visit.
                checkedForNewChallenges = false;
            }
        }
        else
        {
            if (zFirstFrame)
            {
                enteringSpecialEvent = false;
                modeGameObjectsContainer.gameObject.SetActive(false);
            }

            if (zDone)
            {
                m_CarouselManager.MoveAwayFromInfoPane();
                m_CarouselManager.DeactivateActiveCarousel();
                goRaceUIRoot.SetActive(false);
                // Going to qualifying keeps lastChampionship as it was instead of recomputing it
                // from the focused item.
                if (zToMode != Mode.Screen_Qualify)
                {
                    lastChampionship = CalculateLastChampionship();
                    if (rcTutorialController.Instance().IsTutorialChampionshipComplete() && !rcTutorialController.Instance().IsTutorialComplete())
                    {
                        rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, (int)Mode.Screen_GoRace);
                    }
                }

                m_3DNGUICameras.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps the focused carousel item to the value stored in lastChampionship. The main carousel
    /// gives -1, and any focused championship other than Champ1_Compact gives its number.
    /// Champ1_Compact gives its number on the champs carousel, focus index plus 101 on the ZalneRen
    /// carousel, and -1 elsewhere. Example: focus index 1 on the ZalneRen carousel gives 102.
    /// </summary>
    private int CalculateLastChampionship()
    {
        rcGoRace_CarouselManager.CarouselType type = m_CarouselManager.GetCurrentCarousel();
        int focusIndex = m_CarouselManager.m_Carousels[(int)type].FocusItemIndex;

        if (type == rcGoRace_CarouselManager.CarouselType.MainCarousel)
        {
            return -1;
        }

        rtmChampionships.Championship champ = m_CarouselManager.m_Carousels[(int)type].m_Carousel.m_CarouselItems[focusIndex].GetComponent<rcGoRace_ChampionshipButton_V2>().m_Championship;

        if (champ != rtmChampionships.Championship.Champ1_Compact)
        {
            return (int)champ;
        }

        if (type == rcGoRace_CarouselManager.CarouselType.ChampsCarousel)
        {
            return (int)champ;
        }

        if (type == rcGoRace_CarouselManager.CarouselType.ZalneRenCarosuel)
        {
            return focusIndex + 101; //Hack to set 102 for Track day and 103 for Slalom
        }

        return -1;
    }

    /// <summary>
    /// Switches to the main carousel and calls ChangeImmediateSelection(0) on it.
    /// </summary>
    public void GoBackToTopLevelCarousel()
    {
        m_CarouselManager.ChangeCarousel(rcGoRace_CarouselManager.CarouselType.MainCarousel);
        m_CarouselManager.m_Carousels[0].ChangeImmediateSelection(0);
    }

    /// <summary>
    /// Acts only when no popup is up and a staff event is waiting. An incident becomes a
    /// SingleRating popup tagged Incident, passed in QueuedPopup form, and a dilemma becomes a
    /// DoubleChoiceRating popup tagged Dilemna. Both clear autoButtonCheck before the popup is
    /// shown.
    /// </summary>
    private void CheckIncidentDilemna()
    {
        if (!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive && rcObjectMgr.playerSettings.staffEventManager.eventWaiting)
        {
            rtmStaffEvents.StaffEvent lcEvent = rtmGameData.Instance.GetNextStaffEvent();
            // The countdown advances as soon as an event is taken, whatever its type. Types other
            // than incident and dilemna show no popup.
            rcObjectMgr.playerSettings.staffEventManager.IncCountdown();


            if (lcEvent.eventType == rtmStaffEvents.StaffEventType.incident)
            {
                autoButtonCheck = false;
                StaffAccident accident = lcEvent as StaffAccident;
                rcRTMSingleRatingPopupData popupData = new rcRTMSingleRatingPopupData(originalStaffEventTitle, accident, localisedContinueButton);

                commonScreenUI.ActivatePopupWindow(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.SingleRating, popupData, (int)ePopupWindowID.Incident));
            }
            else if (lcEvent.eventType == rtmStaffEvents.StaffEventType.dilemna)
            {
                autoButtonCheck = false;
                StaffDilemna dilemna = lcEvent as StaffDilemna;
                rcRTMDoubleChoicePopupData popupData = new rcRTMDoubleChoicePopupData(originalStaffEventTitle, dilemna);

                commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.DoubleChoiceRating, popupData, (int)ePopupWindowID.Dilemna);
            }
        }
    }

    //------------------------------------------------------------
    //Function: DebugMenu_Toggle_Social
    //Use: Toggles the visibility of the social elements.
    //------------------------------------------------------------

    public void DebugMenu_Toggle_Social()
    {
        // Flips hideSocial and sets this component's own GameObject active when social is shown
        // and inactive when it is hidden; the sponsorship object follows on the next entry.
        hideSocial = !hideSocial;
        gameObject.SetActive(!hideSocial);
    }

    /// <summary>
    /// Reports whether the locked-state component on the championship's carousel item has already
    /// run its unlock animation, and marks it as run if it has not, so every call is also a
    /// one-time claim. Items on carousel 5 use the MEvent setter and all others use the Champ
    /// setter. Example: championship 2 maps to carousel 1, item 1.
    /// </summary>
    private bool HasUnlockAnimationBeenRun( int newChampionship )
    {
        bool hasRun = false;

        int carouselNumber = this.GetCarouselNumber(newChampionship);
        int itemNumber = this.GetCarouselItemNumber(newChampionship);

        if (carouselNumber == 5)
        {
            hasRun = ((rcGoRace_ChampionshipButton_V2)m_CarouselManager.m_Carousels[carouselNumber].m_Carousel.m_CarouselItems[itemNumber]).m_displayStates[0].GetComponent<rcGoRace_LockedSetter_MEvent_V2>().m_unlockAnimationRun;
        }
        else
        {
            hasRun = ((rcGoRace_ChampionshipButton_V2)m_CarouselManager.m_Carousels[carouselNumber].m_Carousel.m_CarouselItems[itemNumber]).m_displayStates[0].GetComponent<rcGoRace_LockedSetter_Champ_V2>().m_unlockAnimationRun;
        }

        if( !hasRun )
        {
            if (carouselNumber == 5)
            {
                ((rcGoRace_ChampionshipButton_V2)m_CarouselManager.m_Carousels[carouselNumber].m_Carousel.m_CarouselItems[itemNumber]).m_displayStates[0].GetComponent<rcGoRace_LockedSetter_MEvent_V2>().m_unlockAnimationRun = true;
            }
            else
            {
                ((rcGoRace_ChampionshipButton_V2)m_CarouselManager.m_Carousels[carouselNumber].m_Carousel.m_CarouselItems[itemNumber]).m_displayStates[0].GetComponent<rcGoRace_LockedSetter_Champ_V2>().m_unlockAnimationRun = true;
            }
        }

        return hasRun;
    }

    /// <summary>
    /// Reads display state 3 of main carousel item 1. If it has not run, it marks items 1 and 2 as
    /// run and returns false, so the caller plays the unlock once.
    /// </summary>
    private bool ZalneRenSpeedwayUnlockAnimationDone()
    {
        rcGoRace_ChampionshipButton selectedChamp = (rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[1];

        bool alreadyRun = selectedChamp.m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun;

        if( !alreadyRun )
        {
            ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[1]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;
            ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[2]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern as the speedway check, keyed on main carousel item 3 and marking items 3 and 4.
    /// </summary>
    private bool ClassicsUnlockAnimationDone()
    {
        bool alreadyRun = ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[3]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun;
        if (!alreadyRun)
        {
            ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[3]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;
            ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[4]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;
            return false;
        }
        return true;
    }

    /// <summary>
    /// When the given championship has been won, plays the unlock animation for the next
    /// championship in its series, provided that one is still on race 1 and its animation has not
    /// run. Because &amp;&amp; short-circuits, the run flag is claimed only when the race-1 test
    /// passes. The three ZalneRen series cases pass 2, 2 and 3 to DoChampionshipUnlockAnim.
    /// </summary>
    private void UnlockSeriesAnimationCheck(int championshipNumber)
    {
        if( rcObjectMgr.playerSettings.ChampionshipsWon.Contains( championshipNumber ) )
        {
            switch( championshipNumber )
            {
                case (int)Championship.Champ1_Compact:
                    if(rcObjectMgr.playerSettings.carChampionships[(int)Championship.Champ2_Touring].RaceNumber == 1 && !HasUnlockAnimationBeenRun( (int)Championship.Champ2_Touring ))
                    {
                        ((rcGoRace_ChampsCarouselManager)m_CarouselManager.m_Carousels[this.GetCarouselNumber( (int)Championship.Champ2_Touring )]).DoChampionshipUnlockAnim( (int)Championship.Champ2_Touring );
                    }
                    break;
                case (int)Championship.Champ2_Touring:
                    if(rcObjectMgr.playerSettings.carChampionships[(int)Championship.Champ3_GT].RaceNumber == 1 && !HasUnlockAnimationBeenRun( (int)Championship.Champ3_GT ))
                    {
                        ((rcGoRace_ChampsCarouselManager)m_CarouselManager.m_Carousels[this.GetCarouselNumber( (int)Championship.Champ3_GT )]).DoChampionshipUnlockAnim( (int)Championship.Champ3_GT );
                    }
                        
                    break;
                case (int)Championship.Champ3_GT:
                    if(rcObjectMgr.playerSettings.carChampionships[(int)Championship.Champ4_Hyper].RaceNumber == 1 && !HasUnlockAnimationBeenRun( (int)Championship.Champ4_Hyper ))
                    {
                        ((rcGoRace_ChampsCarouselManager)m_CarouselManager.m_Carousels[this.GetCarouselNumber( (int)Championship.Champ3_GT )]).DoChampionshipUnlockAnim( (int)Championship.Champ4_Hyper );
                    }
                    break;
                case (int)Championship.Champ10_ZalneRenCompactRace:
                    if(rcObjectMgr.playerSettings.carChampionships[(int)Championship.Champ17_ZalneRenTouringRace].RaceNumber == 1 && !HasUnlockAnimationBeenRun( (int)Championship.Champ17_ZalneRenTouringRace ))
                    {
                        ((rcGoRace_ChampsCarouselManager)m_CarouselManager.m_Carousels[this.GetCarouselNumber( (int)Championship.Champ17_ZalneRenTouringRace )]).DoChampionshipUnlockAnim( 2 );
                    }
                    break; 
                case (int)Championship.Champ17_ZalneRenTouringRace:
                    if(rcObjectMgr.playerSettings.carChampionships[(int)Championship.Champ18_ZalneRenGTRace].RaceNumber == 1 && !HasUnlockAnimationBeenRun( (int)Championship.Champ18_ZalneRenGTRace ))
                    {
                        ((rcGoRace_ChampsCarouselManager)m_CarouselManager.m_Carousels[this.GetCarouselNumber( (int)Championship.Champ18_ZalneRenGTRace )]).DoChampionshipUnlockAnim( 2 );
                    }
                        
                    break;
                case (int)Championship.Champ18_ZalneRenGTRace:
                    if(rcObjectMgr.playerSettings.carChampionships[(int)Championship.Champ19_ZalneRenHyperRace].RaceNumber == 1 && !HasUnlockAnimationBeenRun( (int)Championship.Champ19_ZalneRenHyperRace ))
                    {
                        ((rcGoRace_ChampsCarouselManager)m_CarouselManager.m_Carousels[this.GetCarouselNumber( (int)Championship.Champ19_ZalneRenHyperRace )]).DoChampionshipUnlockAnim( 3 );
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a championship number to its index in m_Carousels; numbers not listed give 0, the main
    /// carousel. Example: 101 to 103 map to carousel 2.
    /// </summary>
    private int GetCarouselNumber(int championshipNumber)
    {
        int whichCarousel = 0;
        switch (championshipNumber)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                whichCarousel = 1;
                break;
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 20:
                whichCarousel = 5;
                break;
            case 10:
            case 17:
            case 18:
            case 19:
            case 101:
            case 102:
            case 103:
                whichCarousel = 2;
                break;
            case 12:
            case 13:
            case 14:
                whichCarousel = 4;
                break;
            case 11:
            case 15:
            case 16:
                whichCarousel = 3;
                break;
        }

        return whichCarousel;
    }

    /// <summary>
    /// Gives the championship's position within its carousel; numbers not listed, including 101 to
    /// 103, give 0. Example: 19 is item 6 of carousel 2.
    /// </summary>
    private int GetCarouselItemNumber(int championshipNumber)
    {
        int elementNumber = 0;
        switch (championshipNumber)
        {
            case 0:
            case 1:
                elementNumber = 0;
                break;
            case 2:
                elementNumber = 1;
                break;
            case 3:
                elementNumber = 2;
                break;
            case 4:
                elementNumber = 3;
                break;
            case 5:
                elementNumber = 1;
                break;
            case 6:
                elementNumber = 0;
                break;
            case 7:
                elementNumber = 3;
                break;
            case 8:
                elementNumber = 2;
                break;
            case 9:
                elementNumber = 5;
                break;
            case 10:
                elementNumber = 3;
                break;
            case 11:
                elementNumber = 0;
                break;
            case 12:
                elementNumber = 0;
                break;
            case 13:
                elementNumber = 1;
                break;
            case 14:
                elementNumber = 2;
                break;
            case 15:
                elementNumber = 1;
                break;
            case 16:
                elementNumber = 2;
                break;
            case 17:
                elementNumber = 4;
                break;
            case 18:
                elementNumber = 5;
                break;
            case 19:
                elementNumber = 6;
                break;
            case 20:
                elementNumber = 4;
                break;
        }

        return elementNumber;
    }

    /// <summary>
    /// Static setter, so any caller can change the shared flag that AnimationCheck also writes.
    /// </summary>
    public static void SetAnimationStatus(bool value)
    {
        s_AnimationPlaying = value;
    }
    public static bool IsAnimationPlaying()
    {
        return s_AnimationPlaying;
    }

    /// <summary>
    /// Sets the shared flag to true when the main carousel is about to animate, when any other
    /// carousel has m_isAnimating set (stopping at the first one found), or when the manager
    /// reports animating; otherwise it sets false. Every entry after index 0 is cast to
    /// rcGoRace_ChampsCarouselManager, so the null test only skips empty slots.
    /// </summary>
    public void AnimationCheck()
    {
        //Main Carousel Check
        rcGoRace_MainCarouselManager mainCarousel = (rcGoRace_MainCarouselManager)m_CarouselManager.m_Carousels[0];
        if( mainCarousel.IsAnimatingSoon() )
        {
            SetAnimationStatus( true );
        }
        else
        {
            //if it's not, check the other carousels
            for(int i = 1; i < m_CarouselManager.m_Carousels.Length; i++)
            {
                rcGoRace_ChampsCarouselManager currentCarousel = (rcGoRace_ChampsCarouselManager)m_CarouselManager.m_Carousels[i];
                if(currentCarousel != null)
                {
                    if(currentCarousel.m_isAnimating)
                    {
                        SetAnimationStatus( true );
                        return;
                    }
                }
            }
            if( m_CarouselManager.IsAnimating())
            {
                SetAnimationStatus( true );
            }
            else
            {
            SetAnimationStatus( false );
        }
    }
    }

    /// <summary>
    /// Marks the unlock states of main carousel items 1 to 4 as run and complete and sets
    /// hasDoneUnlockCheck to false, so both Done checks return true on the next entry and those
    /// unlocks are not started.
    /// </summary>
    public void DEBUG_CompleteAllAnimations()
    {
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[1]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[2]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[3]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[4]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationRun = true;

        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[1]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationComplete = true;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[2]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationComplete = true;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[3]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationComplete = true;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[4]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().m_unlockAnimationComplete = true;

        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[1]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().hasDoneUnlockCheck = false;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[2]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().hasDoneUnlockCheck = false;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[3]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().hasDoneUnlockCheck = false;
        ((rcGoRace_ChampionshipButton)m_CarouselManager.m_Carousels[0].m_Carousel.m_CarouselItems[4]).m_displayStates[3].GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>().hasDoneUnlockCheck = false;
    }

    //CACHED STRINGS -----------------------------------------------


    protected override void cacheTranslatedStrings( )
    {
        // The base class calls this; it fills the cached fields that the popups in this class use.
        base.cacheTranslatedStrings();

        localisedButtonOK                       = Localization.Get( "BUTTON_OK" );
        localisedAttemptNumber                  = Localization.Get( "DESCRIPTION_ATTEMPT_NUMBER" );

        // As this is a localisation key directly from the CMS, we can just set it here
        originalStatsSponsor = "STATS_SPONSOR";

        localisedChangeSponsor                  = Localization.Get( "STAFF_CHANGE_SPONSOR_TEXT" );
        localisedChangeSponsorBtn               = Localization.Get( "STAFF_CHANGE_SPONSOR_BUTTON" );
        originalChampionshipStartTitle          = "TITLE_POPUP_START_CHAMPIONSHIP";
        localisedChampionshipProgressText       = Localization.Get( "CHAMPIONSHIP_PROGRESS_POPUP" );
        
        originalStaffEventTitle                 = "STAFF_EVENT_POPUP_TITLE";
        localisedContinueButton                 =Localization.Get( "BUTTON_CONTINUE" );
        
        localisedPageTitle                      = Localization.Get( "TITLE_GO_RACE" );
    }


}
