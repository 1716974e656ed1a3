using PrivoLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Race-start minigame. Index 0 of m_Vehicles is always the player and AI cars use 1 and up. The
/// per-vehicle arrays below hold 20 entries, and setup reads Vehicles for all 20, so the grid is
/// expected to hold exactly 20 cars.
/// </summary>
public class rcMicroGame_StartingGrid : rcModeBaseVehicles
{
    public enum EndGameState
    {
        //If the player holds the gyro too rotated
        NoInput,

        //If the player crashes mid game       
        Crash,

        //The player finishes ahead of other cars
        Overtake,

        //The player is overtaken by other cars
        Overtaken,

        //The players car doesnt pass/get overtaken by the same number of cars at the start of the race
        NoOvertake,

        //The player let the Start Line time go before he engaged the lights
        TooEarly,

        // The player drove onto the pavement outside the track
        OnPavement
    }

    private const int c_numberOfHighLODCars = 5;

    private const float c_distToOvertakeCarInFront = 1.5f;
    private const int c_maxDevaiationFromDrivingLine = 2;

    // Min/max offset from original driving line for AI vehicles that want to overtake
    private const float c_stnadardTrackRandomOffset = 4.0f;
    /// <summary>
    /// On a narrow layout the overtake offset is 1 to 2 either side of the driving line; on a
    /// standard one it is 2 to 4, since the minimum is half the maximum.
    /// </summary>
    private const float c_narrowTrackRandomOffset = 2.0f;

    // Duration of intro camera animation
    private const float c_cameraAnimDuration = 3.0f;
    private const float c_startAnimCameraFOV = 60f;

    /// <summary>
    /// The chase camera is stepped for this many seconds of fixed steps during setup. At a fixed
    /// step of 0.02 s that is 200 steps, so the camera has settled before the first frame.
    /// </summary>
    private const float c_runChaseCamUpdateForTime = 4f;

	public UILabel m_LaunchLabel;

    public UILabel m_PositionLabel;

	public UISprite m_LaunchButtonSprite;

    public rcSpline m_CameraAnimSpline;

    public Camera m_AnimCamera;

    public rcMicroGame_StartingGrid_LightSequence m_LightSequence;

    public rcRTMNGUIButtonSelect m_LaunchButtonSelect;

    public rcMicroGame_StartingGrid_ChampsInfo m_ChampsInfo;



    public float m_TransitionDelay = 1.0f;

    private Color m_buttonStopColour = Color.red;
    /// <summary>
    /// Amber, written as 0..1 channel values.
    /// </summary>
    private Color m_buttonReadyColour = new Color(255 / 255.0f, 191 / 255.0f, 0, 255 / 255.0f);
    private Color m_buttonGoColour = Color.green;

    private rcMicroGame_StartingGrid_ChampsInfo.cChampInfo m_curChampInfo;

    // AI Reaction times
    private float[] m_AIReactionTimers = new float[20];
    private bool[] m_AICarsStarted = new bool[20];
    private float[] m_AIOffsetTimers = new float[20];
    private bool[] m_AICarsSetOffsets = new bool[20];

    private float[] orderedVehicleVelocities;

    private rcInputManager.Gyro m_Gyro; // Important this is one for one with m_vehicles
    private rcInputManager.TouchArea m_TouchArea;
    private rcVehicleInputStartingGrid_FullAI.cInputStartingGrid m_InputPlayer; // Take reference only once
    
    private rcChaseCamera m_chaseCamera;

    private GameObject m_GameCameraGO;

    /// <summary>
    /// Maps each placeable to its grid slot after the name sort; slot 0 is pole.
    /// </summary>
    private Dictionary<rcPlaceable_Vehicle, int> m_vehicleStartPositions = new Dictionary<rcPlaceable_Vehicle, int>();
    private List<int> m_VehicleIDs = new List<int>();
    /// <summary>
    /// Holds indices into the SortValue-ordered array handed to the config, which are later tested
    /// against m_Vehicles indices, so the two orders must match.
    /// </summary>
    private List<int> m_carsBehindPlayer = new List<int>();

    private float m_timeBeforeAutoStart;
    private bool m_playerAutoLaunched = false;

    // Whether the camera needs to stay attached to a vehicle
    private bool m_IsCamAttachedToVehicle;
    private float m_CamWantedZoom;
    private float m_CamRoll;
    private int m_CamTargetVeh0;
    private int m_CamTargetVeh1;
    /// <summary>
    /// -1 until the lights are first seen all green, then the game time at that moment.
    /// </summary>
    private float m_playerAutoStartTime;

    /// <summary>
    /// 0-based grid slot, so 0 is pole.
    /// </summary>
    private int m_playerStartposition;

    #region Game control
    private float m_GameTimer;
    private bool m_GoAI_Trg;
    private bool m_GoAI;
    private bool m_GoAI_Locked;
    private bool m_GoPlayer_Trg;
    private bool m_GoPlayer;
    private bool m_GoPlayer_Locked;
    private bool m_gameOver;
    private bool m_playerLaunchedEarly;
    private int m_playerIndexInOrderedVehicles;
    private bool m_playerLaunched;
    #endregion

    #region Game completion

    private Vector3[] m_highestVelocities;
    private Vector3[] m_lastVelocities;
    private float[] m_startingPos;
    private float[] randomOffsets;

    private Vector3 bestVel;

    private int m_vehicleIDDirectlyBehindPlayer;
    private List<int> m_vehicleIDsInFrontOfPlayer;

    private int m_vehicleIDAtPole;

    private bool m_hasStartedCameraAnimation;
    private bool m_isRunningCameraSequence;
    private bool m_hasFinishedCameraAnimation;
    private bool m_hasFinishedLightSequence;
    #endregion



    private float m_minTrackRandOffset;
    private float m_maxTrackRandOffset;

    private float c_minCamHeight = 1.35f;
    private float c_minCamDistFromPlayer = -0.3f;

    private VehiclePositionComparer comparer;

