/*
 * Starts the ZalneRen events from the go-race button. DoAction branches on m_EventType. A standard
 * championship goes straight to the race. Fastest lap and the two slalom events first check daily
 * limits, unlock state and first-play flags, and may show popups whose buttons call back into this
 * class. The start methods queue cross data on the game controller, register a Black-screen wait
 * function, run m_GoRaceScreen.GoToRace as a coroutine and record lastChampionship. Both wait
 * functions share m_startedRaceDayTrackLoad, and every start method resets it to false.
 */
using UnityEngine;

public class rcGoRaceBtnAction_ZalneRenSelect : rcBaseGoRaceBtnAction
{
    /// <summary>
    /// Picks the branch DoAction runs for this button. Only the StandardChamp branch reads
    /// m_Championship.
    /// </summary>
    public enum ZalneRenEventType
    {
        StandardChamp,
        FastestLap,
        SlalomQualifying,
        SlalomFinal,
    }

    /// <summary>
    /// Every start path and both buy-car paths call into this screen, so it has to be assigned
    /// before DoAction or DoFastestLapCashPlay runs.
    /// </summary>
    public rcScreen_GoRace m_GoRaceScreen;
    public ZalneRenEventType m_EventType;
    /// <summary>
    /// Read only by the StandardChamp branch, which casts it to int for SetActiveChampionship.
    /// </summary>
    public rtmChampionships.Championship m_Championship;
    /// <summary>
    /// Latch shared by isTrackLoaded and isTrackLoadedCashPlay. While false, the next poll switches
    /// to and loads the track, then sets it to true. After that, polls only check for a layout
    /// layer.
    /// </summary>
    bool m_startedRaceDayTrackLoad = false;

    /// <summary>
    /// The popup is dismissed before the cross data is queued. The Black screen then routes to the
    /// tier garage with this car set for cash purchase and flagged as a ZalneRen car.
    /// </summary>
    private void GotoBuySlalomChallengeCar()
    {
        rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
        // SlalomFinalPlayerCar is an ID. The car record is fetched only for its carType, which is
        // queued as the garage tier.
        rtmCar buyCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomFinalPlayerCar);

