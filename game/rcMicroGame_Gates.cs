/*
 * Runs a gates micro game in which the player's car is steered from the gyro's roll angle, either
 * through a line of gates or around obstacle gates, against a second AI-driven car when one
 * exists. InitializeMicroGame picks the event from cross data or saved configuration, spawns the
 * gates and holds every car kinematic at zero target speed. UpdateManual then drives runLogic each
 * frame: it times the run, checks the end conditions, runs the staggered start (AI first, then the
 * player) and turns the roll into steering. A run ends at the configured end distance, by crossing
 * to the wrong side of the driving line, by leaving the track, or by failing a gate. The results
 * go out as cross data before a black-screen transition. runCameraLogic runs alongside, blending
 * from a start shot to a follow camera and, after the last gate, to a finish shot that freezes the
 * camera.
 */
using UnityEngine;
using PrivoLor;
using System.Collections.Generic;

public class rcMicroGame_Gates : rcModeBaseVehicles
{
    /// <summary>
    /// End reasons passed to calculateMessageToDisplay, which shows a success or fail title for
    /// every value except NoInput, which has no case and so shows nothing.
    /// </summary>
    public enum EndGameState
    {
        NoInput
        ,MissedGate
        ,NoOvertake
        ,Overtake
        ,HitGate
        ,CrossedLine
        ,OffTrack
        ,HitCone
    }

    public static string LayerName = "Layer_MicroGame_Gates";
    
    /// <summary>
    /// These three overrides tie this mode to its enum value, the scene layer named by LayerName
    /// and the fixed name string the base class uses for the micro game.
    /// </summary>
    protected override rcModeBase.Mode GetMode() { return rcModeBase.Mode.MicroGame_Gates; }
    protected override string GetLayerName() { return LayerName; }
    protected override string GetMicroGameName() { return "GATES"; }
    
    //--------------------------------
    private int numGatesAheadActive = 3;

    public GameObject Clock;
    public UILabel ClockLabel;

    private const float c_DelayBeforeEndGameTransition = 1.5f;
    
    //-
    private rcInputManager.Gyro m_Gyro;
    private rcInputManager.TouchArea m_TouchArea;
    private rcVehicleInputGates_FullAI.cInputGates m_InputPlayer;
    
    private rcMicroGameCameraBase m_Camera;
    private GameObject m_GameCameraGO;
    private bool m_runStartCam;
    private bool m_runFinishCam;
    
    private bool m_setStartCamRoll;
    private float m_startCamRoll;
    
    private bool m_setLastRoll;
    private float m_lastCamRoll;

    private bool m_camAtFinishLine = false;
    /// <summary>
    /// The camera defaults here and below are overwritten from the named config in
    /// InitializeMicroGame before any camera code runs.
    /// </summary>
    private float c_camDistFromPlayer = 0.3f;
    private float c_camHeight = 1.35f;

    // FINISH
    private float c_camDistFromPlayerAtFinish = 0.4f;
    private float c_camHeightAtFinish = 1f;
    private float c_camRightAtFinish = -5f;

    // START
    private float c_camDistFromPlayerAtStart = 1f;
    private float c_camHeightAtStart = 1.35f;
    public float c_camRightAtStart = -6f;

    //-
    private Transform[] m_wheelTransforms;
    //-
    private rcPlaceable_Gate[] m_gates;
    /// <summary>
    /// Starting value of the start-sequence countdown. It also scales the start camera blend in
    /// runStartCameraLogic.
    /// </summary>
    private float c_AIHeadStart = 1.5f;
    //---
    private bool m_gameOver;
    /// <summary>
    /// Value of Time.realtimeSinceStartup on the first runLogic call. GetGameTime measures from it,
    /// so the game clock ignores time scale and pauses.
    /// </summary>
    private float realTimeGameStarted;
    private bool setRealTimeGameStarted;
    private long m_ShownGameTimerMS;
    private float m_playerStartTime;
    /// <summary>
    /// Driving-line timeM value at which the run counts as finished. It is read from the config and
    /// also sets where the finish camera blend ends.
    /// </summary>
    private float m_endGameAtTimeM;
    private bool m_gameSuccess;
    //---
    private int m_currentGateID;
    private int m_aiCurrentGateID;
    private bool m_hasPlayerPassedAllGates;
    private bool m_hasAIPassedAllGates;
    private bool m_isObstacleAvoid;
    //------------------
    private bool m_hasPlayerStarted;
    private bool m_canPlayerStart;
    private bool m_hasAiStarted;
    private bool m_canAIStart;
    private bool m_isRunningStartSequence;
    /// <summary>
    /// Counts down from c_AIHeadStart in real time while the start sequence runs, and goes negative
    /// to time the player's "go" prompt.
    /// </summary>
    private float m_startSequenceTimer;
    /// <summary>
    /// Player's driving-line timeM when the finish camera begins. It is the 0 end of the finish
    /// blend parameter.
    /// </summary>
    private float m_TimeMFromEndPointAtFinish;

    private float c_pauseBeforGameStart = 1.25f;
    private float c_startCamTransitionTime = 1.0f;
    private float c_delayBeforeFinishCam = 0.3f;

    /// <summary>
    /// Set when the last gate is passed. The finish camera starts only after c_delayBeforeFinishCam
    /// real seconds have been counted here.
    /// </summary>
    private bool m_runPreFinishCamTimer;
    private float m_preFinishCamTimer;

    //----Localised----
    private string m_localisedMissedGate;
    private string m_localisedOvertaken;
    private string m_localisedOvertake;
    private string m_localisedHitGate;
    private string m_localisedOpponentGo;
    private string m_localisedGetReady;
    private string m_localisedPlayerGo;
    private string m_localisedCrossLine;
    private string m_localisedKeppOnTrack;
    private string m_localisedHitCone;
    private string m_localisedQualifyingMicroGameName;
    private string m_localisedFinalMicroGameName;
    //-----------------

