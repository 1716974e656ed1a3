/*
 * Runs a tyre-change pit-stop minigame: the car drives in along a spline, the camera zooms onto
 * one left wheel, the player taps the bolts off, a coroutine swaps the tyre, the player taps the
 * bolts back on, and the car drives off. UpdateManual calls runLogic, which dispatches on
 * m_gameState; each state handler does one-time setup on its first frame and then advances the
 * state. A stopwatch runs through the bolt and tyre phases, and its final value sets places lost,
 * the result message, the stored best time and an optional friends leaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 109

/// <summary>
/// Controls a single pit stop on Vehicles[0]. Bolt flags in m_bolts are shared by tap handling, the
/// bolt animation callback and the tyre coroutine, and are cleared between the removal and
/// replacement phases.
/// </summary>
public class rcMicroGame_PitStopTyres : rcModeBaseVehicles
{
    /// <summary>
    /// Scale of the random camera offset along the wheel's local Z. Random.Range(-1,1) times 0.7
    /// gives a range of -0.7 to 0.7 before the clamp in InitializeMicroGame.
    /// </summary>
    const float c_wheelOffsetScaleZ = 0.7f;
    /// <summary>
    /// Scale of the random camera offset along Y. The offset lies between -0.2 and 0.2.
    /// </summary>
    const float c_wheelOffsetScaleY = 0.2f;

    const float c_driveInSpeed = -1.0f;

    const float c_DriveInTimeMThreshold = 1.0f;

    /// <summary>
    /// Rate at which m_crashZoomLerp grows per second of zDT. At 3.0 the zoom passes 1 and ends
    /// after about 0.33 seconds.
    /// </summary>
    const float c_crashZoopLerpFactor = 3.0f;
    const float c_speedMPHToApplyBrakes = 5.0f;

    /// <summary>
    /// Amplitude of the highlight alpha pulse, not a speed. Alpha swings between 0.4 - 0.175 =
    /// 0.225 and 0.4 + 0.175 = 0.575.
    /// </summary>
    const float c_boltHighlightPulseSpeed = 0.175f;
    /// <summary>
    /// Degrees per second that each bolt highlight spins about the screen's forward axis. At 60
    /// frames per second that is about 4.2 degrees per frame.
    /// </summary>
    const float c_boltRotationSpeed = 250.0f;

    const float c_tyreReplaceTime = 1.0f;

    /// <summary>
    /// World distance the wheel assembly slides along its right axis when it is pulled off or
    /// pushed back onto the hub.
    /// </summary>
    const float c_distanceToPullOutTyre = 0.35f;
    /// <summary>
    /// World distance the tyre rolls along the wheel's forward axis during the roll-off and
    /// roll-back animations.
    /// </summary>
    const float c_tyreRollOffDistance = 1.5f;

    /// <summary>
    /// Speed handed to the shared drive-off logic when the car leaves the pit.
    /// </summary>
    const float c_driveOffSpeed = 80.0f;

    /// <summary>
    /// Camera distance from the wheel when full-quality wheels are used. getDistanceFromWheel
    /// returns this value.
    /// </summary>
    const float m_distanceFromWheelBigScreen = 0.65f;

    /// <summary>
    /// Delay passed to StartAutoTrans_EndGameDelay between game over and the switch back to the
    /// race screen.
    /// </summary>
    private float m_transitionDelay = 4;
    /// <summary>
    /// Closer camera distance used in place of the big-screen distance when
    /// rcQualityController.UseCheapWheels was set at awake.
    /// </summary>
    private float m_cheapCamDistanceFromTyre = 0.45f;

    /************************************************/
    /******************  ENUM **********************/
    /************************************************/

    private enum GameState
    {
        /// <summary>
        /// Order matters: completeGameState increments this enum, so the values must stay in play
        /// order from DriveIn to DriveOff.
        /// </summary>
        DriveIn = 0,
        CrashZoom,
        RemoveBolts,
        TyreReplaceAnim,
        ReplaceBolts,
        DriveOff
    }

    /// <summary>
    /// Per-bolt state. This is a struct, so its flags are always written through m_bolts[index];
    /// changing a local copy would leave the array unchanged.
    /// </summary>
    private struct sBolt
    {
        public rcPitStopBolt m_Bolt;
        /// <summary>
        /// Set when the bolt is tapped, or auto-handled, in the current phase. It stops a second
        /// tap on the same bolt from counting again.
        /// </summary>
        public bool m_HasBeenRemoved;
        /// <summary>
        /// Set by HasBoltAnimEnded once the bolt's own animation finishes. allBoltsRemoved waits on
        /// this flag in both the removal and the replacement phase.
        /// </summary>
        public bool m_HasBeenFullyRemoved;
        public UITexture m_Highlight;

        public sBolt(rcPitStopBolt zBolt, UITexture zHighlight)
        {
            m_Bolt = zBolt;
            m_Highlight = zHighlight;
            m_HasBeenRemoved = m_HasBeenFullyRemoved = false;
        }
    }

    /************************************************/
    /***************** INSPECTOR ********************/
    /************************************************/

    public rcScreenWiper m_ScreenWiper;
    public rcPitStopData m_PitStopData;

    /// <summary>
    /// Parent of the bolt colliders. It is reparented onto the chosen wheel so the bolts line up
    /// with it, and moved back under this object at game over.
    /// </summary>
    public GameObject m_BoltColliders;
    /// <summary>
    /// Screen-space highlight textures, indexed by the same bolt enumeration value as m_bolts.
    /// </summary>
    public UITexture[] m_BoltHighlights;
    public UILabel m_StopWatchLabel;
    public UISprite m_ClockForSmallTime;
    public UISprite m_ClockForBigTime;
    public UILabel m_PositionLabel;

    public GameObject m_LeaderboardSlidersOrigin;

    /************************************************/
    /******************* FIELDS *********************/
    /************************************************/

    private rcInputManager.TouchArea m_touchArea;
    /// <summary>
    /// Raycast results from modeGameCamera, registered in AwakeManual and read each frame by
    /// checkForBoltTaps.
    /// </summary>
    private rcInputManager.RaycastHitInfo m_inputHitInfo;

    private rcSpline m_driveInSpline;

    private GameObject m_wheelHinge;
    /// <summary>
    /// Model transform of the chosen wheel. The camera aims at it, and its parent is the transform
    /// the tyre animations move.
    /// </summary>
    private Transform m_wheelTransform;
    sBolt[] m_bolts;

    /// <summary>
    /// Random camera offset added only for full-quality wheels, so the framing of the wheel differs
    /// from one run to the next.
    /// </summary>
    private Vector3 m_wheelRandomOffset;

    /// <summary>
    /// Ascending stopwatch times in seconds. Each threshold the final time reaches or passes costs
    /// one race place.
    /// </summary>
    private float[] m_finishTimeTresholds;

    private bool m_hasClearedTutorialInstruction;
    /// <summary>
    /// Holds the global rcWheel.s_useFloorPlaneRaycast value while this minigame forces it on, so
    /// CleanupMicroGame can put it back.
    /// </summary>
    private bool m_cachedUseFloorPlaneRaycast;
    private bool m_isRunningTutorial;
    private rcPlaceable_Vehicle m_cachedVehicleSettings;
    private rtmCar.CarTypes m_cachedCarType;
    private bool m_isGameOver;
    private GameState m_gameState;
    private bool m_hasInitialisedGameState;
    /// <summary>
    /// Vehicle track time from the previous CrashZoom frame, used to tell when the car has almost
    /// stopped moving along the spline.
    /// </summary>
    private float m_lastTrackM;
    /// <summary>
    /// Seconds of play time from bolt removal onward. It is capped at 99.99 and drives the label,
    /// gameTime and places lost.
    /// </summary>
    private float m_stopwatchTimer;
    /// <summary>
    /// Set by any new touch with raycast hits during a bolt phase. If it is still false at the end,
    /// the no-tap failure message is shown.
    /// </summary>
    private bool m_hasTapped;
    /// <summary>
    /// Set when the auto-complete timeout finishes the replacement phase. It picks the
    /// wheel-changed failure message.
    /// </summary>
    private bool m_wheelAutoChanged;

    private rcMicroGame_PitStopCommon_Logic m_commonLogic;
    private rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveIn m_commonLogicInput_DriveIn;
    private rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveOff m_commonLogicInput_DriveOff;

    /// <summary>
    /// Current camera turn rate. Each frame it eases toward m_targetCameraRotationSpeed and feeds
    /// the Slerp in runCameraLogic.
    /// </summary>
    private float m_cameraRotationSpeed;
    private float m_targetCameraRotationSpeed;
    private Vector3 m_cameraStartPos;
    /// <summary>
    /// Progress of the CrashZoom move from m_cameraStartPos to the wheel, from 0 up to just over 1.
    /// </summary>
    private float m_crashZoomLerp;
    private bool m_useCloseCamerasForCheapWheels;
    /// <summary>
    /// Guards runLogic so game over records stats and starts the screen transition only once.
    /// </summary>
    private bool m_startedTransition;
    /// <summary>
    /// Cleared by warmUpFonts and set again after UpdateManual hides the warm-up message one frame
    /// later.
    /// </summary>
    private bool m_warmedUpFonts;

    private string m_localisedRacePerfect;
    private string m_localisedRaceLostPlaces;
    private string m_localisedRaceLost1Place;
    private string m_localisedRaceLost2Places;
    private string m_localisedRaceWheelChanged;
    private string m_localisedRaceNoTap;
    private string m_localisedPosition1st;
    private string m_localisedPosition2nd;
    private string m_localisedPosition3rd;
    private string m_localisedPosition4th;
    private string m_localisedRaceTitle;
    private string m_localisedPreviousBest;
    private string m_localisedBestEverPitStop;
    private string m_localisedTutorialTapToRemove;
    private string m_localisedTutorialTapToReplace;

    private bool m_useFrontWheel;
    /// <summary>
    /// Stopwatch time after which untapped bolts are handled automatically. A value of -1 turns
    /// this off.
    /// </summary>
    private float m_autoCompleteTime;

    private List<rcPileupLeaderboardElement> m_leaderboardElements;
    /// <summary>
    /// World positions of the leaderboard rows, used as the target slots when rows are reshuffled
    /// after a new best time.
    /// </summary>
    private List<Vector3> m_leaderboardInitialPositions;
    private List<rcFacebookFriend> m_facebookFriends;
    private rcFacebookFriend m_playerData;
    /// <summary>
    /// Index in m_leaderboardElements of the row showing the player.
    /// </summary>
    private int m_playerElementIndex;
    private bool m_displayLeaderboards;
    /// <summary>
    /// The player's rank index in m_facebookFriends when the board was built, before any new best
    /// time.
    /// </summary>
    private int m_playerInitialPosInLeaderboards;
    private string m_localisedPersonalBest;
    private string m_localisedFastestTime;

    /************************************************/
    /****************** PROPERTIES ******************/
    /************************************************/

    public static string LayerName = "Layer_MicroGame_PitStopTyres";

    protected override rcModeBase.Mode GetMode() { return rcModeBase.Mode.MicroGame_PitStopTyres; }
    protected override string GetLayerName() { return LayerName; }
    protected override string GetMicroGameName() { return "TYRES"; }

    /// <summary>
    /// Places lost in the latest finished stop. It is set at game over from the stopwatch and
    /// copied into positionLost for the race.
    /// </summary>
    public int PositionsJustLost { get; private set; }

    /************************************************/
    /*************** RcMODE_BASE METHODS ************/
    /************************************************/

    public override void AwakeManual()
    {
        // This mode uses the shared microgame UI (title, messages) but not the common screen UI.
        useCommonScreenUI = false;
        useCommonMicroGameUI = true;

        base.AwakeManual();


        // Registers a touch area and a raycast against this mode's camera. These registrations are
        // what checkForBoltTaps reads.
        m_touchArea = gameController.InputManager.RegTouchArea();
        m_inputHitInfo = gameController.InputManager.RegRaycast(modeGameCamera);

        var uiRoot = thisUI.uiRoot.GetComponent<UIRoot>();
        if (uiRoot)
        {
            // The screen wiper works in the UI camera's space; it is only set up when a UIRoot is
            // found.
            m_ScreenWiper.Initialise(commonMicroGameUI.uiCamera.GetComponent<Camera>(), uiRoot);
        }

        // Read once at awake: it picks the camera distance for the whole session and turns off the
        // random offset.
        m_useCloseCamerasForCheapWheels = rcQualityController.UseCheapWheels;
    }

    /// <summary>
    /// Callback from a bolt when its animation ends. It marks that bolt fully done by its
    /// enumeration index. The same flag is used whether the bolt was screwed in or out, because the
    /// flags are cleared between phases.
    /// </summary>
    public void HasBoltAnimEnded(rcPitStopBolt.BoltEnumeration zBoltEnum, bool zIsScrewedIn)
    {
        m_bolts[(int)zBoltEnum].m_HasBeenFullyRemoved = true;
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);
        // While the pause screen shows, neither game logic nor auto transitions advance.
        if (DisplayingPauseScreen)
        {
            return;
        }

        // hackily run this once to warm up fonts going offstage
        if (!m_warmedUpFonts)
        {
            commonMicroGameUI.HideMessages(true);
            m_warmedUpFonts = true;
        }

        // Game logic runs only while the mode is fully active and no popup or holding screen
        // blocks the world. Otherwise only the transition advances, using real time.
        if (FullyActive)
        {
            bool isWorldInteractable = !commonScreenUI.PopupWindowActive && !holdingScreenActive;
            if (isWorldInteractable)
            {
                runLogic(zDT);
            }
        }
        else
        {
            RunAutoTrans(zRealDT);
        }
    }

    /// <summary>
    /// Counts thresholds from the start of the list until the first one above the time, so the list
    /// must be ascending. For thresholds 5, 7, 9, 12 and a time of 8, the steps are 5 ≤ 8 and 7 ≤
    /// 8, then 9 &gt; 8 stops the count, giving 2 places lost.
    /// </summary>
    public int PlacesLostWithTime(float time)
    {
        int placesLost = 0;
        for (int i = 0; i < m_finishTimeTresholds.Length; i++)
        {
            if (m_finishTimeTresholds[i] > time)
            {
                break;
            }
            placesLost++;
        }

        // Always finish 4th in the first race. (first race has 4 racers, so place will only be less than 4 if we spin)
        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID <= 1)
        {
            placesLost = Mathf.Min(3, placesLost);
        }

        return placesLost;
    }

    /// <summary>
    /// Chooses the end-of-stop message. The order is checked as no tap, then auto-changed wheel,
    /// then by places lost. It also updates the perfect-stop stat and the low-efficiency advice
    /// counter.
    /// </summary>
    private void calculateMessageToDisplay()
    {
        rcTutorialFinger.StopFingerAnim();

        if (m_raceDayManager && m_raceDayManager.PlayerRacer != null)
        {
            int newPlayerPos = m_raceDayManager.PlayerRacer.CurrentPosition + PositionsJustLost;

            // Race positions here are zero-based, so the last valid index is NumRacers - 1.
            if (newPlayerPos > m_raceDayManager.NumRacers - 1)
            {
                newPlayerPos = m_raceDayManager.NumRacers - 1;
            }

            if (!m_hasTapped)
            {
                commonMicroGameUI.ShowMessage(m_localisedRaceNoTap, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
            }
            else if (m_wheelAutoChanged)
            {
                commonMicroGameUI.ShowMessage(m_localisedRaceWheelChanged, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
            }
            else if (PositionsJustLost <= 1)
            {
                rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumPerfectPitstops, 1);

                commonMicroGameUI.ShowMessage(m_localisedRacePerfect, rcMicrogame_Common_UISettings.TitleTextStyle.Success);
            }
            else if (PositionsJustLost == 1)
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLost1Place, PositionsJustLost), rcMicrogame_Common_UISettings.TitleTextStyle.Success);

            }
            else if (PositionsJustLost == 2)
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLost2Places, PositionsJustLost), rcMicrogame_Common_UISettings.TitleTextStyle.Neutral);
            }
            else if (PositionsJustLost == 3 ||
                    PositionsJustLost == 4)
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLostPlaces, PositionsJustLost), rcMicrogame_Common_UISettings.TitleTextStyle.Neutral);

            }
            else
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLostPlaces, PositionsJustLost), rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
            }

            // Losing four or more places also feeds the random advice system.
            if (PositionsJustLost >= 4)
            {
                rcObjectMgr.randomAdviceManager.IncrementEfficiencyTooLow();
            }
        }
    }

    /// <summary>
    /// Game-state logic stops once the end transition starts, but camera smoothing keeps running so
    /// the view still settles.
    /// </summary>
    private void runLogic(float zDT)
    {
        if (!m_startedTransition)
        {
            // m_isGameOver is set by UpdateDriveOff. The editor tweak keeps the game running for
            // testing without ending it.
            if (m_isGameOver && !gameController.EditorTweak_MicroGameNoEndGame)
            {
                // show commentary, record time and position lost, do trans
                StartAutoTrans_EndGameDelay(true, false, m_transitionDelay, Mode.Screen_PlayRace);

                m_startedTransition = true;

                // record stats
                PositionsJustLost = PlacesLostWithTime(m_stopwatchTimer);
                calculateMessageToDisplay();
                positionLost = PositionsJustLost;
                miniGameTimeToRecordMS = (int)(m_stopwatchTimer * 1000);

                // Moves the bolt colliders back under this object, restoring local position and
                // rotation, so they no longer ride on the vehicle's wheel.
                m_BoltColliders.transform.parent = transform;
                m_BoltColliders.transform.localPosition = Vector3.zero;
                m_BoltColliders.transform.localRotation = Quaternion.identity;
                rcObjectMgr.playerSettings.numTimesPittedThisRace++;
            }

            updatePositionLabel();
            runGameLogic(zDT);
        }

        runCameraLogic(zDT);
    }

    private void runCameraLogic(float zDT)
    {
        // Eases the turn rate toward the target by a fraction zDT of the gap each frame. Going
        // from 0 toward 8 with zDT 0.016 adds 0.128 in the first frame.
        m_cameraRotationSpeed = m_cameraRotationSpeed + ((m_targetCameraRotationSpeed - m_cameraRotationSpeed) * zDT);

        // The offset points out of the wheel's left side, toward where the camera sits beside the
        // car.
        Vector3 newOffset = -m_wheelTransform.right;
        newOffset *= m_useCloseCamerasForCheapWheels ? m_cheapCamDistanceFromTyre : getDistanceFromWheel();

        if (!m_useCloseCamerasForCheapWheels)
        {
            newOffset += m_wheelRandomOffset;
        }

        // Aims along the vector from the camera to the wheel, shifted by the negative offset. A
        // Slerp factor of zDT times speed turns faster at higher speeds, and a speed of 0 freezes
        // the camera rotation.
        var targetRot = Quaternion.LookRotation(m_wheelTransform.position - modeGameCamera.transform.position - newOffset);

        modeGameCamera.transform.rotation = Quaternion.Slerp(modeGameCamera.transform.rotation, targetRot, zDT * m_cameraRotationSpeed);
    }

    /// <summary>
    /// Returns the fixed big-screen distance. Together with m_cheapCamDistanceFromTyre it sets how
    /// far the camera sits from the wheel.
    /// </summary>
    private float getDistanceFromWheel()
    {
        float toReturn = m_distanceFromWheelBigScreen;

        return toReturn;
    }

    /// <summary>
    /// Dispatches to the handler for the current state. Each handler does setup when
    /// m_hasInitialisedGameState is false and per-frame work afterward.
    /// </summary>
    private void runGameLogic(float zDT)
    {
        switch (m_gameState)
        {
            case GameState.DriveIn:
                UpdateDriveIn(zDT);
                break;
            case GameState.CrashZoom:
                UpdateCrashZoom(zDT);
                break;
            case GameState.RemoveBolts:
                UpdateRemoveBolts(zDT);
                break;
            case GameState.TyreReplaceAnim:
                UpdateTyreReplaceAnim(zDT);
                break;
            case GameState.ReplaceBolts:
                UpdateReplaceBolts(zDT);
                break;
            case GameState.DriveOff:
                UpdateDriveOff(zDT);
                break;
        }
    }

    /// <summary>
    /// Moves to the next enum value and forces the new state's setup on the next update. It relies
    /// on the GameState order.
    /// </summary>
    private void completeGameState()
    {
        m_gameState++;
        m_hasInitialisedGameState = false;
    }

    /// <summary>
    /// Jumps to an explicit state and likewise re-runs that state's setup on the next update.
    /// </summary>
    private void changeGameState(GameState zNewState)
    {
        m_gameState = zNewState;
        m_hasInitialisedGameState = false;
    }

    /************************************************/
    /*******************  SETUP *********************/
    /************************************************/

    protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
    {
        // Sets up a fresh session: scene, config, vehicle AI, bolts, timers, camera, wheel choice
        // and leaderboard. It ends in the DriveIn state.
        rcObjectMgr.playerSettings.ResetChallengesChangedFlag();

        modeGameObjectsContainer.gameObject.SetActive(true);
        gameController.ShowTrack(true);
        gameController.GameCamera = modeGameCamera;
        // Saves the global wheel raycast mode before forcing the floor-plane raycast;
        // CleanupMicroGame restores it.
        m_cachedUseFloorPlaneRaycast = PrivoLor.Phys.Vehicle.rcWheel.s_useFloorPlaneRaycast;
        PrivoLor.Phys.Vehicle.rcWheel.s_useFloorPlaneRaycast = true;

        // Load Team Data
        PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.PitStop);

        commonMicroGameUI.microGameName.text = m_localisedRaceTitle;

        commonMicroGameUI.HideMessages(true);

        // The integer Random.Range excludes the upper bound, so this picks Setup1 to Setup5. The
        // two sponsor-trial tutorial races override it with fixed setups.
        int random = Random.Range(1, 6);
        string setupName = "Setup" + random.ToString();

        if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.SponsorTrial_Race1)
        {
            setupName = "Setup1";
        }
        else if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.SponsorTrial_Race2)
        {
            setupName = "Setup2";
        }

        rcMicroGameConfig_PitStopTyres config =
            (rcMicroGameConfig_PitStopTyres)rcMicroGameConfigManager.Instance().GetConfigByName(rcMicroGameConfigManager.MicroGameType.PitStop, setupName);

        ConfigureMicroGame(config, null, false);

        m_driveInSpline = config.m_DriveInSpline;
        rcSpline driveOffSpline = config.m_DriveOffSpline;

        m_touchArea.Enable(true);
        gameController.InputManager.ShowInputRay = true;
        warmUpFonts();

        m_raceDayManager = (rcRaceDayManager)gameController.GetCrossData("Race_Day_Manager");

        rcFullVehicleAI_Init init = new rcFullVehicleAI_Init();
        init.drivingLine = m_driveInSpline;

        // Target speeds come from the first vehicle placeable. Track times are copied from the
        // config's track points in the same order, so both arrays line up by index.
        float[] targetSpeedsKPH = config.VehiclePlaceables()[0].GetTargetSpeedsKPH();
        float[] trackTimesM = new float[config.TrackPoints.Length];
        for (int t = 0; t < config.TrackPoints.Length; t++)
        {
            trackTimesM[t] = config.TrackPoints[t].m_SplineTimeM;
        }

        m_cachedVehicleSettings = config.VehiclePlaceables()[0];
        m_cachedCarType = rtmGameData.Instance.user.currentCar.carType;

        init.targetSpeedsKPH = targetSpeedsKPH;
        init.trackTimesM = trackTimesM;
        init.DisableTargetDPLooping = true;
        init.m_Settings = m_cachedVehicleSettings;
        init.m_CarType = m_cachedCarType;

        Vehicles[0].VehicleAI.Initialise(init);

        // The car starts at the drive-in spline's first point, dropped to y = 0.
        var startSplinePos = m_driveInSpline.GetDataPointAtTime(0.0f).Pos;
        startSplinePos.y = 0.0f;

        Vehicles[0].transform.position = startSplinePos;
        m_cameraRotationSpeed = 0.0f;
        m_targetCameraRotationSpeed = 0.0f;

        createBolts();

        m_lastTrackM = 0.0f;
        m_stopwatchTimer = 0.0f;
        m_hasTapped = false;
        m_autoCompleteTime = m_PitStopData.GetAutocmpleteTime();
        m_finishTimeTresholds = m_PitStopData.GetThresholdTimes();
        PositionsJustLost = 0;

        m_isRunningTutorial = !rcTutorialController.Instance().IsTutorialChampionshipComplete();

        // About a 50/50 choice between the front-left and back-left hub model, which becomes the
        // wheel the whole minigame works on.
        m_useFrontWheel = Random.Range(0, 100) >= 50;
        m_wheelTransform = m_Vehicles[0].transform.FindChild("Models/FixedWheelHub_" + (m_useFrontWheel ? "F" : "B") + "L/Model");
        m_wheelRandomOffset = new Vector3(0.0f, Random.Range(-1.0f, 1.0f) * c_wheelOffsetScaleY, (Random.Range(-1.0f, 1.0f) * c_wheelOffsetScaleZ));

        // When the random offset raises the camera, the forward offset is capped at 0.3. For
        // example y 0.1 with z 0.6 becomes z 0.3.
        if ((m_wheelRandomOffset.y > 0.0f) && m_wheelRandomOffset.z > 0.3f)
        {
            m_wheelRandomOffset.z = 0.3f;
        }

        // The same vehicle input object is handed to the drive-off logic below.
        rcVehicleInputPitStop_FullAI vehicleInput = playerFullVehicleAI.GetVehicleInput() as rcVehicleInputPitStop_FullAI;

        m_wheelAutoChanged = false;
        m_hasClearedTutorialInstruction = false;
        analyticsMessage = "Standard";
        updatePositionLabel();
        updateBoltHighlights(false, 0f);
        resetBoltHighlights(false);
        updateStopWatch(0f);

        // The camera starts beside the end of the drive-in spline, offset along the car's right by
        // the config distance and looking at that point, so the car arrives into view.
        var camPos = m_driveInSpline.GetDataPointAtTime(trackTimesM[config.TrackPoints.Length - 1]).Pos;

        modeGameCamera.transform.position = camPos + Vehicles[0].transform.right * config.m_CameraOffsetFromDriveInEnd;
        modeGameCamera.transform.LookAt(camPos, Vector3.up);

        // The tap hint finger plays only when the tutorial championship is already complete.
        if (!m_isRunningTutorial)
        {
            rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.TapLow, int.MaxValue);
        }

        // The last track time marks where the drive-in ends; the shared drive-in logic uses it to
        // detect arrival.
        float driveInEndTimeMS = trackTimesM[trackTimesM.Length - 1];

        m_commonLogic = new rcMicroGame_PitStopCommon_Logic();
        m_commonLogicInput_DriveIn = new rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveIn(playerFullVehicleAI, Vehicles[0], driveInEndTimeMS);
        m_commonLogicInput_DriveOff = new rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveOff(playerFullVehicleAI, vehicleInput, Vehicles[0], m_cachedVehicleSettings, m_cachedCarType, driveOffSpline, c_driveOffSpeed);

        // CrashZoom starts its lerp from this position.
        m_cameraStartPos = modeGameCamera.transform.position;

        changeGameState(GameState.DriveIn);

        m_isGameOver = false;
        m_startedTransition = false;
        gameController.SetGameTimeScale_Instant(1.0f);

        rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumTyrePitstops, 1);

        // The leaderboard is built now but stays hidden until bolt removal starts.
        initialiseLeaderboard();
        ToggleLeaderboards(false);
    }

    /// <summary>
    /// Shows the position the player would reach if the stop ended now. Zero-based CurrentPosition
    /// plus places lost plus 1 gives the displayed place; for example 1 + 2 + 1 = 4, capped at
    /// NumRacers. Any place of 4 or more uses the 4th suffix.
    /// </summary>
    private void updatePositionLabel()
    {
        if (m_raceDayManager != null && m_raceDayManager.PlayerRacer != null)
        {
            int newPlayerPos = m_raceDayManager.PlayerRacer.CurrentPosition + PlacesLostWithTime(m_stopwatchTimer) + 1;

            if (newPlayerPos > m_raceDayManager.NumRacers)
            {
                newPlayerPos = m_raceDayManager.NumRacers;
            }

            m_PositionLabel.text = newPlayerPos.ToString();
            string postfix = string.Empty;

            if (newPlayerPos == 1)
            {
                postfix = m_localisedPosition1st;
            }
            else if (newPlayerPos == 2)
            {
                postfix = m_localisedPosition2nd;
            }
            else if (newPlayerPos == 3)
            {
                postfix = m_localisedPosition3rd;
            }
            else
            {
                postfix = m_localisedPosition4th;
            }

            m_PositionLabel.text += postfix;
        }
    }

    /// <summary>
    /// This minigame reports no effective overtakes.
    /// </summary>
    protected override int GetNbEffectiveOvertake()
    {
        return 0;
    }

    /// <summary>
    /// Undoes InitializeMicroGame: restores the global wheel raycast mode, hides the scene,
    /// disables input and destroys leaderboard rows.
    /// </summary>
    protected override void CleanupMicroGame()
    {
        ReleaseMicroGame();

        PrivoLor.Phys.Vehicle.rcWheel.s_useFloorPlaneRaycast = m_cachedUseFloorPlaneRaycast;

        modeGameObjectsContainer.gameObject.SetActive(false);
        gameController.ShowTrack(false);

        m_touchArea.Enable(false);
        gameController.InputManager.ShowInputRay = false;

        cleanUpLeaderboards();
    }

    /// <summary>
    /// Shows every localised message plus the digits once, so their glyphs are prepared before real
    /// messages appear. Clearing m_warmedUpFonts makes the next UpdateManual hide this message.
    /// </summary>
    private void warmUpFonts()
    {
        // Warm up message fonts
        string numbers = "0123456789";
        string warmUpString = m_localisedRacePerfect +
                              m_localisedRaceLost1Place +
                              m_localisedRaceLost2Places +
                              m_localisedRaceLostPlaces +
                              m_localisedRaceWheelChanged +
                              m_localisedRaceNoTap +
                              m_localisedRaceTitle +
                              m_localisedPosition1st +
                              m_localisedPosition2nd +
                              m_localisedPosition3rd +
                              m_localisedPosition4th +
                              m_localisedPreviousBest +
                              m_localisedBestEverPitStop +
                              numbers;

        commonMicroGameUI.ShowMessage(warmUpString, true, false);
        m_warmedUpFonts = false;
    }

    /// <summary>
    /// Caches every localised string this mode shows, including the leaderboard ones, so gameplay
    /// code only reads fields.
    /// </summary>
    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();

        m_localisedRacePerfect = Localization.Get("TITLE_RACE_WIN_PITSTOP_PERFECT");
        m_localisedRaceLostPlaces = Localization.Get("TITLE_RACE_FAIL_PITSTOP_LOST_PLACES");
        m_localisedRaceLost1Place = Localization.Get("TITLE_RACE_FAIL_PITSTOP_LOST_1_PLACE");
        m_localisedRaceLost2Places = Localization.Get("TITLE_RACE_FAIL_PITSTOP_LOST_2_PLACES");
        m_localisedRaceWheelChanged = Localization.Get("TITLE_RACE_FAIL_PITSTOP_WHEL_CHANGED");
        m_localisedRaceNoTap = Localization.Get("TITLE_RACE_FAIL_PITSTOP_NO_TAP");
        m_localisedRaceTitle = Localization.Get("TITLE_RACE_PIT_STOP");

        m_localisedPosition1st = Localization.Get("POSITION_1ST");
        m_localisedPosition2nd = Localization.Get("POSITION_2ND");
        m_localisedPosition3rd = Localization.Get("POSITION_3RD");
        m_localisedPosition4th = Localization.Get("POSITION_4TH");

        m_localisedPreviousBest = Localization.Get("PITSTOP_PREVIOUS_BEST");
        m_localisedBestEverPitStop = Localization.Get("PITSTOP_BEST_EVER");

        m_localisedTutorialTapToRemove = Localization.Get("TUTORIAL_RACE_PITSTOP");
        m_localisedTutorialTapToReplace = Localization.Get("TUTORIAL_RACE_PITSTOP2");

        cacheLeaderboardStrings();
    }

    /************************************************/
    /***************** GAME STATES ******************/
    /************************************************/

    private void UpdateDriveIn(float zDT)
    {
        // The first frame attaches the bolt colliders to the chosen wheel and sets a moderate
        // camera turn rate. Later frames wait for the shared drive-in logic to report arrival.
        if (!m_hasInitialisedGameState)
        {
            m_BoltColliders.transform.parent = m_wheelTransform;
            m_BoltColliders.transform.localPosition = Vector3.zero;
            m_BoltColliders.transform.localRotation = Quaternion.identity;

            m_targetCameraRotationSpeed = 8.0f;
            m_hasInitialisedGameState = true;
        }
        else
        {
            bool hasArrivedAmountSpeed = m_commonLogic.UpdateDriveIn_Main(zDT, m_commonLogicInput_DriveIn);

            if (hasArrivedAmountSpeed)
            {
                completeGameState();
            }
        }
    }

    /// <summary>
    /// Lerps the camera from its start toward a point beside the wheel while turning faster.
    /// Vector3.Lerp clamps the factor, so overshooting 1 in the last frame does not overshoot the
    /// position.
    /// </summary>
    private void UpdateCrashZoom(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_targetCameraRotationSpeed = 18.0f;
            m_crashZoomLerp = 0.0f;

            m_hasInitialisedGameState = true;
        }
        else
        {
            m_crashZoomLerp += (zDT * c_crashZoopLerpFactor);

            Vector3 newOffset = -m_wheelTransform.right;
            newOffset *= m_useCloseCamerasForCheapWheels ? m_cheapCamDistanceFromTyre : getDistanceFromWheel();

            modeGameCamera.transform.position = Vector3.Lerp(m_cameraStartPos, m_wheelTransform.position + newOffset, m_crashZoomLerp);

            // just in case we didn't hit exactly at the same point this frame only
            if (m_lastTrackM < playerFullVehicleAI.CentreTrackTimeM + 0.02f && m_lastTrackM > playerFullVehicleAI.CentreTrackTimeM - 0.02f)
            {
                // Heavy drag and angular drag settle the car once its track time barely changes
                // between frames.
                Vehicles[0].GetComponent<Rigidbody>().angularDrag = 50.0f;
                Vehicles[0].GetComponent<Rigidbody>().drag = 50.0f;
            }

            // RemoveBolts is set explicitly rather than by increment, though it is also the next
            // state.
            if (m_crashZoomLerp > 1.0f)
            {
                changeGameState(GameState.RemoveBolts);
            }

            m_lastTrackM = playerFullVehicleAI.CentreTrackTimeM;
        }
    }

    /// <summary>
    /// The first frame freezes the car's physics, moves the near clip in for the close camera,
    /// shows highlights and the leaderboard, and shows the tutorial prompt if needed. Later frames
    /// tick the stopwatch and handle taps and timeout until every bolt's animation has finished.
    /// </summary>
    private void UpdateRemoveBolts(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            Vehicles[0].GetComponent<Rigidbody>().isKinematic = true;
            m_cameraRotationSpeed = 8.0f;

            // Lets the camera sit very close to the wheel without clipping its geometry.
            modeGameCamera.nearClipPlane = 0.1f;

            resetBoltHighlights(true);
            ToggleLeaderboards(true);
            if (m_isRunningTutorial)
            {
                commonMicroGameUI.ShowMessage(m_localisedTutorialTapToRemove, false, true);
            }

            m_hasInitialisedGameState = true;
        }
        else
        {
            updateStopWatch(zDT);
            checkForBoltTaps(zDoRemove: true);
            // Runs after tap handling so a tap and the timeout in the same frame never act on one
            // bolt twice, because both check m_HasBeenRemoved.
            doBoltAutoChange(true);

            if (allBoltsRemoved())
            {
                if (!m_hasClearedTutorialInstruction)
                {
                    m_hasClearedTutorialInstruction = true;
                }

                completeGameState();
            }

            updateBoltHighlights(true, zDT);
        }
    }

    /// <summary>
    /// The first frame freezes camera rotation and starts the tyre swap coroutine, which advances
    /// the state itself when it finishes. The stopwatch keeps running during the animation.
    /// </summary>
    private void UpdateTyreReplaceAnim(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_targetCameraRotationSpeed = 0.0f;
            m_cameraRotationSpeed = 0.0f;

            StartCoroutine(tyreReplaceAnim_Coroutine());
            commonMicroGameUI.HideMessages(false);
            m_hasInitialisedGameState = true;
        }
        else
        {
            updateStopWatch(zDT);
        }
    }

    /// <summary>
    /// Same tap flow as removal, but bolts are attached. The bolt flags were cleared by the tyre
    /// coroutine, so allBoltsRemoved here means all bolts are screwed back in.
    /// </summary>
    private void UpdateReplaceBolts(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            resetBoltHighlights(true);

            if (m_isRunningTutorial)
            {
                commonMicroGameUI.ShowMessage(m_localisedTutorialTapToReplace, false, true);
            }

            m_hasInitialisedGameState = true;

        }
        else
        {
            updateStopWatch(zDT);
            checkForBoltTaps(false);
            doBoltAutoChange(false);

            if (allBoltsRemoved())
            {
                completeGameState();

                commonMicroGameUI.HideMessages(false);

                // Best times are stored in whole milliseconds: 7.345 seconds becomes 7345. A
                // stored value of 0 means no record yet.
                long currentTime = (long)(m_stopwatchTimer * 1000);

                if (rcObjectMgr.playerSettings.bestPitstopTime == 0 || rcObjectMgr.playerSettings.bestPitstopTime > currentTime)
                {
                    rcObjectMgr.playerSettings.bestPitstopTime = currentTime;
                    ProfileManager.Instance().Save();

                    // The leaderboard animation runs only when the new record also beats the
                    // player's leaderboard score, or that score is still unset.
                    if (m_playerData != null)
                    {
                        if (m_playerData.globalScore == 0 || m_playerData.globalScore > rcObjectMgr.playerSettings.bestPitstopTime)
                        {
                            StartCoroutine(runChangeLeaderboardAnim_Coroutine());
                        }
                    }
                }
            }

            updateBoltHighlights(true, zDT);
        }
    }

    /// <summary>
    /// The first frame starts the shared drive-off. The next frame sets m_isGameOver, which
    /// runLogic handles on the following update.
    /// </summary>
    private void UpdateDriveOff(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_commonLogic.UpdateDriveOff_Setup(zDT, m_commonLogicInput_DriveOff);
            m_cameraRotationSpeed = 4.0f;
            updateBoltHighlights(false, zDT);
            commonMicroGameUI.HideMessages(false);
            m_hasInitialisedGameState = true;
        }
        else
        {
            m_isGameOver = true;
        }
    }

    /************************************************/
    /***************** COROUTINES *******************/
    /************************************************/

    private IEnumerator tyrePullOutAnim_Coroutine(bool zMoveOut, float zTimeToTake)
    {
        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;

        Transform wheelParentTransform = m_wheelTransform.parent;

        Vector3 initialPos = wheelParentTransform.position;
        Vector3 targetPos = initialPos + (wheelParentTransform.right * c_distanceToPullOutTyre * (zMoveOut ? -1.0f : 1.0f));

        while (factor < 1.0f)
        {
            wheelParentTransform.position = Vector3.Lerp(initialPos, targetPos, Easing.EaseInOut(factor, EasingType.Linear));

            yield return null;

            // The factor is computed after the yield, so the last Lerp may fall short of 1. The
            // assignment after the loop snaps to the exact target.
            factor = (Time.realtimeSinceStartup - startTime) / zTimeToTake;
        }

        wheelParentTransform.position = targetPos;
    }

    /// <summary>
    /// Moves the wheel assembly 1.5 units along its forward axis and spins the wheel model 180
    /// degrees about X. Rolling with the opposite flag reverses both, returning to the starting
    /// pose.
    /// </summary>
    private IEnumerator tyreRollOffAnim_Coroutine(bool zRollLeft, float zTimeToTake)
    {
        float startTime = Time.realtimeSinceStartup;
        float factor = 0.0f;

        Transform wheelParentTransform = m_wheelTransform.parent;

        Vector3 initialPos = wheelParentTransform.position;
        Vector3 targetPos = initialPos + (wheelParentTransform.forward * (zRollLeft ? c_tyreRollOffDistance : -c_tyreRollOffDistance));

        Vector3 initialRot = m_wheelTransform.rotation.eulerAngles;
        Vector3 targetRot = initialRot + (zRollLeft ? new Vector3(180.0f, 0, 0) : new Vector3(-180.0f, 0, 0));

        while (factor < 1.0f)
        {
            wheelParentTransform.position = Vector3.Lerp(initialPos, targetPos, Easing.EaseInOut(factor, EasingType.Linear));
            m_wheelTransform.rotation = Quaternion.Euler(Vector3.Lerp(initialRot, targetRot, Easing.EaseInOut(factor, EasingType.Linear)));

            yield return null;

            factor = (Time.realtimeSinceStartup - startTime) / zTimeToTake;
        }

        wheelParentTransform.position = targetPos;
        m_wheelTransform.rotation = Quaternion.Euler(targetRot);
    }

    /// <summary>
    /// Splits half the configured replace time into 20% pull and 80% roll, then plays each step out
    /// and back. For a replace time of 2 seconds the half is 1, giving 0.2 + 0.8 out and 0.8 + 0.2
    /// back, so 2 seconds in total.
    /// </summary>
    private IEnumerator tyreReplaceAnim_Coroutine()
    {
        float tyreReplaceTime = m_PitStopData.GetTyreReplaceTime() * 0.5f;
        float tyrePullTime = tyreReplaceTime * 0.2f;
        float tyreMoveTime = tyreReplaceTime * 0.8f;

        yield return StartCoroutine(tyrePullOutAnim_Coroutine(true, tyrePullTime));
        yield return StartCoroutine(tyreRollOffAnim_Coroutine(true, tyreMoveTime));

        // While the tyre is off screen, the colliders are re-seated on the wheel and the bolts and
        // their flags are reset, so the replacement phase starts with all bolts open.
        m_BoltColliders.transform.parent = m_wheelTransform;
        m_BoltColliders.transform.localPosition = Vector3.zero;
        m_BoltColliders.transform.localRotation = Quaternion.identity;

        for (int i = 0; i < m_bolts.Length; i++)
        {
            m_bolts[i].m_HasBeenRemoved = false;
            m_bolts[i].m_HasBeenFullyRemoved = false; ;
            m_bolts[i].m_Bolt.Reset(false);
        }

        yield return StartCoroutine(tyreRollOffAnim_Coroutine(false, tyreMoveTime));
        yield return StartCoroutine(tyrePullOutAnim_Coroutine(false, tyrePullTime));

        // Ends TyreReplaceAnim by advancing to ReplaceBolts.
        completeGameState();
    }

    /************************************************/
    /******************** HELPERS *******************/
    /************************************************/

    private void enforceNoRotationOnVehicle()
    {
        // Zeroes only the pitch (Euler X) of the car, keeping its yaw and roll.
        Vector3 playerRot = Vehicles[0].transform.rotation.eulerAngles;
        playerRot.x = 0;
        Vehicles[0].transform.rotation = Quaternion.Euler(playerRot);
    }

    /// <summary>
    /// Collects the bolts under the collider root and stores each one at the index of its
    /// enumeration value. Those values must cover 0 to count-1 exactly once, and m_BoltHighlights
    /// must be indexed the same way.
    /// </summary>
    private void createBolts()
    {
        rcPitStopBolt[] bolts = m_BoltColliders.GetComponentsInChildren<rcPitStopBolt>();

        m_bolts = new sBolt[bolts.Length];
        for (int i = 0; i < m_bolts.Length; i++)
        {
            int index = (int)bolts[i].boltEnumeration;
            m_bolts[index] = new sBolt(bolts[i], m_BoltHighlights[index]);
            m_bolts[index].m_Bolt.Reset(true);
        }
    }

    /// <summary>
    /// Once the stopwatch passes the auto-complete time, every bolt not yet handled in this phase
    /// is removed or attached. One drill sound plays at most per call. Removal marks the analytics
    /// reason, and replacement marks the wheel as auto-changed for the failure message.
    /// </summary>
    private void doBoltAutoChange(bool zRemove)
    {
        // if we're being autochanged, also do the remove and add together
        if (m_autoCompleteTime != -1.0f && m_stopwatchTimer > m_autoCompleteTime)
        {
            bool doSound = false;

            if (zRemove)
            {
                analyticsMessage = "Time up";
            }
            else
            {
                m_wheelAutoChanged = true;
            }

            for (int i = 0; i < m_bolts.Length; i++)
            {
                var bolt = m_bolts[i].m_Bolt;
                // Because createBolts stored bolts by enumeration, this index equals i.
                int index = (int)bolt.boltEnumeration;

                if (!m_bolts[index].m_HasBeenRemoved)
                {
                    if (zRemove) bolt.RemoveBolt(this); else bolt.AttachBolt(this);
                    m_bolts[index].m_HasBeenRemoved = true;
                    doSound = true;
                }
            }

            if (doSound)
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_DRILL");
            }
        }
    }

    /// <summary>
    /// True when every bolt's animation has reported completion; for an empty bolt array it is true
    /// at once.
    /// </summary>
    private bool allBoltsRemoved()
    {
        for (int i = 0; i < m_bolts.Length; i++)
        {
            if (!m_bolts[i].m_HasBeenFullyRemoved)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sets each bolt's own highlight flag. updateBoltHighlights then shows a texture only when
    /// both this flag and its own visibility argument are true.
    /// </summary>
    private void resetBoltHighlights(bool zIsVisible)
    {
        for (int i = 0; i < m_bolts.Length; i++)
        {
            m_bolts[i].m_Bolt.showHighlight = zIsVisible;
        }
    }

    /// <summary>
    /// Spins, pulses and places each highlight over its bolt head. The head's world position goes
    /// to screen space through the game camera, and that screen point is then mapped into the UI
    /// camera's world space.
    /// </summary>
    private void updateBoltHighlights(bool zIsVisible, float zDT)
    {
        for (int i = 0; i < m_bolts.Length; i++)
        {
            var bolt = m_bolts[i].m_Bolt;

            m_BoltHighlights[i].gameObject.SetActive(zIsVisible && bolt.showHighlight);

            // update pulsing
            float addAlpha = Mathf.Sin(Time.realtimeSinceStartup * 10.0f) * c_boltHighlightPulseSpeed;

            // update rotation
            Vector3 rotation = m_BoltHighlights[i].transform.rotation.eulerAngles;
            float zRot = rotation.z + (c_boltRotationSpeed * zDT);

            m_BoltHighlights[i].transform.rotation = Quaternion.AngleAxis(zRot, Vector3.forward);
            m_BoltHighlights[i].alpha = 0.4f + addAlpha;

            // update pos
            Vector3 posScreenSpace = modeGameCamera.WorldToScreenPoint(bolt.HeadPosition);
            m_BoltHighlights[i].transform.position = commonMicroGameUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(posScreenSpace);
        }
    }

    /// <summary>
    /// Reacts only on the frame a touch begins. Any hit list counts as a tap for the no-tap check,
    /// even if it misses every bolt. Each bolt hit and not yet handled this phase is acted on once
    /// and plays a drill sound.
    /// </summary>
    private void checkForBoltTaps(bool zDoRemove)
    {
        if (m_inputHitInfo.hits != null && m_inputHitInfo.isTouch && m_inputHitInfo.justTouched)
        {
            m_hasTapped = true;
            foreach (UnityEngine.RaycastHit hit in m_inputHitInfo.hits)
            {
                rcPitStopBolt pitStopBolt = hit.collider.gameObject.GetComponent<rcPitStopBolt>();

                if (pitStopBolt)
                {
                    int index = (int)pitStopBolt.boltEnumeration;
                    if (!m_bolts[index].m_HasBeenRemoved)
                    {
                        if (zDoRemove)
                        {
                            pitStopBolt.RemoveBolt(this);
                        }
                        else
                        {
                            pitStopBolt.AttachBolt(this);
                        }

                        m_bolts[index].m_HasBeenRemoved = true;

                        rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_DRILL");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds game delta time, caps at 99.99 so the value fits the "0.00" format, and swaps to the
    /// large-clock sprite from 10 seconds on. It also mirrors the value into gameTime.
    /// </summary>
    private void updateStopWatch(float zDT)
    {
        m_stopwatchTimer += zDT;
        m_stopwatchTimer = Mathf.Min(m_stopwatchTimer, 99.99f);
        m_StopWatchLabel.text = m_stopwatchTimer.ToString("0.00");

        bool useBigTime = m_stopwatchTimer >= 10.0f;
        m_ClockForBigTime.gameObject.SetActive(useBigTime);
        m_ClockForSmallTime.gameObject.SetActive(!useBigTime);

        gameTime = m_stopwatchTimer;
    }

    /// <summary>
    /// Maps a value linearly onto the range from zLower to zHigher: 5 between 4 and 8 gives 0.25.
    /// Values outside the range go below 0 or above 1, and equal bounds divide by zero.
    /// </summary>
    private float projectGapTo01(float zValue, float zLower, float zHigher)
    {
        float fuLength = zHigher - zLower;
        float fuValueInLength = zValue - zLower;
        float normalised = fuValueInLength * 1.0f / fuLength;

        return normalised;
    }

    // Leaderboard stuff

    private bool setupFacebookFriends()
    {
        m_facebookFriends = new List<rcFacebookFriend>();
        foreach (rcFacebookFriend friend in rcObjectMgr.facebookManager.FacebookManager.Friends)
        {
            m_facebookFriends.Add(friend);
        }

        if (!rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn && rcObjectMgr.playerSettings.bestPitstopTime == 0)
        {
            return false;
        }

        // Works on a shallow copy of the player's own entry, so its score can take a better local
        // best without changing the manager's entry.
        m_playerData = rcObjectMgr.facebookManager.FacebookManager.Me.CreateShallowCopy();

        if (rcObjectMgr.playerSettings.bestPitstopTime > 0)
        {
            if (rcObjectMgr.playerSettings.bestPitstopTime < m_playerData.globalScore || m_playerData.globalScore == 0)
            {
                m_playerData.globalScore = rcObjectMgr.playerSettings.bestPitstopTime;
            }
        }

        m_facebookFriends.Add(m_playerData);

        // Sorts by ascending time with a score of 0 (no time) placed last. For example 0, 8000,
        // 6500 becomes 6500, 8000, 0.
        m_facebookFriends.Sort(
                delegate (rcFacebookFriend f1, rcFacebookFriend f2)
                {
                    if (f1.globalScore == f2.globalScore) return 0;
                    if (f1.globalScore == 0) return 1;
                    if (f2.globalScore == 0) return -1;
                    return f1.globalScore.CompareTo(f2.globalScore);
                }
            );

        // Walks backward so RemoveAt does not skip entries. It drops friends with no time but
        // always keeps the player's entry.
        for (int i = m_facebookFriends.Count - 1; i >= 0; i--)
        {
            if (m_facebookFriends[i] != m_playerData)
            {
                if (m_facebookFriends[i].globalScore == 0)
                {
                    m_facebookFriends.RemoveAt(i);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Builds up to three leaderboard rows ending at the player's rank. With six entries and the
    /// player at index 4, the rows are indices 2 to 4. With the player at index 1, rows 0 to 2 are
    /// used. Rows are stacked 55 units apart downward.
    /// </summary>
    private void initialiseLeaderboard()
    {
        // No leaderboard during the first sponsor-trial race.
        m_displayLeaderboards = !rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1);

        if (m_displayLeaderboards)
        {
            if (!setupFacebookFriends())
            {
                m_displayLeaderboards = false;
                return;
            }

            m_leaderboardElements = new List<rcPileupLeaderboardElement>();
            m_leaderboardInitialPositions = new List<Vector3>();

            Object leaderBoardElement = Resources.Load("SystemPrefabs/LeaderboardSlider");

            int numElements = Mathf.Clamp(m_facebookFriends.Count, 1, 3);

            int playerIndex = 0;
            foreach (rcFacebookFriend friend in m_facebookFriends)
            {
                if (friend == m_playerData)
                {
                    break;
                }
                playerIndex++;
            }

            int numPlaceAboveUntilBottom = numElements - 1;
            int indexToStart = playerIndex <= numPlaceAboveUntilBottom ? 0 : playerIndex - numPlaceAboveUntilBottom;
            int indexToEnd = playerIndex <= numPlaceAboveUntilBottom ? numElements : playerIndex + 1;

            int localPos = 0;
            for (int i = indexToStart; i < indexToEnd; i++)
            {
                int elementIndex = i - indexToStart;
                GameObject newElement = (GameObject)Instantiate(leaderBoardElement);
                newElement.transform.parent = m_LeaderboardSlidersOrigin.transform;
                newElement.transform.localPosition = new Vector3(0, localPos, 0);
                newElement.transform.localScale = Vector3.one;

                rcPileupLeaderboardElement element = newElement.GetComponent<rcPileupLeaderboardElement>();
                m_leaderboardElements.Add(element);
                m_leaderboardInitialPositions.Add(newElement.transform.position);

                rcFacebookFriend playerData = m_facebookFriends[i];
                bool isPlayer = playerData == m_playerData;
                // Scores are stored in milliseconds and shown in seconds.
                float timeToDisplay = playerData.globalScore / 1000.0f;
                string name = isPlayer ? m_localisedPersonalBest : playerData.Name;

                m_leaderboardElements[elementIndex].Setup(i + 1, timeToDisplay, name, isPlayer, commonMicroGameUI.uiCamera.GetComponent<Camera>());

                if (isPlayer)
                {
                    m_playerInitialPosInLeaderboards = i;
                    m_playerElementIndex = elementIndex;
                }

                localPos -= 55;
            }
        }
    }

    /// <summary>
    /// Shows or hides every leaderboard row; it does nothing when the leaderboard is disabled.
    /// </summary>
    private void ToggleLeaderboards(bool status)
    {
        if (m_displayLeaderboards)
        {
            foreach (rcPileupLeaderboardElement element in m_leaderboardElements)
            {
                element.ToggleDisplay(status);
            }
        }
    }

    /// <summary>
    /// Destroys the instantiated rows and clears both lists so the next session rebuilds them from
    /// scratch.
    /// </summary>
    private void cleanUpLeaderboards()
    {
        if (m_displayLeaderboards)
        {
            foreach (rcPileupLeaderboardElement element in m_leaderboardElements)
            {
                Destroy(element.gameObject);
            }

            m_leaderboardElements.Clear();
            m_leaderboardInitialPositions.Clear();
        }
    }

    /// <summary>
    /// Plays the new-best sequence. Other rows slide off when the rank changes, the player's row
    /// flares and shows the new time, and then rows slide back into the saved slots with updated
    /// ranks, names and times.
    /// </summary>
    private IEnumerator runChangeLeaderboardAnim_Coroutine()
    {
        if (m_displayLeaderboards)
        {
            for (int i = 0; i < m_leaderboardElements.Count; i++)
            {
                // Re-captures the current row positions to use as the slots rows return to.
                m_leaderboardInitialPositions[i] = m_leaderboardElements[i].transform.position;
            }

            // Uses the smaller of the local best and the leaderboard score. If that is 0 because
            // one side is unset, it falls back to the local best.
            long bestTime = (long)Mathf.Min(rcObjectMgr.playerSettings.bestPitstopTime, m_playerData.globalScore);

            if (bestTime == 0) bestTime = rcObjectMgr.playerSettings.bestPitstopTime;

            int newPlayerPos = m_playerInitialPosInLeaderboards;
            int numPositionsPlayerMoved = 0;

            if (newPlayerPos != 0)
            {
                // Climbs from the player's old rank while friends are not strictly faster than the
                // new best. For example, scores 6000 and 7000 above the player with a new best of
                // 6500: 7000 counts as passed, then 6000 stops the climb, so the player moves up
                // one place.
                for (int i = newPlayerPos - 1; i >= 0; i--)
                {
                    if (m_facebookFriends[i].globalScore < bestTime)
                    {
                        break;
                    }
                    else
                    {
                        numPositionsPlayerMoved++;
                    }
                }
            }

            newPlayerPos -= numPositionsPlayerMoved;
            bool hasPlayerChangedPosition = newPlayerPos != m_playerInitialPosInLeaderboards;

            if (hasPlayerChangedPosition)
            {
                for (int i = 0; i < m_leaderboardElements.Count; i++)
                {
                    if (i != m_playerElementIndex)
                    {
                        m_ScreenWiper.WipeOffScreenHorizontal(m_leaderboardElements[i].gameObject, 0.53f, 0.0f, 0, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Left, 350);
                    }
                }

                // Waits for all slide-off animations to finish before the flare plays.
                while (m_ScreenWiper.AnimsInProgress)
                {
                    yield return null;
                }
            }

            m_leaderboardElements[m_playerElementIndex].AnimateFlare();

            float bestPitTime = (float)bestTime / 1000.0f;
            m_leaderboardElements[m_playerElementIndex].m_TimeLabel.gameObject.SetActive(true);
            m_leaderboardElements[m_playerElementIndex].m_TimeLabel.text = bestPitTime.ToString("0.00");
            m_leaderboardElements[m_playerElementIndex].m_NameLabel.text = m_localisedFastestTime;

            // Holds the sequence until the flare animation finishes.
            while (m_leaderboardElements[m_playerElementIndex].m_Flare.IsFlareRunning)
            {
                yield return null;
            }

            if (hasPlayerChangedPosition)
            {
                // Rebuilds the visible window around the player's new rank; ranks up to 2 keep the
                // window starting at the top.
                int startIndex = newPlayerPos <= 2 ? 0 : newPlayerPos - 2;
                int endIndex = newPlayerPos <= 2 ? m_leaderboardElements.Count : newPlayerPos + 1;
                bool moveFriendStandings = false;
                for (int i = startIndex; i < endIndex; i++)
                {
                    int elementIndex = i - startIndex;
                    int leaderboardIndex = elementIndex;
                    bool isPlayer = i == newPlayerPos;
                    if (isPlayer)
                    {
                        leaderboardIndex = m_playerElementIndex;
                        m_ScreenWiper.WipeOnScreenVertical(m_leaderboardElements[leaderboardIndex].gameObject, m_leaderboardInitialPositions[elementIndex].y, 0.33f, 0.0f, 0.0f);
                        moveFriendStandings = true;
                    }
                    else
                    {
                        // Friends who were ahead of the player and now follow them shift down one
                        // row, so the row content is taken from the element and friend one index
                        // earlier.
                        bool wasFriendInFrontOfPlayer = (i - 1) < m_playerInitialPosInLeaderboards;

                        if (moveFriendStandings && wasFriendInFrontOfPlayer)
                        {
                            leaderboardIndex = elementIndex - 1;
                            m_ScreenWiper.MoveOnScreenImmediateV(m_leaderboardElements[leaderboardIndex].gameObject, m_leaderboardInitialPositions[elementIndex].y);
                        }

                        m_ScreenWiper.WipeOnScreenHorizontal(m_leaderboardElements[leaderboardIndex].gameObject, m_leaderboardInitialPositions[elementIndex].x, 0.33f, 0.0f, 0.0f);
                    }

                    m_leaderboardElements[leaderboardIndex].m_PosLabel.text = (i + 1).ToString();

                    if (!isPlayer)
                    {
                        bool wasFriendInFrontOfPlayer = (i - 1) < m_playerInitialPosInLeaderboards;
                        int friendIndex = moveFriendStandings && wasFriendInFrontOfPlayer ? elementIndex - 1 : i;
                        float friendTime = m_facebookFriends[friendIndex].globalScore / 1000.0f;
                        m_leaderboardElements[leaderboardIndex].m_TimeLabel.text = friendTime.ToString("0.00");
                        m_leaderboardElements[leaderboardIndex].m_NameLabel.text = m_facebookFriends[friendIndex].Name;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the two leaderboard labels; it is called from cacheTranslatedStrings.
    /// </summary>
    private void cacheLeaderboardStrings()
    {
        m_localisedPersonalBest = Localization.Get("PITSTOP_PERSONAL_BEST");
        m_localisedFastestTime = Localization.Get("PITSTOP_FASTEST_TIME");
    }
}

#pragma warning restore 109