        rcObjectMgr.gameController.AddCrossData("TIER", buyCar.carType);
        rcObjectMgr.gameController.AddCrossData("BUYCARFORCASH", rcObjectMgr.playerSettings.SlalomFinalPlayerCar);
        rcObjectMgr.gameController.AddCrossData("ISZALNERENCAR", true);
        rcObjectMgr.gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_TierGarage);
        m_GoRaceScreen.StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f);
    }

    /// <summary>
    /// Same flow as GotoBuySlalomChallengeCar, but for FastestLapPlayerCar. It is the Buy handler
    /// of the fastest-lap daily-limit popup in DoAction.
    /// </summary>
    private void GotoBuyFastestLapCar()
    {
        rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
        rtmCar buyCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.FastestLapPlayerCar);

        rcObjectMgr.gameController.AddCrossData("TIER", buyCar.carType);
        rcObjectMgr.gameController.AddCrossData("BUYCARFORCASH", rcObjectMgr.playerSettings.FastestLapPlayerCar);
        rcObjectMgr.gameController.AddCrossData("ISZALNERENCAR", true);
        rcObjectMgr.gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_TierGarage);
        m_GoRaceScreen.StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f);
    }

    /// <summary>
    /// Shared start path for both fastest-lap variants: StartCashPlayCallback passes true and
    /// StartZalneRenFastestLapCallback passes false. The play is recorded through
    /// PlayedZalneRenFastestLapEvent before any cross data is queued.
    /// </summary>
    private void StartFastestLap(bool isCashPlay)
    {
        rcObjectMgr.playerSettings.PlayedZalneRenFastestLapEvent();

        // Reset so the chosen wait function issues SwitchTrack on its first poll. If it were left
        // true from an earlier run, the poll would only check the layout layer and never request
        // the new track.
        m_startedRaceDayTrackLoad = false;
        rcModeBase.Mode nextState = rcModeBase.Mode.MicroGame_CornerOvertake;
        // With a microgame mode already loaded, the race goes through the Black screen, which
        // needs Screen_After_Black to know where to continue. Otherwise this key is not queued,
        // and GoToRace below receives nextState directly.
        if (rcObjectMgr.gameController.IsModeTypeLoaded(rcModeBase.ModeType.Microgame))
        {
            rcObjectMgr.gameController.AddCrossData("Screen_After_Black", nextState);
        }
        // IsCashPlay is queued for both variants, including false. The loading tip string is added
        // only for cash play.
        rcObjectMgr.gameController.AddCrossData("IsCashPlay", isCashPlay);
        if (isCashPlay)
        {
            rcObjectMgr.gameController.AddCrossData("LoadingTipString", Localization.Get("LOADING_TIP_CASH_PLAY"));
        }
        rcObjectMgr.gameController.AddCrossData("Do_Fastest_Lap", true);
        
        // The wait function decides the track: Harbour for cash play, Test1ZalneRen otherwise.
        rcObjectMgr.gameController.AddCrossData("Black_Wait_Fn", isCashPlay?new rcScreen_Black.WaitFinishedFn(isTrackLoadedCashPlay):new rcScreen_Black.WaitFinishedFn(isTrackLoaded));
        rcObjectMgr.gameController.AddCrossData("ShowLoadingIcon", true);
        rcObjectMgr.gameController.AddCrossData("ShowLoadingTip", true);
        // Repeats the earlier check so the GoToRace target matches whether Screen_After_Black was
        // queued.
        if (rcObjectMgr.gameController.IsModeTypeLoaded(rcModeBase.ModeType.Microgame))
        {
            StartCoroutine(m_GoRaceScreen.GoToRace(rcModeBase.Mode.Screen_Black));
        }
        else
        {
            StartCoroutine(m_GoRaceScreen.GoToRace(nextState));
        }

        rcObjectMgr.audioManager.StopMenuMusic();

        // Each ZalneRen event writes its own value here: 101, 102 or 103.
        m_GoRaceScreen.lastChampionship = 101;
    }

    /// <summary>
    /// Qualifying run of the gates microgame. It resets togGearSlalomSelected to 0 and hands that
    /// value on as minigame_data.
    /// </summary>
    private void PlaySlalomQualifying()
    {
        rcObjectMgr.playerSettings.togGearSlalomSelected = 0;

        m_startedRaceDayTrackLoad = false;
        rcModeBase.Mode nextState = rcModeBase.Mode.MicroGame_Gates;
        // Read after the assignment above, so it is 0 here. Apart from lastChampionship and the
        // event count, this is the only queued value in which qualifying and the final differ.
        rcObjectMgr.gameController.AddCrossData("minigame_data", rcObjectMgr.playerSettings.togGearSlalomSelected);
        if (rcObjectMgr.gameController.IsModeTypeLoaded(rcModeBase.ModeType.Microgame))
        {
            rcObjectMgr.gameController.AddCrossData("Screen_After_Black", nextState);
        }
        // Slalom events have no cash-play variant in this class, so both of them register
        // isTrackLoaded.
        rcObjectMgr.gameController.AddCrossData("Black_Wait_Fn", new rcScreen_Black.WaitFinishedFn(isTrackLoaded));
        rcObjectMgr.gameController.AddCrossData("ShowLoadingIcon", true);
        rcObjectMgr.gameController.AddCrossData("ShowLoadingTip", true);
        if (rcObjectMgr.gameController.IsModeTypeLoaded(rcModeBase.ModeType.Microgame))
        {
            StartCoroutine(m_GoRaceScreen.GoToRace(rcModeBase.Mode.Screen_Black));
        }
        else
        {
            StartCoroutine(m_GoRaceScreen.GoToRace(nextState));
        }

        rcObjectMgr.audioManager.StopMenuMusic();

        // Written after the coroutine has been started, in the same call, so it is already set by
        // the time this method returns.
        m_GoRaceScreen.lastChampionship = 102;
    }

    private void PlaySlalomFinal()
    {
        // Only the final counts against the gate-event limit checked by CanPlayZalneRenGateEvent.
        rcObjectMgr.playerSettings.PlayedZalneRenGateEvent();
        // Takes the maximum event value. For example, with togGearSlalomMaxEvents at 5 the gates
        // mode receives 5 as minigame_data, where qualifying sends 0.
        rcObjectMgr.playerSettings.togGearSlalomSelected = rcObjectMgr.playerSettings.togGearSlalomMaxEvents;

        m_startedRaceDayTrackLoad = false;
        rcModeBase.Mode nextState = rcModeBase.Mode.MicroGame_Gates;
        rcObjectMgr.gameController.AddCrossData("minigame_data", rcObjectMgr.playerSettings.togGearSlalomSelected);
        if (rcObjectMgr.gameController.IsModeTypeLoaded(rcModeBase.ModeType.Microgame))
        {
            rcObjectMgr.gameController.AddCrossData("Screen_After_Black", nextState);
        }
        rcObjectMgr.gameController.AddCrossData("Black_Wait_Fn", new rcScreen_Black.WaitFinishedFn(isTrackLoaded));
        rcObjectMgr.gameController.AddCrossData("ShowLoadingIcon", true);
        rcObjectMgr.gameController.AddCrossData("ShowLoadingTip", true);
        if (rcObjectMgr.gameController.IsModeTypeLoaded(rcModeBase.ModeType.Microgame))
        {
            StartCoroutine(m_GoRaceScreen.GoToRace(rcModeBase.Mode.Screen_Black));
        }
        else
        {
            StartCoroutine(m_GoRaceScreen.GoToRace(nextState));
        }

        rcObjectMgr.audioManager.StopMenuMusic();

        m_GoRaceScreen.lastChampionship = 103;
    }

    /// <summary>
    /// Success callback given to cashPlayManager.StartGame. It removes the blocker raised in
    /// DoFastestLapCashPlay, then starts the cash-play fastest lap.
    /// </summary>
    private void StartCashPlayCallback()
    {
        CommonScreenUI.HideFrontBlocker();
        StartFastestLap(true);
    }

    /// <summary>
    /// Used for both non-success callbacks of StartGame. It only removes the blocker, so nothing is
    /// queued and no transition starts.
    /// </summary>
    private void CancelCashPlayCallback()
    {
        CommonScreenUI.HideFrontBlocker();
    }

    /// <summary>
    /// OK handler of the first-play fastest-lap popup, and called directly on later plays. It calls
    /// HideFrontBlocker as the cash callbacks do, although on these paths this class has not shown
    /// one.
    /// </summary>
    private void StartZalneRenFastestLapCallback()
    {
        CommonScreenUI.HideFrontBlocker();
        StartFastestLap(false);
    }

    /// <summary>
    /// Public entry for the cash-play fastest lap. When cash play is active it raises the front
    /// blocker and hands control to cashPlayManager. The blocker stays up until one of the three
    /// StartGame callbacks runs. This method performs no daily-limit check and no profile save
    /// itself.
    /// </summary>
    public void DoFastestLapCashPlay()
    {
        if (rcObjectMgr.playerSettings.isCashPlayActive)
        {
            CommonScreenUI.ShowFrontBlocker(true);
            rcObjectMgr.cashPlayManager.StartGame(StartCashPlayCallback, CancelCashPlayCallback, CancelCashPlayCallback);
        }
        else
        {
            // When cash play is inactive, only a system message with an OK button is shown. No
            // blocker is raised, so none needs hiding.
            rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("TITLE_CASH_PLAY_NOT_AVAILABLE"), Localization.Get("MESSAGE_CASH_PLAY_NOT_AVAILABLE"), new string[]{Localization.Get("BUTTON_OK")});
        }
    }
    /// <summary>
    /// Saves the profile first, then branches on m_EventType. Each non-standard branch either
    /// starts its event at once or shows a popup, and in that case the start or buy method runs
    /// later from the popup's button.
    /// </summary>
    public override void DoAction()
    {
        ProfileManager.Instance().Save(false);
        if (m_EventType == ZalneRenEventType.StandardChamp)
        {
            rtmGameData.Instance.SetActiveChampionship((int)m_Championship);
            m_GoRaceScreen.GoToRace();
        }
        else if (m_EventType == ZalneRenEventType.FastestLap)
        {
            // The daily limit is checked first. When it is exhausted, the player is offered the
            // event car for purchase instead of a run, and no start path is reached from this
            // branch.
            if(!rcObjectMgr.playerSettings.CanPlayZalneRenFastestLapEvent())
            {
                rtmCar playerCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.FastestLapPlayerCar);

                // The count placeholder is newZalneRenFastestLapEventsPerDay, which also chooses
                // the wording: 1 gives FASTEST_LAP_ATTEMPT, 3 gives FASTEST_LAP_ATTEMPTS.
                rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData("TITLE_TOO_MANY_ZALNEREN_EVENTS_TODAY", string.Format(Localization.Get("MESSAGE_TOO_MANY_ZALNEREN_FASTESTLAP_EVENTS_TODAY"), rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay, rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay == 1 ? Localization.Get("FASTEST_LAP_ATTEMPT") : Localization.Get("FASTEST_LAP_ATTEMPTS"), playerCar.localisedCarName), Localization.Get("BUTTON_BUY"), Localization.Get("BUTTON_CANCEL"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                popup.m_YesButtonPressed = new rcRTMPopupBase.PopupButtonPressed(GotoBuyFastestLapCar);
                popup.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed(rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow);
                rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(CommonScreenUI.ePopupWindowType.YesNo, popup);
            }
            else if (!rcObjectMgr.playerSettings.hasPlayedZalneRenFastestLap)
            {
                string message = string.Empty;
                rtmCar playerCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.FastestLapPlayerCar);
                // Owners see the target time and gold reward; non-owners also see the initial
                // attempt count. The target is stored in milliseconds and scaled by 0.001, so
                // 65000 is passed to GetScoreString as 65.0.
                if(rcObjectMgr.playerSettings.DoesOwnCar(rcObjectMgr.playerSettings.FastestLapPlayerCar))
                {
                    message = string.Format(Localization.Get("FASTEST_LAP_DESC_OWNBRITCAR"), playerCar.localisedCarName, rtmLeaderboardHelper.LeaderboardFriend.GetScoreString(rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal, (float)rcObjectMgr.playerSettings.zalneRenFastestLapTargetTimeMS * 0.001f), rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward);
                }
                else
                {
                    message = string.Format(Localization.Get("FASTEST_LAP_DESC_NOBRITCAR"), playerCar.localisedCarName, rtmLeaderboardHelper.LeaderboardFriend.GetScoreString(rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal, (float)rcObjectMgr.playerSettings.zalneRenFastestLapTargetTimeMS * 0.001f), rcObjectMgr.playerSettings.initialZalneRenFastestLapEvents, rcObjectMgr.playerSettings.initialZalneRenFastestLapEvents == 1 ? Localization.Get("FASTEST_LAP_ATTEMPT") : Localization.Get("FASTEST_LAP_ATTEMPTS"), rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward);
                }
                
                rcRTMOKPopupData popup = new rcRTMOKPopupData("FASTEST_LAP_TITLE", message, Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                popup.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(StartZalneRenFastestLapCallback);
                rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(CommonScreenUI.ePopupWindowType.OK, popup);
            }
            else
            {
                StartZalneRenFastestLapCallback();
            }
        }
        else if (m_EventType == ZalneRenEventType.SlalomQualifying)
        {
            // The first qualifying run gets a Driver popup whose OK starts the run. This branch
            // has no lock or daily-limit check.
            if (!rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomDragRace)
            {
                rtmCar playerCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomQualifyingPlayerCar);
                string message = string.Format(Localization.Get("SLALOM_DRAG_DESC"), playerCar.localisedCarName);
                rcRTMOKPopupData popup = new rcRTMOKPopupData("SLALOM_DRAG_TITLE", message, Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Driver);
                popup.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(PlaySlalomQualifying);
                rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(CommonScreenUI.ePopupWindowType.OK, popup);
            }
            else
            {
                PlaySlalomQualifying();
            }
        }
        else if(m_EventType == ZalneRenEventType.SlalomFinal)
        {
            // Checks run in order: unlock state, then the daily gate-event limit, then the
            // first-play explanation. PlaySlalomFinal is reached only from the explanation popup's
            // OK or directly on a repeat play.
            if (!rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked)
            {
                rcRTMOKPopupData popup = new rcRTMOKPopupData("SLALOM_CHALLENGE_TITLE", Localization.Get("SLALOM_CHALLENGE_LOCKED"), Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                popup.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow);
                rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(CommonScreenUI.ePopupWindowType.OK, popup);
            }
            else if(!rcObjectMgr.playerSettings.CanPlayZalneRenGateEvent())
            {
                rtmCar playerCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomFinalPlayerCar);

                rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData("TITLE_TOO_MANY_ZALNEREN_EVENTS_TODAY", string.Format(Localization.Get("MESSAGE_TOO_MANY_ZALNEREN_SLALOM_EVENTS_TODAY"), rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay, rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay == 1 ? Localization.Get("FASTEST_LAP_ATTEMPT") : Localization.Get("FASTEST_LAP_ATTEMPTS"), playerCar.localisedCarName), Localization.Get("BUTTON_BUY"), Localization.Get("BUTTON_CANCEL"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                popup.m_YesButtonPressed = new rcRTMPopupBase.PopupButtonPressed(GotoBuySlalomChallengeCar);
                popup.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed(rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow);
                rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(CommonScreenUI.ePopupWindowType.YesNo, popup);
            }
            else if (!rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomChallenge)
            {
                string message = string.Empty;
                rtmCar playerCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomFinalPlayerCar);
                // Same owner/non-owner split as the fastest-lap message. Non-owners also see
                // initialZalneRenGateEvents with singular or plural wording.
                if (rcObjectMgr.playerSettings.DoesOwnCar(rcObjectMgr.playerSettings.SlalomFinalPlayerCar))
                {
                    message = string.Format(Localization.Get("SLALOM_CHALLENGE_DESC_OWNBRITCAR"), playerCar.localisedCarName, rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward);
                }
                else
                {
                    message = string.Format(Localization.Get("SLALOM_CHALLENGE_DESC_NOBRITCAR"), playerCar.localisedCarName, rcObjectMgr.playerSettings.initialZalneRenGateEvents, rcObjectMgr.playerSettings.initialZalneRenGateEvents == 1 ? Localization.Get("FASTEST_LAP_ATTEMPT") : Localization.Get("FASTEST_LAP_ATTEMPTS"), rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward);
                }
                rcRTMOKPopupData popup = new rcRTMOKPopupData("SLALOM_CHALLENGE_TITLE", message, Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                popup.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(PlaySlalomFinal);
                rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(CommonScreenUI.ePopupWindowType.OK, popup);
            }
            else
            {
                PlaySlalomFinal();
            }
        }
    }

    /// <summary>
    /// Registered as the Black screen's wait function for cash-play fastest lap. The first call
    /// switches to Harbour, loads its configs and sets the latch. Every call, the first one
    /// included, returns whether a current layout layer exists.
    /// </summary>
    public bool isTrackLoadedCashPlay()
    {
        if (!m_startedRaceDayTrackLoad)
        {
            rcObjectMgr.gameController.SwitchTrack(rcTrackFactory.eTrackType.Harbour);
            rcObjectMgr.gameController.LoadTrackConfigs(rcTrackFactory.eTrackType.Harbour);

            m_startedRaceDayTrackLoad = true;
        }

        // Returns false until the layout layer is available. Because the load is requested only
        // once, repeated polls just perform this check.
        return rcObjectMgr.gameController.GetCurTrackLayoutLayer() != null;
    }

    /// <summary>
    /// Same polling contract as isTrackLoadedCashPlay, but loads Test1ZalneRen. Free fastest lap and
    /// both slalom events use this one.
    /// </summary>
    bool isTrackLoaded()
    {
        if(!m_startedRaceDayTrackLoad)
        {
            rcObjectMgr.gameController.SwitchTrack(rcTrackFactory.eTrackType.Test1ZalneRen);
            rcObjectMgr.gameController.LoadTrackConfigs(rcTrackFactory.eTrackType.Test1ZalneRen);

            m_startedRaceDayTrackLoad = true;
        }

        return rcObjectMgr.gameController.GetCurTrackLayoutLayer() != null;
    }
}