    //-------------------------

    #region MODE_OVERRIDE

    public override void AwakeManual()
    {
        // This mode uses the shared micro game UI but not the common screen UI; the flags are set
        // before base.AwakeManual so the base can read them.
        useCommonScreenUI = false;
        useCommonMicroGameUI = true;

        base.AwakeManual();

        // The gyro and touch area are registered once here; InitializeMicroGame enables them and
        // CleanupMicroGame disables them again.
        m_Gyro = gameController.InputManager.RegGyro();
        m_TouchArea = gameController.InputManager.RegTouchArea();

        m_GameCameraGO = modeGameCamera.gameObject;
        // A micro game camera component is added to the mode's game camera object, so every camera
        // move in this class works on that object.
        m_Camera = m_GameCameraGO.AddComponent<rcMicroGameCameraBase>();
        m_Camera.WantPostProcessing = true;
        m_Camera.AwakeManual();
    }

    //--------------------------

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);
        // Nothing runs while paused, not even the camera.
        if (DisplayingPauseScreen) return;

        // Game logic runs only when the mode is fully active and no popup or holding screen is up;
        // until then only the auto transition advances.
        if (FullyActive)
        {
            if (!commonScreenUI.PopupWindowActive && !holdingScreenActive)
                runLogic(zRealDT, zDT);
        }
        else RunAutoTrans(zRealDT);

        // The camera keeps updating during transitions, and stops for good once
        // runFinishCameraLogic reports the finish shot reached.
        if (!m_camAtFinishLine) runCameraLogic(zDT);
    }
    
    //--------------------------

    public override void FixedUpdateManual()
    {
        base.FixedUpdateManual();
        
        // Until the start sequence lets the player go, the wheel models are reset each physics
        // step so they don't turn while the car waits.
        if (!m_canPlayerStart) enforceCarWheelsStationary();
    }
    
    //------------------------
    
    public override bool GetOverridePlayerCarType(ref rcVehicleFactory.eCarType carType, ref int paintConfigIndex, ref string sponsorName)
    {
        // A selected index below the max event count means a qualifying event, otherwise the
        // final; each uses its own stored player car. The method always returns true, so the
        // player's car is always overridden, while sponsorName is left unchanged.
        if (rcObjectMgr.playerSettings.togGearSlalomSelected < rcObjectMgr.playerSettings.togGearSlalomMaxEvents)
            carType = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomQualifyingPlayerCar).factoryCarType;
        else carType = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomFinalPlayerCar).factoryCarType;
        paintConfigIndex = gameController.VehicleFactory.GetZalneRenPaintConfigIndex(carType);
        return true;
        
    }
    
    public override bool GetOverrideOppenentType(ref rcVehicleFactory.eCarType carType, ref int paintConfigIndex, ref string sponsorName)
    {
        // The opponent is overridden only in qualifying, using the opponent car stored at the
        // selected index. In the final it returns false and the default opponent choice applies.
        if (rcObjectMgr.playerSettings.togGearSlalomSelected < rcObjectMgr.playerSettings.togGearSlalomMaxEvents)
        {
            carType = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomQualifyingOpponentCars[rcObjectMgr.playerSettings.togGearSlalomSelected]).factoryCarType;
            paintConfigIndex = gameController.VehicleFactory.GetZalneRenPaintConfigIndex(carType);
            return true;
        }
        return false;
    }
    
    #endregion
    
    //-----------------------------
    
    protected override void CleanupMicroGame()
    {
        // Undoes InitializeMicroGame: it drops the camera from the camera list, restores its
        // projection, destroys the spawned gates, hides the mode objects and track, and turns off
        // gyro, gamepad and touch input.
        m_Cameras.Clear();
        m_Camera.GetComponent<Camera>().ResetProjectionMatrix();
        
        for (int i=0; i<m_gates.Length; i++) 
            Object.Destroy(m_gates[i].gameObject);
        
        ReleaseMicroGame();
        
        modeGameObjectsContainer.gameObject.SetActive(false);
        
        gameController.ShowTrack(false);
        
        m_Gyro.DisableGamepad();
        m_Gyro.EnableHardware(false);
        m_TouchArea.Enable(false);
    }

    //---------------------------
    
    protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
    {
        // Base data for this micro game is pulled before the event index is resolved and the gates
        // config is read.
        PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.Gates);
        
        Clock.SetActive(false);
        
        // get selected index
        object quick_slalom_index = gameController.GetCrossData("minigame_data");
        // The event index comes from the "minigame_data" cross data when present. Otherwise it
        // falls back to the configuration's current selection, or to 0 when there is no
        // configuration.
        if (quick_slalom_index == null)
        {
            rcMicroGameConfigurations config = rcMicroGameConfigManager.Instance().GetConfigurationsForMinigame(rcMicroGameConfigManager.MicroGameType.Gates);
            if (config != null) rcObjectMgr.playerSettings.togGearSlalomSelected = config.currentSelectedIndex;
            else rcObjectMgr.playerSettings.togGearSlalomSelected = 0;
        }
        else rcObjectMgr.playerSettings.togGearSlalomSelected = (int)quick_slalom_index;

        string configName = "";

        // We need to modify the micro game name to allow us to display or player vs carname
        switch(rcObjectMgr.playerSettings.togGearSlalomSelected)
        {
            // Indices 0 to 2 pick their own config by name; any other index, the final included,
            // uses the last config.
            case 0: configName = "1_Hyper_vs_Compact_Easy"; ; break;
            case 1: configName = "2_Hyper_vs_Touring_Medium"; break;
            case 2: configName = "3_Hyper_vs_GT_Hard"; break;
            default: configName = "4_Britcar_VeryHard"; break;
        }

        // In the final the title is a fixed localised string. In qualifying the localised title is
        // a format string filled with the player's and the opponent's car names.
        if (rcObjectMgr.playerSettings.togGearSlalomSelected >= rcObjectMgr.playerSettings.togGearSlalomMaxEvents)
        {
            commonMicroGameUI.microGameName.text = m_localisedFinalMicroGameName;
        }
        else
        {
            // get player name
            int playerCarID = rcObjectMgr.playerSettings.SlalomQualifyingPlayerCar;
            rtmCar playerCar = rtmGameData.Instance.cars.GetCarWithID(playerCarID);
        
            // get opponent names
            int opponentCarID = rcObjectMgr.playerSettings.SlalomQualifyingOpponentCars[rcObjectMgr.playerSettings.togGearSlalomSelected];
            rtmCar opponentCar = rtmGameData.Instance.cars.GetCarWithID(opponentCarID);
        
            // version with names
            commonMicroGameUI.microGameName.text = string.Format(m_localisedQualifyingMicroGameName, Localization.Get(playerCar.localisedCarName), Localization.Get(opponentCar.localisedCarName));
        }
        
        // now pull config up
        rcMicroGameConfig_Gates config_temp = (rcMicroGameConfig_Gates)rcMicroGameConfigManager.Instance().GetConfigByName(rcMicroGameConfigManager.MicroGameType.Gates, configName);
        
        // Camera framing and start timing always come from the named config, even when a debug
        // config replaces config_temp just below.
        c_camDistFromPlayer = config_temp.c_camDistFromPlayer;
        c_camHeight = config_temp.c_camHeight;
        
        c_camDistFromPlayerAtFinish = config_temp.c_camDistFromPlayerAtFinish;
        c_camHeightAtFinish = config_temp.c_camHeightAtFinish;
        c_camRightAtFinish = config_temp.c_camRightAtFinish;
        
        c_camDistFromPlayerAtStart = config_temp.c_camDistFromPlayerAtStart;
        c_camHeightAtStart = config_temp.c_camHeightAtStart;
        c_camRightAtStart = config_temp.c_camRightAtStart;
        
        c_AIHeadStart = config_temp.c_AIHeadStart;
        c_pauseBeforGameStart = config_temp.c_pauseBeforGameStart;
        c_startCamTransitionTime = config_temp.c_startCamTransitionTime;
        c_delayBeforeFinishCam = config_temp.c_delayBeforeFinishCam;
        
        
        
        // When opened from the debug menu, the config placed in cross data as "CONFIG" supplies
        // the gates, obstacle flag and end distance instead, and the cross data is then cleared.
        if (zFromDebugMenu)
        {
            config_temp = (rcMicroGameConfig_Gates)gameController.GetCrossData("CONFIG");
            gameController.ClearCrossData();
        }
        
        m_isObstacleAvoid = config_temp.m_IsObstacleAvoid;
        m_gates = new rcPlaceable_Gate[config_temp.m_Gates.Length];
        Object BlueGateRef = Resources.Load("Misc/BlueGate");
        Object RedGateRef = Resources.Load("Misc/RedGate");
        Object BlackGateRef = Resources.Load("Misc/BlackGate");
        
        //-----------------------------
        
        

        for (int i=0; i<config_temp.m_Gates.Length; i++)
        {
            // Even indices are blue and odd ones red, so normal gates alternate colours; obstacle
            // mode uses the black gate for all of them.
            bool isBlue = i % 2 == 0;
            GameObject go;
            if (m_isObstacleAvoid) go = (GameObject)Object.Instantiate(BlackGateRef);
            else go = (GameObject)Object.Instantiate(isBlue ? BlueGateRef : RedGateRef);
            go.name = "Gate " + i;
            go.transform.parent = transform;
            go.transform.position = config_temp.m_Gates[i].transform.position;
            
            var script = go.GetComponent<rcPlaceable_Gate>();
            // Gates are triggers only in the normal mode, so obstacle gates act as solid objects.
            script.SetIsTrigger(!m_isObstacleAvoid);
            
            m_gates[i] = script;
            script.Init();
            // Every gate starts disabled, and the next loop enables only the first
            // numGatesAheadActive (or fewer if the config has fewer gates).
            m_gates[i].gameObject.SetActive(false);
        }
        
        for (int i=0; i<config_temp.m_Gates.Length && i<numGatesAheadActive; i++)
        {
            m_gates[i].gameObject.SetActive(true);
        }

        //-----------------------------
        
        modeGameObjectsContainer.gameObject.SetActive(true);
        
        gameController.ShowTrack(true);
        
        gameController.GameCamera = modeGameCamera;
        
        m_Gyro.EnableHardware(true);
        m_TouchArea.Enable(true);
        
        //-----------------------
        
        setRealTimeGameStarted = false;
        // Run state is reset here because the same instance is reused on play again.
        m_gameOver = false;
        m_gameSuccess = true;
        m_endGameAtTimeM = config_temp.TimeMForDistanceBasedGame;
        
        m_currentGateID = 0;
        m_hasPlayerPassedAllGates = false;
        m_runFinishCam = false;
        
        m_hasPlayerStarted = false;
        m_hasAiStarted = false;
        m_canAIStart = false;
        m_canPlayerStart = false;
        m_runStartCam = true;
        m_isRunningStartSequence = false;
        // The countdown starts at the AI head start, so runStartSequence times its prompts from
        // this value.
        m_startSequenceTimer = c_AIHeadStart;
        
        m_camAtFinishLine = false;
        
        m_setStartCamRoll = false;
        m_setLastRoll = false;
        //---
        
        m_runPreFinishCamTimer = false;
        m_preFinishCamTimer = 0f;
        //--------------------
        
        Vector3 newEulerAngles = m_Camera.transform.eulerAngles;
        // The camera roll is zeroed so the start camera blend begins from level.
        newEulerAngles.z = 0; 
        m_Camera.transform.eulerAngles = newEulerAngles;
        
        //------------------
        
        ConfigureMicroGame(config_temp, m_Camera, rcObjectMgr.playerSettings.useSurfaceShadows, false, "");
        
        //------------------

        var vis = playerFullVehicleAI.GetVehicleInput() as rcVehicleInputGates_FullAI;
        // Steering is written to this input object each frame. Only a player input of the gates
        // type provides it.
        if (vis != null)
        {
            m_InputPlayer = vis.InputGates;
        }

        for (int i=0; i<m_Vehicles.Count; i++)
        {
            // Every car is made kinematic with target speed 0 so none moves until
            // checkCanStartEngines releases it.
            m_Vehicles[i].GetComponent<Rigidbody>().isKinematic = true;
            var ai = (rcFullVehicleAI)m_Vehicles[i].VehicleAI;
            ai.targetSpeedMPH = 0;
        }
       
        //-
        
        m_wheelTransforms = new Transform[4];
        for (int i=0; i<4; i++)
        {
            // Wheel model transforms are looked up on vehicle 0 only, which the rest of the class
            // treats as the player's car.
            m_wheelTransforms[i] = m_Vehicles[0].transform.Find("Models/FixedWheelHub_" + rcVehicleBase.WheelNames[i] + "/Model");
        }
        
        commonMicroGameUI.HideMessages(true);
        
        // Game time starts at the intro time scale and blends back to 1 over the intro duration.
        gameController.SetGameTimeScale_Instant(rcMicroGameTweaks.common_IntroTimeScale);
        gameController.SetGameTimeScale_Target(1.0f, rcMicroGameTweaks.common_IntroDuration, rcMicroGameTweaks.common_IntroBlendTimeScale);
        
        m_Cameras.Add(m_Camera);
        
        initCamera();
    }
    
    private void initCamera()
    {
        m_Camera.Reset();
    }
    
    private float GetGameTime()
    {
        // Returns 0 until runLogic first records the start time. From then on it counts unscaled
        // seconds, so c_pauseBeforGameStart and the start camera run on real time.
        if (!setRealTimeGameStarted) return 0f; 
        return Time.realtimeSinceStartup - realTimeGameStarted;
    }
    
    private void runLogic(float zRealDT, float zDT)
    {    
        if (!setRealTimeGameStarted)
        {
            setRealTimeGameStarted = true;
            realTimeGameStarted = Time.realtimeSinceStartup;
        }
        
        if (!m_gameOver)
        {
            // The clock shows time since the player was released. The clock object is hidden until
            // checkCanStartEngines records m_playerStartTime.
            float gameTime = GetGameTime() - m_playerStartTime;
            
            m_ShownGameTimerMS = (long)(gameTime * 1000f);
            ClockLabel.text = (m_ShownGameTimerMS * 0.001f).ToString("0.000");
            
            // End checks run in priority order, and only one ends the run each frame. Reaching the
            // end distance wins: the player succeeds if ahead of vehicle 1, or always when racing
            // alone. The wrong-side and off-track checks come next, and the gate logic runs only
            // if none of them ended the run.
            if (playerFullVehicleAI.CheckIfReachedTimeM(m_endGameAtTimeM))
            {
                m_gameOver = true;
                m_gameSuccess = m_Vehicles.Count > 1 ? IsPlayerCarInFront(1) : true;
                
                calculateMessageToDisplay(m_gameSuccess ? EndGameState.Overtake : EndGameState.NoOvertake);
                // Each end path sets m_gameOver at once, which stops later checks. The results
                // transition follows after a 2 second delay.
                StartCoroutine(showResultsScreenDelay_Coroutine(2));
            }
            else if (checkPlayerHasCrossedCentreLine())
            {
                m_gameOver = true;
                m_gameSuccess = false;
                
                calculateMessageToDisplay(EndGameState.CrossedLine);
                StartCoroutine(showResultsScreenDelay_Coroutine(2));
            }
            else if (m_Vehicles[0].AreAllWheelsOffTrack())
            {
                m_gameOver = true;
                m_gameSuccess = false;
                
                calculateMessageToDisplay(EndGameState.OffTrack);
                StartCoroutine(showResultsScreenDelay_Coroutine(2));
            }
            //-----------------------------------
            
            else if (m_isObstacleAvoid) runObstacleAvoidLogic(zRealDT, zDT);
            else runGatesLogic(zRealDT, zDT);
        }
        else
        {
            // Once the run is over, only the quit and play again buttons are handled.
            if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MiniGame_Quit))
                doEndGameTransition();

            else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MiniGame_PlayAgain))
                doPlayAgainTransition();
        }
        
        //-------------------------------
        
        checkCanStartEngines(zRealDT, zDT);
        
        // The finish camera begins c_delayBeforeFinishCam real seconds after the last gate, taking
        // the player's current line position as the start of its blend.
        if (m_runPreFinishCamTimer)
        {
            m_preFinishCamTimer += zRealDT;
            
            if (m_preFinishCamTimer >= c_delayBeforeFinishCam)
            {
                m_TimeMFromEndPointAtFinish = playerFullVehicleAI.GetCurDrivingLine().timeM;
                m_runFinishCam = true;
                m_runPreFinishCamTimer = false;
            }
        }
        //-------------------------------
        
        if (!m_hasPlayerPassedAllGates)
        {
            // Gyro roll arrives as 0 to 360 and is moved to -180 to 180; for example 350 becomes
            // -10.
            float degs = m_Gyro.rotation.eulerAngles.z;
            if (degs > 180)
                degs = -(360 - degs);
            
            // Roll is scaled so the tweak angle gives full lock, clamped to -1..1, and negated so
            // tilting one way steers the other way in sign.
            float steering = -Mathf.Clamp(degs / rcMicroGameTweaks.cornerOvertake_DegsToFullSteeringLock, -1, 1);
            
            // The steer value is squared with its sign kept, then scaled by 1.05. For example, 0.5
            // becomes 0.2625 and -0.5 becomes -0.2625, which softens small tilts. Full lock gives
            // 1.05.
            if (steering < 0) steering = -(steering * (steering * 1.05f));
            else steering *= steering * 1.05f;
            
            // Steering stops being written after the last gate, where checkGameCompleted also sets
            // killSteering.
            m_InputPlayer.steer = steering;
        }
        
        
        if (m_isRunningStartSequence) runStartSequence(zRealDT, zDT);
    }
    
    //_---------------------------
    
    private System.Collections.IEnumerator showResultsScreenDelay_Coroutine(float delay)
    {
        // WaitForSeconds uses scaled time, so the results delay stretches if the time scale is
        // below 1.
        yield return new WaitForSeconds(delay);
        
        gameController.ClearCrossData();
        gameController.AddCrossData("Success", m_gameSuccess);
        // Qualifying goes to the slalom drag results screen with only the success flag. The final
        // also passes the shown finish time in milliseconds to the challenge results screen.
        if (rcObjectMgr.playerSettings.togGearSlalomSelected < rcObjectMgr.playerSettings.togGearSlalomMaxEvents)
            gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_SlalomDragResults);
        else
        {
            gameController.AddCrossData("FinishTimeMS", m_ShownGameTimerMS);
            gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_SlalomChallengeResults);
        }
        gameController.AddCrossData("Garbage_Collect", true);
        
        StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
    }
    
    //---------------------------

    private void runObstacleAvoidLogic(float zRealDT, float zDT)
    {
        if (!m_hasPlayerPassedAllGates)
        {
            // In obstacle mode, entering the current gate fails the run at once. Getting the gate
            // behind the car without entering it counts as passing it.
            if (m_gates[m_currentGateID].HasPlayerEnteredGate)
            {
                m_gameOver = true;
                m_gameSuccess = false;
                
                calculateMessageToDisplay(EndGameState.HitGate);
                StartCoroutine(showResultsScreenDelay_Coroutine(2));
            }
            else if (checkHasMissedGate(0, m_currentGateID))
            {
                checkGameCompleted();
            }
        }
    }
    
    //---------------------------

    private void runGatesLogic(float zRealDT, float zDT)
    {
        if (!m_hasPlayerPassedAllGates)
        {
            // A gate that gets behind the car without being entered fails the run. For example,
            // driving past its side leaves it at more than 90 degrees from the car's heading.
            if (checkHasMissedGate(0, m_currentGateID))
            {
                m_gameOver = true;
                m_gameSuccess = false;
                
                calculateMessageToDisplay(EndGameState.MissedGate);
                StartCoroutine(showResultsScreenDelay_Coroutine(2));
            }
            else if (m_gates[m_currentGateID].HasPlayerHitCone || (m_currentGateID > 0 && m_gates[m_currentGateID-1].HasPlayerHitCone))
            {
                m_gameOver = true;
                m_gameSuccess = false;
                
                calculateMessageToDisplay(EndGameState.HitCone);
                StartCoroutine(showResultsScreenDelay_Coroutine(2));
            }
            else if (m_gates[m_currentGateID].HasPlayerEnteredGate)
            {
                checkGameCompleted();
            }
        }
        else
        {
            // After the last gate m_currentGateID equals the gate count, so only the last gate's
            // cones are checked, until an end condition in runLogic stops the run.
            if (m_gates[m_currentGateID-1].HasPlayerHitCone)
            {
                m_gameOver = true;
                m_gameSuccess = false;

                calculateMessageToDisplay(EndGameState.HitCone);
                StartCoroutine(showResultsScreenDelay_Coroutine(2));
            }
        }
    }
    
    //-------------------
    
    private void checkGameCompleted()
    {
        // Advances to the next gate, shifting the active window. With 3 ahead: passing gate 0
        // enables gate 3; passing gate 1 enables gate 4 and disables gate 0, leaving 1 to 4
        // active. Only the previous gate and those ahead stay live.
        m_currentGateID++;
         
        if (m_currentGateID >= m_gates.Length)
        {
            m_hasPlayerPassedAllGates = true;
            // After the last gate, steering input is cut and the pre-finish camera timer starts.
            m_InputPlayer.killSteering = true;
            m_runPreFinishCamTimer = true;
        }

        int checkID = (m_currentGateID - 1) + numGatesAheadActive;
        if (m_gates.Length > checkID) m_gates[checkID].gameObject.SetActive(true);

        if (m_currentGateID > 1) m_gates[m_currentGateID - 2].gameObject.SetActive(false);
    }
    
    //------------------
    
    private void runAILogic(float zRealDT, float zDT)
    {
        // Marks the AI as finished once checkHasMissedGate reports vehicle 1 past the last gate.
        // The flag is set only once.
        if (!m_hasAIPassedAllGates && checkHasMissedGate(1, m_gates.Length - 1))
        {
            m_hasAIPassedAllGates = true;
        }
    }
    
    //--------------------
    
    private void calculateMessageToDisplay(EndGameState state)
    {
        switch(state)
        {
        case EndGameState.MissedGate:
            commonMicroGameUI.ShowMessage(m_localisedMissedGate, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
            break;
        
        case EndGameState.NoOvertake:
            commonMicroGameUI.ShowMessage(m_localisedOvertaken, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
            break;
            
        case EndGameState.Overtake:
            commonMicroGameUI.ShowMessage(m_localisedOvertake, rcMicrogame_Common_UISettings.TitleTextStyle.Success, true, true);
            break;
        
        case EndGameState.HitGate:
            commonMicroGameUI.ShowMessage(m_localisedHitGate, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
            break;
        case EndGameState.CrossedLine:
            commonMicroGameUI.ShowMessage(m_localisedCrossLine, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
            break;
        case EndGameState.OffTrack:
            commonMicroGameUI.ShowMessage(m_localisedKeppOnTrack, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
            break;
        case EndGameState.HitCone:
            commonMicroGameUI.ShowMessage(m_localisedHitCone, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
            break;
        }
    }
    
    //------------------
    
    private bool checkHasMissedGate(int zVehID, int zGateID)
    {
        var gatePos = m_gates[zGateID].gameObject.transform.position;
        // Vector3.Angle gives 0 to 180, so an angle over 90 between the car's forward and the
        // direction to the gate means the gate is behind the car. A gate exactly abeam, at 90,
        // does not count.
        bool behind = Mathf.Abs(Vector3.Angle(m_Vehicles[zVehID].gameObject.transform.forward, gatePos - m_Vehicles[zVehID].gameObject.transform.position)) > 90;
        // A gate the player has entered never counts as missed, whichever vehicle is being tested.
        return behind && !m_gates[zGateID].HasPlayerEnteredGate;
    }
    
    //-------------------
    
    private bool checkPlayerHasCrossedCentreLine()
    {
        // With no opponent the wrong-side rule does not apply.
        if (m_Vehicles.Count == 1) return false;
        
        float t = playerFullVehicleAI.GetCurDrivingLine().timeM;
        
        var line = playerFullVehicleAI.GetCurDrivingLine();
        // The player's line position is normalised by the inverse length and clamped, so positions
        // past either end sample the end points of the spline.
        var datapoint = line.spline.GetDataPointAtTime(t * line.invLengthM, rcSplineBaked.AddressMode.Clamp);
        
        // Crossing the tangent with up gives a horizontal vector across the driving line. The car
        // counts as over the line when its offset from the line point is more than 90 degrees from
        // that side vector.
        Vector3 fwd = Vector3.Cross(datapoint.Tangent, Vector3.up);
        float carAngleFwd = Mathf.Abs(Vector3.Angle(fwd, m_Vehicles[0].gameObject.transform.position - datapoint.Pos));
        
        return carAngleFwd > 90;
    }
    
    //-------------------
    
    private void checkCanStartEngines(float zRealDT, float zDT)
    {
        // The AI is released either when the start camera finishes, which sets m_canAIStart, or
        // after c_pauseBeforGameStart real seconds, whichever comes first. Release also starts the
        // prompt sequence.
        if (!m_hasAiStarted && (m_canAIStart || GetGameTime() > c_pauseBeforGameStart))
        {
            m_canAIStart = true;
            m_isRunningStartSequence = true;
        }
        
        if (!m_hasAiStarted && m_canAIStart)
        {
            if (m_Vehicles.Count > 1)
            { 
                var ai = (rcFullVehicleAI)m_Vehicles[1].VehicleAI;
                // A target speed of -1 together with ResetTargetSpeeds releases the AI from the
                // zero speed set at init, and the rigidbody turns dynamic.
                ai.targetSpeedMPH = -1;
                ai.ResetTargetSpeeds();
                
                m_Vehicles[1].GetComponent<Rigidbody>().isKinematic = false;
            }
            m_hasAiStarted = true;
        }
        
        // The player is released only once runStartSequence reaches its "go" window, so the AI
        // always gets its head start first.
        if (!m_hasPlayerStarted && m_canPlayerStart)
        {
            m_playerStartTime = GetGameTime();
            Clock.SetActive(true);
            
            playerFullVehicleAI.targetSpeedMPH = -1;
            playerFullVehicleAI.ResetTargetSpeeds();
            
            m_Vehicles[0].GetComponent<Rigidbody>().isKinematic = false;
            
            m_hasPlayerStarted = true;
        }
    }
    
    //----------------------
    
    private void runStartSequence(float zRealDT, float zDT)
    {
        // Runs on real time. With a head start of 1.5 the timer starts at 1.5: from 1.5 to 0.5 the
        // opponent-go prompt (qualifying) or get-ready prompt (final) shows, from 0.5 to 0 no
        // prompt shows, from 0 to -1 player-go shows and the player is released, and below -1 the
        // sequence ends.
        m_startSequenceTimer -= zRealDT;
        
        string message = string.Empty;
        bool showMessage = true;
        
        if (m_startSequenceTimer >= c_AIHeadStart-1.0f)
        {
            if (rcObjectMgr.playerSettings.togGearSlalomSelected < rcObjectMgr.playerSettings.togGearSlalomMaxEvents)
                message = m_localisedOpponentGo;
            else message = m_localisedGetReady;
        }
        else if (m_startSequenceTimer >= -1.0f && m_startSequenceTimer <= 0f)
        {
            message = m_localisedPlayerGo;
            m_canPlayerStart = true;
        }
        else  showMessage = false;

        // The frame that drops below -1 also hides the prompt, because the last branch cleared
        // showMessage.
        if (m_startSequenceTimer < -1.0f) m_isRunningStartSequence = false;
            
        //---

        commonMicroGameUI.microgamePromptMessage.text = message;
        commonMicroGameUI.microgamePromptMessage.gameObject.SetActive(showMessage);
    }
    
    //----------------------
    
    private void enforceCarWheelsStationary()
    {
        for (int i=0; i<m_wheelTransforms.Length; i++)
        {
            // Setting the world rotation to identity keeps the player's wheel models from visibly
            // rotating while the car is held.
            m_wheelTransforms[i].rotation = Quaternion.identity;
        }
    }
    
    //----------------------------

    private void doEndGameTransition()
    {
        // The player returns to the home garage through the black screen. Time scale is forced
        // back to 1 after a one second wait in frozen time.
        gameController.AddCrossData("Unload_Track", true);
        StartCoroutine(resetTimeDelay(1f));
        gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_HomeGarage);
        gameController.AddCrossData("Unload_Track", true);
        gameController.AddCrossData("Garbage_Collect", true);
        StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
    }

    //---------------------

    private System.Collections.IEnumerator resetTimeDelay(float delay)
    {
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(delay));
        // The time scale is restored to 1 in case it was changed when the run ended.
        Time.timeScale = 1;
    }

    //---------------------------

    private void doPlayAgainTransition()
    {
        // Replaying the final records the event as played before the same mode reloads through the
        // black screen.
        if (rcObjectMgr.playerSettings.togGearSlalomSelected >= rcObjectMgr.playerSettings.togGearSlalomMaxEvents)
        {
            rcObjectMgr.playerSettings.PlayedZalneRenGateEvent();
        }
        
        gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.MicroGame_Gates);
        gameController.AddCrossData("Garbage_Collect", true);
        StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
        
        StartCoroutine(resetTimeDelay(1f));
    }
    
    //--------------------
    
    private void runStartCameraLogic(float zDT, Vector3 zForwardPlayer, Vector3 zNewPos, Vector3 zAttachedToVehicleTarget, ref Vector3  zTargetPos)
    {
        float t = 0f;
        // The blend parameter stays 0 until game time passes c_AIHeadStart times
        // c_startCamTransitionTime, then reaches 1 one head start later. For example, with 1.5 and
        // 1.0, t goes from 0 at 1.5 s to 1 at 3 s.
        float gameTime = GetGameTime() / c_AIHeadStart - c_startCamTransitionTime;
        t = Mathf.Clamp01(gameTime);
        
        if (!m_setStartCamRoll)
        {
            // The starting roll is saved once so the finish camera can blend back to it.
            m_startCamRoll = m_Camera.transform.eulerAngles.z;
            m_setStartCamRoll = true;
        }
        
        // update FROM position
        Vector3 fromNewPos = zNewPos + (zForwardPlayer * c_camDistFromPlayerAtStart);
        fromNewPos += m_Vehicles[0].transform.up * c_camHeightAtStart;
        fromNewPos += m_Vehicles[0].transform.right * c_camRightAtStart;
        
        // update camera pos from 'fromPos' to 'zNewPos'
        Vector3 newPos = Vector3.Lerp(fromNewPos, zNewPos, Easing.EaseInOut(t, EasingType.Sine));
        m_Camera.transform.position = newPos;
        
        
        // update TO position
        Vector3 fromTarget = m_Vehicles[0].transform.position + (m_Vehicles[0].transform.right * 10);
        zTargetPos = Vector3.Lerp(fromTarget, zAttachedToVehicleTarget, Easing.EaseInOut(t, EasingType.Sine));
        
        // When the blend completes, the start camera hands over and the AI may start, if the timed
        // pause in checkCanStartEngines hasn't already let it go.
        if (t == 1.0f) 
        {
            m_runStartCam = false;
            m_canAIStart = true;
        }
    }
    
    //----------------------
    
    private void runNormalCameraLogic(float zDT, Vector3 zForwardPlayer, Vector3 zNewPos, Vector3 zAttachedToVehicleTarget, ref Vector3  zTargetPos, out float zRoll)
    {
        m_Camera.transform.position = zNewPos;
        m_Camera.transform.forward = zForwardPlayer;
        // In the follow shot the camera roll follows the gyro roll directly.
        zRoll = m_Gyro.rotation.eulerAngles.z;
        
        // Matching the camera body's velocity to the car's keeps the camera moving with the car.
        m_Camera.RBody.velocity = m_Vehicles[0].Velocity;
        
        // The look target becomes the point ahead of the car, replacing the sphere centre the
        // caller passed in.
        zTargetPos = zAttachedToVehicleTarget;
    }
    
    //------------------------
    
    private void runFinishCameraLogic(float zDT, Vector3 zForwardPlayer, Vector3 zNewPos, Vector3 zAttachedToVehicleTarget, ref Vector3 zTargetPos, out float zRoll)
    {
        float t = 0f;
        
        float playerTimeM = playerFullVehicleAI.GetCurDrivingLine().timeM;
        
        // Progress from where the finish camera started to the end distance. For example, starting
        // at 900 with the end at 1000, a player at 950 gives t = 0.5.
        t = Mathf.Clamp01((playerTimeM-m_TimeMFromEndPointAtFinish) / (m_endGameAtTimeM-m_TimeMFromEndPointAtFinish));
        
        // update TO position
        // update camera pos from 'zNewPos' to 'toPos'
        Vector3 newToPos = zNewPos + (zForwardPlayer * c_camDistFromPlayerAtFinish);
        newToPos += m_Vehicles[0].transform.up * c_camHeightAtFinish;
        newToPos += m_Vehicles[0].transform.right * c_camRightAtFinish;
        
        // Position uses t scaled by 1.2, so the camera reaches its finish offset at about t = 0.83
        // and holds it while the target and roll keep blending.
        float stableT = Mathf.Clamp01(t*1.2f);
        Vector3 newPos = Vector3.Lerp(zNewPos, newToPos, Easing.EaseInOut(stableT, EasingType.Sine));
        m_Camera.transform.position = newPos;
        
        m_Camera.RBody.velocity = m_Vehicles[0].Velocity;
        
        // update TARGET position
        // update position target from 'zAttachedToVehicleTarget'
        Vector3 newTargetPos = m_Vehicles[0].transform.position + (m_Vehicles[0].transform.right * 10);
        zTargetPos = Vector3.Lerp(zAttachedToVehicleTarget, newTargetPos, t);
        // runCameraLogic sets the final facing afterwards, toward zTargetPos.
        m_Camera.transform.forward = (m_Camera.transform.position - zTargetPos).normalized;
        
        // At the end distance the camera stops and turns kinematic, and UpdateManual stops calling
        // the camera logic after this frame.
        if (t == 1.0f)
        {
            m_camAtFinishLine = true;
            m_Camera.RBody.velocity = Vector3.zero;
            m_Camera.RBody.SetKinematic(true);
        }
        
        // Roll blends from its value on the first finish frame back to the roll saved by the start
        // camera.
        if (!m_setLastRoll)
        {
            m_lastCamRoll = m_Camera.transform.eulerAngles.z;
            m_setLastRoll = true;
        }
        
        zRoll = Mathf.Lerp(m_lastCamRoll, m_startCamRoll, t);
    }
    
    //------------------------
    
    private void runCameraLogic(float zDT)
    {
        Vector3 playerCarWorldPos = m_Vehicles[0].transform.position;
        Vector3 forwardPlayer = m_Vehicles[0].transform.forward;
        
        //-----
        
        Vector3 newPos = playerCarWorldPos;
        // Base follow position: slightly ahead of and above the player's car, using the config
        // distances.
        newPos += forwardPlayer * c_camDistFromPlayer;
        newPos += m_Vehicles[0].transform.up * c_camHeight;
        
        Vector3 attachedToVehicleTarget = m_Vehicles[0].transform.position + (m_Vehicles[0].transform.forward * 10);
        //-----
        
        int FirstVehicleID = 0;
        // The bounding sphere covers both cars when an opponent exists, otherwise only the
        // player's.
        int LastVehicleID = m_Vehicles.Count > 1 ? 1 : 0;
        
        float minWindowPaddingH = 3.5f;
        
        Vector4 sphere = BuildTargetBoundingSphere(minWindowPaddingH, false, FirstVehicleID, LastVehicleID);
        
        Vector3 targetPos = Vector3.zero;
        
        // The current roll is the default. Only the finish and normal branches replace it; the
        // start branch keeps it.
        float roll = m_Camera.transform.eulerAngles.z;
        
        // At most one camera mode runs per frame: the start shot first, then the finish shot,
        // otherwise the normal follow shot.
        if (m_runStartCam) runStartCameraLogic(zDT, forwardPlayer, newPos, attachedToVehicleTarget, ref targetPos);
        else if (m_runFinishCam) runFinishCameraLogic(zDT, forwardPlayer, newPos, attachedToVehicleTarget, ref targetPos, out roll);
        else 
        {
            targetPos = new Vector3(sphere.x, sphere.y, sphere.z);
            runNormalCameraLogic(zDT, forwardPlayer, newPos, attachedToVehicleTarget, ref targetPos, out roll);
        }
        
        //-----
        
        Vector3 pos0, pos1;
        m_Camera.ComputeFovEdgesFromSphere(sphere, out pos0, out pos1);
        
        // The camera faces the chosen target and then gets the chosen roll, overriding any facing
        // set in the branch above.
        m_Camera.transform.forward = (targetPos - m_Camera.transform.position).normalized;
        
        Vector3 newEulerAngles = m_Camera.transform.eulerAngles;
        newEulerAngles.z = roll;
        m_Camera.transform.eulerAngles = newEulerAngles;
        
        // The camera update steps run in a fixed order: the first update, zoom and focus distance,
        // then the projection matrix.
        m_Camera.UpdateFirst();
        
        float zoom = m_Camera.Zoom;
        float focusDist = m_Camera.FocusDistance;
        m_Camera.UpdateByZoom(zoom, focusDist);
        
        m_Camera.UpdateProjectionMatrix();
        
        //-------------
    }
    
    protected override void cacheTranslatedStrings()
    {
        // The base class caches its strings first. The qualifying title is a format string that
        // InitializeMicroGame fills with the two car names.
        base.cacheTranslatedStrings();
        m_localisedMissedGate = Localization.Get("TITLE_RACE_GATES_MISSED");
        m_localisedOvertaken = Localization.Get("TITLE_RACE_GATES_OVERTAKEN");
        m_localisedOvertake = Localization.Get("TITLE_RACE_GATES_OVERTAKE");
        m_localisedHitGate = Localization.Get("TITLE_RACE_GATES_HIT");
        m_localisedOpponentGo = Localization.Get("TITLE_RACE_GATES_OPPONENT_GO");
        m_localisedGetReady = Localization.Get("TITLE_RACE_GATES_READY");
        m_localisedPlayerGo = Localization.Get("TITLE_RACE_GATES_PLAYER_GO");
        m_localisedCrossLine = Localization.Get("TITLE_RACE_GATES_CROSSED_LINE");
        m_localisedKeppOnTrack = Localization.Get("TITLE_RACE_GATES_KEEP_ON_TRACK");
        m_localisedHitCone = Localization.Get("TITLE_RACE_GATES_HIT_BARREL");
        m_localisedQualifyingMicroGameName = Localization.Get("SLALOM_DRAG_VS_TITLE");
        m_localisedFinalMicroGameName = Localization.Get("TITLE_RACE_GATES_FINAL");
    }
}
