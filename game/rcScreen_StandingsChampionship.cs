/*
 * Runs the post-race results screen. On entry it applies the finished race to the active
 * championship. It snapshots staff and player XP before and after the rewards, and builds three
 * lists: the race's finishing order and the championship standings before and after the race.
 * Transition prepares labels, textures, replay buttons and the optional slam intro on its first
 * forward frame, and parks the grid, driver picture and championship bar off screen once it
 * completes. UpdateManual plays the intro, wipes the race standings on, and on Right either swaps
 * to championship standings or publishes cross data and moves to the next screen. The gold and
 * advert replay buttons roll progress and repair state back through doReplayRace, and the wipe
 * coroutines sequence themselves through doSkip and m_ScreenWiper.AnimsInProgress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Screen mode registered as Mode.Screen_StandingsChampionship on layer
/// "Layer_Screen_StandingsChampionship"; its state is rebuilt on each forward transition and
/// cleared when a backward transition completes.
/// </summary>
public class rcScreen_StandingsChampionship : rcModeBase
{
    public rcScreenWiper m_ScreenWiper;
    public UIGrid m_Grid;
    public GameObject m_ChampBar;
    public UIWidget m_ChampBarProxyWidget;
    public rcRTMSlamIntro m_SlamIntro;
    public bool m_ShowSlamIntro;
    public UILabel m_ChampionshipLabel;
    public UILabel m_RaceLabel;
    public UISprite m_ManufacSprite;
    public TextureResourceLoader m_WreathTexLoader;
    public UITexture m_TopCarTex;
    public UITexture m_BottomCarTex;
    /// <summary>
    /// Seconds doAnimation_Coroutine waits after starting the race-results wipe before it starts
    /// swapDisplays_Coroutine.
    /// </summary>
    public float m_TimeToDisplayRaceResults = 2.5f;
    /// <summary>
    /// Duration passed to every horizontal wipe; driver and championship-bar wipes are further
    /// delayed by twice (on) or four times (off) m_PerElementEnterDelay.
    /// </summary>
    public float m_ElementEnterTIme = 0.26f;
    /// <summary>
    /// Pause between successive standings rows in the wipe coroutines; skipped entirely once doSkip
    /// is set, so all rows start together.
    /// </summary>
    public float m_PerElementEnterDelay = 0.133f;
    /// <summary>
    /// Wrapper over the grid rows, recreated on each forward first frame; every collider, wipe and
    /// positioning helper iterates its standings list, so it must exist before those run.
    /// </summary>
    rcRTMStandingsBase standings;
    /// <summary>
    /// Race finishing order where list index equals finishing position; filled only when a
    /// championship is active, otherwise loaded from championship standings by Transition.
    /// </summary>
    List<StandingData> raceStandings;
    /// <summary>
    /// Championship standings read before CompleteRace, so they reflect the table as it stood
    /// before this race.
    /// </summary>
    List<StandingData> preRaceStandings;
    /// <summary>
    /// Championship standings after this race; used when swapping from the race list to the
    /// championship list.
    /// </summary>
    List<StandingData> postRaceStandings;
    /// <summary>
    /// Exactly one of these two flags is normally true while the screen is visible: race standings
    /// first, championship standings after the swap; both reset on exit.
    /// </summary>
    bool showingRaceStandings;
    bool showingChampionshipStandings;
    /// <summary>
    /// Set when no results could be built, so pressing Right returns to the mode on top of
    /// gameController.ModeStack instead of moving forward.
    /// </summary>
    bool backtoGoRace;
    /// <summary>
    /// True once RaceNumber equals NumRaces + 1; selects the championship-results screen instead of
    /// the stats flow.
    /// </summary>
    bool isChampionshipCompleted;
    private rcRaceDayManager m_raceDayManager;
    private rcRTMPlayerRacer m_playerRacer;

    /// <summary>
    /// Set on the first forward frame and cleared on the next forward frame.
    /// </summary>
    bool centerStandings;
    bool ignoreRaceStandings;
    /// <summary>
    /// Reset on every forward entry.
    /// </summary>
    bool standingsCentred;
    /// <summary>
    /// One-shot guard so the switch from intro to grid happens once per visit.
    /// </summary>
    bool doneInitialWipe;
    /// <summary>
    /// Set after a replay starts so UpdateManual stops reacting to buttons during the outgoing
    /// transition.
    /// </summary>
    bool doingRaceReplay;
    /// <summary>
    /// Records that the initial x positions were captured; after that, entries move objects off
    /// screen instead of deactivating them.
    /// </summary>
    bool m_screenPosSetUp;

    /// <summary>
    /// True only past the RaceReport tutorial state; decides whether a driver reaction texture is
    /// acquired here and released on exit.
    /// </summary>
    bool m_displayDriverCelebration;
    public GameObject m_CelebrationTexGO;
    UITexture celebrationTexture;
    public UITexture flagTexture;
    string m_localisedNext;
    /// <summary>
    /// Set by TapToContinue and cleared on each forward first frame; while true the wipe coroutines
    /// start rows without waiting between them.
    /// </summary>
    bool doSkip;

    /// <summary>
    /// Car model whose textures are currently held; null means nothing to release, and it is
    /// cleared after each release.
    /// </summary>
    rcVehicleFactory.eCarType? m_loadedCarType;
    // championship autoplay replay data

    rtmChampionshipProgress m_initialChampionshipProgress;
    /// <summary>
    /// Player racer reference saved in doEndOfRace and put back into m_playerRacer by doReplayRace.
    /// </summary>
    rcRTMPlayerRacer preCompletedRacer;


    /// <summary>
    /// Start/new level snapshots filled by doPlayerLevelUp and handed to the next screen by
    /// addCrossDataForRaceStats.
    /// </summary>
    rcScreen_RaceStats.StaffInfo m_driverInfo;
    rcScreen_RaceStats.StaffInfo m_mechanicInfo;
    rcScreen_RaceStats.StaffInfo m_sponsorInfo;
    rcScreen_RaceStats.PlayerRewardInfo m_playerRewardInfo;

    /// <summary>
    /// World x positions captured once after the first completed transition; wipes bring the driver
    /// picture and championship bar back to these.
    /// </summary>
    float m_celebrationTexInitialPos;
    float m_champBarInitialPos;

    //cached strings
    string localisedStartChampionship;
    /// <summary>
    /// Filled by cacheTranslatedStrings; the finish message and race label are assembled from
    /// these.
    /// </summary>
    string localisedFinished;
    string localised1st;
    string localised2nd;
    string localised3rd;
    string localised4th;
    string localisedRace;
    /// <summary>
    /// Both replay labels are loaded from the same localisation key.
    /// </summary>
    string m_localisedReplayRacePay;
    string m_localisedReplayRaceWatch;
    /// <summary>
    /// Defaults here, then replaced by swapDisplays_Coroutine depending on the championship ID.
    /// </summary>
    string m_localisedPageTitle;
    string m_localisedWait;

    protected override rcModeBase.Mode GetMode()
    {
        return (rcModeBase.Mode.Screen_StandingsChampionship);
    }

    protected override string GetLayerName()
    {
        return ("Layer_Screen_StandingsChampionship");
    }


    /// <summary>
    /// Back and tap-to-continue flags are set before base.AwakeManual runs.
    /// </summary>
    public override void AwakeManual()
    {
        hasBackButton = false;
        hasTapToContinueButton = true;

        // Cached once; the wipe helpers use its width as the off-screen distance.
        celebrationTexture = m_CelebrationTexGO.GetComponent<UITexture>();

        base.AwakeManual();
    }

    public override void StartManual()
    {
        base.StartManual();

        // The Next label is fetched here rather than in cacheTranslatedStrings.
        m_localisedNext = Localization.Get("BUTTON_NEXT");

        UIRoot root = thisUI.uiRoot.GetComponent<UIRoot>();

        // The wiper is initialised only when the UI root carries a UIRoot component.
        if (root)
        {
            m_ScreenWiper.Initialise(commonScreenUI.uiCamera.GetComponent<Camera>(), root);
        }

        // The intro receives the UI camera only when it is enabled; Transition still ends and
        // hides it on exit regardless.
        if (m_ShowSlamIntro == true)
        {
            m_SlamIntro.AwakeManual(commonScreenUI.uiCamera.GetComponent<Camera>());
        
        }
    }

    /// <summary>
    /// Needs m_raceDayManager to be set from cross data first. With zDoCompleteRace false (results
    /// already calculated), the race is not applied or rewarded again, but all standings lists are
    /// still rebuilt from the championship.
    /// </summary>
    private void doEndOfRace(bool zDoCompleteRace)
    {
        m_playerRacer = m_raceDayManager.PlayerRacer;
        preCompletedRacer = m_playerRacer;
    
        //championship stuff
        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID != -1)
        {

            rtmChampionship activeChamp = rtmGameData.Instance.ActiveChampionship;

            // store for replays
            m_initialChampionshipProgress = new rtmChampionshipProgress(activeChamp.GetChampionshipProgress());
            preRaceStandings = activeChamp.GetStandings();

            if (zDoCompleteRace == true)
            {
                // add the results of the race
                activeChamp.CompleteRace(m_raceDayManager.GetRacers());
            }
            
            postRaceStandings = activeChamp.GetStandings();
            
            // With NumRaces 6, numRaces is 7, so the championship counts as completed only when
            // RaceNumber reads 7.
            int numRaces = rtmGameData.Instance.ActiveChampionship.NumRaces + 1;
            if (rtmGameData.Instance.GetCurrentCarChampionshipInfo().RaceNumber == numRaces)
                isChampionshipCompleted = true;
            else
                isChampionshipCompleted = false;

            raceStandings = new List<StandingData>();


            // The race day manager's racer order is taken as the finishing order: index becomes
            // position, and points come from GetRacePoints(index), so the third racer gets
            // GetRacePoints(2).
            for (int count = 0; count < m_raceDayManager.NumRacers; count++)
            {
                StandingData data = new StandingData(m_raceDayManager.GetRacer(count).RacerNumber);
                data.position = count;
                data.teamName = m_raceDayManager.GetRacer(count).TeamName;
                data.points = rtmGameData.Instance.gameValues.GetRacePoints(count);
                raceStandings.Add(data);

                // The flag is set and saved only once, the first time the player's own racer is at
                // index 0, meaning it won.
                if (rcObjectMgr.playerSettings.HasWonFirstRace != 1 && m_raceDayManager.GetRacer(count) == m_raceDayManager.PlayerRacer && count == 0) 
                {
                    rcObjectMgr.playerSettings.HasWonFirstRace = 1;
                    ProfileManager.Instance().Save();
                }

                
                // Kicked-out racers keep their slot and points; only their position text becomes
                // the DNF label.
                if (m_raceDayManager.GetRacer(count).KickedOut == true)
                {
                    data.positionString = Localization.Get("TITLE_DNF");
                }
            }

            // persist these for later for tutorial stuff
            rcObjectMgr.playerSettings.raceFinishingPos = m_playerRacer.CurrentPosition;
            rcObjectMgr.playerSettings.didFinishThisRace = !m_playerRacer.KickedOut;
        }

        // Rewards are granted only on the same pass that applies the race to the championship, so
        // they cannot be given twice.
        if (zDoCompleteRace == true)
            doPlayerLevelUp();
    }

    /// <summary>
    /// Reads each staff member's active level, percentage and XP and the user's level and XP before
    /// calling RaceCompleted, then reads the temp values afterwards as the new state. The
    /// before-reads must stay ahead of RaceCompleted or start and new values would match.
    /// </summary>
    private void doPlayerLevelUp()
    {
        rtmGameData gameData = rtmGameData.Instance;
        m_driverInfo.StartLevel = rtmGameData.Instance.user.userTeam.Driver.GetActiveLevel();
        m_driverInfo.StartLevelPct = rtmGameData.Instance.user.userTeam.Driver.GetActiveLevelAsPercentage();
        m_driverInfo.StartXP = rtmGameData.Instance.user.userTeam.Driver.GetActiveXP();

        m_mechanicInfo.StartLevel = rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevel();
        m_mechanicInfo.StartLevelPct = rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevelAsPercentage();
        m_mechanicInfo.StartXP = rtmGameData.Instance.user.userTeam.Mechanic.GetActiveXP();

        m_sponsorInfo.StartLevel = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevel();
        m_sponsorInfo.StartLevelPct = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevelAsPercentage();
        m_sponsorInfo.StartXP = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveXP();
        
        m_playerRewardInfo.PlayerStartLevel = gameData.GetUserLevel();
        m_playerRewardInfo.PlayerStartXP = gameData.user.userXP;
        m_playerRewardInfo.PlayerStartProgress = gameData.GetUserXPProgress(m_playerRewardInfo.PlayerStartXP);

        // Only give out rewards to the player if the player did finish the race
        if (m_playerRacer.KickedOut == false)
        {
            // For a kicked-out player RaceReward is not assigned here and keeps its existing value
            // before being passed by ref.
            m_playerRewardInfo.RaceReward = gameData.GetRaceReward(rtmGameData.Instance.ActiveChampionship.ChampionshipID, m_playerRacer.CurrentPosition);
        }
        
        // RaceCompleted fills the three staff XP rewards and the sponsor reward through out
        // parameters and may adjust RaceReward through ref.
        gameData.RaceCompleted(
            m_playerRacer,
            ref m_playerRewardInfo.RaceReward,
            out m_driverInfo.XPReward,
            out m_mechanicInfo.XPReward,
            out m_sponsorInfo.XPReward,
            out m_playerRewardInfo.SponsorReward);

        // New values come from the Temp getters rather than the Active ones read at the start.
        m_driverInfo.NewLevel = rtmGameData.Instance.user.userTeam.Driver.GetTempLevel();
        m_driverInfo.NewLevelPct = rtmGameData.Instance.user.userTeam.Driver.GetTempLevelAsPercentage();

        m_mechanicInfo.NewLevel = rtmGameData.Instance.user.userTeam.Mechanic.GetTempLevel();
        m_mechanicInfo.NewLevelPct = rtmGameData.Instance.user.userTeam.Mechanic.GetTempLevelAsPercentage();

        m_sponsorInfo.NewLevel = rtmGameData.Instance.user.userTeam.Sponsor.GetTempLevel();
        m_sponsorInfo.NewLevelPct = rtmGameData.Instance.user.userTeam.Sponsor.GetTempLevelAsPercentage();

        m_playerRewardInfo.PlayerNewLevel = gameData.GetUserLevelTemp();
        m_playerRewardInfo.PlayerNewXP = gameData.user.userTempXP;
        m_playerRewardInfo.PlayerNewProgress = gameData.GetUserXPProgress(m_playerRewardInfo.PlayerNewXP);

        // Start level 4 and new level 5 gives true; equal levels give false.
        if (m_playerRewardInfo.PlayerNewLevel > m_playerRewardInfo.PlayerStartLevel)
        {
            m_playerRewardInfo.HasLeveledUp = true;
        }
        else
        {
            m_playerRewardInfo.HasLeveledUp = false;
        }
    }

    /// <summary>
    /// Undoes the race just run. It steps RaceNumber back by one, restores the previous player
    /// position and stores the info back under the active championship's ID. It then rolls back
    /// repair state and purse temp values and restores championship progress before moving to
    /// qualifying.
    /// </summary>
    private void doReplayRace()
    {
        PlayerSettings.CarChampionshipInfo info = rtmGameData.Instance.GetCurrentCarChampionshipInfo();
        info.RaceNumber--;
        info.PlayerPosition = info.PlayerPositionLastRace;
        rcObjectMgr.playerSettings.carChampionships[rtmGameData.Instance.ActiveChampionship.ChampionshipID] = info;

        // Pre-race repair 80 with current 65 gives 15, which is added back to the car.
        float staminaCost = rcObjectMgr.playerSettings.preRaceRepairState - rtmGameData.Instance.user.currentCar.RepairState;
      
        //in case they didn't finish the race the decrement didn't happen, therefore restore to pre race the extra value stored
        rtmGameData.Instance.user.currentCar.IncRepairState(staminaCost);
        // The rollback is saved, then the stamina bar is snapped to the restored value.
        ProfileManager.Instance().Save();
        rcRTMStaminaBar.SnapToTarget();

        // Temporary purse entries are cleared together with the race being discarded.
        ProfileManager.Instance().purseManager.ClearTemp();
        m_playerRacer = preCompletedRacer;
        // Uses the copy taken in doEndOfRace before CompleteRace.
        rtmGameData.Instance.ActiveChampionship.SetChampionshipProgress(m_initialChampionshipProgress);
        StartAutoTrans(Mode.Screen_Qualify, false, 0.5f, false);

        // Set after the transition starts; UpdateManual then skips all button handling.
        doingRaceReplay = true;
    }

    /// <summary>
    /// Callback passed to ShowRewardAd; it only acts on failure, hiding the activity spinner and
    /// bringing back the buttons that were hidden when the advert was requested.
    /// </summary>
    private void AdReady(bool success)
    {
        if (!success)
        {
            rcObjectMgr.etceteraManager.HideActivity();
            ShowButtons();
            rcObjectMgr.etceteraManager.ShowSystemMessage(
                Localization.Get("ADVERT_FAILED_TITLE"),     // title
                Localization.Get("ADVERT_FAILED_MESSAGE"),   // message
                new string[] {Localization.Get("BUTTON_OK")});    // buttons
        }
    }

    /// <summary>
    /// Advert result callback. A fully watched advert counts toward the advert limit, saves and
    /// replays the race. A skipped or failed advert shows a message and restores the buttons. The
    /// spinner is hidden in every case.
    /// </summary>
    private void AdFinished(bool success, bool didFinish)
    {
        rcObjectMgr.etceteraManager.HideActivity();

        if (success == true)
        {
            // check if the advert was skipped
            if (didFinish == false)
            {
                rcObjectMgr.etceteraManager.ShowSystemMessage(
                    Localization.Get("VIDEO_SKIPPED_TITLE"),   // title
                    Localization.Get("VIDEO_SKIPPED_DESC"),    // message
                    new string[] { Localization.Get("BUTTON_OK") });    // buttons

                ShowButtons();
            }
            else
            {
                // remember you watched an advert and replay the race
                rcObjectMgr.playerSettings.numRewardAdvertsSeen++;
                ProfileManager.Instance().Save();

                doReplayRace();

                // Fuse Integration
                FuseSDK.RegisterEvent("game", "Replay", "Video", "Count", 1.0);

                // Analytics event recorded after the replay has been started.
                rcObjectMgr.googleAnalyticsManager.LogEvent(
                    "Advertisement",
                    "Replay_VideoWatched",
                    "Replay",
                    0);
            }
        }
        else
        {
            rcObjectMgr.etceteraManager.ShowSystemMessage(
                Localization.Get("ADVERT_FAILED_TITLE"),     // title
                Localization.Get("ADVERT_FAILED_MESSAGE"),   // message
                new string[] { Localization.Get("BUTTON_OK") });    // buttons

            ShowButtons();
        }
    }

    /// <summary>
    /// The left composed button appears only when reward-video retries are offered; the centre and
    /// main buttons are always shown.
    /// </summary>
    private void ShowButtons()
    {
        commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Composed);
        commonScreenUI.composedLeftButton.gameObject.SetActive(rcObjectMgr.playerSettings.ShouldOfferRewardVideosRetryRace);
        commonScreenUI.composedCentreButton.gameObject.SetActive(true);
        commonScreenUI.composedButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// All three composed buttons are hidden while an advert is requested, so no second request or
    /// navigation can start.
    /// </summary>
    public void HideButtons()
    {
        commonScreenUI.composedLeftButton.gameObject.SetActive(false);
        commonScreenUI.composedCentreButton.gameObject.SetActive(false);
        commonScreenUI.composedButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// While FullyActive, input is handled unless a popup is open or a replay has started;
    /// otherwise it only advances the automatic transition.
    /// </summary>
    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        if (FullyActive == true)
        {
            // An open popup blocks all handling for this frame, including the intro and the wipe
            // start.
            if (commonScreenUI.PopupWindowActive == true)
            {
            }
            else if (doingRaceReplay == false)
            {
                DoCommonButtons();

                // The same TapToContinue click both sets doSkip for the wipes and skips the intro
                // animation.
                if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue))
                {
                    doSkip = true;
                }

                if (m_ShowSlamIntro == true)
                {
                    if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue) == true
                        && m_ShowSlamIntro == true)
                        m_SlamIntro.SkipAnim();
                }
            
                // Only check for these buttons if the "buy crysis" window isn't on screen
                if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen == false)
                {
                    // Handle ad replay button
                    if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.ReplayRaceAdvert) == true
                        && rcObjectMgr.fuseManager.WaitingToShowAd == false)
                    {
                        HideButtons();
                        rcObjectMgr.etceteraManager.ShowActivity(m_localisedWait, rcEtceteraManager.ActivityPos.CENTRE);
                        rcObjectMgr.fuseManager.ShowRewardAd(AdReady, AdFinished);
                    }


                    // Handle gold replay button
                    if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.ReplayRaceGold) == true
                        && rcObjectMgr.fuseManager.WaitingToShowAd == false)
                    {
                        // Reported in the purchase event below, which fires whether or not the
                        // gold was spent.
                        bool isReplayingRace = false;

                        PlayerSettings.CarChampionshipInfo info = rtmGameData.Instance.GetCurrentCarChampionshipInfo();
                        int goldCost = 0;

                        // Cost tier uses completed races (RaceNumber - 1): with Normal up to 3 and
                        // Medium up to 6, RaceNumber 5 gives 4 and the medium cost. Transition
                        // computes the same tiers for the cost shown on the button.
                        if (info.RaceNumber - 1 <= rcObjectMgr.playerSettings.NormalGoldCostRetryRaceUptoRaceN)
                        {
                            goldCost = rcObjectMgr.playerSettings.replayRaceGoldCost;
                        }
                        else if (info.RaceNumber - 1 <= rcObjectMgr.playerSettings.MediumGoldCostRetryRaceUptoRaceN)
                        {
                            goldCost = rcObjectMgr.playerSettings.replayRaceGoldCostMedium;
                        }
                        else
                        {
                            goldCost = rcObjectMgr.playerSettings.replayRaceGoldCostHigh;
                        }

                        if (ProfileManager.Instance().purseManager.HasEnoughPremiumCurrency(goldCost, true) == true)
                        {
                            // There is enough gold, so spend it
                            ProfileManager.Instance().purseManager.SpendPremiumCurrency(goldCost, "race replay", true);
                            isReplayingRace = true;
                            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

                            // replay the race
                            doReplayRace();

                            // Fuse Integration
                            FuseSDK.RegisterEvent("game", "Replay", "Gold", "GoldCost", goldCost);

                        }

                        //fire event
                        rcObjectMgr.eventHub.AttemptedToBuyRaceReplay(
                            rcRTMEventHub.PurchaseType.raceReplay, 
                            goldCost, 
                            isReplayingRace, 
                            false);
                    }
                }


                // The intro animation advances each frame until FINISHED; only then is the grid
                // shown and Right handled.
                if (m_ShowSlamIntro == true && m_SlamIntro.CurrentAnimationState != rcRTMSlamIntro.AnimationState.FINISHED)
                {
                    m_SlamIntro.UpdateAnim();
                }
                else
                {
                    if (doneInitialWipe == false)
                    {
                        // One-time switch from intro to results: hides the intro, shows the flag,
                        // bars and background, and hides the main button until
                        // wipeGridOn_Coroutine turns it back on.
                        m_SlamIntro.gameObject.SetActive(false);
                        flagTexture.gameObject.SetActive(true);
                        commonScreenUI.DisplayBars(true, true);
                        commonScreenUI.checkerBackground.gameObject.SetActive(true);
                        gameController.CommonScreenUI.composedButton.gameObject.SetActive(false);
                        wipeGridOn(true);
                        doneInitialWipe = true;
                    }


                    //if not buy currency UI is open or waiting for reward popup
                    if ((commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Right)
                        && rcObjectMgr.fuseManager.WaitingToShowAd == false
                        && commonScreenUI.PopupWindowActive == false) && commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen == false
                        || ignoreRaceStandings == true)
                    {
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                        if (backtoGoRace == true)
                        {
                            // Returns to whichever mode is last in the mode stack.
                            List<Mode> modeStack = gameController.ModeStack;
                            StartAutoTrans(modeStack[modeStack.Count - 1], true, 0.5f, false);
                        }
                        else if (showingChampionshipStandings == true || (showingRaceStandings == true && rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.RaceReport))
                        {
                            // Cross data is published before any transition below, so the next
                            // screen can read the race results.
                            addCrossDataForRaceStats();

                            if (m_ScreenWiper.AnimsInProgress == true)
                            {
                                // if the screen wipers are still moving but
                                // we want to switch to this screen then just skip to the stage
                                // where the standings are displayed
                                skipToChampionshipResults();
                            }
                            else
                            {
                                // Turn off buy credits button
                                rcObjectMgr.gameController.BuyCreditsButtonEnabled = false;
                                rcObjectMgr.gameController.StaminaDisplayClickable = false;
                            
                                // tell the funnel that the player is continuing beyond this screen
                                rcObjectMgr.fuseManager.PostUserFunnelEvent("Race Standings Dismissed");


                                // if the championship is not completed
                                if (isChampionshipCompleted == false)
                                {
                                    gameController.CommonScreenUI.composedButton.gameObject.SetActive(false);
                                    // Random is seeded with whole seconds of Time.time, so two
                                    // visits within the same second get the same choice. This also
                                    // reseeds the shared Unity generator. Range(0, 2) returns 0 or
                                    // 1, so the mini game comes up about half the time once the
                                    // tutorial is past RaceReport.
                                    UnityEngine.Random.seed = (int)Time.time;
                                    int show = UnityEngine.Random.Range(0, 2);
                                    if (show == 0 && (int)rcTutorialController.Instance().CurrentTutorialState > (int)rcTutorialController.TutorialState.RaceReport)
                                    {
                                        //do reaction mini game
                                        StartAutoTrans(Mode.Screen_Reaction, false, 0.5f, false);
                                    }
                                    else
                                    {
                                        // Challenge progress is shown only when at least one
                                        // challenge is active; otherwise race stats.
                                        if (rcObjectMgr.playerSettings.GetNumberActiveChallenges() > 0)
                                        {
                                            StartAutoTrans(
                                                Mode.Screen_ChallengeProgress,
                                                false,
                                                0.5f,
                                                false);
                                        }
                                        else
                                        {
                                            // go to race stats
                                            StartAutoTrans(Mode.Screen_RaceStats, false, 0.5f, false);
                                        }
                                    }
                                }
                                // else skip to end of champ results
                                else
                                {
                                    // set star tial flag to false - used for A/B test
                                    gameController.AddCrossData("IsSponsorTrial", false);

                                    // go to end of championship rewards
                                    StartAutoTrans(Mode.Screen_ChampionshipResults, false, 0.5f, false);
                                }
                            }
                        }
                        else if (showingRaceStandings)
                        {
                            // First Right press on race standings: swaps the grid to championship
                            // standings instead of leaving.
                            StartCoroutine(swapDisplays_Coroutine());
                        }
                    }
                }
            }
        }
        else
        {
            RunAutoTrans(zRealDT);
        }
    }

    /// <summary>
    /// Publishes the race day manager, player racer and the four before/after snapshots under
    /// string keys for the following screens.
    /// </summary>
    private void addCrossDataForRaceStats()
    {
        gameController.AddCrossData("Race_Day_Manager", m_raceDayManager);
        gameController.AddCrossData("racer", m_playerRacer);
        gameController.AddCrossData("driverInfo", m_driverInfo);
        gameController.AddCrossData("mechanicInfo", m_mechanicInfo);
        gameController.AddCrossData("sponsorInfo", m_sponsorInfo);
        gameController.AddCrossData("rewardInfo", m_playerRewardInfo);
    }
  
    /// <summary>
    /// Localised car type name followed by a space and the localised start-championship text.
    /// </summary>
    private string GetChampionshipTypeString(rtmCar.CarTypes type)
    {
        return (Localization.Get(type.ToString())
            + " " + localisedStartChampionship);
    }
    
    /// <summary>
    /// Builds 20 standings. The player's car number is added with first-place points, and racer
    /// numbers 2 to 20 are added in random order, each with GetRacePoints(number - 1). Because of
    /// that, points depend on the number and not on draw order. The list is then sorted highest
    /// first and positions are renumbered 0 to 19.
    /// </summary>
    List<StandingData> createFakeStandings()
    {
        List<StandingData> Standings = new List<StandingData>();

        // add player standing
        StandingData playerStandingData = new StandingData(rcObjectMgr.playerSettings.userCarNumber, 1);
        playerStandingData.teamName = "Car" + rcObjectMgr.playerSettings.userCarNumber;
        playerStandingData.points = rtmGameData.Instance.gameValues.GetRacePoints(0); ;
        Standings.Add(playerStandingData);
        
        // setup a temporary list to retrieve unique random ints from
        List<int> potentialIndexes = new List<int>();
        // 19 numbers from 2 to 20 inclusive, matching the 19 draws below, so the pool empties
        // exactly.
        for (int count = 2; count <= 20; count++)
        {
            potentialIndexes.Add(count);
        }

        UnityEngine.Random.seed = (int)Time.time;
        for (int count = 0; count < 19; count++)
        {
            // The integer Range excludes its maximum, so the index always falls inside the
            // shrinking pool.
            int index = UnityEngine.Random.Range(0, potentialIndexes.Count);
            int racerNumber = potentialIndexes[index];
            potentialIndexes.Remove(racerNumber);
            StandingData data = new StandingData(racerNumber);
            data.teamName = "Car" + racerNumber;
            data.points = rtmGameData.Instance.gameValues.GetRacePoints(racerNumber-1);
            Standings.Add(data);
        }

        // sort them by points, highest first
        Standings.Sort(
            delegate(StandingData x, StandingData y)
            {
                return x.points.CompareTo(y.points);
            });
        Standings.Reverse();

        for (int count = 0; count < Standings.Count; count++)
        {
            Standings[count].position = count;
        }
        
        return Standings;
    }
    

    /// <summary>
    /// Picks the driver reaction from the player's row: playerIndex 0–4 gives Success, 5–14
    /// Disappointment, 15 and above Fail, so index 7 gives Disappointment. A null standings leaves
    /// the texture unchanged.
    /// </summary>
    private void SetCelebrationTexture(rcRTMStandingsBase standings)
    {
        if (standings != null)
        {
            if (m_displayDriverCelebration == true)
            {
                rcRTMStaffTextureManager.StaffExpression expression = rcRTMStaffTextureManager.StaffExpression.Disappointment;

                if (standings.playerIndex < 5)
                {
                    expression = rcRTMStaffTextureManager.StaffExpression.Success;
                }
                else if (standings.playerIndex > 14)
                {
                    expression = rcRTMStaffTextureManager.StaffExpression.Fail;
                }

                celebrationTexture.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentDriverReaction(expression);
            }
            else
            {
                // Without a celebration no texture is acquired, matching the release in
                // Transition, which also runs only when m_displayDriverCelebration is true.
                celebrationTexture.mainTexture = null;
            }
        }
    }

    /// <summary>
    /// Polls once per frame until the sprite has anchored, then applies the sprite and its size.
    /// </summary>
    IEnumerator setUpManufacSprite_Coroutine(string zSpritename, UISpriteData zData)
    {
        //wait until sprite has anchored
        while (m_ManufacSprite.hasAnchored == false)
        {
            yield return null;
        }
        
        m_ManufacSprite.spriteName = zSpritename;
        // HD assets are halved with integer division, so a width of 256 becomes 128 and 255
        // becomes 127.
        m_ManufacSprite.width = rcQualityController.UseHDAssets ? zData.width / 2 : zData.width;
        m_ManufacSprite.height = rcQualityController.UseHDAssets ? zData.height / 2 : zData.height;
    }
    
    /// <summary>
    /// Forward frames hide the bars and background. The first forward frame resets flags and builds
    /// labels, results, standings, buttons and the intro message. When a forward transition is
    /// done, positions are captured once and objects are parked off screen. When a backward
    /// transition is done, lists and flags are cleared and textures are released.
    /// </summary>
    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone
        , Mode zToMode, Mode zFromMode)
    {
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
            
        if (zDirection > 0)
        {
            commonScreenUI.DisplayBars(false, false);
            commonScreenUI.checkerBackground.gameObject.SetActive(false);
            if (zFirstFrame == true)
            {
                doSkip = false;
                ShowButtons();

                //set notifications
                rcObjectMgr.facebookManager.TurnOnRefresh();
                rcObjectMgr.notificationsManager.AllowScheduling = true;

                // Compares tutorial enum values directly, so it relies on their declared order.
                m_displayDriverCelebration = (rcTutorialController.Instance().CurrentTutorialState > rcTutorialController.TutorialState.RaceReport);

                rcObjectMgr.audioManager.StartMenuMusic();
                // Cleared here; doEndOfRace sets it again when a championship is active.
                m_initialChampionshipProgress = null;
                m_SlamIntro.gameObject.SetActive(m_ShowSlamIntro);

                centerStandings = true;
                standingsCentred = false;
                doneInitialWipe = false;
                doingRaceReplay = false;
                flagTexture.gameObject.SetActive(false);
                
                // set strings
                if (rtmGameData.Instance.ActiveChampionship.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
                {
                    // Manufacturer events show a single space in the label and use the logo sprite
                    // instead of the laurels.
                    m_ChampionshipLabel.text = " ";
                }
                else
                {
                    m_ChampionshipLabel.text = rtmGameData.Instance.ActiveChampionship.LocalisedName.ToUpper();
                }

               
                // Built as the race label, a space, the current race number, a slash and the
                // championship's race count.
                m_RaceLabel.text = localisedRace + " " + rtmGameData.Instance.GetCurrentCarChampionshipInfo().RaceNumber.ToString() + "/" + rtmGameData.Instance.ActiveChampionship.NumRaces;

                
                // set up textures
                // laurels and roundel
                if (rtmGameData.Instance.ActiveChampionship.EventType == rtmChampionship.ChampionshipEventType.Standard)
                {
                    m_WreathTexLoader.gameObject.SetActive(true);
                    m_ManufacSprite.gameObject.SetActive(false);
                    m_ChampionshipLabel.gameObject.SetActive(true);
                    // The resource path is built from the championship ID, and the colour array is
                    // read at ID - 1, so Standard events here assume IDs starting at 1.
                    m_WreathTexLoader.ChangeResource("LaurelTextures/laurels_0" + rtmGameData.Instance.ActiveChampionship.ChampionshipID);
                    m_WreathTexLoader.SetTextureColour(rcObjectMgr.colourPicker.GetPrimaryColours()[rtmGameData.Instance.ActiveChampionship.ChampionshipID - 1]);                   
                
                    if (m_WreathTexLoader.UITexture.mainTexture == null)
                    {
                        // The loader is hidden when no laurel texture was found for this ID.
                        m_WreathTexLoader.gameObject.SetActive(false);
                    }
                }
                else if (rtmGameData.Instance.ActiveChampionship.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
                {
                    m_WreathTexLoader.gameObject.SetActive(false);
                    m_ManufacSprite.gameObject.SetActive(true);
                    m_ChampionshipLabel.gameObject.SetActive(true);
                     
                    // The logo comes from the manufacturer of the first car in ChampionshipCars.
                    string sprite = rtmCar.GetManufacturerLogoName(rtmGameData.Instance.ActiveChampionship.ChampionshipCars[0].manufacturer);
                    UISpriteData sprData = m_ManufacSprite.atlas.GetSprite(sprite);

                    StartCoroutine(setUpManufacSprite_Coroutine(sprite, sprData));
                }

                m_raceDayManager = (rcRaceDayManager)gameController.GetCrossData("Race_Day_Manager");
                // A missing ResultsCalculated entry means this race has not been applied yet; it
                // is set to true below, so coming back to this screen does not apply it again.
                bool zShouldRecalculate = (gameController.GetCrossData("ResultsCalculated") == null);
                if (zShouldRecalculate == true)
                {
                    doEndOfRace(true);
                }
                else
                {
                    doEndOfRace(false);
                }
                
                // When this path is taken, raceStandings holds championship standings and the race
                // branch below displays them.
                if (raceStandings == null && preRaceStandings == null && postRaceStandings == null)
                {
                    // load the standings up incase you have been here before which is definetly the case on a replay
                    rtmGameData.Instance.ActiveChampionship.LoadProgress();
                    raceStandings = rtmGameData.Instance.ActiveChampionship.GetStandings();
                    
                    // you have therefore come from the Go Race screen so set the back button to pretend you have come from there as well
                    backtoGoRace = true;
                }
                
                // hide things for onscreen wipe
                if (m_screenPosSetUp == false)
                {
                    // On the first visit these stay inactive until the transition is done and
                    // their positions are captured; later visits move them straight off screen.
                    m_Grid.gameObject.SetActive(false);
                    m_CelebrationTexGO.SetActive(false);
                    m_ChampBar.gameObject.SetActive(false);

                }
                else
                {
                    m_ScreenWiper.MoveOffScreenImmediateH(m_CelebrationTexGO, rcScreenWiper.AnchorType.Centre,
                        rcScreenWiper.ScreenSide.Left, celebrationTexture.width/2);
                    m_ScreenWiper.MoveOffScreenImmediateH(m_ChampBar, rcScreenWiper.AnchorType.Centre,
                    rcScreenWiper.ScreenSide.Left, m_ChampBar.GetComponent<UISprite>().width/2);
                    moveGridOffScreen(false);
                }


                // Race standings take priority; championship standings are used only when the race
                // list is null but both championship lists exist.
                if (raceStandings != null)
                {
                    showingRaceStandings = true;
                    standings = new rcRTMStandingsBase(thisUI.uiPanel.transform.Find("Anchor Centre/Scroll View/Grid"));

                    standings.Init(raceStandings, true, m_Grid.cellHeight, false);
                }
                else if (preRaceStandings != null && postRaceStandings != null)
                {
                    showingChampionshipStandings = true;
                    standings = new rcRTMStandingsBase(thisUI.uiPanel.transform.Find("Anchor Centre/Scroll View/Grid"));
                    standings.Init(postRaceStandings, false, m_Grid.cellHeight, true);
                }
                
                // Set after the standings are built, so later entries pass false to doEndOfRace.
                gameController.AddCrossData("ResultsCalculated", true);

                commonScreenUI.SetPageTitle(localisedRace);
                
                SetCelebrationTexture(standings);

                // Loaded on every entry and unloaded when a backward transition completes.
                Texture finishSign = Resources.Load<Texture>("ChequeredFlag");
                flagTexture.mainTexture = finishSign;
                commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Composed);

                PlayerSettings.CarChampionshipInfo info = rtmGameData.Instance.GetCurrentCarChampionshipInfo();
                // Position 0 is the winner, so replay options appear only when the player did not
                // win.
                bool doReplay = m_playerRacer.CurrentPosition != 0;
                // The advert retry needs the offer flag, an advert limit of -1 (unlimited) or
                // fewer adverts seen than the limit, and completed races within
                // ShowRewardVideoRetryRaceUptoRaceN; a limit of 3 with 3 seen gives false.
                bool allowReplay = rcObjectMgr.playerSettings.ShouldOfferRewardVideosRetryRace
                    && (rcObjectMgr.playerSettings.MaxNumRewardAdverts == -1 || rcObjectMgr.playerSettings.numRewardAdvertsSeen < rcObjectMgr.playerSettings.MaxNumRewardAdverts)
                    && !(info.RaceNumber - 1 > rcObjectMgr.playerSettings.ShowRewardVideoRetryRaceUptoRaceN);

                int goldCost = 0;
                // Same cost tiers as the gold replay click in UpdateManual, so the displayed cost
                // matches the amount spent.
                if (info.RaceNumber - 1 <= rcObjectMgr.playerSettings.NormalGoldCostRetryRaceUptoRaceN)
                {
                    goldCost = rcObjectMgr.playerSettings.replayRaceGoldCost;
                }
                else if (info.RaceNumber - 1 <= rcObjectMgr.playerSettings.MediumGoldCostRetryRaceUptoRaceN)
                {
                    goldCost = rcObjectMgr.playerSettings.replayRaceGoldCostMedium;
                }
                else
                {
                    goldCost = rcObjectMgr.playerSettings.replayRaceGoldCostHigh;
                }

                // The gold cost and pay label are passed with doReplay, and the watch label with
                // doReplay && allowReplay.
                commonScreenUI.SetComposedBottom("", null,
                                                 m_localisedNext,
                                                 true,
                                                 goldCost.ToString(),
                                                 m_localisedReplayRacePay,
                                                 doReplay,
                                                 "",
                                                 m_localisedReplayRaceWatch,
                                                 doReplay && allowReplay);

                // The player's 0-based position is made 1-based; 1, 2 and 3 get their own suffix
                // and every other place uses the fourth suffix, so 12 reads "12" plus that suffix.
                int position = raceStandings[standings.playerIndex].position + 1;
                string message = localisedFinished + "\n" + position.ToString();
                if (position == 1)
                {
                    message += localised1st;
                }
                else if (position == 2)
                {
                    message += localised2nd;
                }
                else if (position == 3)
                {
                    message += localised3rd;
                }
                else
                {
                    message += localised4th;
                }
                // The intro message is set only when the intro is enabled.
                if (m_ShowSlamIntro == true)
                {
                    m_SlamIntro.InitaliseAnim(message);
                }


                // fix for not showing touch and next button in the tutorial
                if (rcTutorialController.Instance().CurrentTutorialState < rcTutorialController.TutorialState.BuyCar)
                {
                    commonScreenUI.DisplayBackbutton(false);
                }
                else if (rcTutorialController.Instance().CurrentTutorialState < rcTutorialController.TutorialState.BuyCar)
                {
                    commonScreenUI.DisplayBackbutton(hasBackButton);
                }
            }
            else
            {
                // On later forward frames centerStandings is cleared.
                if (centerStandings == true)
				{
					centerStandings = false;
				}
            }

            if (zDone == true)
            {
                //set notifications
                rcObjectMgr.notificationsManager.AllowScheduling = false;

                if (m_screenPosSetUp == false)
                {
                    // Objects are activated first so their initial x positions can be read, then
                    // moved off screen; only this first setup staggers the rows vertically.
                    m_Grid.gameObject.SetActive(true);
                    m_CelebrationTexGO.SetActive(true);
                    m_ChampBar.SetActive(true);

                    m_champBarInitialPos = m_ChampBarProxyWidget.transform.position.x;
                    m_celebrationTexInitialPos = m_CelebrationTexGO.transform.position.x;

                    m_ScreenWiper.MoveOffScreenImmediateH(m_CelebrationTexGO, rcScreenWiper.AnchorType.Centre,
                        rcScreenWiper.ScreenSide.Left, celebrationTexture.width / 2);
                    m_ScreenWiper.MoveOffScreenImmediateH(m_ChampBar, rcScreenWiper.AnchorType.Centre,
                    rcScreenWiper.ScreenSide.Left, m_ChampBar.GetComponent<UISprite>().width / 2);
                    moveGridOffScreen(true);

                    m_screenPosSetUp = true;
                }

                // The currency group is shown once the transition is done.
                commonScreenUI.ShowCurrencyGroup();
            }
        }
        else
        {
            if (zDone == true)
            {
                // Nulling the lists lets the next entry use the all-null check to detect arriving
                // without results.
                raceStandings = null;
                preRaceStandings = null;
                postRaceStandings = null;

                showingChampionshipStandings = false;
                showingRaceStandings = false;
                backtoGoRace = false;

                // Frees the flag texture loaded through Resources.Load on entry.
                Resources.UnloadAsset(flagTexture.mainTexture);
                flagTexture.mainTexture = null;

                if (m_displayDriverCelebration == true)
                {
                    celebrationTexture.mainTexture = null;
                    rcRTMStaffTextureManager.Instance.ReleaseTextureForCurrentDriverReaction();
                }

                m_SlamIntro.EndAnim();
                m_SlamIntro.gameObject.SetActive(false);
							
                m_TopCarTex.mainTexture = null;
                m_BottomCarTex.mainTexture = null;
                // Releases car textures acquired for the championship bar, and clears the type so
                // nothing is released twice later.
                if (m_loadedCarType != null)
                {
                    rcRTMCarTextureManager.Instance.ReleaseTextures(m_loadedCarType.Value);
                    rcRTMCarTextureManager.Instance.ReleaseTextures(m_loadedCarType.Value);
                    m_loadedCarType = null;
                }
            }
        }
    }
    
    /// <summary>
    /// Called when Right is pressed while wipes are still running. It stops every coroutine and
    /// wipe, switches state to championship standings, moves the driver off and snaps the rows and
    /// championship bar into place.
    /// </summary>
    void skipToChampionshipResults()
    {
        StopAllCoroutines();
        m_ScreenWiper.StopAllWipes();
        showingRaceStandings = false;
        showingChampionshipStandings = true;

        if (postRaceStandings != null)
        {
            // Re-initialises the rows only when post-race standings exist; otherwise the current
            // rows stay.
            standings.Init(postRaceStandings, false, m_Grid.cellHeight, true);
        }
        
        m_ScreenWiper.MoveOffScreenImmediateH(m_CelebrationTexGO, rcScreenWiper.AnchorType.Centre,
                rcScreenWiper.ScreenSide.Left, celebrationTexture.width/2);
        
        moveGridOnScreen(true);
    }

    /// <summary>
    /// Wipes the race rows and driver off, waits until the wiper is idle plus 0.1 seconds, then
    /// switches the title, state and rows to championship standings and wipes them on with the
    /// championship bar.
    /// </summary>
    IEnumerator swapDisplays_Coroutine()
    {
        wipeGridOff(true);

        while (m_ScreenWiper.AnimsInProgress == true)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);

        // Championship IDs 1 to 4 use the start-championship title; every other ID uses the series
        // label.
        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID == 1
            || rtmGameData.Instance.ActiveChampionship.ChampionshipID == 2
            || rtmGameData.Instance.ActiveChampionship.ChampionshipID == 3
            || rtmGameData.Instance.ActiveChampionship.ChampionshipID == 4)
        {
            m_localisedPageTitle = Localization.Get("TITLE_POPUP_START_CHAMPIONSHIP");
        }
        else
        {
            m_localisedPageTitle = Localization.Get("SERIES_LABEL");
        }
        commonScreenUI.SetPageTitle(m_localisedPageTitle);
        showingRaceStandings = false;
        showingChampionshipStandings = true;
        if (postRaceStandings != null)
        {
            standings.Init(postRaceStandings, false, m_Grid.cellHeight, true);
        }

        wipeGridOn(false);
    }

    /// <summary>
    /// Puts each row 600 units off the right side. With zInit the rows also get a growing downward
    /// offset: row 0 by 0, row 1 by 62, row 2 by 124.
    /// </summary>
    void moveGridOffScreen(bool zInit)
    {
        int moveDistance = 600;
        int extraVertOffset = 0;
        int vertOffsetAmnt = 62;

        for (int count = 0; count < standings.standings.Count; count++)
        {
            m_ScreenWiper.MoveOffScreenImmediateH(standings.standings[count].container,
                rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, moveDistance);
            if (zInit)
            {
                Vector3 pos = standings.standings[count].container.transform.localPosition;
                standings.standings[count].container.transform.localPosition = new Vector3(pos.x, pos.y + extraVertOffset, pos.z);
                extraVertOffset -= vertOffsetAmnt;
            }
        }
    }

    /// <summary>
    /// Snaps every row to the grid's x. With the flag set it also acquires top and side car views,
    /// tints both with the secondary colour at ID - 1 and snaps the championship bar to its
    /// captured position.
    /// </summary>
    void moveGridOnScreen(bool zMoveOnChampionshipPane)
    {
        for (int count = 0; count < standings.standings.Count; count++)
        {
            m_ScreenWiper.MoveOnScreenImmediateH(standings.standings[count].container, m_Grid.transform.position.x);
        }


        if (zMoveOnChampionshipPane)
        {
            m_loadedCarType = rcVehicleFactory.GetCarModel(rtmGameData.Instance.GetUserCurrentCar()); 
            m_TopCarTex.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(m_loadedCarType.Value, rcRTMCarTextureManager.CarView.Top);
            m_TopCarTex.color = rcObjectMgr.colourPicker.GetSecondaryColours()[rtmGameData.Instance.ActiveChampionship.ChampionshipID - 1];
            m_BottomCarTex.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(m_loadedCarType.Value, rcRTMCarTextureManager.CarView.Side);
            m_BottomCarTex.color = rcObjectMgr.colourPicker.GetSecondaryColours()[rtmGameData.Instance.ActiveChampionship.ChampionshipID - 1];


            m_ScreenWiper.MoveOnScreenImmediateH(m_ChampBar, m_champBarInitialPos);
        }
    }

    /// <summary>
    /// Starts the row wipe coroutine, then wipes on either the driver picture or the championship
    /// bar. The bar path first releases any held car textures and then acquires the current car's
    /// set.
    /// </summary>
    void wipeGridOn(bool zWipeOnDriver)
    {
        StartCoroutine(wipeGridOn_Coroutine());

        if (zWipeOnDriver)
        {
            m_ScreenWiper.WipeOnScreenHorizontal(m_CelebrationTexGO, m_celebrationTexInitialPos, m_ElementEnterTIme, m_PerElementEnterDelay * 2, 0);
        }
        else
        {
            if (m_loadedCarType != null)
            {
                rcRTMCarTextureManager.Instance.ReleaseTextures(m_loadedCarType.Value);
                m_loadedCarType = null;
            }
            m_loadedCarType = rcVehicleFactory.GetCarModel(rtmGameData.Instance.GetUserCurrentCar());
            var textures = rcRTMCarTextureManager.Instance.AcquireTextures(m_loadedCarType.Value);
            // The acquired texture array is indexed by the CarView enum values.
            m_TopCarTex.mainTexture = textures[(int)rcRTMCarTextureManager.CarView.Top];
            m_TopCarTex.color = rcObjectMgr.colourPicker.GetSecondaryColours()[rtmGameData.Instance.ActiveChampionship.ChampionshipID - 1];
            m_BottomCarTex.mainTexture = textures[(int)rcRTMCarTextureManager.CarView.Side];
            m_BottomCarTex.color = rcObjectMgr.colourPicker.GetSecondaryColours()[rtmGameData.Instance.ActiveChampionship.ChampionshipID - 1];
            

            m_ScreenWiper.WipeOnScreenHorizontal(m_ChampBar, m_champBarInitialPos, m_ElementEnterTIme, m_PerElementEnterDelay * 2, 0);
        }
        
    }
    
    /// <summary>
    /// Wipes the race results and driver on, waits m_TimeToDisplayRaceResults, then starts the swap
    /// to championship standings.
    /// </summary>
    IEnumerator doAnimation_Coroutine()
    {
        wipeGridOn(true);

        yield return new WaitForSeconds(m_TimeToDisplayRaceResults);

        StartCoroutine(swapDisplays_Coroutine());
    }
    
    /// <summary>
    /// Disables every row's BoxCollider while rows are animating; each row container must have one.
    /// </summary>
    void TurnOffStandingsColliders()
    {
        for (int count = 0; count < standings.standings.Count; count++)
        {
            var collider = standings.standings[count].container.GetComponent<BoxCollider>();
            collider.enabled = false;
        }
    }

    void TurnOnStandingsColliders()
    {
        for (int count = 0; count < standings.standings.Count; count++)
        {
            var collider = standings.standings[count].container.GetComponent<BoxCollider>();
            collider.enabled = true;
        }
    }

    /// <summary>
    /// Waits one frame, then resets the scroll to the player's 1-based race position and wipes the
    /// visible rows on one by one. Once the wiper is idle, it snaps all rows into place, re-enables
    /// colliders and the main button, and highlights the button a frame later.
    /// </summary>
    IEnumerator wipeGridOn_Coroutine()
    {     
        yield return null;

        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_RESULTS_IN");
        // Reads the player's position from raceStandings even when championship rows are being
        // shown.
        standings.ResetScrollView((raceStandings[standings.playerIndex].position + 1), m_Grid.cellHeight);
        TurnOffStandingsColliders();

        List<GameObject> elems = getStandingsToWipe();
        foreach (GameObject element in elems)
        {
            m_ScreenWiper.WipeOnScreenHorizontal(element, m_Grid.transform.position.x, m_ElementEnterTIme, 0, 0);
            if (doSkip == false)
            {
                yield return new WaitForSeconds(m_PerElementEnterDelay);
            }
        }

        while (m_ScreenWiper.AnimsInProgress == true)
        {
            yield return null;
        }
        // Rows that were not wiped because they were off the visible band are snapped into place
        // here.
        moveGridOnScreen(false);
        TurnOnStandingsColliders();
        gameController.CommonScreenUI.composedButton.gameObject.SetActive(true);
        yield return null;
        commonScreenUI.ActivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Composed, 0);
    }

    /// <summary>
    /// Fires the results-out event, starts the row wipe-off and wipes the driver or championship
    /// bar off to the left with four times the per-element delay.
    /// </summary>
    void wipeGridOff(bool zWipeDriver)
    {
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_RESULTS_OUT");

        StartCoroutine(wipeGridOff_Coroutine());

        if (zWipeDriver)
        {
            m_ScreenWiper.WipeOffScreenHorizontal(m_CelebrationTexGO, m_ElementEnterTIme, m_PerElementEnterDelay * 4, 0,
            rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, celebrationTexture.width);
        }
        else
        {
            m_ScreenWiper.WipeOffScreenHorizontal(m_ChampBar, m_ElementEnterTIme, m_PerElementEnterDelay * 4, 0,
            rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, m_ChampBar.GetComponent<UISprite>().width);
        }
    }
    
    /// <summary>
    /// Hides the main button and disables colliders, then wipes rows off to the right, last row
    /// first, each by 1.5 times its widget width. After the wiper is idle it re-enables colliders
    /// and parks all rows off screen.
    /// </summary>
    IEnumerator wipeGridOff_Coroutine()
    {
        gameController.CommonScreenUI.composedButton.gameObject.SetActive(false);
        List<GameObject> elems = getStandingsToWipe();
        TurnOffStandingsColliders();

        for (int count = elems.Count - 1; count >= 0; count--)
        {
            m_ScreenWiper.WipeOffScreenHorizontal(elems[count], m_ElementEnterTIme, 0, 0,
                rcScreenWiper.ScreenSide.Right, rcScreenWiper.AnchorType.Centre, elems[count].GetComponent<UIWidget>().width * 1.5f);
            if (doSkip == false)
            {
                yield return new WaitForSeconds(m_PerElementEnterDelay);
            }
        }

        while (m_ScreenWiper.AnimsInProgress == true)
        {
            yield return null;
        }
        TurnOnStandingsColliders();
        moveGridOffScreen(false);
    }

    /// <summary>
    /// Only rows whose world y lies strictly between -0.95 and 0.95 are animated; the others are
    /// moved by the snap helpers.
    /// </summary>
    List<GameObject> getStandingsToWipe()
    {
        List<GameObject> rowsToWipe = new List<GameObject>();
        for (int count = 0; count < standings.standings.Count; count++)
        {
            if (standings.standings[count].container.transform.position.y < 0.95f)
            {
                if (standings.standings[count].container.transform.position.y > -0.95f)
                {
                    rowsToWipe.Add(standings.standings[count].container);
                }
            }
        }

        return rowsToWipe;
    }

    void print()
    {
        foreach (UIStanding row in standings.standings)
        {

        }
    }

    /// <summary>
    /// The base strings are cached first, then this screen's labels.
    /// </summary>
    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();
        
        localisedStartChampionship = Localization.Get("TITLE_POPUP_START_CHAMPIONSHIP");
        localisedFinished = Localization.Get("MESSAGE_FINISHED");
        localised1st = Localization.Get("POSITION_1ST");
        localised2nd = Localization.Get("POSITION_2ND");
        localised3rd = Localization.Get("POSITION_3RD");
        localised4th = Localization.Get("POSITION_4TH");
        localisedRace = Localization.Get("TITLE_RACE");
        m_localisedReplayRacePay = Localization.Get("BUTTON_RETRY_RACE");
        m_localisedReplayRaceWatch = Localization.Get("BUTTON_RETRY_RACE");
        m_localisedPageTitle = Localization.Get("TITLE_POPUP_START_CHAMPIONSHIP");
        m_localisedWait = Localization.Get("MESSAGE_WAIT");
    }
}