    private String m_localisedOvertakenCarsPlural;
    private String m_localisedOvertakenCar;
    private String m_localisedCrashed;
    private String m_localisedNoInput;
    private String m_localisedOvertakenPlural;
    private String m_localisedOvertakenSingular;
    private String m_localisedHeldPosition;
    private String m_localisedTooEarly;
    private String m_localisedWait;
    private String m_localisedReady;
    private String m_localisedLaunch;
    private String m_localisedPosition1st, m_localisedPosition2nd,
                    m_localisedPosition3rd, m_localisedPosition4th;

    private String m_localisedRaceTitle;
    
    private String m_localisedStayOnTrack;

    /// <summary>
    /// Orders vehicle IDs by distance along their driving line, leader first.
    /// </summary>
    private class VehiclePositionComparer : IComparer<int>
    {
        private readonly List<rcVehicle_HModel> c_vehiclesList;

        public VehiclePositionComparer(List<rcVehicle_HModel> zVehiclesList)
        {
            this.c_vehiclesList = zVehiclesList;
        }

        public int Compare(int zVehID1, int zVehID2)
        {
            // The negated CompareTo gives descending order. Equal distances compare equal, and
            // List.Sort is not stable, so their order can change between sorts.
            return -c_vehiclesList[zVehID1].VehicleAI.GetCurDrivingLineTimeM().CompareTo(c_vehiclesList[zVehID2].VehicleAI.GetCurDrivingLineTimeM());
        }
    }

    public static String LayerName = "Layer_MicroGame_StartingGrid";
    protected override rcModeBase.Mode GetMode()
    {
        return rcModeBase.Mode.MicroGame_StartingGrid;
    }
    protected override String GetLayerName()
    {
        return LayerName;
    }
    protected override String GetMicroGameName()
    {
        return "STARING GRID";
    }
    
    // May need to disable this for performance issues or due to unfinished logic for first release
    public static bool CanRunStartingGridGame
    {
        get
        {
            // Short-circuit order matters: the championship is null-checked before its track is
            // read.
            return rcQualityController.IsMetalDevice &&
                   rcTutorialController.Instance().CurrentTutorialState > rcTutorialController.TutorialState.SponsorTrial_Race2 &&
                   rtmGameData.Instance.ActiveChampionship != null &&
                   rtmGameData.Instance.ActiveChampionship.ChampionshipTrack != rcTrackFactory.eTrackType.Speedway &&
                   rcObjectMgr.playerSettings.dbgQuickRace == PlayerSettings.QuickRace.QUICK_RACE_OFF;
        }
    }

    // Sort m_VehicleIDs
    private void sortVehicleIDs()
    {
        // comparer is built in InitializeMicroGame, so this must not run before it.
        m_VehicleIDs.Sort(comparer);
    }
    public override void AwakeManual()
    {
        useCommonScreenUI = false;
        useCommonMicroGameUI = true;
        base.AwakeManual();

        m_LightSequence.AwakeManual();

        m_Gyro = gameController.InputManager.RegGyro();
        m_TouchArea = gameController.InputManager.RegTouchArea();
        m_GameCameraGO = modeGameCamera.gameObject;
        m_chaseCamera = m_GameCameraGO.AddComponent<rcChaseCamera>();

        m_LaunchLabel.color = Color.white;
    }


    // Update logic driving logic for AI that need to overtake and also AI that are behind the player's car
    private void updateAIVehicleDriveLogic()
    {
        // Starts at 1 to skip the player. Only full-AI cars whose reaction timer has fired are steered.
        for (int i = 1; i < m_Vehicles.Count; i++)
        {
            // Ignore AI cars that haven't started yet, and simple AI cars
            if (!m_AICarsStarted[i] || m_Vehicles[i].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Simple)
            {
                continue;
            }

            // Calculate the closest car in front of this AI car
            List<int> collidingVehicleIDs = m_vehicleProximityColliders[i].VehicleCollider.CollidingVehicleIDs;

            // With nothing nearby, the car keeps whatever target speed and offset it already has.
            if (collidingVehicleIDs != null && collidingVehicleIDs.Count != 0)
            {
                bool shouldOvetake = false;
                bool canOvertakeLeft = true;
                bool canOvertakeRight = true;
                bool isCarsInFrontBlockingRide = false;

                // Any car within 15° of straight ahead triggers an overtake. A side counts as open
                // only if it is clear of every nearby car.
                for (int j = 0; j < collidingVehicleIDs.Count; j++)
                {
                    Vector3 zDirToOtherCar = (m_Vehicles[collidingVehicleIDs[j]].transform.position - m_Vehicles[i].transform.position).normalized;

                    bool shouldOvertakeCar = checkIfCarShouldOvertake(i, zDirToOtherCar);
                    shouldOvetake = shouldOvetake | shouldOvertakeCar;

                    // Check if this AI car can overtake the car
                    canOvertakeLeft = canOvertakeLeft && checkCanOvertakeLeft(i, zDirToOtherCar);
                    canOvertakeRight = canOvertakeRight && checkCanOvertakeRight(i, zDirToOtherCar);

                    // Check if there are cars in front that could block this car's overtake
                    if (shouldOvertakeCar)
                    {
                        // A full-AI car ahead that is slower than 20 mph makes this car hold back to
                        // 15 mph below.
                        isCarsInFrontBlockingRide = isCarsInFrontBlockingRide || (m_Vehicles[collidingVehicleIDs[j]].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Full && ((rcFullVehicleAI)m_Vehicles[collidingVehicleIDs[j]].VehicleAI).CurrentKph * PrivoLor.Phys.Math.cKPH_to_MPH < 20f);
                    }
                }
                rcFullVehicleAI currentAI = (rcFullVehicleAI)m_Vehicles[i].VehicleAI;

                // Default to max speed to makesure that the car isn't decelereting without ever overtaking a car
                currentAI.targetSpeedMPH = 100f;

                rcVehicleInputStartingGrid_FullAI vehicleInput = (rcVehicleInputStartingGrid_FullAI)currentAI.GetVehicleInput();

                // Assuming the car can only overtake in one way, decide which way to overtake and command it
                // to overtake if it's ready to overtake 
                float offset = 0f;

                // Ignore if already simulating an overtake
                bool hasAlreadySetOffset = m_AICarsSetOffsets[i];
                if (shouldOvetake)
                {
                    // Made car slow down if it cannot overtake cars in front
                    if (isCarsInFrontBlockingRide)
                    {
                        currentAI.targetSpeedMPH = 15f;
                    }

                    // When trying to decide which side to overtake on, always start with the right side
                    if (canOvertakeLeft && canOvertakeRight)
                    {

                        int randNum = UnityEngine.Random.Range(0, 1);

                        if (randNum == 0)
                        {
                            canOvertakeLeft = false;
                        }
                        else
                        {
                            canOvertakeRight = false;
                        }
                    }

                    // Decide on a driving line offset once a decision has been made
                    if (canOvertakeLeft)
                    {
                        // Range with the bounds reversed still stays between them: -4 to -2 on a
                        // standard track.
                        offset = UnityEngine.Random.Range(-m_minTrackRandOffset, -m_maxTrackRandOffset);
                        m_AICarsSetOffsets[i] = true;
                    }
                    else if (canOvertakeRight)
                    {
                        offset = UnityEngine.Random.Range(m_minTrackRandOffset, m_maxTrackRandOffset);
                        m_AICarsSetOffsets[i] = true;
                    }
                    else
                    {
                        // Stop car if there is not enough space to overtake the car in front and just wait until
                        // there is space to overtake
                        currentAI.targetSpeedMPH = 0f;
                    }
                }

                // Set the driving offset if a decision was made and no offset has already been made
                if (!hasAlreadySetOffset)
                {
                    vehicleInput.SetRandomOffset(offset);
                }
            }
        }
    }
    bool checkIfCarShouldOvertake(int zCarID, Vector3 zDirToOtherCar)
    {
        // The other car counts as directly ahead when it lies within 15° of this car's forward.
        float angle = Vector3.Angle(m_Vehicles[zCarID].transform.forward, zDirToOtherCar);
        bool shouldOvertakeCar = angle <= 15f;

        // Make sure car in front is within 15 degrees                        
        if (shouldOvertakeCar)
        {
            Debug.DrawLine(m_Vehicles[zCarID].transform.position, m_Vehicles[zCarID].transform.position + zDirToOtherCar * 2f, Color.yellow);
            Debug.DrawLine(m_Vehicles[zCarID].transform.position, m_Vehicles[zCarID].transform.position + m_Vehicles[zCarID].transform.forward * 2f, Color.red);
        }

        return shouldOvertakeCar;
    }

