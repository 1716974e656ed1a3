/*
 * Runs a timed refuelling pit stop as a vehicle micro game: the car drives in along a spline, the
 * camera zooms to its fuel cap, the player drags a hose onto the cap, taps a dial to fill the
 * tank, and drags the hose off so the car drives away. UpdateManual calls RunLogic each frame,
 * which steps a six-value State machine; each Run method does one-time setup while
 * m_hasInitialisedGameState is false and per-frame work after that. The raw pit time decides the
 * places lost shown in the result message and position label, while a time scaled to a full tank
 * may become a new best and animate a friends leaderboard. InitializeMicroGame must run before
 * logic starts, and CleanupMicroGame undoes its scene and static changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrivoLor.Phys.Vehicle;

public class rcMicroGame_PitStopFuel : rcModeBaseVehicles
{
    public static string LayerName = "Layer_MicroGame_PitStopFuel";

    public rcScreenWiper m_ScreenWiper;
    public rcPitStopData m_pitStopData;
    public UILabel m_timer;

    public UILabel m_label_previousBestGameTime;
    public UILabel m_label_bestEverPitStop;
    public UILabel m_positionLabel;
    public UISprite m_clockForSmallTime;
    public UISprite m_clockForBigTime;

    public rcPitStopInstructionUI m_instructionUI;
    public Collider m_blockingWall;
    public GameObject m_reticuleSprite;
    public GameObject m_startingReticuleSprite;
    public rcPitStopFuelHose m_fuelHose;
    public Transform fuelStartingTransform;
    public GameObject m_refuellingPort;
    public GameObject m_tapLocation;
    /// <summary>
    /// Selects which point GetPositionInNGUISpace converts into UI-camera world space; the
    /// refuelling point follows the car, the other two are fixed viewport positions.
    /// </summary>
    public enum FuelStopLocations
    {
        RefuellingPoint,
        HoseOrigin,
        TappingLocation
    };

    public Transform m_targetCameraLocation;
    public rcPitStopDial m_fuelCounterDial;
    public Camera m_UICamera;

    /// <summary>
    /// Scales the refuelling port's capsule radius while the hose is being pulled off: a radius of
    /// 0.4 becomes 0.6, applied in AbortFuelingCheck and undone when the car drives off.
    /// </summary>
    const float offColisionModifier = 1.5f;
    const float driveInSpeed = 40.0f;
    const float driveOffSpeed = 80.0f;
    /// <summary>
    /// Added per second to m_crashZoomLerp, so the crash zoom finishes after a little over 0.2
    /// seconds of game time, about 13 frames at 60 frames per second.
    /// </summary>
    const float c_crashZoopLerpFactor = 5.0f;

    private const float c_trackTimeMEpsilon = 2.5f;

    /// <summary>
    /// Value of the wheel's static floor-plane raycast flag before InitializeMicroGame forces it
    /// on; CleanupMicroGame writes it back so other modes see their old setting.
    /// </summary>
    bool m_cachedUseFloorPlaneRaycast;
    rcPlaceable_Vehicle m_cachedVehicleSettings;
    rtmCar.CarTypes m_cachedCarType;
    
    /// <summary>
    /// Phases of the pit stop in play order. completeGameState advances by adding one, so the
    /// declaration order must match the sequence the drive-in step moves into.
    /// </summary>
    enum State
    {
        driveIn,
        crashZoom,
        insertHose,
        refuel,
        removeHose,
        driveOff
    }

    /// <summary>
    /// False on the first frame of each state so its Run method performs one-time setup; each Run
    /// method sets it true, and changeGameState or completeGameState clears it.
    /// </summary>
    private bool m_hasInitialisedGameState = false;

    /// <summary>
    /// Input registrations made in AwakeManual: the touch area is enabled only between initialise
    /// and cleanup, and the raycast info supplies hits against the game camera, touch flags and
    /// release events to the hose and tap logic.
    /// </summary>
    rcInputManager.TouchArea m_touchArea;
    rcInputManager.RaycastHitInfo m_inputHitInfo;
    rcSpline m_driveInSpline;
    float m_gameTimer = 0.0f;

    /// <summary>
    /// Stops one press from adding fuel more than once: set when a tap adds fuel and cleared on the
    /// next release or new touch.
    /// </summary>
    private bool m_hasTouched = false;
    /// <summary>
    /// Best fuel time held in player settings when the attempt started; zero means no earlier
    /// record, which caps places lost at three in PlacesLostWithTime.
    /// </summary>
    private long previousFuelTime = 0;

    private State m_state;
    /// <summary>
    /// Set when the drive-off timer runs out; RunLogic then starts the transition back to the race
    /// screen after the autoTransEndGameDelay of four seconds.
    /// </summary>
    private bool m_isGameOver = false;
    private float autoTransEndGameDelay = 4;
    /// <summary>
    /// Shared drive-in and drive-off behaviour, created in each InitializeMicroGame together with
    /// its two input bundles holding the AI, vehicle, settings and drive-off spline.
    /// </summary>
    private rcMicroGame_PitStopCommon_Logic m_commonLogic = null;
    private rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveIn m_commonLogicInput_DriveIn = null;
    private rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveOff m_commonLogicInput_DriveOff = null;

    private float m_totalBarSize;

    /// <summary>
    /// Drive-off target speed, passed to the shared drive-off input and also written to the AI's
    /// target speed when drive-off starts.
    /// </summary>
    private const float c_driveOffSpeed = 200;

    private string m_localisedRacePerfect;
    private string m_localisedRaceLostPlaces;
    private string m_localisedRaceLost1Place;
    private string m_localisedRaceLost2Places;
    private string m_localisedAutoRefueled;
    private string m_localisedRaceNoTap;
    private string m_localisedPosition1st;
    private string m_localisedPosition2nd;
    private string m_localisedPosition3rd;
    private string m_localisedPosition4th;
    private string m_localisedRaceTitle;
    
    /// <summary>
    /// Registers input and readies the screen wiper; the UI flags are set before base.AwakeManual
    /// so they are in place when it runs. A missing UIRoot leaves the wiper uninitialised and
    /// raises an assertion instead.
    /// </summary>
    public override void AwakeManual()
    {
        useCommonScreenUI = false;
        useCommonMicroGameUI = true;

        base.AwakeManual();

        m_touchArea = gameController.InputManager.RegTouchArea();
        m_inputHitInfo = gameController.InputManager.RegRaycast(modeGameCamera);

        UIRoot thisUIRoot = thisUI.uiRoot.GetComponent<UIRoot>();
        if (thisUIRoot)
        {
            m_ScreenWiper.Initialise(commonMicroGameUI.uiCamera.GetComponent<Camera>(), thisUIRoot);
        }
        else
        {
            rcAssert.IsFalse(true, "Couldn't find the UIRoot within the micro game.");
        }

        m_UICamera = rcObjectMgr.FindObjectOfType<UICamera>().GetComponent<Camera>();

        m_instructionUI.AwakeManual();
    }

    protected override rcModeBase.Mode GetMode()
    {
        return rcModeBase.Mode.MicroGame_PitStopFuel;
    }

    protected override string GetLayerName()
    {
        return LayerName;
    }

    protected override string GetMicroGameName()
    {
        return "FUEL";
    }

    bool m_startedTransition = false;

    /// <summary>
    /// Set when the auto-complete time ran out before the player finished; selects the out-of-time
    /// message ahead of the result messages.
    /// </summary>
    bool m_fuelAutoFiled = false;
    /// <summary>
    /// Places lost, written by RunLogic at game end and then reduced by calculateMessageToDisplay
    /// when the loss would push the player below last place.
    /// </summary>
    int m_positionsLostInTime = 0;

    public int PositionsJustLost { get { return m_positionsLostInTime; } }
    private bool m_warmedUpFonts = false;

    /// <summary>
    /// Threshold times from the pit stop data; each threshold the pit time has reached, counted
    /// from the first, costs one place.
    /// </summary>
    float[] m_finishTimeThreshold = null;
    /// <summary>
    /// Pit time after which RunLogic forces the stop to finish with a full tank.
    /// </summary>
    float m_autoCompleteTime = 0;
    /// <summary>
    /// The car's spline track time on the previous crash-zoom frame, used to tell whether it has
    /// stopped; reset to 0 each attempt.
    /// </summary>
    float m_lastTrackM = 0;

    /// <summary>
    /// Does nothing while paused. The first frame after initialise hides the warm-up text; then
    /// game logic runs only while the mode is fully active and no popup or holding screen shows,
    /// otherwise the auto transition advances on unscaled real time.
    /// </summary>
    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        if (DisplayingPauseScreen)
        {
            return;
        }

        // Warm up
        if (!m_warmedUpFonts)
        {
            commonMicroGameUI.HideMessages(true);
            m_warmedUpFonts = true;
        }

        if (FullyActive)
        {
            if (!commonScreenUI.PopupWindowActive && !holdingScreenActive)
            {
                RunLogic(zDT);
            }
        }
        else
        {
            // Autotrans away.
            RunAutoTrans(zRealDT);
        }
    }

    /// <summary>
    /// Counts the leading thresholds the time has reached and stops at the first one above it: with
    /// thresholds {5, 8, 12} and time 9 the loop sets 1, then 2, and breaks at 12, returning 2. The
    /// count is capped at three in early championships (ID 1 or lower) or when there was no
    /// previous best fuel time.
    /// </summary>
    public int PlacesLostWithTime(float time)
    {
        int positionsLost = 0;

        for (int i = 0; i < m_finishTimeThreshold.Length; ++i)
        {
            if (m_finishTimeThreshold[i] > time)
            {
                break;
            }
            positionsLost = i + 1;
        }

        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID <= 1 || previousFuelTime == 0)
        {
            positionsLost = Mathf.Min(3, positionsLost);
        }

        return positionsLost;
    }

    /// <summary>
    /// Clamps the result so the player finishes no lower than last place, stores the places
    /// actually lost, then picks one message. Precedence is no interaction, then auto-refuel, then
    /// the unclamped count from RunLogic being 0 or 1 (perfect, also counted as a stat), then the
    /// clamped count: 1 and 2 have their own texts, 3 or 4 are neutral, and more is shown as a
    /// failure.
    /// </summary>
    void calculateMessageToDisplay()
    {
        if (m_raceDayManager == null)
        {
            return;
        }
        // First we want to determine our final position.

        if (m_raceDayManager.PlayerRacer != null)
        {
            // Holds the count RunLogic stored just before this call, before any clamping; this is
            // the value that decides the perfect result.
            int previousPositionsLost = m_positionsLostInTime;

            // Positions are zero-based here: at position 2 with 3 places lost among 4 racers the
            // sum 5 is clamped to 3, so lostPositions becomes 1.
            int playerFinalPosition = m_raceDayManager.PlayerRacer.CurrentPosition + PlacesLostWithTime(gameTime);

            // Ensure we are not bottom of the pile.
            if (playerFinalPosition > (m_raceDayManager.NumRacers - 1))
            {
                playerFinalPosition = m_raceDayManager.NumRacers - 1;
            }

            int lostPositions = playerFinalPosition - m_raceDayManager.PlayerRacer.CurrentPosition;

            m_positionsLostInTime = lostPositions;

            if (!m_hasInteracted)
            {
                commonMicroGameUI.ShowMessage(m_localisedRaceNoTap, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
            }
            else if (m_fuelAutoFiled)
            {
                commonMicroGameUI.ShowMessage(m_localisedAutoRefueled, rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
            }
            else if (previousPositionsLost <= 1)
            {
                rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumPerfectPitstops, 1);
                commonMicroGameUI.ShowMessage(m_localisedRacePerfect, rcMicrogame_Common_UISettings.TitleTextStyle.Success);
            }
            else if (lostPositions == 1)
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLost1Place, lostPositions), rcMicrogame_Common_UISettings.TitleTextStyle.Success);
            }
            else if (lostPositions == 2)
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLost2Places, lostPositions), rcMicrogame_Common_UISettings.TitleTextStyle.Neutral);
            }
            else if (lostPositions == 3 || lostPositions == 4)
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLostPlaces, lostPositions), rcMicrogame_Common_UISettings.TitleTextStyle.Neutral);
            }
            else
            {
                commonMicroGameUI.ShowMessage(string.Format(m_localisedRaceLostPlaces, lostPositions), rcMicrogame_Common_UISettings.TitleTextStyle.Fail);
            }

            // A loss of four or more places also counts towards the efficiency advice, whichever
            // message was shown.
            if (lostPositions >= 4)
            {
                rcObjectMgr.randomAdviceManager.IncrementEfficiencyTooLow();
            }
        }
    }

    #region Logic
    /// <summary>
    /// False during the tutorial race or when there is no login and no best time; every leaderboard
    /// method checks it first, because the row lists stay null in that case.
    /// </summary>
    bool m_displayLeaderboards = false;
    /// <summary>
    /// The body runs only until the end transition starts. On the frame the drive-off timer ends it
    /// schedules the transition to the race screen, records places lost and the pit time in
    /// milliseconds (12.345 s becomes 12345) and counts the pit; the label, state and camera still
    /// update on that same frame.
    /// </summary>
    void RunLogic(float zDT)
    {
        if (!m_startedTransition)
        {
            // The editor tweak flag keeps the mode running after game over.
            if (m_isGameOver && !gameController.EditorTweak_MicroGameNoEndGame)
            {
                StartAutoTrans_EndGameDelay(true, false, autoTransEndGameDelay, Mode.Screen_PlayRace);
                m_startedTransition = true;

                m_positionsLostInTime = PlacesLostWithTime(gameTime);

                calculateMessageToDisplay();

                positionLost = m_positionsLostInTime;
                miniGameTimeToRecordMS = (int)(gameTime * 1000.0f);

                rcObjectMgr.playerSettings.numTimesPittedThisRace++;
            }

	        UpdatePositionLabel();
            runGameLogic(zDT);
            runCameraLogic(zDT);

            // Once pit time passes the auto-complete time the stop is forced into drive-off with a
            // full tank, so CalculateTotalFuelTime returns the raw time; the driveOff check keeps
            // this from firing again on later frames.
            if (gameTime > m_autoCompleteTime && m_state != State.driveOff)
            {
                DoAutoComplete();
                changeGameState(State.driveOff);          

                m_fuelAutoFiled = true;
                m_currentFuelAmount = m_targetFuelAmount;
            }
        }
    }

    /// <summary>
    /// Dispatches to the current state's Run method; a Run method may change m_state, and the new
    /// state's setup then happens on the next frame.
    /// </summary>
    void runGameLogic(float zDT)
    {
        switch (m_state)
        {
            case State.driveIn:
                RunDriveIn(zDT);
                break;
            case State.crashZoom:
                RunCrashZoom(zDT);
                break;
            case State.insertHose:
                RunInsertHose(zDT);
                break;
            case State.refuel:
                RunRefuel(zDT);
                break;
            case State.removeHose:
                RunRemoveHose(zDT);
                break;
            case State.driveOff:
                RunDriveOff(zDT);
                break;
        }
    }

    private float m_goalCameraRotationSpeed;
    private float m_currentCameraRotationSpeed;
    /// <summary>
    /// Moves the current rotation speed a fraction zDT of the way to its goal each frame, so speed
    /// changes ease in: from 8 towards 75 with zDT 0.02 it becomes 9.34.
    /// </summary>
    void runCameraLogic(float zDT)
    {
        m_currentCameraRotationSpeed = m_currentCameraRotationSpeed + (m_goalCameraRotationSpeed - m_currentCameraRotationSpeed) * zDT;

        // The cap is looked up every frame and falls back to the vehicle root when the model has
        // no Models/Fuel_Cap child; the refuelling port is kept on it so the hose targets track
        // the car.
        vehicleFuelCapLocation = m_Vehicles[0].transform.Find("Models/Fuel_Cap");

        if (vehicleFuelCapLocation == null)
        {
            vehicleFuelCapLocation = m_Vehicles[0].transform;
        }


        m_refuellingPort.transform.position = vehicleFuelCapLocation.position;
        m_refuellingPort.transform.rotation = vehicleFuelCapLocation.rotation;
        // The random offset is added in viewport units, so the camera aims at a point slightly off
        // the fuel cap on screen rather than straight at it.
        Vector3 tempPosition = modeGameCamera.WorldToViewportPoint(m_refuellingPort.transform.position);

        tempPosition = tempPosition + randomViewAdjustment;
        Vector3 targetPosition = modeGameCamera.ViewportToWorldPoint(tempPosition);

        // Rotation is only driven while the car moves or the camera zooms; Slerp clamps its factor
        // to 1, so a speed of 75 at zDT 0.02 (factor 1.5) snaps straight onto the target.
        if (m_state == State.driveIn || m_state == State.crashZoom || m_state == State.driveOff)
        {
            float finalLerpFactor = zDT * m_currentCameraRotationSpeed;

            modeGameCamera.transform.rotation = Quaternion.Slerp(modeGameCamera.transform.rotation, Quaternion.LookRotation(targetPosition - modeGameCamera.transform.position, Vector3.up), finalLerpFactor);
        }
    }

    /// <summary>
    /// Moves to the next enum value, so it depends on the State declaration order; clearing the
    /// flag makes that state run its setup on the next frame.
    /// </summary>
    void completeGameState()
    {
        m_state = m_state + 1;
        m_hasInitialisedGameState = false;
    }

    /// <summary>
    /// Jumps to any state and clears the setup flag; calling it with the current state makes that
    /// state run its setup again.
    /// </summary>
    void changeGameState(State zNewState)
    {
        m_state = zNewState;
        m_hasInitialisedGameState = false;
    }
    #endregion

    #region Startup / Teardown
    /// <summary>
    /// Resets all per-attempt state: caches the best time, forces floor-plane wheel raycasts, loads
    /// threshold and auto-complete times, picks a random setup, starts the car's AI on the drive-in
    /// spline, creates a fresh refuelling port and works out the fuel targets. The shared drive-in
    /// and drive-off logic is built last because it needs the initialised AI and the
    /// configuration's drive-off spline.
    /// </summary>
    protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
    {
        rcObjectMgr.playerSettings.ResetChallengesChangedFlag();
        // Read before any new record can be saved this attempt, so PlacesLostWithTime sees the
        // best time from earlier attempts.
        previousFuelTime = rcObjectMgr.playerSettings.bestFuelTime;

		modeGameObjectsContainer.gameObject.SetActive(true);
        gameController.ShowTrack(true);
        gameController.GameCamera = modeGameCamera;

        m_cachedUseFloorPlaneRaycast = PrivoLor.Phys.Vehicle.rcWheel.s_useFloorPlaneRaycast;
        PrivoLor.Phys.Vehicle.rcWheel.s_useFloorPlaneRaycast = true;

        gameTime = 0;
        UpdateGameTimer(0.0f);

        m_finishTimeThreshold = m_pitStopData.GetThresholdTimes();
        m_autoCompleteTime = m_pitStopData.GetAutocmpleteTime();

        // A zero start position means nothing was recorded yet: the first attempt stores the
        // camera's pose and later attempts restore it.
        if (m_cameraStartPos == Vector3.zero)
        {
            m_cameraStartPos = modeGameCamera.transform.position;
            m_cameraStartRot = modeGameCamera.transform.rotation;
        }
        else
        {
            modeGameCamera.transform.position = m_cameraStartPos;
            modeGameCamera.transform.rotation = m_cameraStartRot;
        }

        PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.PitStopFuel);

        m_UICamera = rcObjectMgr.FindObjectOfType<UICamera>().GetComponent<Camera>();
        UpdatePositionLabel();
        // Random.Range with integers excludes the upper bound, so one of Setup1 to Setup5 is
        // loaded.
        int choice = Random.Range(1, 6);

        string choiceString = "Setup" + choice;
        rcMicroGameConfig_PitStopFuel configuration = (rcMicroGameConfig_PitStopFuel)rcMicroGameConfigManager.Instance().GetConfigByName(rcMicroGameConfigManager.MicroGameType.PitStopFuel, choiceString);

        ConfigureMicroGame(configuration, null, false, true);

        m_driveInSpline = configuration.m_DriveInSpline;
        rcSpline driveOff = configuration.m_DriveOffSpline;
        m_targetCameraLocation = configuration.m_targetCameraPosition;

        #region Warmup
        warmUpFonts();
        #endregion

        changeGameState(State.driveIn);
        m_hasInitialisedGameState = false;

        m_isGameOver = false;
        m_touchArea.Enable(true);
        gameController.InputManager.ShowInputRay = true;
        m_startedTransition = false;

        commonMicroGameUI.microGameName.text = m_localisedRaceTitle;
        commonMicroGameUI.HideMessages(true);

        m_fuelAutoFiled = false;
        m_positionsLostInTime = 0;
        
        initialiseLeaderboard();
        ToggleLeaderboards(false);

        // Vehicle settings and car type are cached because the drive-in AI and the drive-off input
        // both need the same values.
        m_cachedVehicleSettings = configuration.VehiclePlaceables()[0];
        m_cachedCarType = rtmGameData.Instance.user.currentCar.carType;

        // Spline times of the configured track points; the last one is where the shared drive-in
        // logic treats the drive-in as finished.
        float[] configTrackPoints = new float[configuration.TrackPoints.Length];
        for (int i = 0; i < configuration.TrackPoints.Length; ++i)
        {
            configTrackPoints[i] = configuration.TrackPoints[i].m_SplineTimeM;
        }

        rcFullVehicleAI_Init fullVehicleAIInit = new rcFullVehicleAI_Init();

        fullVehicleAIInit.drivingLine = m_driveInSpline;
        fullVehicleAIInit.targetSpeedsKPH = configuration.VehiclePlaceables()[0].GetTargetSpeedsKPH();
        fullVehicleAIInit.trackTimesM = configTrackPoints;
        fullVehicleAIInit.DisableTargetDPLooping = true;
        fullVehicleAIInit.m_Settings = m_cachedVehicleSettings;
        fullVehicleAIInit.m_CarType = m_cachedCarType;
        m_Vehicles[0].VehicleAI.Initialise(fullVehicleAIInit);

        m_goalCameraRotationSpeed = 8.0f;

        m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.NONE);

        m_fuelHoseGrabbed = false;
        m_fuelHoseInserted = false;
        // The target is 100, matching the dial, which shows m_currentFuelAmount / 100.
        m_targetFuelAmount = 100.0f;
        m_currentFuelAmount = 0;
        m_abortFuelling = false;
        m_hasInteracted = false;
        m_lastTrackM = 0;
        

        vehicleFuelCapLocation = m_Vehicles[0].transform.Find("Models/Fuel_Cap");        
        // A new port is instantiated each attempt and destroyed in CleanupMicroGame; its capsule
        // radius is read only while onColisionValue is still zero, so the normal and enlarged
        // radii come from the first instance.
        m_refuellingPort = rcObjectMgr.SafeInstantiate(configuration.m_FillingPoint_Right);
        m_refuellingPort.SetActive(true);
        m_refuellingPort.transform.position = configuration.m_FillingPoint_Right.transform.position;
        if (onColisionValue == 0)
        {
            onColisionValue = m_refuellingPort.GetComponent<CapsuleCollider>().radius;
            offColisionValue = m_refuellingPort.GetComponent<CapsuleCollider>().radius * offColisionModifier;
        }

        m_blockingWall.GetComponent<Collider>().isTrigger = true;
        
        // Random aim offset in viewport units, x in [-0.25, 0.125] and y in [-0.125, 0.125],
        // nudged out of two corners: (-0.1, 0.08) becomes (-0.1, -0.05) and (0.1, -0.1) becomes
        // (0.05, -0.1).
        randomViewAdjustment = new Vector3(Random.Range(-0.25f, 0.125f), Random.Range(-0.125f, 0.125f), 0.0f);
        if (randomViewAdjustment.x < -0.02f && randomViewAdjustment.y > -0.02f)
        {
            randomViewAdjustment.y = -0.05f;
        }
        if (randomViewAdjustment.x > 0.055f && randomViewAdjustment.y < -0.04f)
        {
            randomViewAdjustment.x = 0.05f;
        }

        modeGameCamera.transform.position = m_targetCameraLocation.position;
        m_refuellingPort.GetComponent<Renderer>().material.color = Color.white;
        m_fuelHose.transform.GetChild(0).GetComponent<Renderer>().material.color = Color.white;



        analyticsMessage = "Standard";

        gameController.SetGameTimeScale_Instant(1.0f);

        // The hose stays hidden and fully frozen until the insert-hose state shows it.
        m_fuelHose.gameObject.SetActive(false);
        m_fuelHose.SetHoseRotation(false);
        m_fuelHose.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        m_tapLocation.transform.position = GetPositionInNGUISpace(FuelStopLocations.TappingLocation);

        m_tapLocation.SetActive(false);
        m_fuelCounterDial.gameObject.SetActive(false);

        m_fuelCounterDial.progress.transform.position = m_tapLocation.transform.position;
        m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.NONE);

        // If the previous attempt ended while the hose was being pulled off, the new port gets the
        // normal radius and the flag is cleared.
        if (isSetForRemove)
        {
            m_refuellingPort.GetComponent<CapsuleCollider>().radius = onColisionValue;
        }

        isSetForRemove = false;
        m_fuelCounterDial.SetupDial(this);

        // Without a race-day manager the debug path is taken even when not launched from the debug
        // menu, because the real path reads the player racer.
        if (m_raceDayManager == null)
        {
            zFromDebugMenu = true;
        }

        if (!zFromDebugMenu)
        {
            CalculatePositioningOfDrivingMethodIndicators(m_raceDayManager.PlayerRacer.FuelState, m_raceDayManager.TotalNumLaps - m_raceDayManager.CurrentLap, m_raceDayManager.PlayerRacer.CurrentDrivingStyle, false);
        }
        else
        {
            // Debug laps are 3 to 19; values 17 to 19 become 150 laps.
            int randomLapValue = Random.Range(3, 20);

            if (randomLapValue > 16)
            {
                randomLapValue = 150;
            }
            
            CalculatePositioningOfDrivingMethodIndicators(0.0f, randomLapValue, rcRTMRacer.DrivingStyle.Normal, true);
        }

        hasAudioPlayed = false;

        rcVehicleInputPitStop_FullAI aiInput = playerFullVehicleAI.GetVehicleInput() as rcVehicleInputPitStop_FullAI;

        float trackTimeM_DriveInEndPoint = configTrackPoints[(configuration.TrackPoints.Length - 1)];

        m_commonLogic = new rcMicroGame_PitStopCommon_Logic();
        m_commonLogicInput_DriveIn = new rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveIn(
            playerFullVehicleAI, Vehicles[0], trackTimeM_DriveInEndPoint);
        m_commonLogicInput_DriveOff = new rcMicroGame_PitStopCommon_Logic.cCommonPitStopInput_DriveOff(
            playerFullVehicleAI, aiInput, Vehicles[0], m_cachedVehicleSettings, m_cachedCarType, driveOff, c_driveOffSpeed);

        // The hose-position widget is anchored to the GameDaemon object only when this object
        // carries a UIPanel.
        var panel = gameObject.GetComponent<UIPanel>();
        if (panel)
        {
            fuelHosePosition.GetComponent<UIWidget>().SetAnchor(GameObject.Find("GameDaemon"));
        }

        rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumFuelPitstops, 1);
        m_refuellingPort.SetActive(true);

    }

    /// <summary>
    /// Shows the one-based position the player would have if the stop ended now, clamped to the
    /// field size: position index 0 with 2 places lost gives 3 and the third-place suffix. Any
    /// position from 4 up uses the fourth-place suffix text.
    /// </summary>
    private void UpdatePositionLabel()
    {
        if (m_raceDayManager != null && m_raceDayManager.PlayerRacer != null)
        {          
        	int pos = m_raceDayManager.PlayerRacer.CurrentPosition + PlacesLostWithTime(gameTime) + 1;
            if (pos > m_raceDayManager.NumRacers)
            {
                pos = m_raceDayManager.NumRacers;
            }
            m_positionLabel.text = string.Empty + pos;

            string suffix = string.Empty;
            if (pos == 1)
            {
                suffix = m_localisedPosition1st;
            }
            else if (pos == 2)
            {
                suffix = m_localisedPosition2nd;
            }
            else if (pos == 3)
            {
                suffix = m_localisedPosition3rd;
            }
            else
            {
                suffix = m_localisedPosition4th;
            }

            m_positionLabel.text += suffix;
        }
    }

    protected override int GetNbEffectiveOvertake()
    {
        return 0;
    }

    /// <summary>
    /// Undoes InitializeMicroGame: restores the static wheel flag, hides the mode and track,
    /// destroys this attempt's port, disables touch input, parks the hose at a fixed scene position
    /// and destroys the leaderboard rows.
    /// </summary>
    protected override void CleanupMicroGame()
    {
        ReleaseMicroGame();

        PrivoLor.Phys.Vehicle.rcWheel.s_useFloorPlaneRaycast = m_cachedUseFloorPlaneRaycast;

        modeGameObjectsContainer.gameObject.SetActive(false);
        gameController.ShowTrack(false);

        Destroy(m_refuellingPort);

        m_touchArea.Enable(false);

        gameController.InputManager.ShowInputRay = false;
        m_fuelHose.transform.position = new Vector3(-24, 3.94f, 12.7f);
        m_fuelHose.gameObject.SetActive(false);

        cleanUpLeaderboards();
    }
    #endregion

    /// <summary>
    /// Shows every cached localised string plus all digits as a single message; clearing
    /// m_warmedUpFonts makes the next UpdateManual hide it again.
    /// </summary>
    void warmUpFonts()
    {
        string warmUpString = "0123456789";
        string fullString = m_localisedRacePerfect + m_localisedRaceLost1Place + m_localisedRaceLost2Places + m_localisedRaceLostPlaces +
            m_localisedAutoRefueled + m_localisedRaceNoTap + m_localisedRaceTitle + m_localisedPosition1st + m_localisedPosition2nd +
                m_localisedPosition3rd + m_localisedPosition4th + m_localisedPreviousBest + m_localisedBestEverPitStop + warmUpString;

        commonMicroGameUI.ShowMessage(fullString, true, false);

        m_warmedUpFonts = false;
    }

    /// <summary>
    /// Calls the base first, then caches the strings used by the result messages, position label
    /// and leaderboard; warmUpFonts concatenates these fields.
    /// </summary>
    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();

        m_localisedRacePerfect = Localization.Get("TITLE_RACE_WIN_PITSTOP_PERFECT");
        m_localisedRaceLostPlaces = Localization.Get("TITLE_RACE_FAIL_PITSTOP_LOST_PLACES");
        m_localisedRaceLost1Place = Localization.Get("TITLE_RACE_FAIL_PITSTOP_LOST_1_PLACE");
        m_localisedRaceLost2Places = Localization.Get("TITLE_RACE_FAIL_PITSTOP_LOST_2_PLACES");
        m_localisedAutoRefueled = Localization.Get("REFUEL_TIME_RAN_OUT");
        m_localisedRaceNoTap = Localization.Get("TITLE_RACE_FAIL_PITSTOP_NO_TAP");
        m_localisedRaceTitle = Localization.Get("TITLE_RACE_PIT_STOP");
        m_localisedPosition1st = Localization.Get("POSITION_1ST");
        m_localisedPosition2nd = Localization.Get("POSITION_2ND");
        m_localisedPosition3rd = Localization.Get("POSITION_3RD");
        m_localisedPosition4th = Localization.Get("POSITION_4TH");
        m_localisedPreviousBest = Localization.Get("PITSTOP_PREVIOUS_BEST");
        m_localisedBestEverPitStop = Localization.Get("PITSTOP_BEST_EVER");
        cacheLeaderboardStrings();
    }

    #region Leaderboard
    public GameObject fuelHosePosition;
    public GameObject m_LeaderboardSlidersOrigin;

    /// <summary>
    /// Rows currently shown and their world positions at creation, kept in the same order;
    /// m_playerElementIndex is the row showing the player and m_playerInitialPosInLeaderboards the
    /// player's index in the sorted friend list, both -1 until set.
    /// </summary>
    private List<rcPileupLeaderboardElement> m_leaderboardElements = null;
    private List<Vector3> m_leaderboardInitialPositions = null;
    private List<rcFacebookFriend> m_facebookFriends = null;
    private rcFacebookFriend m_playerData = null;
    private int m_playerElementIndex = -1;
    private int m_playerInitialPosInLeaderboards = -1;
    private string m_localisedPersonalBest = null;
    private string m_localisedFastestTime = null;
    private string m_localisedPreviousBest = null;
    private string m_localisedBestEverPitStop = null;

    /// <summary>
    /// Builds the sorted list the leaderboard reads, returning false when there is no login and no
    /// best time. The player's entry takes the local best when that is lower or the stored score is
    /// zero; the list is sorted by ascending time with zero scores last, then friends without a
    /// score are dropped while the player stays. Friends at 0, 12000 and 9000 ms with the player at
    /// 10000 end as 9000, 10000, 12000.
    /// </summary>
    private bool setupFacebookFriends()
    {
        m_facebookFriends = new List<rcFacebookFriend>();
        foreach (rcFacebookFriend friend in rcObjectMgr.facebookManager.FacebookManager.Friends)
        {
            m_facebookFriends.Add(friend);
        }

        if (!rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn && rcObjectMgr.playerSettings.bestFuelTime == 0)
        {
            return false;
        }

        m_playerData = rcObjectMgr.facebookManager.FacebookManager.Me.CreateShallowCopy();

        if (rcObjectMgr.playerSettings.bestFuelTime > 0)
        {
            if (rcObjectMgr.playerSettings.bestFuelTime < (long)m_playerData.GetLevelHighScore("PitstopFuel") || (long)m_playerData.GetLevelHighScore("PitstopFuel") == 0)
            {
                m_playerData.AddLevelHighScore("PitstopFuel", (int)rcObjectMgr.playerSettings.bestFuelTime);
            }
        }

        m_facebookFriends.Add(m_playerData);
        m_facebookFriends.Sort((f1, f2) =>
            {
                if (f1.GetLevelHighScore("PitstopFuel") == f2.GetLevelHighScore("PitstopFuel"))
                {
                    return 0;
                }
                if (f1.GetLevelHighScore("PitstopFuel") == 0)
                {
                    return 1;
                }
                if (f2.GetLevelHighScore("PitstopFuel") == 0)
                {
                    return -1;
                }
                return f1.GetLevelHighScore("PitstopFuel").CompareTo(f2.GetLevelHighScore("PitstopFuel"));
            });

        // Walks backwards so RemoveAt does not shift entries still to be checked.
        for (int i = m_facebookFriends.Count - 1; i >= 0; --i)
        {
            if (m_facebookFriends[i] != m_playerData && m_facebookFriends[i].GetLevelHighScore("PitstopFuel") == 0)
            {
                m_facebookFriends.RemoveAt(i);
            }
        }

        return true;
    }

    private void initialiseLeaderboard()
    {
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

            Object leaderboardSliderPrefab = Resources.Load("SystemPrefabs/LeaderboardSlider");

            // try display your position and 1 either side of it, although this might not always be possible (e.g. first or last position)
            int numAvailablePlayers = Mathf.Clamp(m_facebookFriends.Count, 1, 3);

            int playerPos = 0;
            foreach (rcFacebookFriend friend in m_facebookFriends)
            {
                if (friend == m_playerData)
                {
                    break;
                }
                ++playerPos;
            }

            // Window of up to three rows that ends at the player once the player is past the first
            // rows: with six entries and the player at index 4 the rows cover indices 2 to 4,
            // while a player at index 1 shows indices 0 to 2.
            int numFriendsInFrontOfLastDisplayPosition = numAvailablePlayers - 1;

            int beginPos = playerPos <= numFriendsInFrontOfLastDisplayPosition ? 0 : playerPos - numFriendsInFrontOfLastDisplayPosition;
            int endPos = playerPos <= numFriendsInFrontOfLastDisplayPosition ? numAvailablePlayers : playerPos + 1;

            int yPositionDown = 0;
            for (int i = beginPos; i < endPos; ++i)
            {
                int elementIndex = i - beginPos;

                // Each row is parented under the origin and stacked 55 units below the previous
                // one; its starting world position is stored for the later reorder animation.
                GameObject leaderboardGameObject = (GameObject)Object.Instantiate(leaderboardSliderPrefab);
                leaderboardGameObject.transform.parent = m_LeaderboardSlidersOrigin.transform;
                leaderboardGameObject.transform.localPosition = new Vector3(0.0f, yPositionDown, 0.0f);
                leaderboardGameObject.transform.localScale = Vector3.one;

                rcPileupLeaderboardElement leaderboardElement = leaderboardGameObject.GetComponent<rcPileupLeaderboardElement>();

                m_leaderboardElements.Add(leaderboardElement);
                m_leaderboardInitialPositions.Add(leaderboardGameObject.transform.position);

                rcFacebookFriend friend = m_facebookFriends[i];
                bool isPlayer = friend == m_playerData;
                float timeInSeconds = friend.GetLevelHighScore("PitstopFuel") / 1000.0f;

                string name = isPlayer ? m_localisedPersonalBest : friend.Name;

                // Ranks are one-based from the friend list index; times convert from milliseconds
                // to seconds, and the player's row shows the personal-best label instead of a
                // name.
                m_leaderboardElements[elementIndex].Setup(i + 1, timeInSeconds, name, isPlayer, commonMicroGameUI.uiCamera.GetComponent<Camera>());

                if (isPlayer)
                {
                    m_playerInitialPosInLeaderboards = i;
                    m_playerElementIndex = elementIndex;
                }

                yPositionDown -= 55;
            }
        }
    }

    /// <summary>
    /// Acts only when the leaderboard was built, since the row list is null otherwise.
    /// </summary>
    private void ToggleLeaderboards(bool status)
    {
        if (m_displayLeaderboards)
        {
            foreach (var element in m_leaderboardElements)
            {
                element.ToggleDisplay(status);
            }
        }
    }

    /// <summary>
    /// Destroys the row objects and empties both row lists; the friend list and player data are
    /// left as they are.
    /// </summary>
    private void cleanUpLeaderboards()
    {
        if (m_displayLeaderboards)
        {
            foreach (var element in m_leaderboardElements)
            {
                Destroy(element.gameObject);
            }
            m_leaderboardElements.Clear();
            m_leaderboardInitialPositions.Clear();
        }
    }

    /// <summary>
    /// Plays the new-best animation: works out how far the player's row moves up, wipes the other
    /// rows off, flares the player row with the new time, then rebuilds the three-row window around
    /// the new position. It yields while the wiper or the flare is running.
    /// </summary>
    private IEnumerator runChangeLeaderboardAnim_Coroutine()
    {
        if (m_displayLeaderboards)
        {
            for (int i = 0; i < m_leaderboardElements.Count; ++i)
            {
                // Positions are read again because the rows may have moved since they were
                // created.
                m_leaderboardInitialPositions[i] = m_leaderboardElements[i].transform.position;
            }

            // The smaller of the local best and the player's stored score; when the stored score
            // is zero the minimum is zero, so the local best is used instead.
            long bestTime = (long)Mathf.Min((int)rcObjectMgr.playerSettings.bestFuelTime, m_playerData.GetLevelHighScore("PitstopFuel"));
            if (bestTime == 0)
            {
                bestTime = rcObjectMgr.playerSettings.bestFuelTime;
            }

            int newPlayerPos = m_playerInitialPosInLeaderboards;

            int numPositionsPlayerMoved = 0;
            if (newPlayerPos != 0)
            {
                // Counts entries above the player whose time is not lower than the new best,
                // stopping at the first faster one: with friends at 9000 and 11000 ms above the
                // player and a new best of 10000, one place is gained and the new index is 1.
                for (int i = newPlayerPos - 1; i >= 0; --i)
                {
                    if (m_facebookFriends[i].GetLevelHighScore("PitstopFuel") < bestTime)
                    {
                        break;
                    }
                    ++numPositionsPlayerMoved;
                }
            }

            newPlayerPos -= numPositionsPlayerMoved;

            bool hasPlayerChangedPosition = !(newPlayerPos == m_playerInitialPosInLeaderboards);

            if (hasPlayerChangedPosition)
            {
                // wipe off all but the player block
                for (int i = 0; i < m_leaderboardElements.Count; ++i)
                {
                    if (i != m_playerElementIndex)
                    {
                        m_ScreenWiper.WipeOffScreenHorizontal(m_leaderboardElements[i].gameObject, 0.53f, 0.0f, 0.0f, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Left, 350.0f);
                    }
                }


                // Waits frame by frame until every wipe has finished before the flare starts.
                while (m_ScreenWiper.AnimsInProgress)
                {
                    yield return null;
                }
            }

            // flare player block
            m_leaderboardElements[m_playerElementIndex].AnimateFlare();

            float bestPitTime = bestTime / 1000.0f;
            m_leaderboardElements[m_playerElementIndex].m_TimeLabel.gameObject.SetActive(true);
            // Shown in seconds with two decimals, so 10000 ms becomes 10.00.
            m_leaderboardElements[m_playerElementIndex].m_TimeLabel.text = bestPitTime.ToString("0.00");
            m_leaderboardElements[m_playerElementIndex].m_NameLabel.text = m_localisedFastestTime;

            while (m_leaderboardElements[m_playerElementIndex].m_Flare.IsFlareRunning)
            {
                yield return null;
            }

            if (hasPlayerChangedPosition)
            {
                // Rebuilds a window of up to three ranks: when the new index is 2 or less the
                // window starts at rank 0, otherwise it ends at the player, so index 5 shows
                // indices 3 to 5.
                int startIndex = newPlayerPos <= (3 - 1) ? 0 : newPlayerPos - 2;
                int endIndex = newPlayerPos <= (3 - 1) ? Mathf.Min(3, m_leaderboardElements.Count) : newPlayerPos + 1;

                bool moveFriendStandings = false;

                for (int i = startIndex; i < endIndex; ++i)
                {
                    int elementIndex = i - startIndex;

                    int leaderboardIndex = elementIndex;

                    bool isPlayer = (i == newPlayerPos);
                    // The player's row slides vertically into its new slot; after it, friends who
                    // were ahead of the player are shown by the row one slot earlier and read the
                    // friend list one index earlier, because the list still holds the player at
                    // the old index.
                    if (isPlayer)
                    {
                        leaderboardIndex = m_playerElementIndex;
                        m_ScreenWiper.WipeOnScreenVertical(m_leaderboardElements[leaderboardIndex].gameObject, m_leaderboardInitialPositions[elementIndex].y, 0.33f, 0.0f, 0.0f);
                        moveFriendStandings = true;
                    }
                    else
                    {
                        bool wasFriendInFrontOfPlayer = (i - 1) < m_playerInitialPosInLeaderboards;
                        if (moveFriendStandings && wasFriendInFrontOfPlayer)
                        {
                            leaderboardIndex = elementIndex - 1;
                            m_ScreenWiper.MoveOnScreenImmediateV(m_leaderboardElements[leaderboardIndex].gameObject, m_leaderboardInitialPositions[elementIndex].y);
                        }
                        m_ScreenWiper.WipeOnScreenHorizontal(m_leaderboardElements[leaderboardIndex].gameObject, m_leaderboardInitialPositions[elementIndex].x, 0.33f, 0.0f, 0.0f);
                    }

                    // Rank label is the one-based list index.
                    m_leaderboardElements[leaderboardIndex].m_PosLabel.text = (i + 1).ToString();

                    if (!isPlayer)
                    {
                        bool wasFriendInFrontOfPlayer = (i - 1) < m_playerInitialPosInLeaderboards;
                        int friendIndex;
                        if (!moveFriendStandings || !wasFriendInFrontOfPlayer)
                        {
                            friendIndex = i;
                        }
                        else
                        {
                            friendIndex = i - 1;
                        }

                        float friendTime = m_facebookFriends[friendIndex].GetLevelHighScore("PitstopFuel") / 1000.0f;
                        m_leaderboardElements[leaderboardIndex].m_TimeLabel.text = friendTime.ToString("0.00");
                        m_leaderboardElements[leaderboardIndex].m_NameLabel.text = m_facebookFriends[friendIndex].Name;
                    }
                }
            }
        }
    }

    private void cacheLeaderboardStrings()
    {
        m_localisedPersonalBest = Localization.Get("PITSTOP_PERSONAL_BEST");
        m_localisedFastestTime = Localization.Get("PITSTOP_FASTEST_TIME");
    }

    #endregion
    #region States
    /// <summary>
    /// Normal and enlarged capsule radii of the refuelling port, filled once from the first port;
    /// zero marks them as not read yet.
    /// </summary>
    private float offColisionValue = 0;
    private float onColisionValue = 0;

    /// <summary>
    /// Setup makes the blocking wall a trigger so the car can pass and points the camera at the car
    /// plus the offset. Afterwards the camera turns faster once the car is within 4.5 track units
    /// of the spline end, and the shared drive-in update decides when to move on to the crash zoom.
    /// </summary>
    protected void RunDriveIn(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_blockingWall.GetComponent<Collider>().isTrigger = true;
            m_hasInitialisedGameState = true;
            m_goalCameraRotationSpeed = 10.0f;
            modeGameCamera.transform.rotation = Quaternion.LookRotation(m_Vehicles[0].transform.position + randomViewAdjustment 
                                                                        - modeGameCamera.transform.position, Vector3.up);
        }
        else
        {                       
            if ((m_driveInSpline.length - playerFullVehicleAI.CentreTrackTimeM) < 4.5f)
            {
                m_goalCameraRotationSpeed = 75.0f;
            }

            bool updateMIsComplete = m_commonLogic.UpdateDriveIn_Main(zDT, m_commonLogicInput_DriveIn);

            if (updateMIsComplete)
            {
                completeGameState();
            }
        }
    }
    
    /// <summary>
    /// Zoom progress, from 0 to just above 1; drive-off also resets it to 0.
    /// </summary>
    float m_crashZoomLerp;
    public Vector3 m_crashZoomStartPoint;
    Vector3 fuelCameraTargetPosition;
    /// <summary>
    /// Set when a Fuel_Camera object is found, choosing its position as the zoom target.
    /// </summary>
    bool useCameraLocation = false;
    public Vector3 defaultTargetLocation;
    Vector3 stepBackPosition;

    private bool isSetForRemove = false;
    /// <summary>
    /// Local offset under the vehicle's Models object, used for the zoom target when no Fuel_Camera
    /// object exists.
    /// </summary>
    public Vector3 zoomPositionOffset = new Vector3(1.75f, 1.17f, -2.86f);

    public Vector3 randomViewAdjustment;
    /// <summary>
    /// Moves the camera from where drive-in left it to the fuel-camera point, or to a point at
    /// zoomPositionOffset from the vehicle models, over about 0.2 seconds. The car counts as
    /// stopped when its track time moved less than 0.02 since the previous frame, and high drag
    /// then holds it in place; the state ends once the lerp passes 1.
    /// </summary>
    protected void RunCrashZoom(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_crashZoomLerp = 0.0f;
            m_hasInitialisedGameState = true;
            m_crashZoomStartPoint = modeGameCamera.transform.position;

            GameObject cameraTransform = GameObject.Find("Fuel_Camera");

            if (cameraTransform != null)
            {
                useCameraLocation = true;
                fuelCameraTargetPosition = cameraTransform.transform.position;
            }
            else
            {
                // A new child object is created under an object named Models to turn the local
                // offset into a world position.
                Transform vehicleModelTransform = GameObject.Find("Models").transform;
                GameObject replacementTransform = new GameObject();
                replacementTransform.transform.parent = vehicleModelTransform;
                replacementTransform.transform.position = replacementTransform.transform.position;
                replacementTransform.transform.localPosition = zoomPositionOffset;

                defaultTargetLocation = replacementTransform.transform.position;
            }
        }
        else
        {
            m_crashZoomLerp += zDT * c_crashZoopLerpFactor;

            if (!useCameraLocation)
            {
                modeGameCamera.transform.position = Vector3.Lerp(m_crashZoomStartPoint, defaultTargetLocation, m_crashZoomLerp);
            }
            else
            {
                modeGameCamera.transform.position = Vector3.Lerp(m_crashZoomStartPoint, fuelCameraTargetPosition, m_crashZoomLerp);
            }

            // Past three quarters of the zoom the camera's rotation goal rises to 100 so it
            // settles on the fuel cap before the hose appears.
            if (m_crashZoomLerp > 0.75f)
            {
                m_goalCameraRotationSpeed = 100.0f;
            }

            bool collidedWithLocation = m_lastTrackM < playerFullVehicleAI.CentreTrackTimeM + 0.02f && m_lastTrackM > playerFullVehicleAI.CentreTrackTimeM - 0.02f;

            if (collidedWithLocation)
            {
                Vehicles[0].GetComponent<Rigidbody>().angularDrag = 50.0f;
                Vehicles[0].GetComponent<Rigidbody>().drag = 50.0f;
            }

            if (m_crashZoomLerp > 1)
            {
                changeGameState(State.insertHose);
            }

            m_lastTrackM = playerFullVehicleAI.CentreTrackTimeM;
        }
    }

    /// <summary>
    /// Setup makes the wall solid, pins the port to the fuel cap while the car is briefly
    /// non-kinematic, shows the hose at its origin with drag instructions and reveals the
    /// leaderboard. Each later frame runs the pit timer, draws a spinning reticule over the port
    /// while the hose is held or over the hose origin otherwise, lets the player grab the hose and
    /// drop it on the port, and moves to refuelling once it is inserted.
    /// </summary>
    protected void RunInsertHose(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_blockingWall.isTrigger = false;
            Vehicles[0].GetComponent<Rigidbody>().isKinematic = false;
            m_refuellingPort.transform.position = vehicleFuelCapLocation.position;
            m_refuellingPort.transform.rotation = vehicleFuelCapLocation.rotation;
            m_refuellingPort.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            m_refuellingPort.SetActive(true);
            Vehicles[0].GetComponent<Rigidbody>().isKinematic = true;


            m_goalCameraRotationSpeed = 8.0f;
            modeGameCamera.nearClipPlane = 0.1f;
            SetIndicatorLocation(GetPositionInNGUISpace(FuelStopLocations.HoseOrigin), true, zDT);
            
            m_fuelHose.gameObject.SetActive(true);
            m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.In_Drag);
            ToggleLeaderboards(true);

            m_fuelHose.GetComponent<Collider>().isTrigger = false;
            m_refuellingPort.GetComponent<Rigidbody>().isKinematic = false;
            m_refuellingPort.GetComponent<Collider>().isTrigger = false;
       
            m_hasInitialisedGameState = true;
        }
        else
        {
            UpdateGameTimer(zDT);
            if (m_blockingWall.GetComponent<Collider>().isTrigger)
            {
                m_blockingWall.GetComponent<Collider>().isTrigger = false;
            }
            if (m_fuelHoseGrabbed)
            {
                m_reticuleSprite.SetActive(true);
                m_reticuleSprite.transform.position = m_UICamera.ScreenToWorldPoint(modeGameCamera.WorldToScreenPoint(m_refuellingPort.transform.position));
                m_reticuleSprite.transform.position = new Vector3(m_reticuleSprite.transform.position.x, m_reticuleSprite.transform.position.y, 1.0f);
                
                // Reticules spin at 90 degrees per second of game time.
                m_reticuleSprite.transform.localEulerAngles = new Vector3(m_reticuleSprite.transform.localEulerAngles.x, m_reticuleSprite.transform.localEulerAngles.y, m_reticuleSprite.transform.localEulerAngles.z - 90.0f * zDT);
                m_startingReticuleSprite.SetActive(false);
            }
            else
            {
                m_reticuleSprite.SetActive(false);
                m_startingReticuleSprite.SetActive(true);
                m_startingReticuleSprite.transform.position = GetPositionInNGUISpace(FuelStopLocations.HoseOrigin);
                m_startingReticuleSprite.transform.position = new Vector3(m_startingReticuleSprite.transform.position.x, m_startingReticuleSprite.transform.position.y, 2.0f);
                m_startingReticuleSprite.transform.localEulerAngles = new Vector3(m_startingReticuleSprite.transform.localEulerAngles.x, m_startingReticuleSprite.transform.localEulerAngles.y, m_startingReticuleSprite.transform.localEulerAngles.z - 90.0f * zDT);
            }

            // Always update.
            if (m_refuellingPort.transform.position != vehicleFuelCapLocation.position)
            {
                m_refuellingPort.transform.position = vehicleFuelCapLocation.position;
            }

            Vector3 hoseNGUIPosition = m_UICamera.WorldToScreenPoint(m_fuelHose.transform.position);
            // Any frame with raycast hits while the hose is out counts as interaction, which keeps
            // the no-tap message from being shown.
            if (m_inputHitInfo.hits != null)
            {
                if (!m_fuelHoseInserted)
                {
                    m_hasInteracted = true;
                    if (m_inputHitInfo.justTouched || m_inputHitInfo.isTouch)
                    {

                        if (!m_fuelHoseGrabbed)
                        {
                            // Each hit point is projected from the game camera to the screen and a
                            // UI-camera ray is cast at the hose collider, limited to grabDistance;
                            // any hit grabs the hose.
                            foreach (RaycastHit hit in m_inputHitInfo.hits)
                            {
                                Vector3 screenPos = modeGameCamera.WorldToScreenPoint(hit.point);
                                Ray rayFromScreenPoint = m_UICamera.ScreenPointToRay(screenPos);

                                RaycastHit fuelRaycast;
                                bool interactingWithHose = m_fuelHose.GetComponent<Collider>().Raycast(rayFromScreenPoint, out fuelRaycast, grabDistance);

                                if (interactingWithHose)
                                {
                                    m_fuelHoseGrabbed = true;
                                    m_fuelHose.gameObject.SetActive(true);
                                }

                            }
                        }
                    }
                    if (m_fuelHoseGrabbed)
                    {
                        m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.In_Drop);
                        if (m_inputHitInfo.hits != null)
                        {
                            foreach (RaycastHit hit in m_inputHitInfo.hits)
                            {
                                // The hose follows the hit points; with several hits the last one
                                // wins.
                                SetIndicatorLocation(hit.point, false, zDT);
                            }
                        }
                        
                        // Insertion is tested with a game-camera ray through the hose's screen
                        // position against the port collider, so the hose only has to cover the
                        // port on screen.
                        Ray rayNormal = modeGameCamera.ScreenPointToRay(hoseNGUIPosition);
                        RaycastHit raycastPort;                      
                        bool isHittingPort = m_refuellingPort.GetComponent<Collider>().Raycast(rayNormal, out raycastPort, grabDistance);

                        if (isHittingPort)
                        {
                            m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.In_Drop_Location);
                            if (m_inputHitInfo.released)
                            {
                                m_fuelHoseInserted = true;
                                m_fuelHoseGrabbed = false;
                            }
                        }
                        else
                        {
                            // Letting go away from the port returns the hose to its origin and
                            // resets the instructions.
                            if (m_inputHitInfo.released)
                            {
                                m_fuelHoseGrabbed = false;
                                SetIndicatorLocation(GetPositionInNGUISpace(FuelStopLocations.HoseOrigin), true, zDT);
                                m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.In_Drag);
                            }
                        }
                    }
                }
            }

            if (m_fuelHoseInserted)
            {
                changeGameState(State.refuel);
            }
        }
    }

    /// <summary>
    /// Setup fixes the port and hose at the fuel cap, places an invisible tap target and the dial
    /// at viewport (0.73, 0.15) of the UI camera and reads the mechanic modifier. Each press that
    /// hits the tap target adds m_fillRate times the modifier once: with a modifier of 2 each tap
    /// adds 6, so 17 taps reach 100.
    /// </summary>
    void RunRefuel(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_refuellingPort.GetComponent<Rigidbody>().isKinematic = true;
            m_refuellingPort.GetComponent<Collider>().isTrigger = true;
            rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_DRILL");
            m_reticuleSprite.SetActive(false);
            m_startingReticuleSprite.SetActive(false);
            m_tapLocation.transform.position = m_UICamera.ViewportToWorldPoint(new Vector3(0.73f, 0.15f));
            m_fuelCounterDial.transform.position = m_tapLocation.transform.position;


            m_fuelCounterDial.ActivateDial();
            m_fuelHose.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            SetIndicatorLocation(m_refuellingPort.transform.position, false, 0.0f);
            m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.Refuel_Tap);
            m_tapLocation.SetActive(true);
            m_tapLocation.GetComponent<Renderer>().enabled = false;
            
            m_hasInitialisedGameState = true;
            m_mechanicModifier = m_pitStopData.GetFuelReplaceTime();

        }
        else
        {
            // Start filling	
            UpdateGameTimer(zDT);

            // A release or a new touch re-arms the tap so the next press can add fuel again.
            if (m_inputHitInfo.released || m_inputHitInfo.justTouched)
            {
                if (m_currentFuelAmount < m_targetFuelAmount && m_hasTouched)
                {
                    m_hasTouched = false;
                }
            }

            if (m_inputHitInfo.isTouch)
            {
                if (m_currentFuelAmount < m_targetFuelAmount && !m_hasTouched)
                {
                    m_hasInteracted = true;
                    RaycastHit tapDetection;
                    Ray rayPosition = m_UICamera.ScreenPointToRay(m_UICamera.WorldToScreenPoint(m_tapLocation.transform.position));

                    bool tappedDial = m_tapLocation.GetComponent<Collider>().Raycast(rayPosition, out tapDetection, 4.0f);

                    if (tappedDial)
                    {
                        m_currentFuelAmount += m_fillRate * m_mechanicModifier;
                        m_hasTouched = true;
                    }
                }
            }


            // A single sound plays once the fuel passes the amount the current driving style
            // needs.
            if (!hasAudioPlayed && m_currentFuelAmount > currentStyleTargetAmount)
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                hasAudioPlayed = true;
            }

            // Above the aggressive-style need the instructions switch to suggest tapping or
            // dragging the hose off.
            if (m_maximumNeeded < m_currentFuelAmount && !m_instructionUI.IsRemoveShowing())
            {
                m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.Refuel_TapAndDrag);
            }

            m_fuelCounterDial.progress.m_Value = m_currentFuelAmount / 100;

            // AbortFuelingCheck may move to drive-off when the hose is pulled out; if the tank is
            // full in the same frame, the later change to removeHose replaces it.
            AbortFuelingCheck(zDT);


            if (m_currentFuelAmount >= m_targetFuelAmount || m_abortFuelling)
            {
                changeGameState(State.removeHose);
            }
        }

    }

    /// <summary>
    /// Handles dragging the hose off during refuelling and removal. The hose can only be grabbed
    /// once fuel exceeds m_minimumFuelAmount, the cautious-style need, and the first grab enlarges
    /// the port's capsule radius. While held, a touch more than dragOffDistance from the port's
    /// screen position pulls the hose out, and a release nearer snaps it back onto the port.
    /// Whenever the hose is not inserted the state changes to drive-off and true is returned.
    /// </summary>
    bool AbortFuelingCheck(float zDT)
    {
        if (m_inputHitInfo.hits != null)
        {
            if (m_fuelHoseInserted)
            {
                m_hasInteracted = true;
                if (m_inputHitInfo.isTouch)
                {
                    foreach (RaycastHit hit in m_inputHitInfo.hits)
                    {
                        Vector3 screenPos = modeGameCamera.WorldToScreenPoint(hit.point);
                        Ray rayFromScreenPoint = m_UICamera.ScreenPointToRay(screenPos);

                        RaycastHit fuelRaycast;
                        bool interactingWithHose = m_fuelHose.GetComponent<Collider>().Raycast(rayFromScreenPoint, out fuelRaycast, grabDistance);

                        if (interactingWithHose)
                        {
                            if (m_currentFuelAmount > m_minimumFuelAmount)
                            {
                                m_fuelHoseGrabbed = true;
                                if (!isSetForRemove)
                                {
                                    m_refuellingPort.GetComponent<CapsuleCollider>().radius = offColisionValue;
                                    isSetForRemove = true;
                                }
                            }
                        }
                    }
                }
                if (m_fuelHoseGrabbed)
                {
                    foreach (RaycastHit hit in m_inputHitInfo.hits)
                    {
                        SetIndicatorLocation(hit.point, false, zDT);
                        Vector3 actualHit = modeGameCamera.WorldToScreenPoint(hit.point);
                        // Depths are zeroed so the distance is measured across the screen only.
                        actualHit.z = 0.0f;
                        Vector3 portPos = m_UICamera.WorldToScreenPoint(GetPositionInNGUISpace(FuelStopLocations.RefuellingPoint));
                        portPos.z = 0.0f;
                        float distance = Vector3.Distance(actualHit, portPos);
                        if (distance > dragOffDistance)
                        {
                            m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.Out_Drop_Location);
                            m_fuelHoseInserted = false;
                            m_fuelHoseGrabbed = false;
                            // Only rotation stays frozen, so the hose is free to move away from
                            // the car.
                            m_fuelHose.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
                        }
                        else
                        {
                            // During refuelling the refuel instructions stay in place; the drag
                            // instructions only appear in the remove state.
                            if (m_state != State.refuel)
                            {
                                m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.Out_Drop);
                            }

                            if (m_inputHitInfo.released)
                            {
                                SetIndicatorLocation(m_refuellingPort.transform.position, false, zDT);
                                if (m_state != State.refuel)
                                {
                                    m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.Out_Drag);
                                }

                                m_fuelHoseGrabbed = false;
                            }
                        }
                    }
                }
            }
        }

        if (!m_fuelHoseInserted)
        {
            changeGameState(State.driveOff);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Entered when the tank is full; hides the dial, asks the player to drag the hose off and
    /// keeps the timer running until AbortFuelingCheck sees the hose out or auto-complete ends the
    /// stop.
    /// </summary>
    void RunRemoveHose(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_tapLocation.SetActive(false);
            m_fuelCounterDial.gameObject.SetActive(false);
            m_hasInitialisedGameState = true;
            m_fuelHoseGrabbed = false;
            m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.Out_Drag);
        }

        UpdateGameTimer(zDT);
        AbortFuelingCheck(zDT);
    }

    /// <summary>
    /// Seconds of game time left before drive-off ends the game.
    /// </summary>
    float m_driveOffTimer;

    /// <summary>
    /// Setup starts the shared drive-off, opens the blocking wall, drops the hose under gravity,
    /// restores the port radius and scores the stop; the game ends three seconds of game time
    /// later, when the hose is frozen again.
    /// </summary>
    void RunDriveOff(float zDT)
    {
        if (!m_hasInitialisedGameState)
        {
            m_commonLogic.UpdateDriveOff_Setup(zDT, m_commonLogicInput_DriveOff);

            playerFullVehicleAI.targetSpeedMPH = c_driveOffSpeed;
            
            m_goalCameraRotationSpeed = 4.0f;
            m_tapLocation.SetActive(false);
            m_blockingWall.isTrigger = true;

            rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_DRILL");
            m_fuelCounterDial.gameObject.SetActive(false);
            m_fuelHose.GetComponent<Rigidbody>().useGravity = true;
            m_fuelHose.GetComponent<Rigidbody>().isKinematic = false;
            m_fuelHose.GetComponent<Collider>().isTrigger = true;
            m_refuellingPort.GetComponent<CapsuleCollider>().radius = onColisionValue;
            isSetForRemove = false;

            // The full-tank time in milliseconds, truncated to a long, so 18.7349 s becomes 18734.
            float totalTime = CalculateTotalFuelTime() * 1000.0f;

            long intTotalTime = (long)totalTime;

            // A record needs some fuel and either no previous best or a faster time; it is saved
            // to the profile straight away.
            if (m_currentFuelAmount > 0 && (rcObjectMgr.playerSettings.bestFuelTime == 0 || rcObjectMgr.playerSettings.bestFuelTime > intTotalTime))
            {
                rcObjectMgr.playerSettings.bestFuelTime = intTotalTime;
                ProfileManager.Instance().Save(false);

                // The leaderboard animation only runs when the leaderboard's player entry exists
                // and its score is zero or slower than the new best.
                if (m_playerData != null && ((long)m_playerData.GetLevelHighScore("PitstopFuel") == 0 ||
                    m_playerData.GetLevelHighScore("PitstopFuel") > rcObjectMgr.playerSettings.bestFuelTime))
                {
                    StartCoroutine(runChangeLeaderboardAnim_Coroutine());
                }
            }                            


            m_driveOffTimer = 3.0f;
            m_instructionUI.SetMode(rcPitStopInstructionUI.FuelStopUIState.NONE);
            m_crashZoomLerp = 0.0f;
            m_hasInitialisedGameState = true;
        }           

        m_driveOffTimer -= zDT;

        if (m_driveOffTimer < 0)
        {
            m_isGameOver = true;

            m_fuelHose.GetComponent<Rigidbody>().useGravity = false;
            m_fuelHose.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// Performs the drive-off cleanup ahead of time for a forced finish: hides the tap target,
    /// dial, hose and reticules and restores the port's normal radius. RunLogic then switches to
    /// drive-off, whose setup still runs on the next frame.
    /// </summary>
    void DoAutoComplete()
    {
        m_tapLocation.SetActive(false);
        m_blockingWall.isTrigger = true;

        rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_DRILL");
        m_fuelCounterDial.gameObject.SetActive(false);
        m_fuelHose.gameObject.SetActive(false);
        m_fuelHose.GetComponent<Rigidbody>().useGravity = true;
        m_fuelHose.GetComponent<Rigidbody>().isKinematic = false;
        m_fuelHose.GetComponent<Collider>().isTrigger = true;
        m_refuellingPort.GetComponent<CapsuleCollider>().radius = onColisionValue;
        isSetForRemove = false;

        m_startingReticuleSprite.SetActive(false);
        m_reticuleSprite.SetActive(false);
    }
    #endregion

    #region FuelCalculations
    private bool m_abortFuelling;
    /// <summary>
    /// True once the player touched anything during hose insertion, refuelling or removal; false
    /// selects the no-tap message.
    /// </summary>
    private bool m_hasInteracted;
    private bool m_fuelHoseGrabbed;
    private bool m_fuelHoseInserted;
    /// <summary>
    /// Fuel added so far, starting at 0; tap increments can carry it past the target of 100.
    /// </summary>
    public float m_currentFuelAmount;
    private float m_targetFuelAmount;
    private float m_fillRate = 3.0f;
    /// <summary>
    /// Defaults until CalculatePositioningOfDrivingMethodIndicators sets them to the cautious and
    /// aggressive needs.
    /// </summary>
    public float m_minimumFuelAmount = 20.0f;
    public float m_maximumNeeded = 100.0f;
    private float m_mechanicModifier;
    private Transform vehicleFuelCapLocation;
    private bool hasAudioPlayed;

    /// <summary>
    /// Fuel needed by the player's current driving style; crossing it plays the cue in RunRefuel.
    /// </summary>
    float currentStyleTargetAmount = 0.0f;
    /// <summary>
    /// This is the drag distance in screen pixels.
    /// </summary>
    private float dragOffDistance = 200.0f;
    /// <summary>
    /// Maximum ray distance for grabbing the hose and for hitting the port.
    /// </summary>
    private float grabDistance = 4.0f;

    /// <summary>
    /// Works out how much fuel each driving style still needs: per-lap use is six times the style's
    /// fuel usage times the efficiency multiplier, times the laps left, minus the fuel in the tank.
    /// In debug with 10 laps and an empty tank that is 43.2 cautious, 64.8 normal and 86.4
    /// aggressive. Cautious becomes the minimum before the hose may be pulled and aggressive the
    /// point where the instructions change.
    /// </summary>
    void CalculatePositioningOfDrivingMethodIndicators(float fuelLeftInTank, float lapsRemaining, rcRTMRacer.DrivingStyle currentMode, bool isDebug)
    {
        float aggressiveMinAmount;
        float normalMinAmount;
        float cautiousMinAmount;

        if (!isDebug)
        {
            aggressiveMinAmount = 6.0f * m_raceDayManager.PlayerRacer.GetFuelUsage((int)rcRTMRacer.DrivingStyle.Aggressive) * m_raceDayManager.PlayerRacer.FuelEfficiencyMultiplier;
            normalMinAmount = 6.0f * m_raceDayManager.PlayerRacer.GetFuelUsage((int)rcRTMRacer.DrivingStyle.Normal) * m_raceDayManager.PlayerRacer.FuelEfficiencyMultiplier;
            cautiousMinAmount = 6.0f * m_raceDayManager.PlayerRacer.GetFuelUsage((int)rcRTMRacer.DrivingStyle.Cautious) * m_raceDayManager.PlayerRacer.FuelEfficiencyMultiplier;

        }
        else
        {
            aggressiveMinAmount = 8.64f;
            normalMinAmount = 6.48f;
            cautiousMinAmount = 4.32f;
        }

        float aggressiveCalc = aggressiveMinAmount * lapsRemaining;
        float normalCalc = normalMinAmount * lapsRemaining;
        float cautiousCalc = cautiousMinAmount * lapsRemaining;

        float aggressiveFinal = aggressiveCalc - fuelLeftInTank;
        float normalFinal = normalCalc - fuelLeftInTank;
        float cautiousFinal = cautiousCalc - fuelLeftInTank;


        //We need to take the current driving style and apply it but not show it on the DC.
        switch (currentMode)
        {
            // A style other than these three leaves currentStyleTargetAmount unchanged.
            case rcRTMRacer.DrivingStyle.Aggressive:
                currentStyleTargetAmount = aggressiveFinal;
                break;
            case rcRTMRacer.DrivingStyle.Cautious:
                currentStyleTargetAmount = cautiousFinal;
                break;
            case rcRTMRacer.DrivingStyle.Normal:
                currentStyleTargetAmount = normalFinal;
                break;
        }

        //Cautious is min
        m_minimumFuelAmount = cautiousFinal;
        m_maximumNeeded = aggressiveFinal;


        m_fuelCounterDial.SetupDialForGamePlay(currentMode, cautiousFinal, normalFinal, aggressiveFinal);
    }
    #endregion


    #region UITools
    public Vector3 m_fuelHoseOriginViewportPoint = new Vector3(0.2f, 0.4f, 0.0f);
    /// <summary>
    /// Returns a world position in the UI camera's space: the port is projected from the game
    /// camera to the screen and back out through the UI camera, the hose origin and tap point come
    /// from fixed UI viewport positions, and any other value gives the zero vector.
    /// </summary>
    public Vector3 GetPositionInNGUISpace(FuelStopLocations wantedItem)
    {
        if (wantedItem == FuelStopLocations.RefuellingPoint)
        {
            Vector3 positionInNGUISpace = modeGameCamera.WorldToScreenPoint(m_refuellingPort.transform.position);
            positionInNGUISpace = m_UICamera.ScreenToWorldPoint(positionInNGUISpace);
            return positionInNGUISpace;
        }
        else if (wantedItem == FuelStopLocations.HoseOrigin)
        {
            Vector3 positionInNGUISpace = m_UICamera.ViewportToWorldPoint(m_fuelHoseOriginViewportPoint);
            return positionInNGUISpace;
        }
        else if (wantedItem == FuelStopLocations.TappingLocation)
        {
            Vector3 positionInNGUISpace = m_UICamera.ViewportToWorldPoint(new Vector3(0.73f, 0.15f));
            return positionInNGUISpace;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Moves the hose itself, which acts as the on-screen indicator. World points such as raycast
    /// hits go through the game camera to the screen and out through the UI camera; points already
    /// in UI space are used as given. Depth is always forced to 1.
    /// </summary>
    private void SetIndicatorLocation(Vector3 objectLocation, bool isNGUILocation, float zDT)
    {
        //Could be a collision point.
        Vector3 fuelHoseUIPosition;

        if (isNGUILocation)
        {
            fuelHoseUIPosition = objectLocation;
        }
        else
        {
            fuelHoseUIPosition = modeGameCamera.WorldToScreenPoint(objectLocation);
            fuelHoseUIPosition = m_UICamera.ScreenToWorldPoint(fuelHoseUIPosition);
        }

        fuelHoseUIPosition.z = 1.0f;

        m_fuelHose.transform.position = fuelHoseUIPosition;
    }


    /// <summary>
    /// Advances and shows the pit time, capped at 99.99 so it fits the label, and swaps to the
    /// wider clock sprite from 10 seconds.
    /// </summary>
    private void UpdateGameTimer(float deltaTime)
    {
        gameTime += deltaTime;

        gameTime = Mathf.Min(gameTime, 99.99f);

        m_timer.text = string.Empty + gameTime.ToString("0.00");



        if (gameTime >= 10.0f)
        {
            m_clockForSmallTime.gameObject.SetActive(false);
            m_clockForBigTime.gameObject.SetActive(true);
        }
        else
        {
            m_clockForSmallTime.gameObject.SetActive(true);
            m_clockForBigTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With a full tank the pit time is used as it is; otherwise it is scaled to a full tank, so 8
    /// seconds for 40 of 100 units gives 0.2 s per unit and 20 seconds. Either way a message shows
    /// which case applied.
    /// </summary>
    private float CalculateTotalFuelTime()
    {
        if (m_currentFuelAmount >= m_targetFuelAmount)
        {
            commonMicroGameUI.ShowMessage(Localization.Get("REFUEL_FULL_MSG"), rcMicrogame_Common_UISettings.TitleTextStyle.Neutral);
            return gameTime;
        }
        else
        {
            float timePerFuel = gameTime / m_currentFuelAmount;
            float calculatedFinalTime = timePerFuel * m_targetFuelAmount;

            string sCalculatedFinalTime = calculatedFinalTime.ToString("0.00");

            commonMicroGameUI.ShowMessage(Localization.Get("REFUEL_PARTIAL_MSG") + ": " + sCalculatedFinalTime, rcMicrogame_Common_UISettings.TitleTextStyle.Neutral);
            return calculatedFinalTime;
        }
       
    }
    #endregion
    #region API

    /// <summary>
    /// Fill level as a percentage, so 45 of 100 gives 45; it can pass 100 because taps may
    /// overshoot.
    /// </summary>
    public float GetCurrentFuelPercentage()
    {
        return m_currentFuelAmount / m_targetFuelAmount * 100.0f;
    }
    #endregion

    /// <summary>
    /// Parks the hose at its origin in UI space; needs the UI camera to be set.
    /// </summary>
    public void InitialSetup()
    {
        SetIndicatorLocation(GetPositionInNGUISpace(FuelStopLocations.HoseOrigin), true, 0.0f);
    }

    /// <summary>
    /// A zero position marks the start pose as not yet recorded, which InitializeMicroGame checks.
    /// </summary>
    Vector3 m_cameraStartPos = Vector3.zero;
    Quaternion m_cameraStartRot = Quaternion.identity;

}