    bool checkCanOvertakeLeft(int zCarID, Vector3 zDirToOtherCar)
    {
        // Mirroring the direction turns the right-side test into a left-side one: the left is open
        // when the other car is more than 45° from this car's left.
        return checkCanOvertakeRight(zCarID, -zDirToOtherCar);
    }

    bool checkCanOvertakeRight(int zCarID, Vector3 zDirToOtherCar)
    {
        return Vector3.Angle(m_Vehicles[zCarID].transform.right, zDirToOtherCar) > 45f;
    }


    // Update is called once per frame
    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);
        // While a popup or the holding screen is up, nothing advances except the camera and the
        // light positions.
        if (FullyActive)
        {
            if (!commonScreenUI.PopupWindowActive && !holdingScreenActive)
            {
                // The first active frame starts the intro camera and engine revs. RunLogic waits
                // until the camera sequence ends, while the light logic below advances throughout.
                if (!m_hasStartedCameraAnimation)
                {
                    StartCoroutine(doCameraSequence_Coroutine());

                    m_LightSequence.StartEngineRevs();

                    m_isRunningCameraSequence = true;
                    m_hasStartedCameraAnimation = true;
                }
                else if (!m_isRunningCameraSequence)
                {
                    // After camera animation is done, switch back to normal game camera        
                    if (!m_hasFinishedCameraAnimation)
                    {
                        modeGameCamera.enabled = true;
                        m_AnimCamera.gameObject.SetActive(false);

                        m_hasFinishedCameraAnimation = true;
                    }

                    if (!m_hasFinishedLightSequence)
                    {
                        m_hasFinishedLightSequence = true;
                    }

                    RunLogic(zRealDT, zDT);
                }

                m_LightSequence.RunStartingLightsLogic(zDT);
            }
        }
        else
        {
            // The timed transition only runs while the mode is not fully active.
            RunAutoTrans(zRealDT);
        }

        RunCameraLogic(zDT);

        // Always update the light positions since the aspect ratio can also update while in the holding screen
        m_LightSequence.UpdateLightPositions();
    }

    /// <summary>
    /// Coroutine for the opening camera anim
    /// </summary>
    /// <returns></returns>
    private IEnumerator doCameraSequence_Coroutine()
    {
        // Delay to wait for reveal screen to fade away so that the camera animation is not
        // noticeable
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.3f));

        // Real time is used so the intro time-scale blend does not stretch the animation.
        float startTime = Time.realtimeSinceStartup;
        float factor = 0;
        while (factor < 1)
        {
            float time = Mathf.Lerp(0, 1, Easing.EaseInOut(factor, EasingType.Linear));

            moveAnimCameraToTime(time);

            yield return null;

            // Computed after the yield, so the first frame shows the start of the path. The last
            // value in the loop can be below 1, hence the snap to the end afterwards.
            factor = (Time.realtimeSinceStartup - startTime) / c_cameraAnimDuration;
        }


        moveAnimCameraToTime(1);

        m_isRunningCameraSequence = false;
    }

    /// <summary>
    /// Move the start line camera to a point in the cameraAnimationSpline
    /// Use this after the player is in control
    /// </summary>
    /// <param name="zTime"></param>
    private void moveAnimCameraToTime(float zTime)
    {
        // Cannot use zTime to move camera, else the speed of the camera from the onset will not
        // be interpolated smoothly (always faster in the middle which does not look realistic)
        rcSplineBaked.DataPoint dataPoint = m_CameraAnimSpline.GetDataPointAtTimeLS(zTime, rcSplineBaked.AddressMode.Clamp);
        m_AnimCamera.transform.localPosition = dataPoint.Pos;
        m_AnimCamera.transform.localRotation = dataPoint.Rotation;
    }

    /// <summary>
	/// Run fixed timestep logic for this mode.
	/// </summary>
	public override void FixedUpdateManual()
	{
        base.FixedUpdateManual();
        // Stepped only after the chase camera's AwakeManual has initialised it.
        if (m_chaseCamera.Initialised && FullyActive)
        {
            m_chaseCamera.FixedUpdateManual();
        }
	}
    private void RunLogic(float zRealDT, float zDT)
    {
        if (!m_gameOver)
        {
            // m_GameTimer only grows after the AI go signal, so game length is counted from the
            // green lights. Time-up is checked first, so a crash on that frame is not reported.
            if (m_GameTimer >= rcMicroGameTweaks.startingGrid_GameTime)
            {
                m_gameOver = true;
                int carsOvertaken = getNumCarsOvertaken();

                bool gainedPosition = false;

                if (carsOvertaken > 0)
                {
                    gainedPosition = true;
                    calculateMessageToDisplay(EndGameState.Overtake, carsOvertaken);
                }
                else if (carsOvertaken == 0)
                {
                    // Holding position counts as a gain for the end-game transition.
                    gainedPosition = true;
                    calculateMessageToDisplay(EndGameState.NoOvertake, 0);
                }
                else
                {
                    calculateMessageToDisplay(EndGameState.Overtaken, carsOvertaken);
                }
                // This second call replaces the message and re-prepares the race with zero places.
                // An auto-launched player therefore keeps the original slot whatever the count.
                if (m_playerAutoLaunched)
                {
                    calculateMessageToDisplay(EndGameState.NoInput, 0);
                }
                
                StartAutoTrans_EndGameDelay(gainedPosition, false, m_TransitionDelay, rcModeBase.Mode.Screen_PlayRace);
            }
            else if (m_Vehicles[0].CrashType != rcCollisionResponse.eCrashType.PlayCrashAudioOnly)
            {
                m_gameOver = true;
                calculateMessageToDisplay(EndGameState.Crash);
                StartAutoTrans_EndGameDelay(false, false, m_TransitionDelay, rcModeBase.Mode.Screen_PlayRace);
            }
            else if (m_playerLaunchedEarly)
            {
                m_gameOver = true;
                calculateMessageToDisplay(EndGameState.TooEarly);
                StartAutoTrans_EndGameDelay(false, false, m_TransitionDelay, rcModeBase.Mode.Screen_PlayRace);
            }
            else if (playerLeftTrack)
            {
                // Off track for more than 2 s of scaled time ends the game, unless the player is
                // in gravel.
                if (!playerInGravel)
                {
                    if ((Time.time - timePlayerStartLeftTrack) > 2f)
                    {
                        m_gameOver = true;
                        calculateMessageToDisplay(EndGameState.OnPavement);
                        StartAutoTrans_EndGameDelay(false, false, m_TransitionDelay, rcModeBase.Mode.Screen_PlayRace);
                    }
                }
            }

            if (m_playerAutoStartTime == -1f && m_LightSequence.CurrentLightState == rcMicroGame_StartingGrid_LightSequence.LightState.AllGreen)
            {
                m_playerAutoStartTime = m_GameTimer;
            }

            // With green at game time 0 and a delay of 3, the player is launched at 3. SetGoPlayer
            // ignores repeat calls.
            if (m_GameTimer - m_playerAutoStartTime >= m_timeBeforeAutoStart)
            {
                // Drive off automatically when the player hasn't launched in time after the lights went green
                SetGoPlayer();
            }
            updatePositionLabel();
        }
        // Runs even after game over, so the order stays current during the end delay.
        sortVehicleIDs();

        // Fires once, on the first all-green frame.
        if (!m_GoAI && m_LightSequence.CurrentLightState == rcMicroGame_StartingGrid_LightSequence.LightState.AllGreen)
        {
            m_GoAI_Trg = true;
            m_GoAI = true;

            m_GoAI_Locked = false;
            
            m_LaunchLabel.text = m_localisedLaunch;

            if (m_playerAutoStartTime == -1f)
            {
                m_playerAutoStartTime = m_GameTimer;
            }
        }

        RunLaunchLogic(zDT);

        // Update target speeds for all AI vehicles
        setVehicleTargetSpeeds();

        // Update driving logic for AI vehicles (behind the player vehicles and also overtake logic)
        updateAIVehicleDriveLogic();

        //move player
        m_Vehicles[0].GetComponent<Rigidbody>().isKinematic = m_GoPlayer_Locked;
        for (int i = 1; i < m_Vehicles.Count; i++)
        {
            Rigidbody rigidbody = m_Vehicles[i].GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                rigidbody.isKinematic = m_GoAI_Locked;
            }
        }

        // Game timer
        if (!gameController.EditorTweak_MicroGameNoEndGame)
        {
            if (m_GoAI)
            {
                // Real delta time, so the intro slow-motion does not change the game length.
                m_GameTimer += zRealDT;
            }
        }

        // Steering 

        RunSteeringLogic();
    }

    private void updatePositionLabel()
    {

        // For start slot 5 (6th) with 2 places gained, the label shows 4th. This equals the number
        // of cars now ahead plus 1.
        int position = m_playerStartposition + 1 - getNumCarsOvertaken();

        m_PositionLabel.text = rtmLeaderboardHelper.GetPositionLabel(position);
    }

    // +ve if gained places
    // -ve if lost places
    private int getNumCarsOvertaken()
    {
        // Clamping start position to prevent bad user settings when testing in debug menu
        int basePos = Mathf.Clamp(m_playerStartposition, 0, Vehicles.Count - 1);
        int difference = 0;

        float playerM = ((rcFullVehicleAI)Vehicles[0].VehicleAI).GetCurDrivingLine().timeM;

        for (int i = 1; i < Vehicles.Count; i++)
        {
            // Simple and full AI keep their driving-line distance in different places, so each
            // type is read its own way.
            bool isSimpleAI = Vehicles[i].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Simple;
            if (isSimpleAI)
            {
                rcSimpleVehicleAI ai = (rcSimpleVehicleAI)Vehicles[i].VehicleAI; 
                if (ai.DrivingLine.timeM > playerM)
                {
                    difference++;
                }
            }
            else
            {
                rcFullVehicleAI ai = (rcFullVehicleAI)Vehicles[i].VehicleAI;
                if (ai.GetCurDrivingLine().timeM > playerM)
                {
                    difference++;
                }
            }
        }

        return basePos - difference;
    
    }
    // Returns whether the front's positoin is in front of the back's position
    bool isCarAInFrontOfCarB(Transform zCarA, Transform zCarB)
    {
        // True when B's position lies more than 90° from A's forward.
        if (Mathf.Abs(Vector3.Angle(zCarA.forward, zCarB.transform.position - zCarA.position)) > 90f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// zCarsOvertaken is positive for places gained. Crash, no input and leaving the track pass 0,
    /// leaving the slot unchanged.
    /// </summary>
    private void calculateMessageToDisplay(EndGameState state, int zCarsOvertaken = 0)
    {
        bool isTooEarly = false;
	    switch(state)
        {
            case EndGameState.Crash:
                commonMicroGameUI.ShowMessage(m_localisedCrashed, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
            case EndGameState.NoInput:
                commonMicroGameUI.ShowMessage(m_localisedNoInput, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
            case EndGameState.Overtake:
                
                string overtakenStr = (zCarsOvertaken == 1) ? m_localisedOvertakenCar :
                                                              String.Format(m_localisedOvertakenCarsPlural, zCarsOvertaken);
                    
                commonMicroGameUI.ShowMessage(overtakenStr, rcMicrogame_Common_UISettings.TitleTextStyle.Success, true, true);

                break;
            case EndGameState.Overtaken:
                string overtakingStr = (zCarsOvertaken == -1) ? m_localisedOvertakenSingular :
                                                                String.Format(m_localisedOvertakenPlural, Mathf.Abs(zCarsOvertaken));
                commonMicroGameUI.ShowMessage(overtakingStr, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
            case EndGameState.NoOvertake:
                commonMicroGameUI.ShowMessage(m_localisedHeldPosition, rcMicrogame_Common_UISettings.TitleTextStyle.Neutral, true, true);
                break; 
            case EndGameState.TooEarly:
                isTooEarly = true;
                commonMicroGameUI.ShowMessage(m_localisedTooEarly, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);

                // A false start replaces the count with the championship's places lost, as places
                // gained are counted positive.
                zCarsOvertaken = -m_curChampInfo.m_PlacesLostForFalseStarts;
                break;
            case EndGameState.OnPavement:
                commonMicroGameUI.ShowMessage(m_localisedStayOnTrack, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
	    }

        // Need to update the qualify times such that the player's position matches what they did in the starting grid
        if (LoadedGameData.Instance().CurrentRaceData != null)    // CurrentRaceData may be null when debugging
        {
            int startingPosition = LoadedGameData.Instance().CurrentRaceData.startingPos;
            // Kept within the 20-car grid. From slot 3 with 5 gained, the result clamps to 0.
            int newStartingPosition = Mathf.Clamp(startingPosition - zCarsOvertaken, 0, 19);
            rcScreen_Qualify.ReprepareRaceForNewPos(newStartingPosition);
        }

        // Recorded even when there is no race data.
        gameController.AddCrossData("Cars_Overtaken_On_Starting_Grid", zCarsOvertaken);
        gameController.AddCrossData("False_Start_On_Starting_Grid", isTooEarly);

        rcCornerTiltIcon.HideTiltIcon(0f);
    }

    /// <summary>
    /// zDefault true is the automatic launch; false is a press of the launch button. Only the first
    /// call acts, and none while the lights are off.
    /// </summary>
    public void SetGoPlayer(bool zDefault = true)
    {
        if (!m_GoPlayer && m_LightSequence.CurrentLightState != rcMicroGame_StartingGrid_LightSequence.LightState.AllOff)
        {
            // The trigger is consumed by RunLaunchLogic on the next logic pass.
            m_GoPlayer_Trg = true;
            m_GoPlayer = true;

            m_playerLaunched = true;

            m_LightSequence.MoveLightsOffScreen();

            m_GoPlayer_Locked = false;

            if (!zDefault)
            {
                m_LaunchButtonSelect.RunButtonSelectAnim();
            }
            else
            {
                m_playerAutoLaunched = true;
            }

            if (!rcTutorialController.Instance().HasSeenStartingGridTutorial)
            {
                m_LightSequence.m_TutorialHand.gameObject.SetActive(false);
                // Passes false to Pause and marks the tutorial seen, so the tutorial hand shows
                // only on the first launch.
                gameController.Pause(false, true, AudioPauseStyle.HyperReal);
                rcTutorialController.Instance().HasSeenStartingGridTutorial = true;
            }

            m_LightSequence.FadeOutLaunchButton(0.5f, 0.2f);
            rcCornerTiltIcon.ShowTiltIcon(false);
        }
    }
    private void RunLaunchLogic(float zDT)
    {
        if (m_GoPlayer_Trg)
        {
            m_GoPlayer_Trg = false;
            playerFullVehicleAI.targetSpeedMPH = 100f;
            playerFullVehicleAI.targetBreak = 0f;
            // A player launch also frees the AI physics, even before the lights go green.
            m_GoAI_Locked = false;

            // Judged when the launch is consumed: anything before all green is a false start.
            if (m_LightSequence.CurrentLightState != rcMicroGame_StartingGrid_LightSequence.LightState.AllGreen)
            {
                m_playerLaunchedEarly = true;
            }
        }

        if (m_GoAI_Trg)
        {
            m_GoAI_Trg = false;
        }

        

        if (m_GoAI)
        {
            // Timers count down in scaled time, only after the AI go signal, and include index 0.
            for (int i = 0; i < m_Vehicles.Count; ++i)
            {
                m_AIReactionTimers[i] -= zDT;
                m_AIOffsetTimers[i] -= zDT;
            }
        }
    }

    private void setVehicleTargetSpeeds()
    {
        for (int i = 0; i < m_Vehicles.Count; i++)
        {
            // Each car is started once, on the first frame its reaction timer is below zero.
            if (m_AIReactionTimers[i] < 0f && !m_AICarsStarted[i])
            {

                // AI car accelerates fully
                if (m_Vehicles[i].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Simple)
                {
                    bool isCarBehindPlayer = m_carsBehindPlayer.Contains(i);
                    // Simple cars behind the player wait for the launch. Their timer keeps
                    // running, so they go on the first frame after it.
                    if (!m_playerLaunched && isCarBehindPlayer)
                    {
                        continue;
                    }

                    rcSimpleVehicleAI ai = (rcSimpleVehicleAI)m_Vehicles[i].VehicleAI;

                    
                    // Target is 50 mph for cars behind the player and 95 mph for the rest,
                    // converted to kph.
                    float targetSpeedMPH = isCarBehindPlayer ? 50f : 95f;

                    ai.SetNewTargetSpeedKPH(targetSpeedMPH * PrivoLor.Phys.Math.cMPH_to_KPH, true, 4.0f);
                }
                else
                {
                    rcFullVehicleAI ai = (rcFullVehicleAI)m_Vehicles[i].VehicleAI;
                    
                    ai.targetBreak = 0f;
                    ai.targetSpeedMPH = 100f;

                    m_Vehicles[i].GetComponent<Rigidbody>().isKinematic = false;
                }

                m_AICarsStarted[i] = true;
            }
        }
    }
    private void setVehicleRandomOffsets()
    {
        // The player's car at index 0 will never need to set a random offset
        for (int i = 1; i < m_Vehicles.Count; i++)
        {
            if (m_AIOffsetTimers[i] < 0f && !m_AICarsSetOffsets[i])
            {
                // Any offset within ±max of the driving line.
                float offset = UnityEngine.Random.Range(-m_maxTrackRandOffset, m_maxTrackRandOffset);

                if (m_Vehicles[i].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Simple)
                {
                    rcSimpleVehicleAI ai = (rcSimpleVehicleAI)m_Vehicles[i].VehicleAI;
                    ai.AddNewOffsetToDrivingLine(offset);
                }
                else
                {
                    rcFullVehicleAI ai = (rcFullVehicleAI)m_Vehicles[i].VehicleAI;

                    rcVehicleInputStartingGrid_FullAI vehicleInput = (rcVehicleInputStartingGrid_FullAI)ai.GetVehicleInput();
                    vehicleInput.SetRandomOffset(offset);
                }

                m_AICarsSetOffsets[i] = true;
            }
        }
    }
    private void RunSteeringLogic()
    {
        float angle = m_Gyro.rotation.eulerAngles.z;
        // Euler z runs 0..360; this maps it to -180..180, so 350 becomes -10.
        if (angle > 180f)
        {
            angle = -(360f - angle);
        }


        // Tilting by startingGrid_DegsToFullSteeringLock gives full lock. The sign is flipped for
        // the vehicle input.
        float steer = -Mathf.Clamp(angle / rcMicroGameTweaks.startingGrid_DegsToFullSteeringLock, -1f, 1f);

        // Squaring keeps the sign but softens the centre: 0.5 becomes 0.2625, and full tilt gives
        // 1.05.
        if (steer < 0f)
        {
            steer = -(steer * (steer) * 1.05f);
        }
        else
        {
            steer = (steer * (steer) * 1.05f);
        }

        m_InputPlayer.steer = steer;
    }
    private void RunCameraLogic(float zDT)
    {
        m_chaseCamera.UpdateManual(zDT, zDT);
    }

    private static int comparePlaceableVehicles(rcPlaceable_Vehicle zVeh1, rcPlaceable_Vehicle zVeh2)
    {
        return zVeh2.name.CompareTo(zVeh1.name);
    }

    private void setupPlaceableVehicle(rcPlaceable_Vehicle zVehicle, bool zIsPlayer, bool zHighLOD, bool zUseSubLOD)
    {
        zVehicle.isPlayer = zIsPlayer;

        // High-LOD cars stay near (full LOD, particles); the others are far away.
        rcPlaceable_Vehicle.eFarAwayLOD zFarAway = zHighLOD ? rcPlaceable_Vehicle.eFarAwayLOD.NONE : rcPlaceable_Vehicle.eFarAwayLOD.HighPriority;
        zVehicle.ForceChangeFarAwayLOD(zFarAway);

        zVehicle.UseParticleSystems = zHighLOD;
        zVehicle.UseSubLOD = zUseSubLOD;
    } 

    // Setup starting config to update the driving line of all the cars and to return a reference to the player's positoin
    // with an offset of x, where x is either negative (always going first) y random or z (always going last)
    private void setupConfig(ref rcMicroGameConfig_StartingGrid zConfig)
    {
        List<rcPlaceable_Vehicle> vehiclesArr = new List<rcPlaceable_Vehicle>();
        vehiclesArr.AddRange(zConfig.VehiclePlaceables());
        List<int> iDsWithHighLOD = new List<int>();

        // After this name sort, the array index is the grid slot.
        vehiclesArr.Sort((a, b) => a.gameObject.name.CompareTo(b.gameObject.name));

        // Always allow the player car to use LOD 0
        setupPlaceableVehicle(vehiclesArr[m_playerStartposition], true, true, false);
        iDsWithHighLOD.Add(m_playerStartposition);

        int numHighLODCarsLeft = c_numberOfHighLODCars;

        // Make the 2 cars infront of the player play at least LOD1 since they could be in view of the camera
        for (int i = 2, j = 0; j < i; ++j)
        {
            if (m_playerStartposition + (j + 1) < vehiclesArr.Count)
            {
                int vehicle_id = (m_playerStartposition + (j + 1));
                setupPlaceableVehicle(vehiclesArr[vehicle_id], false, true, false);
                iDsWithHighLOD.Add(vehicle_id);
                numHighLODCarsLeft--;
            }
            else
            {
                break;
            }
        }

        // Calculating the number of carson LOD 3 we have left - Done to use up remaining cars on LOD3
        int numLow3CarsLeft = c_numberOfHighLODCars - numHighLODCarsLeft;

        // Make the rest of the cars behind LOD 3 and up to 5 LOD 1 cars after the player
        for (int i = m_playerStartposition - 1; i >= 0; --i)
        {
            if (numHighLODCarsLeft > 0)
            {
                setupPlaceableVehicle(vehiclesArr[i], false, true, false);
                iDsWithHighLOD.Add(i);
                numHighLODCarsLeft--;
            }
            else if (numLow3CarsLeft-- > 0)
            {
                setupPlaceableVehicle(vehiclesArr[i], false, false, false);
                iDsWithHighLOD.Add(i);
            }
            else
            {
                break;
            }
        }

        // Make all remaining cars that appear in the scene to be lowLOD
        m_vehicleStartPositions.Clear();
        for (int i = 0; i < vehiclesArr.Count; ++i)
        {
            if (!iDsWithHighLOD.Contains(i))
            {
                setupPlaceableVehicle(vehiclesArr[i], false, false, true);
            }

            m_vehicleStartPositions[vehiclesArr[i]] = i;
        }

        // The comparer never returns 0, so cars with equal SortValue end in an arbitrary order.
        // Every index i below refers to this order.
        vehiclesArr.Sort((x, y) => (y.SortValue > x.SortValue) ? -1 : 1);
        m_carsBehindPlayer.Clear();
        m_vehicleIDDirectlyBehindPlayer = -1;
        m_vehicleIDsInFrontOfPlayer = new List<int>();
        // Store the vehicle behind the player into the config
        for (int i = 0; i < vehiclesArr.Count; ++i)
        {
            int posID = m_vehicleStartPositions[vehiclesArr[i]];
            // Slots numbered above the player's count as behind.
            if (posID > m_playerStartposition)
            {
                // Set cars to be behind player so to not require randomisation
                m_carsBehindPlayer.Add(i);
            }

            // Set the vehicle directly behind the player
            if (posID == m_playerStartposition + 2)
            {
                m_vehicleIDDirectlyBehindPlayer = i;
            }
            // Set the two vehicles in front of the player
            else if (posID == m_playerStartposition - 1 || posID == m_playerStartposition - 2)
            {
                m_vehicleIDsInFrontOfPlayer.Add(i);
            }

            if (posID == 0)
            {
                m_vehicleIDAtPole = i;
            }
        }

        zConfig.ChangeVehPlaceables(vehiclesArr.ToArray());
    }

    protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
    {
        rcObjectMgr.audioManager.StopMenuMusic();

        PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.StartingGrid);

        rcMicroGameConfig_StartingGrid config = (rcMicroGameConfig_StartingGrid)rcMicroGameConfigManager.Instance().GetConfigByName(rcMicroGameConfigManager.MicroGameType.StartingGrid, "Test1");

        object startPositionData = gameController.GetCrossData("PlayerStartPosition");
        // Defaults to slot 5 when no start position was passed in.
        int playerStartPosition = (startPositionData != null) ? (int)startPositionData : 5;      

        // Clamping the range to prevent bad user settings when testing in debug menu
        m_playerStartposition = Mathf.Clamp(playerStartPosition, 0, config.VehiclePlaceables().Length - 1);

        if (zFromDebugMenu)
        {
            config = (rcMicroGameConfig_StartingGrid)gameController.GetCrossData("CONFIG");
            // Cleared only after PlayerStartPosition has been read.
            gameController.ClearCrossData();
        }

        setupConfig(ref config);

        // The ZalneRen layout gets the narrow offsets.
        m_maxTrackRandOffset = gameController.CurTrackLayout == rcTrackLayout.eLayout.ZalneRen ? c_narrowTrackRandomOffset : c_stnadardTrackRandomOffset;
        m_minTrackRandOffset = m_maxTrackRandOffset / 2f;

        // Configure Game
        modeGameObjectsContainer.gameObject.SetActive(true);
        gameController.ShowTrack(true);
        gameController.GameCamera = modeGameCamera;
        m_Gyro.EnableHardware(true);
        m_TouchArea.Enable(true);

        m_GameTimer = 0f;
        m_GoAI_Trg = m_GoAI = m_GoPlayer_Trg = m_GoPlayer = false;
        m_GoAI_Locked = m_GoPlayer_Locked = true;
        m_gameOver = false;

        m_playerLaunchedEarly = false;
        m_playerLaunched = false;
        m_LaunchLabel.text = m_localisedWait;

        m_playerAutoStartTime = -1f;

        m_isRunningCameraSequence = false;
        m_hasStartedCameraAnimation = false;
        m_hasFinishedCameraAnimation = false;

        m_playerAutoLaunched = false;

        // Set the time interval to automatically launch the player after the game started
        m_curChampInfo = m_ChampsInfo.m_ChampsInfo[rtmGameData.Instance.ActiveChampionship.ChampionshipID];
        m_timeBeforeAutoStart = m_curChampInfo.m_TimeBeforeAutoStart;

        ConfigureMicroGame(config, null, rcObjectMgr.playerSettings.useSurfaceShadows, true, string.Empty);

        // Everything from here reads m_Vehicles, so it follows ConfigureMicroGame.
        m_chaseCamera.m_Subject = m_Vehicles[0].gameObject;
        modeGameCamera.transform.rotation = m_Vehicles[0].transform.rotation;
        m_chaseCamera.AwakeManual();

        int chaseIterations = (int)(c_runChaseCamUpdateForTime / Time.fixedDeltaTime);
        for (int i = 0; i < chaseIterations; i++)
        {
            m_chaseCamera.FixedUpdateManual();
        }

        m_hasFinishedLightSequence = false;

        // Disable physics update for AI vehicles
        for (int i = 0; i < m_Vehicles.Count; i++)
        {
            if (m_Vehicles[i].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Simple)
            {
                continue;
            }

            rcFullVehicleAI ai = (rcFullVehicleAI)m_Vehicles[i].VehicleAI;
            // Full AI cars sit braked and kinematic until they are started.
            ai.targetBreak = 1f;

            m_Vehicles[i].GetComponent<Rigidbody>().isKinematic = true;
        }

        rcVehicleInputStartingGrid_FullAI humanVehicleInput = playerFullVehicleAI.GetVehicleInput() as rcVehicleInputStartingGrid_FullAI;
        // If the player's input is not the starting-grid type, m_InputPlayer stays null, and
        // RunSteeringLogic writes through it.
        if (humanVehicleInput != null)
        {
            m_InputPlayer = humanVehicleInput.InputStartingGrid;
        }

        StartCoroutine(positionCameraSplines_Coroutine());

        

        // Setup UI
        commonMicroGameUI.microGameName.text = m_localisedRaceTitle;
        commonMicroGameUI.HideMessages();

        // Setup random logic
        for (int i = 0; i < m_AICarsStarted.Length; ++i)
        {
            float minReactionTime = m_curChampInfo.m_MinAiReactionTime;
            float maxReactionTime = m_curChampInfo.m_MaxAIReactionTime;
            float minTimeOffset = m_curChampInfo.m_MinAITimeBeforeStartOffset;
            float maxTimeOffset = m_curChampInfo.m_MaxAITimeBeforeStartOffset;

            // Simple cars ahead of the player get a fixed 0.52 to 0.65 s reaction; the rest use
            // the championship's range.
            if (Vehicles[i].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Simple && !m_carsBehindPlayer.Contains(i))
            {
                minReactionTime = 0.52f;
                maxReactionTime = 0.65f;
            }

            m_AIReactionTimers[i] = UnityEngine.Random.Range(minReactionTime, maxReactionTime);
            m_AICarsStarted[i] = false;
            m_AIOffsetTimers[i] = UnityEngine.Random.Range(minTimeOffset, maxTimeOffset);
            m_AICarsSetOffsets[i] = false;
        }

        for (int i = 0; i < Vehicles.Count; i++)
        {
            m_VehicleIDs.Add(i);
        }

        // Built after the vehicles exist and before the first sort.
        comparer = new VehiclePositionComparer(m_Vehicles);

        sortVehicleIDs();


        // Setup time scale
        gameController.SetGameTimeScale_Instant(rcMicroGameTweaks.common_IntroTimeScale);
        gameController.SetGameTimeScale_Target(1f, rcMicroGameTweaks.common_IntroDuration, rcMicroGameTweaks.common_IntroBlendTimeScale);
    }
    private IEnumerator positionCameraSplines_Coroutine()
    {
        // Delay to wait for reveal screen to fade away so that the camera animation is not
        // noticeable
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.1f));

        // Position the splines to the normal game camera to start and then start off the
        // camera at the first point
        m_CameraAnimSpline.transform.position = modeGameCamera.transform.position;
        // The path starts at the game camera but follows the player car's heading.
        m_CameraAnimSpline.transform.rotation = m_Vehicles[0].transform.rotation;

        m_AnimCamera.fieldOfView = modeGameCamera.fieldOfView;
        // Parented so the spline's local positions and rotations apply directly.
        m_AnimCamera.transform.parent = m_CameraAnimSpline.transform;
        m_AnimCamera.transform.localPosition = Vector3.zero;
        m_AnimCamera.transform.localRotation = Quaternion.identity;
        m_AnimCamera.transform.localScale = modeGameCamera.transform.localScale;
        moveAnimCameraToTime(0);

        m_AnimCamera.gameObject.SetActive(true);
        // UpdateManual re-enables it once the camera sequence ends.
        modeGameCamera.enabled = false;
    }

    /// <summary>
    /// Handle transitions in and out of the mode
    /// </summary>
    /// <param name="zDirection">Transition in or out?</param>
    /// <param name="zProgress">How far on the transition are we (0 to 1)?</param>
    /// <param name="zFirstFrame">Is this the first frame of the transition?</param>
    /// <param name="zDone">Is the transition complete (should always get a call to zDone where zProgress = 1 too)?</param>
    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
    {
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

        if (zDirection < 0)
        {   // Transition out

        }
        else
        {   // Transisition in
            if (zDone)
            {
                // Initialise the looping starting grid lights 
                m_LightSequence.InitialiseLights();
            }
        }
    }

    protected override void CleanupMicroGame()
    {
        m_chaseCamera.CleanUp();

        m_Cameras.Clear();
        ReleaseMicroGame();
        modeGameObjectsContainer.gameObject.SetActive(false);
        gameController.ShowTrack(false);

        m_Gyro.DisableGamepad();
        m_Gyro.EnableHardware(false);
        m_TouchArea.Enable(false);
    }

    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();

        m_localisedOvertakenCar = Localization.Get("TITLE_RACE_STARTLINE_GAINED_ONE");
        m_localisedOvertakenCarsPlural = Localization.Get("TITLE_RACE_STARTLINE_GAINED_MORE");
        m_localisedCrashed = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_CRASH");
        m_localisedNoInput = Localization.Get("TITLE_RACE_STARTLINE_NO_INPUT");
        m_localisedOvertakenPlural = Localization.Get("TITLE_RACE_FAIL_PITSTOP_LOST_PLACES");
        m_localisedOvertakenSingular = Localization.Get("TITLE_RACE_STARTLINE_LOST_ONE");
        m_localisedHeldPosition = Localization.Get("TITLE_RACE_WIN_BLOCK2");
        m_localisedTooEarly = Localization.Get("TITLE_RACE_STARTLINE_FALSE_START");
        m_localisedWait = Localization.Get("MESSAGE_WAIT");
        m_localisedReady = Localization.Get("MESSAGE_READY");
        m_localisedLaunch = Localization.Get("STARTING_GRID_LAUNCH");
        m_localisedPosition1st = Localization.Get("POSITION_1ST");
        m_localisedPosition2nd = Localization.Get("POSITION_2ND");
        m_localisedPosition3rd = Localization.Get("POSITION_3RD");
        m_localisedPosition4th = Localization.Get("POSITION_4TH");
        m_localisedRaceTitle = Localization.Get("TITLE_RACE_STARTLINE");

        m_localisedStayOnTrack = Localization.Get("TITLE_RACE_FAIL_OVERTAKE_STAY_ON_TRACK");
    }
}
