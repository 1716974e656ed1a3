/*
 * Runs the shared lifecycle of vehicle micro-games. Entering resets per-run flags, takes splines
 * and the sector map from the current track layout, and calls InitializeMicroGame.
 * ConfigureMicroGame then spawns the config's cars and gives AI cars race-day identities, ordered
 * by their distance along the player's heading. Each frame drives the swipe, tap prompt, pause
 * screen, vehicles, cameras, shadows, timers, a delayed end and proximity checks.
 * StartAutoTrans_EndGame logs analytics, stores an rcMicroGameResults as cross data and moves to
 * the black screen. That screen waits on HasFinishedUnload until the unload started by
 * ReleaseMicroGame completes. Index 0 of m_Vehicles is treated as the player's car.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivoLor;

public abstract class rcModeBaseVehicles : rcModeBase
{
    /// <summary>
    /// Seconds of game time, counted only while physics is not settling, before AllowSkidmarks is
    /// switched on by UpdateSkidmarkTimer.
    /// </summary>
    private const float SKIDMARK_DELAY = 0.25f;

    /// <summary>
    /// Seconds of game time the micro-game name stays visible after entering before
    /// UpdateMicrogameTitleTimer hides it.
    /// </summary>
    private const float MICROGAME_TITLE_TIME = 2.0f;

    // Fields
    private bool runDealyedTransition;
    /// <summary>
    /// Pending end-of-game request stored by StartAutoTrans_EndGameDelay and consumed by
    /// UpdateAutoTransDelay, which forwards the stored success flag, crash flag and target mode to
    /// StartAutoTrans_EndGame once the timer passes the delay.
    /// </summary>
    private bool microGameSuccess;
    private bool m_PlayerCrashed;
    private Mode m_ModeToBootTo;
    private float transitionTimer;
    private float transitionDelay;
    /// <summary>
    /// Set at the end of ConfigureMicroGame; StartAutoTrans_EndGame reads its name into the result
    /// and then clears it.
    /// </summary>
    private rcMicroGameConfig currentlyActiveConfig;

    /// <summary>
    /// Skidmark gate: the timer only advances while the run flag is set, and both are reset on the
    /// first frame of the forward transition.
    /// </summary>
    private float m_skidmarkTimer;
    private bool m_runSkidmarkTimer;

    /// <summary>
    /// Title gate, started alongside the skidmark gate and stopped once the title is hidden.
    /// </summary>
    private float m_MicrogameTitleTimer;
    private bool m_runMicrogameTitleTimer;

    /// <summary>
    /// Name of the active config, used in funnel events, the Fuse results event and the analytics
    /// labels.
    /// </summary>
    private string configName;

    /// <summary>
    /// When true, the shadow controller is active and the camera hides the shadow layer;
    /// per-vehicle blob shadows are then placed at height -1 instead of 0.02.
    /// </summary>
    private bool useSurfaceShadows;

    /// <summary>
    /// Reset to 0 by ConfigureMicroGame; when a subclass sets it non-zero, the analytics label also
    /// carries positionLost.
    /// </summary>
    protected int miniGameTimeToRecordMS;
    protected int positionLost;
    /// <summary>
    /// Set true by CreateVehicle whenever a full-AI vehicle is built; UpdateManual only runs the
    /// swipe and tap prompt once it is true, and nothing in this class resets it.
    /// </summary>
    protected bool dropAndGoFinished = false;

    /// <summary>
    /// Copied from the current track layout on the first frame of the forward transition;
    /// getSplineFromDrivingLine maps a placeable's driving-line choice onto one of these.
    /// </summary>
    protected rcSpline m_RacingLine;
    protected rcSpline m_CentreLine;
    protected rcSpline m_OutsideLine;
    protected rcSpline m_InsideLine;
    protected rcSpline m_ZalneRenRunwayLine;
    /// <summary>
    /// Fetched from the "Race_Day_Manager" cross data; when it or its PlayerRacer is null,
    /// ConfigureMicroGame skips the race-order assignment and gives AI cars random identities.
    /// </summary>
    protected rcRaceDayManager m_raceDayManager;
    protected rcSectorMap m_SectorMap;
    /// <summary>
    /// Set by ConfigureMicroGame so that, when the env map is not updated continuously,
    /// UpdateVehicleDynamicEnvMap renders every face once and then clears it.
    /// </summary>
    protected bool m_DoFirstFrameEnvMapUpdate;

    private Dictionary<rcVehicle_HModel, float> vehicleStartSpeeds = new Dictionary<rcVehicle_HModel, float>();
    private Dictionary<rcVehicle_HModel, float[]> vehicleTargetSpeeds = new Dictionary<rcVehicle_HModel, float[]>();

    protected Transform placeables = null;
    protected Transform microgameUIRoot = null;

    /// <summary>
    /// Post-incremented by PullMinigameData on each debug-menu launch without minigame data, so
    /// successive launches step through configs 0, 1, 2 and so on by absolute index.
    /// </summary>
    protected int configurationByAbsoluteIndex_FromDbgMenu = 0;

    /// <summary>
    /// Swipe progress grows by twice the real frame time, so it passes 1 after about half a second;
    /// the trigger is true only on the frame the swipe completes.
    /// </summary>
    protected float m_ScreenSwipeProgress = 0;
    protected bool m_ScreenSwipeDone = false;
    protected bool m_ScreenSwipeDoneTrigger = false;

    /// <summary>
    /// Mirrors DoTapNowPrompt each frame once dropAndGoFinished is set: true while the tap-now
    /// prompt is active.
    /// </summary>
    protected bool holdingScreenActive = false;

    protected float vehicleScale = 1.0f;

    /// <summary>
    /// Filled in placeable order by ConfigureMicroGame; each vehicle's VehIndex equals its position
    /// here when it was created, and DestroyVehicles empties it.
    /// </summary>
    protected List<rcVehicle_HModel> m_Vehicles = new List<rcVehicle_HModel>();
    protected List<rcMicroGameCameraBase> m_Cameras = new List<rcMicroGameCameraBase>();
    protected Dictionary<rcTrackLayout.eLayout, rcMicroGameConfigurations> m_ConfigurationsByLayout = new Dictionary<rcTrackLayout.eLayout, rcMicroGameConfigurations>();

    /// <summary>
    /// Copied into the result's timeTaken; it stays at -1 unless a subclass assigns it.
    /// </summary>
    protected float gameTime = -1f;

    protected string analyticsMessage = string.Empty;

    /// <summary>
    /// Each hazard has a live flag with a start time, set by the Player* event methods below, and a
    /// result flag copied into the micro-game result; all of them are cleared on entering.
    /// </summary>
    protected bool playerInGravel = false;
    protected bool playerResultInGravel = false;
    protected float timePlayerStartInGravel = 0;

    protected bool playerCornerCutting = false;
    protected bool playerResultCornerCutting = false;
    protected float timePlayerStartCornerCutting = 0;

    protected bool playerLeftTrack = false;
    protected bool playerResultLeftTrack = false;
    protected float timePlayerStartLeftTrack = 0;

    protected bool playerWrongWay = false;
    protected bool playerResultWrongWay = false;
    protected float timePlayerStartWrongWay;

    protected bool playerWrongTurn = false;
    protected bool playerResultWrongTurn = false;

    /// <summary>
    /// Cleared on the last frame of the backward transition and set once UnloadUnusedAssets
    /// finishes; the black screen polls it through HasFinishedUnload.
    /// </summary>
    protected bool cleanupFinished;

    /// <summary>
    /// Assigned only when vehicle 0 was given a full AI; otherwise it keeps whatever it held
    /// before.
    /// </summary>
    protected rcFullVehicleAI playerFullVehicleAI;

    /// <summary>
    /// Set false on entering; while true, focus changes and the pause screen are ignored.
    /// </summary>
    protected bool m_isCashPlay;
    /// <summary>
    /// Cleared on entering, set by cacheNumCarsOvertaken, and reported as nbCarsOvertaken.
    /// </summary>
    private int m_numCarsOvertaken;
    private int shadowLayer;
    /// <summary>
    /// backmarkerIndex is a cursor into the race-day table that walks back from the end of the
    /// grid; numBackmarkers counts the backmarkers placed and is subtracted from
    /// playerSettings.backmarkerPos on success.
    /// </summary>
    private int backmarkerIndex;
    private int numBackmarkers;
    /// <summary>
    /// -1 makes GetWantedConfiguration choose a config from the player's race position; any other
    /// value selects a config directly by that index.
    /// </summary>
    private int configurationByAbsoluteIndex;

    /// <summary>
    /// Label objects created by PlacePositionLabelsOnCars, parented to the AI vehicles.
    /// </summary>
    protected List<GameObject> m_backmarkerLabels = new List<GameObject>();

    /// <summary>
    /// Pairs a proximity collider with the index its vehicle will have in m_Vehicles; CreateVehicle
    /// captures m_Vehicles.Count before the vehicle is added, so the two indices match.
    /// </summary>
    protected struct sVehProximityInfo
    {
        public rcVehicleCollider VehicleCollider;
        public int VehicleIndex;

        public sVehProximityInfo(rcVehicleCollider zVehCollider, int zVehIndex)
        {
            VehicleCollider = zVehCollider;
            VehicleIndex = zVehIndex;
        }
    }

    protected List<sVehProximityInfo> m_vehicleProximityColliders = new List<sVehProximityInfo>();

    public List<rcVehicle_HModel> Vehicles
    {
        get
        {
            return m_Vehicles;
        }
    }

    /// <summary>
    /// Cleared on entering and set by UpdateSkidmarkTimer after SKIDMARK_DELAY of settled physics;
    /// being static, it is shared by every vehicle mode.
    /// </summary>
    public static bool AllowSkidmarks
    {
        get;
        private set;
    }

    protected static bool DisplayingPauseScreen
    {
        get;
        private set;
    }

    /// <summary>
    /// Records whether the game was already paused when a focus change forced the pause screen, so
    /// closing the screen does not unpause a game that was paused beforehand.
    /// </summary>
    private static bool wasGamePausedPreApplicationSuspended;
    void OnApplicationFocus()
    {
        // The pause screen is forced only while the mode is fully active, no pause screen or
        // activity overlay is already showing, and this is not cash play; the game is then paused
        // with silenced audio.
        if (!DisplayingPauseScreen && FullyActive && !rcEtceteraManager.IsShowingActivity && !m_isCashPlay)
        {
            // Focus events within half a second of entering are ignored; for example, entering at
            // 10.0 s with an event at 10.3 s gives 0.3 and no pause.
            float effectiveGameTime = Time.time - gameTimeEntered;
            if (effectiveGameTime > 0.5f)
            {
                wasGamePausedPreApplicationSuspended = gameController.IsPaused;
                gameController.Pause(true, true, AudioPauseStyle.Silence);
                DisplayingPauseScreen = true;
            }
        }
    }

    private void checkPaused()
    {
        // Called every frame from UpdateManual; the Continue button or Escape closes the pause
        // screen, and the game is unpaused only if it was not paused before the screen appeared.
        if (DisplayingPauseScreen && FullyActive && !m_isCashPlay)
        {
            if (commonMicroGameUI.OnClicks.Contains(rcRTMButton.eButton.Pause_Continue) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (!wasGamePausedPreApplicationSuspended)
                {
                    gameController.Pause(false, true, AudioPauseStyle.Silence);
                    wasGamePausedPreApplicationSuspended = false;
                }
                DisplayingPauseScreen = false;
            }
        }

        // Runs even when the mode is not fully active, keeping the pause display in step with the
        // flag every frame.
        commonMicroGameUI.pauseDisplay.SetActive(DisplayingPauseScreen);
    }

    // Methods
    public override void AwakeManual()
    {
        // Set before calling the base so the flag is already true while base.AwakeManual runs.
        this.hasVignette = true;
        base.AwakeManual();

        // Layer index used in ConfigureMicroGame to build the culling-mask bit that hides or shows
        // vehicle shadows.
        shadowLayer = LayerMask.NameToLayer("Shadow");

        // The micro-game UI stays hidden until ConfigureMicroGame activates it; the bool cast is
        // Unity's existence test, so a missing child is skipped.
        this.microgameUIRoot = this.modeRoot.Find("MicrogameUIRoot");

        if ((bool)this.microgameUIRoot)
        {
            this.microgameUIRoot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hook for subclasses, called once on the frame the screen swipe passes 1.
    /// </summary>
    protected virtual void Ready()
    {
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);
        checkPaused();

        // The swipe starts only after a full-AI vehicle has been created, since that is what sets
        // dropAndGoFinished.
        if (this.FullyActive)
        {
            if (dropAndGoFinished)
            {
                // Cleared every frame so the trigger is true only on the single frame the swipe
                // completes.
                this.m_ScreenSwipeDoneTrigger = false;

                if (!this.m_ScreenSwipeDone)
                {
                    // Progress is tested before it is advanced; at 60 fps it grows about 0.033 per
                    // frame and passes 1 after roughly 31 frames. UpdateSwipeTransition still
                    // receives that value on the completing frame.
                    if (this.m_ScreenSwipeProgress > 1f)
                    {
                        this.m_ScreenSwipeDone = true;
                        this.m_ScreenSwipeDoneTrigger = true;

                        Ready();
                    }
                    commonMicroGameUI.UpdateSwipeTransition(this.m_ScreenSwipeProgress);
                    this.m_ScreenSwipeProgress += zRealDT * 2f;
                }
                holdingScreenActive = DoTapNowPrompt();
            }
        }

        // The subsystems run after the swipe and pause handling in a fixed order; vehicles and
        // cameras get the scaled game delta, and the delayed transition gets the real delta.
        UpdateVehicles(zDT);
        UpdateCameras(zDT);
        UpdateVehicleDynamicEnvMap();
        UpdateVehicleShadows();
        UpdateVehicleDebug();
        UpdateAutoTransDelay(zRealDT);
        UpdateSkidmarkTimer(zDT);
        UpdateMicrogameTitleTimer(zDT);
        trackVehicleProximities();
    }

    public override void FixedUpdateManual()
    {
        // The base runs first, then vehicles, then cameras, so cameras follow vehicle positions
        // from the same physics step.
        base.FixedUpdateManual();
        FixedUpdateVehicles();
        FixedUpdateCameras();
    }
    #region UPDATE

    private void UpdateVehicles(float zDT)
    {
        for (int i = 0; i < this.m_Vehicles.Count; i++)
        {
            // The scaled delta is passed for both the real and game time arguments, so vehicles do
            // not advance while game time is paused.
            this.m_Vehicles[i].UpdateManual(zDT, zDT);
        }
    }

    private void UpdateCameras(float zDT)
    {
        for (int i = 0; i < this.m_Cameras.Count; i++)
        {
            this.m_Cameras[i].UpdateManual(zDT, zDT);
        }
    }

    private void UpdateVehicleDynamicEnvMap()
    {
        // In continuous mode the env map follows vehicle 0 at height 2 and renders each frame;
        // this needs at least one vehicle. Otherwise it sits at a fixed point and renders all
        // faces only on the first frame after ConfigureMicroGame.
        rcDynamicEnvMap VehDynamicEnvMap = rcObjectMgr.gameController.VehicleDynamicEnvMap;
        if (VehDynamicEnvMap)
        {
            if (rcQualityController.UpdateDynamicVehicleEnvMapContinuously)
            {
                Vector3 vehPos = m_Vehicles[0].transform.position;
                VehDynamicEnvMap.RenderThisFrame = true;
                VehDynamicEnvMap.IsFrontend = true;
                VehDynamicEnvMap.transform.position = new Vector3(vehPos.x, 2f, vehPos.z);
            }
            else
            {
                VehDynamicEnvMap.RenderThisFrame = m_DoFirstFrameEnvMapUpdate;
                VehDynamicEnvMap.RenderAll = m_DoFirstFrameEnvMapUpdate;
                VehDynamicEnvMap.IsFrontend = true;

                VehDynamicEnvMap.transform.position = new Vector3(0, 2f, -90f);
                m_DoFirstFrameEnvMapUpdate = false;
            }
        }
    }

    /// <summary>
    /// Public static so other callers can reuse it. It feeds the shader a light direction in the
    /// vehicle's local space and flattens the shadow's rotation. In a micro-game it pins the shadow
    /// under the vehicle at the given world height; otherwise it places the shadow 0.02 above its
    /// parent.
    /// </summary>
    public static void UpdateVehicleShadow(Transform zVehicle, Vector3 zShadowLightDir, Material zShadowMat, GameObject zShadowGO, bool zInMicroGame, float shadowHeight)
    {
        // Multiplying by the inverse rotation converts the world light direction into the
        // vehicle's local frame; the negated vector is what the shader receives.
        Vector3 shadowDir = Quaternion.Inverse(zVehicle.rotation) * zShadowLightDir;
        zShadowMat.SetVector("VehShadow_shadowDir", -shadowDir);
        zShadowMat.SetFloat("VehShadow_softness", 0.1f);

        Vector3 tmpEuler;
        Quaternion shadowOriRot = zShadowGO.transform.rotation;
        // Zeroing world pitch and roll keeps the shadow flat on the ground while keeping its world
        // yaw; the next step then clears its local yaw relative to the parent.
        tmpEuler = shadowOriRot.eulerAngles;
        tmpEuler.x = tmpEuler.z = 0f;
        zShadowGO.transform.eulerAngles = tmpEuler;

        tmpEuler = zShadowGO.transform.localEulerAngles;
        tmpEuler.y = 0;
        zShadowGO.transform.localEulerAngles = tmpEuler;

        // only use this in microgames
        if (zInMicroGame)
        {
            zShadowGO.transform.position = new Vector3(zVehicle.position.x, shadowHeight, zVehicle.position.z);
        }
        else
        {
            zShadowGO.transform.localPosition = new Vector3(0, 0.02f, 0f);
        }
    }

    private void UpdateVehicleShadows()
    {
        // With surface shadows active the blob is placed at world height -1; otherwise it sits
        // 0.02 above zero.
        float shadowYOffset = useSurfaceShadows ? -1f : 0.02f;

        for (int i = 0; i < m_Vehicles.Count; i++)
        {
            rcVehicle_HModel veh = m_Vehicles[i];

            // Vehicles built without a blob shadow have no ShadowGO and are skipped.
            if (!veh.ShadowGO)
            {
                continue;
            }

            UpdateVehicleShadow(veh.transform, rcObjectMgr.gameController.ShadowLightDir, veh.ShadowMat, veh.ShadowGO, true, shadowYOffset);

            // Acts as hysteresis: after 0.2 s in the air the shadow hides, after 0.2 s on the
            // ground it shows, and between those it keeps its state. Far-away vehicles are never
            // toggled here.
            if (!veh.IsFarAway)
            {
                if (veh.InAirTime > 0.2f)
                {
                    veh.ShadowGO.SetActive(false);
                }
                else if (veh.OnGroundTime > 0.2f)
                {
                    veh.ShadowGO.SetActive(true);
                }
            }
        }
    }

    #endregion

    #region FIXED UPDATE

    private void FixedUpdateVehicles()
    {
        for (int i = 0; i < this.m_Vehicles.Count; i++)
        {
            rcVehicle_HModel veh = this.m_Vehicles[i];
            // Vehicles with RunFixedUpdate off are left out of the physics step entirely.
            if(veh.RunFixedUpdate)
            {
                veh.FixedUpdateManual();
            }
        }
    }

    private void FixedUpdateCameras()
    {
        for (int i = 0; i < this.m_Cameras.Count; i++)
        {
            this.m_Cameras[i].FixedUpdateManual();
        }
    }
    #endregion

    private void UpdateVehicleDebug()
    {
    }

    public void PlayerEnteredGravel()
    {
        // Only the first entry records the time; repeated calls while already in gravel keep the
        // original start time.
        if (!playerInGravel)
        {
            timePlayerStartInGravel = Time.time;
            playerInGravel = true;
        }
    }

    public void PlayerStartCornerCutting()
    {
        // Start and end calls pair up: a start records the time once, and an end clears the live
        // flag without touching the recorded time.
        if (!playerCornerCutting)
        {
            timePlayerStartCornerCutting = Time.time;
            playerCornerCutting = true;
        }
    }

    public void PlayerEndCornerCutting()
    {
        if (playerCornerCutting)
        {
            playerCornerCutting = false;
        }
    }

    public void PlayerLeftTrack()
    {
        // Same pattern as corner cutting: leaving the track records the time once, and rejoining
        // clears the flag.
        if (!playerLeftTrack)
        {
            timePlayerStartLeftTrack = Time.time;
            playerLeftTrack = true;
        }
    }

    public void PlayerJoinedTrack()
    {
        if (playerLeftTrack)
        {
            playerLeftTrack = false;
        }
    }

    public void PlayerWrongWay()
    {
        // Going the wrong way records the time once; PlayerRightWay clears the flag and leaves the
        // time as it was.
        if (!playerWrongWay)
        {
            timePlayerStartWrongWay = Time.time;
            playerWrongWay = true;
        }
    }
    public void PlayerRightWay()
    {
        if (playerWrongWay)
        {
            playerWrongWay = false;
        }
    }

    public void PlayerWrongTurn()
    {
        // Latches with no timestamp and no matching clear here; it is reset only on entering the
        // mode.
        playerWrongTurn = true;
    }

    // Instance Methods
    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
    {
        // For a positive direction, the first frame prepares the whole run and later frames keep
        // the UI visible. Any other direction tears the game down on its last frame.
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
        if (zDirection > 0)
        {
            if (zFirstFrame)
            {
                // Starts the swipe and sets the micro-game physics rate, then starts physics
                // settling, which holds back the skidmark timer.
                commonMicroGameUI.ActivateSwipeTransition();

                gameController.SetTargetPhysicsRate(true, GetMode());
                gameController.StartPhysicsSettling(false, 10);

                // Swipe state is rewound so UpdateManual replays the swipe from zero once
                // dropAndGoFinished is set.
                this.m_ScreenSwipeProgress = 0f;
                this.m_ScreenSwipeDone = false;
                this.m_ScreenSwipeDoneTrigger = false;
                this.holdingScreenActive = false;
	
                this.m_numCarsOvertaken = 0;

                this.playerInGravel = false;
                this.playerCornerCutting = false;
                this.playerLeftTrack = false;
                this.playerWrongWay = false;
                this.playerWrongTurn = false;
                this.playerResultInGravel = false;
                this.playerResultCornerCutting = false;
                this.playerResultLeftTrack = false;
                this.playerResultWrongWay = false;
                this.playerResultWrongTurn = false;

                this.modeGameCamera.GetComponent<GUILayer>().enabled = true;

                this.playerInGravel = false;
                this.playerCornerCutting = false;

                // The name is shown here and hidden by UpdateMicrogameTitleTimer after
                // MICROGAME_TITLE_TIME.
                commonMicroGameUI.microGameName.gameObject.SetActive(true);


                rcTrackLayout.eLayout layout = rcObjectMgr.gameController.CurTrackLayout;

                rcTrackLayout trackLayout = rcObjectMgr.gameController.GetCurTrackLayoutLayer();

                // Splines and the sector map are copied before InitializeMicroGame so any vehicles
                // it creates can resolve driving lines and sectors.
                m_CentreLine = trackLayout.CentreLine;
                m_RacingLine = trackLayout.RacingLine;
                m_OutsideLine = trackLayout.OutsideLine;
                m_InsideLine = trackLayout.InsideLine;
                m_ZalneRenRunwayLine = trackLayout.ZalneRenRunway;
                m_SectorMap = trackLayout.SectorMap;

                // Track mesh colliders are on only while the micro-game runs; the exit path
                // switches them off.
                trackLayout.EnabledMeshColliders(true);

                // Arriving from the debug micro-game screen tells the subclass, which can pass it
                // to PullMinigameData to step through configs.
                bool zFromDebugMenu = zFromMode == Mode.Screen_Debug_MicroGames;
                m_isCashPlay = false;
                this.InitializeMicroGame(zFromDebugMenu, layout);

                // Both timers restart from zero and skidmarks are blocked until the skidmark timer
                // passes SKIDMARK_DELAY.
                m_runSkidmarkTimer = true;
                m_runMicrogameTitleTimer = true;

                m_skidmarkTimer = 0f;
                m_MicrogameTitleTimer = 0f;
				
                AllowSkidmarks = false;

            }

            commonMicroGameUI.uiPanel.alpha = 1.0f;

            if (zDone)
            {
                // On the last frame of the incoming transition the tap-now prompt starts;
                // DoTapNowPrompt then handles and dismisses it each frame.
                commonMicroGameUI.ActivateTapNowPrompt(string.Empty, string.Empty, string.Empty);
            }
        }
        else
        {
            if (zDone)
            {
                // Cleared before cleanup so HasFinishedUnload reports false until the asset unload
                // completes.
                cleanupFinished = false;
                this.CleanupMicroGame();
                this.microgameUIRoot.gameObject.SetActive(false);

                rcTrackLayout trackLayout = rcObjectMgr.gameController.GetCurTrackLayoutLayer();
                trackLayout.EnabledMeshColliders(false);

                // During the sponsor trial race, an end funnel event names the micro-game and
                // config, matching the start event posted by ConfigureMicroGame.
                if (rcTutorialController.Instance().IsSponsorTrialRace())
                {
                    string funnelEvent = "End Config. Name=" + this.GetMicroGameName() + ": " + this.configName;
                    rcObjectMgr.fuseManager.PostUserFunnelEvent(funnelEvent, false);
                }
            }
        }
    }

    /// <summary>
    /// Only the paint index changes, for a ZalneRen car in a ZalneRen championship. The caller
    /// ignores the return value.
    /// </summary>
    public virtual bool GetOverridePlayerCarType(ref rcVehicleFactory.eCarType carType, ref int paintConfigIndex, ref string sponsorName)
    {
        // carType and sponsorName are never changed here, only paintConfigIndex.
        int championshipId = rtmGameData.Instance.ActiveChampionship.ChampionshipID;
        if (rtmChampionships.IsZalneRenChampionship(championshipId) && rtmCars.IsZalneRenCar(carType))
        {
            paintConfigIndex = gameController.VehicleFactory.GetZalneRenPaintConfigIndex(carType);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Default hook for each non-player vehicle: it leaves every value unchanged; subclasses may
    /// rewrite type, paint or sponsor.
    /// </summary>
    public virtual bool GetOverrideOppenentType(ref rcVehicleFactory.eCarType carType, ref int paintConfigIndex, ref string sponsorName)
    {
        return false;
    }

    /// <summary>
    /// Spawns every vehicle of a config and appends it to m_Vehicles. The config needs a player
    /// placeable, because all distances are measured from it, and m_Vehicles must be empty, since
    /// index 0 is later treated as the player. The zCustomDecals argument is replaced per car
    /// below.
    /// </summary>
    protected void ConfigureMicroGame(rcMicroGameConfig zConfig, rcMicroGameCameraBase zCamera, bool zUseSurfaceShadows, bool showSponsors = true, string zCustomDecals = "")
    {
        miniGameTimeToRecordMS = 0;

        // May be null; the ordering and identity steps below check it before use.
        m_raceDayManager = (rcRaceDayManager)rcObjectMgr.gameController.GetCrossData("Race_Day_Manager");

        rcObjectMgr.shadowController.Reset();
        rcShowFPS.extraString0 = zConfig.name;

        System.GC.Collect();

        this.useSurfaceShadows = zUseSurfaceShadows;
        rcObjectMgr.shadowController.gameObject.SetActive(useSurfaceShadows);
        // With surface shadows the shadow layer's bit is removed from the camera mask, otherwise
        // it is added; if the layer were 8, the bit would be 1 << 8 = 256.
        if (useSurfaceShadows)
        {
            this.modeGameCamera.cullingMask &= ~(1 << shadowLayer);
        }
        else
        {
            this.modeGameCamera.cullingMask |= (1 << shadowLayer);
        }

        rcTutorialFinger.swipeDirection = zConfig.tutorialSwipeDirection;

        configName = zConfig.name;

        if (rcTutorialController.Instance().IsSponsorTrialRace())
        {
            // Start funnel event, paired with the end event in Transition.
            string funnelEvent = "Start Config. Name=" + this.GetMicroGameName() + ": " + configName;
            rcObjectMgr.fuseManager.PostUserFunnelEvent(funnelEvent, false);
        }

        // These quality settings are switched to their micro-game values here and back by
        // ReleaseMicroGame.
        gameController.SetTargetFrameRate(true);
        gameController.SetTextureFilteringQuality(true);
        gameController.SetShaders(true);

        microgameUIRoot.gameObject.SetActive(true);

        gameController.SkidMarks.Reset();

        rcPlaceable_Vehicle[] actualPlaceables = zConfig.VehiclePlaceables();

        rtmCar.CarTypes tier = rtmGameData.Instance.user.currentCar.carType;

        rcVehicleFactory.eCarType playerCarType = rcVehicleFactory.GetCarModel(rtmGameData.Instance.user.currentCar);
        int playerPaintIndex = rtmGameData.Instance.user.currentCar.userPaintJob;
        string playerSponsor = rcRTMStaffTexture.GetCurrentSponsorFilename();

        // collect the unique car models
        List<rcVehicleFactory.eCarType> uniqueCarModels = new List<rcVehicleFactory.eCarType>();

        // Unless the quality level keeps high-priority far cars, placeables are filtered: the
        // player stays, and so do cars with no far-away LOD or a LOD enum above the quality
        // setting. The filtered array is handed back to the config through ChangeVehPlaceables.
        if (rcQualityController.FarAwayLOD != rcPlaceable_Vehicle.eFarAwayLOD.HighPriority)
        {
            List<rcPlaceable_Vehicle> filteredList = new List<rcPlaceable_Vehicle>();

            for (int i = 0; i < actualPlaceables.Length; i++)
            {
                rcPlaceable_Vehicle.eFarAwayLOD farAwayLod = actualPlaceables[i].GetFarAwayLOD();
                // player always stays
                if (actualPlaceables[i].isPlayer ||
                    ((int)farAwayLod > (int)rcQualityController.FarAwayLOD) ||
                    (farAwayLod == rcPlaceable_Vehicle.eFarAwayLOD.NONE))
                {
                    filteredList.Add(actualPlaceables[i]);
                }
            }

            actualPlaceables = filteredList.ToArray();
            zConfig.ChangeVehPlaceables(actualPlaceables);
        }

        // set the z-positions to the player
        rcPlaceable_Vehicle playerPlaceable = null;
        // If several placeables are marked as the player, the last one wins.
        for (int i = 0; i < actualPlaceables.Length; i++)
        {
            if (actualPlaceables[i].isPlayer)
            {
                playerPlaceable = actualPlaceables[i];
            }
        }

        // ZDistFromPlayer is the offset projected onto the player's forward axis: a car 10 m ahead
        // and 3 m to the side gets 10, and a car behind gets a negative value.
        for (int i = 0; i < actualPlaceables.Length; i++)
        {
            rcPlaceable_Vehicle p = actualPlaceables[i];
            Vector3 deltaPos = p.transform.position - playerPlaceable.transform.position;
            float zDistFromPlayer = Vector3.Dot(deltaPos, playerPlaceable.transform.forward);
            p.ZDistFromPlayer = zDistFromPlayer;
        }

        List<rcPlaceable_Vehicle> sortedList = new List<rcPlaceable_Vehicle>();
        foreach (rcPlaceable_Vehicle ph in actualPlaceables)
        {
            // Far-away cars are never treated as backmarkers, so the AI does not stop for them.
            if (ph.IsFarAway)
            {
                ph.isBackmarker = false; //make sure the car AI wont stop for far away cars
            }
            sortedList.Add(ph);
        }

        // sort ascending with position in z
        sortedList.Sort(delegate(rcPlaceable_Vehicle x, rcPlaceable_Vehicle y)
        {
            // Ascending order puts the furthest-behind car first and the cars ahead of the player
            // last; equal distances compare as 0.
            int result = x.ZDistFromPlayer.CompareTo(y.ZDistFromPlayer);
            if (result != 0)
            {
                return result;
            }

            return result;
        });

        vehicleStartSpeeds.Clear();
        vehicleTargetSpeeds.Clear();

        // Counts non-backmarkers sorted before the player, i.e. those behind along the player's
        // heading.
        int numCarInFrontOfPlayer = 0;
        for (int i = 0; i < sortedList.Count; i++)
        {
            rcPlaceable_Vehicle p = sortedList[i];
            if (p.isPlayer)
            {
                break;
            }

            if (!p.isBackmarker)
            {
                numCarInFrontOfPlayer++;
            }
        }

        int vehPosOffset;
        // vehPosOffset starts at the player's race index plus the cars behind. For example, player
        // index 5 with two cars behind gives 7; walking the sorted list, the rearmost car takes 7,
        // the next 6, the player decrements to 4, and the car ahead gets 4.
        if ((m_raceDayManager != null) && (m_raceDayManager.PlayerRacer != null))
        {
            vehPosOffset = m_raceDayManager.PlayerRacer.CurrentPosition + numCarInFrontOfPlayer;
            backmarkerIndex = rcObjectMgr.playerSettings.backmarkerPos;
        }
        else
        {
            // Without a race day these fallbacks are stored, but the identity assignment below is
            // skipped.
            vehPosOffset = 10;
            backmarkerIndex = 19;
        }

        List<rcRTMRacer> raceOrderNoDupes = new List<rcRTMRacer>();

        numBackmarkers = 0;
        if ((m_raceDayManager != null) && (m_raceDayManager.PlayerRacer != null))
        {
            foreach (rcPlaceable_Vehicle sortHolder in sortedList)
            {
                // player doesn't have team name
                if (sortHolder.isPlayer)
                {
                    // The player takes no racer from the table but still uses up one position.
                    vehPosOffset -= 1;
                }
                else
                {
                    rcRTMRacer racer = null;
                    do
                    {
                        // loop backwards once we get to the start of the AI teams
                        if (backmarkerIndex <= vehPosOffset)
                        {
                            // When the backmarker cursor falls to or below the current position
                            // offset, it jumps back to the end of the table so backmarkers come
                            // from the rear of the grid.
                            backmarkerIndex = m_raceDayManager.NumRacers;
                        }

                        if (!sortHolder.isBackmarker)
                        {
                            // at this point vehPosOffset will == (raceday table index - 1)
                            if (vehPosOffset < 0)
                            {
                                // A normal car with no race position left becomes a backmarker and
                                // takes a racer counted back from the end, wrapping to NumRacers -
                                // 1 once it reaches the player's position.
                                sortHolder.isBackmarker = true;
                                backmarkerIndex -= 1;

                                numBackmarkers += 1;

                                if (backmarkerIndex <= m_raceDayManager.PlayerRacer.CurrentPosition)
                                {
                                    backmarkerIndex = m_raceDayManager.NumRacers - 1;
                                }

                                racer = m_raceDayManager.GetRacer(backmarkerIndex);   //fill back with end of grid
                            }
                            else if (vehPosOffset >= m_raceDayManager.NumRacers)
                            {
                                // fill it all exactly the same
                                // this is because player front is on it's own but the players back not be quite the same
                                // as a normal race day with a player at 19th position
                                racer = m_raceDayManager.GetRacer(vehPosOffset % m_raceDayManager.NumRacers);
                            }
                            else
                            {
                                // Otherwise the racer at the current offset is used; offsets at or
                                // beyond NumRacers wrap with modulo. For example, offset 22 with
                                // 20 racers gives 2.
                                racer = m_raceDayManager.GetRacer(vehPosOffset);
                            }

                            vehPosOffset -= 1;
                        }
                        else
                        {
                            // Existing backmarkers step the cursor back one racer; only cars that
                            // are not far away add to numBackmarkers.
                            backmarkerIndex -= 1;

                            // keep backmarker count
                            if (!sortHolder.IsFarAway)
                            {
                                numBackmarkers += 1;
                            }

                            if (backmarkerIndex <= m_raceDayManager.PlayerRacer.CurrentPosition)
                            {
                                backmarkerIndex = m_raceDayManager.NumRacers - 1;
                            }

                            racer = m_raceDayManager.GetRacer(backmarkerIndex);
                        }
                    }
                    while (raceOrderNoDupes.Contains(racer));

                    // The do-while retries with the next offset or cursor until it finds a racer
                    // not already used, so no racer appears on two cars.
                    if (racer != null)
                    {
                        raceOrderNoDupes.Add(racer);

                        sortHolder.teamName = racer.TeamName;
                        sortHolder.racePositionStr = racer.GetRacePositionString();
                        sortHolder.carType = racer.CarType;
                        sortHolder.carPaintIndex = racer.PaintConfigIndex;
                        sortHolder.sponsorName = racer.SponsorName;
                        sortHolder.carNumber = racer.RacerNumber;
                    }
                }
            }
        }

        int switchIndex = 0;
        // Spawning walks the placeables in their original order, not the sorted one; AI cars are
        // named VehAI_0, VehAI_1 and so on, counting AI only.
        foreach (var placeable in actualPlaceables)
        {
            string vehObjectName = placeable.isPlayer ? "VehPlayer" : "VehAI_" + switchIndex;

            rcVehicleFactory.eCarType eCarType;
            int paintConfigIndex = -1;
            int carNumber = 1;
            string sponsorName = string.Empty;

            // The player's car takes the user's current car, paint, sponsor and number, then
            // GetOverridePlayerCarType may change them.
            if (placeable.isPlayer)
            {
                // Need to make sure we use the current car tier for the player or micro games won't work
                sponsorName = playerSponsor;
                paintConfigIndex = playerPaintIndex;
                carNumber = rtmGameData.Instance.user.userCarNumber;

                eCarType = playerCarType;
                GetOverridePlayerCarType(ref eCarType, ref paintConfigIndex, ref sponsorName);
            }
            else
            {
                // With a race day, AI cars use the racer identity copied onto the placeable above.
                if ((m_raceDayManager != null) && (m_raceDayManager.PlayerRacer != null))
                {
                    eCarType = placeable.carType;
                    paintConfigIndex = placeable.carPaintIndex;
                    sponsorName = placeable.sponsorName;
                    carNumber = placeable.carNumber;
                }
                else
                {
                    // Without a race day, each AI car gets a random opponent type, a random rival
                    // sponsor and a random number from the pool, with paint index 1.
                    eCarType = rtmGameData.Instance.ActiveChampionship.GetRandomOpponentVehicle();
                    int sponsorIndex = rtmGameData.Instance.ActiveChampionship.RivalSponsors[UnityEngine.Random.Range(0, rtmGameData.Instance.ActiveChampionship.RivalSponsors.Count)];
                    int aiCarNumberIndex = UnityEngine.Random.Range(0, rtmChampionship.s_RacerNumbersPool.Length);
                    carNumber = rtmChampionship.s_RacerNumbersPool[aiCarNumberIndex];

                    paintConfigIndex = 1;
                    sponsorName = rcRTMStaffTexture.SponsorTextureAliases[sponsorIndex];
                }

                GetOverrideOppenentType(ref eCarType, ref paintConfigIndex, ref sponsorName);
            }

            if (placeable.isPlayer)
            {
                rcObjectMgr.audioManager.PreCacheEngineAudio(rcVehicleFactory.GetResourceName(eCarType));
            }

            // Pit-stop modes run without a sector map.
            rcSectorMap sectorMap = (this.mode == rcModeBase.Mode.MicroGame_PitStopTyres || this.mode == rcModeBase.Mode.MicroGame_PitStopFuel) ? null : this.m_SectorMap;

            // In CornerOvertake the player's car is forced onto the centre line.
            bool forceToCentreLine = placeable.isPlayer && this.mode == rcModeBase.Mode.MicroGame_CornerOvertake;

            // Decals depend only on car type: Tier1_5 gets the named decal set and every other
            // type gets none, whatever value the caller passed.
            if (eCarType == rcVehicleFactory.eCarType.Tier1_5)
            {
                zCustomDecals = "britcar_larsens";
            }
            else
            {
                zCustomDecals = String.Empty;
            }

            placeable.showTarget = false;

            // m_Vehicles.Count before the Add becomes the vehicle's index, so VehIndex matches the
            // list position.
            rcVehicle_HModel veh = this.CreateVehicle(vehObjectName, this.m_Vehicles.Count, eCarType, paintConfigIndex, showSponsors ? sponsorName : string.Empty, placeable.transform.position, placeable.transform.rotation, 
                                                        placeable.InitialSpeedKPH, placeable, zConfig.TrackPoints, zConfig.WantedVFXEvents, 
                                                        sectorMap, tier, placeable.showTarget, zConfig.carType, 
                                                        zConfig.zeroSteeringGraceTime, zConfig.steeringRampUpTime, forceToCentreLine, carNumber, placeable.UseRealAudioModel, zCustomDecals);
            this.m_Vehicles.Add(veh);

            if (!uniqueCarModels.Contains(eCarType))
            {
                uniqueCarModels.Add(eCarType);
            }

            // The placeable keeps a link to its vehicle; PlacePositionLabelsOnCars parents labels
            // to it.
            placeable.theVehicleModel = veh;

            switchIndex += (placeable.isPlayer) ? 0 : 1;
        }

        // Sectors are created around vehicle 0's position.
        rcObjectMgr.gameController.CreateSectorsForPosition(m_Vehicles[0].transform.position); //always put the player at the centre

        this.m_DoFirstFrameEnvMapUpdate = true;

        // With micro-game post-processing and a camera, every vehicle gets a motion-blur object
        // registered with the camera after the old list is cleared.
        if (rcQualityController.UseMicroGamePostProccessing && zCamera)
        {
            zCamera.MotionBlur_Clear();
            foreach (rcVehicle_HModel veh in m_Vehicles)
            {
                rcRtmMotionBlurObject blurObject = veh.gameObject.AddComponent<rcRtmMotionBlurObject>();
                blurObject.GetAllMaterials();
                zCamera.MotionBlur_Add(blurObject);
            }
        }

        this.currentlyActiveConfig = zConfig;
        // The player's full AI is cached only when vehicle 0 was given one.
        if (m_Vehicles[0].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Full)
        {
            playerFullVehicleAI = (rcFullVehicleAI)m_Vehicles[0].VehicleAI;
        }
    }

    /// <summary>
    /// Undoes ConfigureMicroGame. It destroys sectors when both partial-load settings are on,
    /// destroys vehicles and restores the frame rate, physics rate, filtering and shaders. It then
    /// starts the asset unload that eventually sets cleanupFinished.
    /// </summary>
    protected void ReleaseMicroGame()
    {
        if(rcQualityController.DoPartialSectorLoad && rcQualityController.DoPartialSectorLoadUnloadAll)
        {
            gameController.DestroySectors();
        }

        this.DestroyVehicles();

        rcObjectMgr.gameController.SetTargetFrameRate(false);
        rcObjectMgr.gameController.SetTargetPhysicsRate(false, GetMode());
        rcObjectMgr.gameController.SetTextureFilteringQuality(false);
        rcObjectMgr.gameController.SetShaders(false);

        StartCoroutine(UnloadUnusedAssets());
    }

    protected abstract void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout);
    protected abstract void CleanupMicroGame();

    protected abstract string GetMicroGameName();

    /// <summary>
    /// Builds one vehicle through the factory, configures its flags, AI and starting motion, and
    /// registers it for proximity tracking if asked. It returns the vehicle without adding it to
    /// m_Vehicles; the caller does that.
    /// </summary>
    private rcVehicle_HModel CreateVehicle(string zName, int zVehIndex, rcVehicleFactory.eCarType zCarType, int zConfigIndex, string zSponsorName,
                                            Vector3 zInitialPosition, Quaternion zInitialRotation, float zInitialSpeedKPH, rcPlaceable_Vehicle zSettings, 
                                            rcPlaceable_TrackPoint[] zTrackPoints, List<rcVFXEvent.VFXEvent> zWantedEvents,
                                            rcSectorMap zSectorMap, rtmCar.CarTypes zTier, bool showTarget, rcVehicleParams.Setups setup, 
                                            float zeroSteeringGraceTime, float steeringRampUpTime, bool forceToCentreLine, int carNumber, bool useRealAudio, string zCustomDecals = "")
    {
        // Pit-stop placeables use the pit-stop LOD quality switch; all others use the micro-game
        // switch.
        bool useLowLODVehicles = false;
        if (zSettings.IsPitStopFuel || zSettings.IsPitStopTyres)
        {
            useLowLODVehicles = rcQualityController.UseLowLODVehiclesInPitstop;
        }
        else
        {
            useLowLODVehicles = rcQualityController.UseLowLODVehiclesInMicroGames;
        }

        rcVehicleFactory.CarDescription desc = new rcVehicleFactory.CarDescription()
        {
            type = zCarType,
            lod = useLowLODVehicles ? rcVehicleFactory.eLOD.Low : rcVehicleFactory.eLOD.High,
            shaderLOD = rcVehicleShaderConfig.VehicleShaderLOD.High
        };

        // On the starting grid, sub-LOD lowers the mesh one step, High to Low and Low to VeryLow,
        // and uses the low shader. Elsewhere far-away cars are forced to Low.
        if (zSettings.IsStartingGridMicroGame)
        {
            if (zSettings.UseSubLOD)
            {
                desc.shaderLOD = rcVehicleShaderConfig.VehicleShaderLOD.Low;

                if (desc.lod == rcVehicleFactory.eLOD.Low)
                {
                    desc.lod = rcVehicleFactory.eLOD.VeryLow;
                }
                else if (desc.lod == rcVehicleFactory.eLOD.High)
                {
                    desc.lod = rcVehicleFactory.eLOD.Low;
                }
            }
        }
        // Force low LOD on far away cars
        else if (zSettings.IsFarAway)
        {
            desc.lod = rcVehicleFactory.eLOD.Low;
        }

        desc.configIndex = zConfigIndex;
        desc.name = zName;
        desc.sponsorName = zSponsorName;
        desc.shadow = true;
        // Cars get a collision prong only in slip-stream or block micro-games.
        desc.collisionProng = zSettings.IsSlipStreamMicroGame || zSettings.IsBlockMicroGame;
        desc.wantedEvents = zWantedEvents;
        desc.forPhysics = true;
        desc.slipStreamLightBeams = (zSettings.IsSlipStreamMicroGame && zSettings.isMasterOpponent && DebugSettings.debugUseLightBeams && rtmGameData.Instance.ActiveChampionship.ChampionshipID <= 1);  // Only used for Tier 1 & 2
        desc.particleSystems = zSettings.UseParticleSystems;
        desc.customDecals = zCustomDecals;
        desc.carNumber = carNumber;

        desc.allowShaderConstantsUpdate = false;

        // A shadow is wanted for cars with no far-away LOD, and also for high-priority far cars if
        // the quality setting allows. The blob is built only if micro-game shadows are enabled
        // too.
        bool showVehicleShadow = (zSettings.GetFarAwayLOD() == rcPlaceable_Vehicle.eFarAwayLOD.NONE);
        if (!showVehicleShadow && rcQualityController.ShowVehicleShadowsForHighPriorityFarCars)
        {
            showVehicleShadow |= (zSettings.GetFarAwayLOD() == rcPlaceable_Vehicle.eFarAwayLOD.HighPriority);
        }

        bool showBlobShadow = rcQualityController.ShowVehicleShadowsInMicrogame && showVehicleShadow;

        bool usePhyicsCollider = true;

        rcVehicleFactory.Output output = gameController.VehicleFactory.Create(desc, true, true, showBlobShadow, usePhyicsCollider);

        rcObjectMgr.SetDynamicGameObject(output.go);

        output.go.transform.position = zInitialPosition;
        output.go.transform.rotation = zInitialRotation;

        // tune up the collider physic material
        output.boxCollider.material = gameController.VehicleFactory.VehPhysicMaterial;

        rcVehicle_HModel vehHModel = output.go.AddComponent<rcVehicle_HModel>();
        // Placeable flags are copied onto the vehicle; IsBackMarker reflects any backmarker
        // reassignment made in ConfigureMicroGame.
        vehHModel.VehIndex = zVehIndex;
        vehHModel.ShadowMat = output.shadowMat;
        vehHModel.ShadowGO = output.shadowGO;
        vehHModel.IsCameraTarget = zSettings.isCameraTarget;
        vehHModel.IsMasterOpponent = zSettings.isMasterOpponent;
        vehHModel.IsBackMarker = zSettings.isBackmarker;
        vehHModel.IsFarAway = zSettings.IsFarAway;
        vehHModel.ExcludeFromXPCalcs = zSettings.excludeFromXPCalcs;
        vehHModel.IsOversizedVehicle = usePhyicsCollider && rcVehicleFactory.IsOversizedVehicle(desc.type);
        vehHModel.UseRealAudioModel = useRealAudio;

        vehHModel.MicroGame = rcRtmVehicleBase.eMicroGame.Default;

        // If several micro-game flags are set, the last one checked wins, so SlipStream takes
        // precedence over all the others.
        if (zSettings.IsBlockMicroGame)
        {
            vehHModel.MicroGame = rcRtmVehicleBase.eMicroGame.Block;
        }
        if (zSettings.IsCornerOvertakeMicroGame)
        {
            vehHModel.MicroGame = rcRtmVehicleBase.eMicroGame.CornerOvertake;
        }
        if (zSettings.IsPileUpAvoidMicroGame)
        {
            vehHModel.MicroGame = rcRtmVehicleBase.eMicroGame.PileUpAvoid;
        }
        if (zSettings.IsPitStopFuel)
        {
            vehHModel.MicroGame = rcRtmVehicleBase.eMicroGame.PitStopFuel;
        }
        if (zSettings.IsPitStopTyres)
        {
            vehHModel.MicroGame = rcRtmVehicleBase.eMicroGame.PitStopTyres;
        }
        if (zSettings.IsSlipStreamMicroGame)
        {
            vehHModel.MicroGame = rcRtmVehicleBase.eMicroGame.SlipStream;
        }

        output.go.AddComponent<rcVehicleParams>();
        vehHModel.AwakeManual(output, zSectorMap, setup);
        vehHModel.StartManual();

        rcIVehicleAI vehAI = null;

        // Far-away cars get the simple AI, unless this is a starting-grid game with the full-grid
        // quality setting on; all others get the full AI.
        bool isFarAway = zSettings.IsFarAway;
        if (zSettings.IsStartingGridMicroGame && rcQualityController.UseFullStartingGrid)
        {
            isFarAway = false;
        }

        if (isFarAway)
        {
            vehAI = new rcSimpleVehicleAI();
        }
        else
        {
            vehAI = new rcFullVehicleAI();
        }

        vehHModel.SetNewAI(vehAI);

        rcVehicleAI_Init aiInit = null;

        if (zSettings.HasAI && vehAI.GetAIType() == rcVehicle_HModel.AIType.Full)
        {
            // Full-AI init data is built only when the placeable has AI, while simple AI always
            // gets init data. A full AI without HasAI is never initialised but still gets the
            // timer and velocity below.
            var aiInitFull = new rcFullVehicleAI_Init();

            // The centre line is forced only if one exists; otherwise the placeable's own driving
            // line is used.
            aiInitFull.drivingLine = this.getSplineFromDrivingLine(zSettings.drivingLine, forceToCentreLine && (this.m_CentreLine != null));
            aiInitFull.centerLine = this.m_CentreLine;
            aiInitFull.snapToDrivingLine = zSettings.snapToDrivingLine;
            aiInitFull.keepOffsetFromDrivingLine = zSettings.keepOffsetFromDrivingLine;

            float[] zTargetSpeedKPHs = zSettings.GetTargetSpeedsKPH();
            if (zTargetSpeedKPHs == null)
            {
                // Placeables without a speed list fall back to a single legacy target speed.
                aiInitFull.targetSpeedsKPH = new float[] { zSettings.TargetSpeedKPH_Legacy };
            }
            else
            {
                aiInitFull.targetSpeedsKPH = zTargetSpeedKPHs;
            }
        
            float[] zTrackTimesM;
            // With no track points, one speed zone covers the whole driving line. Otherwise the
            // spline distances of Speed-type points are used in order; for example, Speed at 50,
            // another type at 80 and Speed at 120 give [50, 120].
            if (zTrackPoints == null || zTrackPoints.Length == 0)
            {
                zTrackTimesM = new float[1] { aiInitFull.drivingLine.splineLength };
            }
            else
            {
                List<float> zTrackTimesMList = new List<float>();

                for (int i = 0; i < zTrackPoints.Length; i++)
                {
                    if (zTrackPoints[i].m_TrackPointType == rcPlaceable_TrackPoint.TrackPointType.Speed)
                        zTrackTimesMList.Add(zTrackPoints[i].m_SplineTimeM);
                }
                zTrackTimesM = zTrackTimesMList.ToArray();
            }
            aiInitFull.trackTimesM = zTrackTimesM;


            // populate dynamic driving lines into the AI
            if (zSettings.UseDynamicDrivingLines)
            {
                // Each dynamic entry carries the time to switch, the spline for the new line and
                // the transition speed; new lines are never forced to the centre.
                aiInitFull.DynamicDriveInfo = new rcFullVehicleAI.sDynamicDriveLineInfo[zSettings.DynamicDrivingLines.Length];

                for (int dynamicLineIndex = 0; dynamicLineIndex < zSettings.DynamicDrivingLines.Length; dynamicLineIndex++)
                {
                    aiInitFull.DynamicDriveInfo[dynamicLineIndex].ChangeToDriveLineAfterTime = zSettings.DynamicDrivingLines[dynamicLineIndex].ChangeToDriveLineAfterTime;
                    aiInitFull.DynamicDriveInfo[dynamicLineIndex].NewDrivingLine = getSplineFromDrivingLine(zSettings.DynamicDrivingLines[dynamicLineIndex].NewDrivingLine, false);
                    aiInitFull.DynamicDriveInfo[dynamicLineIndex].TransitionSpeed = zSettings.DynamicDrivingLines[dynamicLineIndex].TransitionSpeed;
                }
            }
            aiInitFull.UseDynamicDrivingLines = zSettings.UseDynamicDrivingLines;


            aiInit = aiInitFull;
        }

        else if (vehAI.GetAIType() == rcVehicle_HModel.AIType.Simple)
        {
            // Simple AI drives its chosen line with the inside and outside lines for reference.
            var aiSimple = new rcSimpleVehicleAI_Init();

            aiSimple.m_DrivingLine.spline = this.getSplineFromDrivingLine(zSettings.drivingLine, forceToCentreLine && (this.m_CentreLine != null));
            aiSimple.m_InsideLine.spline = this.m_InsideLine;
            aiSimple.m_OutsideLine.spline = this.m_OutsideLine;
            aiSimple.m_VehicelHModel = vehHModel;

            float[] zTargetSpeedKPHs = zSettings.GetTargetSpeedsKPH();


            if (zTargetSpeedKPHs == null)
            {
                aiSimple.m_InitialSpeedKPH = zSettings.TargetSpeedKPH_Legacy;
                aiSimple.m_TargetSpeedKPH = zSettings.TargetSpeedKPH_Legacy;
            }
            else
            {
                // The first listed speed is used as the start and the last as the target; [80,
                // 120, 150] gives 80 and 150.
                aiSimple.m_InitialSpeedKPH = zTargetSpeedKPHs[0];
                aiSimple.m_TargetSpeedKPH = zTargetSpeedKPHs[zTargetSpeedKPHs.Length - 1];
            }

            aiInit = aiSimple;
        }

        if (aiInit != null)
        {
            // Both AI kinds receive the placeable and the player's car tier before Initialise.
            aiInit.m_Settings = zSettings;
            aiInit.m_CarType = zTier;

            vehHModel.VehicleAI.Initialise(aiInit);
        }
        if (vehAI.GetAIType() == rcVehicle_HModel.AIType.Full)
        {
            var fullAI = (rcFullVehicleAI)vehHModel.VehicleAI;
            // Any full-AI vehicle marks drop-and-go finished, which lets UpdateManual start the
            // screen swipe.
            dropAndGoFinished = true;

            // A non-zero start speed is converted from KPH with the conversion constant and
            // applied along the car's forward direction.
            if (zInitialSpeedKPH != 0.0f)
            {
                Vector3 zInitialVel = vehHModel.transform.forward;
                zInitialVel *= (zInitialSpeedKPH / PrivoLor.Phys.Math.cMetersPerSec_to_KPH);

                fullAI.SetInitialVelocity(zInitialVel, 100);
            }

            // Starts the AI's steering grace period and ramp-up with the config's timings.
            fullAI.StartTimer(zeroSteeringGraceTime, steeringRampUpTime);
        }

        if (zSettings.trackVehicleProximity)
        {
            rcVehicleCollider collider = output.go.AddComponent<rcVehicleCollider>();
            // The collider is given the radius squared; a radius of 5 passes 25.
            collider.Initialise(zSettings.vehicleProximityRadius * zSettings.vehicleProximityRadius);
            sVehProximityInfo vehProximityInfo = new sVehProximityInfo(collider, m_Vehicles.Count);
            m_vehicleProximityColliders.Add(vehProximityInfo);
        }
        return vehHModel;
    }

    private void trackVehicleProximities()
    {
        // Every ordered pair with i and j different is checked, so each pair is tested from both
        // sides; 4 tracked cars make 12 calls per frame.
        for (int i = 0; i < m_vehicleProximityColliders.Count; i++)
        {
            for (int j = 0; j < m_vehicleProximityColliders.Count; j++)
            {
                if (i != j)//don't check collisions with yourself
                {
                    var vehProx0 = m_vehicleProximityColliders[i];
                    var vehProx1 = m_vehicleProximityColliders[j];

                    vehProx0.VehicleCollider.CheckCollisions(vehProx1.VehicleCollider.transform.position, vehProx1.VehicleIndex);
                }
            }
        }
    }

    private rcSpline getSplineFromDrivingLine(rcPlaceable_Vehicle.eDrivingLine zDrivingLine, bool zForceCentreLine)
    {
        // A forced centre line overrides any choice; an unmatched enum returns null.
        if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.CentreLine || zForceCentreLine)
        {
            return this.m_CentreLine;
        }
        else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.RacingLine)
        {
            return this.m_RacingLine;
        }
        else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.OutsideLine)
        {
            return this.m_OutsideLine;
        }
        else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.InsideLine)
        {
            return m_InsideLine;
        }
        else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.ZalneRenRunway)
        {
            return m_ZalneRenRunwayLine;
        }

        return null;
    }

    private void DestroyVehicles()
    {
        // Proximity components are destroyed and forgotten before the vehicles, leaving both lists
        // empty for the next ConfigureMicroGame.
        rcObjectMgr.shadowController.Reset();

        foreach (sVehProximityInfo info in m_vehicleProximityColliders)
        {
            UnityEngine.Object.Destroy(info.VehicleCollider);
        }
        m_vehicleProximityColliders.Clear();

        foreach (rcVehicle_HModel veh in m_Vehicles)
        {
            gameController.VehicleFactory.Destroy(veh.gameObject, false);
        }

        this.m_Vehicles.Clear();
    }


    #region UNLOADS
    
    private IEnumerator UnloadUnusedAssets()
    {
        // Waits for Unity's unload to finish before marking cleanup done for HasFinishedUnload.
        AsyncOperation asyncOp = Resources.UnloadUnusedAssets();
        yield return asyncOp;
        cleanupFinished = true;
    }
    #endregion

    public int GetAvgVehicleTargetPos(out Vector3 zAvgPos)
    {
        // Averages the positions of camera-target vehicles and returns how many there were; with
        // none, the division is 0/0 and the vector comes back as NaN, so callers should check the
        // count.
        zAvgPos = Vector3.zero;
        int numTargets = 0;

        foreach (rcVehicle_HModel vehicle in m_Vehicles)
        {
            if (vehicle.IsCameraTarget)
            {
                zAvgPos += vehicle.transform.position;
                numTargets++;
            }

        }

        zAvgPos /= numTargets;

        return numTargets;
    }

    protected Vector4 BuildTargetBoundingSphere(float zVehicleRadius, bool zJustXAxis, int zVehIndex0, int zVehIndex1)
    {
        // Returns the midpoint in xyz and, in w, half the distance plus the vehicle radius. Cars
        // at (0,0,0) and (10,0,0) with radius 2 give (5,0,0,7). The x-only variant uses the signed
        // x difference, so swapping the indices changes w.
        Vector3 veh0Pos = m_Vehicles[zVehIndex0].transform.position;
        Vector3 veh1Pos = m_Vehicles[zVehIndex1].transform.position;
        float diameter;

        if (zJustXAxis)
        {
            float deltaX = veh1Pos.x - veh0Pos.x;
            diameter = deltaX * 0.5f;
        }
        else
        {
            diameter = (veh1Pos - veh0Pos).magnitude * 0.5f;
        }
        diameter += zVehicleRadius;
        Vector3 halfWayPos = (veh0Pos + veh1Pos) * 0.5f;
        return new Vector4(halfWayPos.x, halfWayPos.y, halfWayPos.z, diameter);
    }

    protected bool DoTapNowPrompt()
    {
        // Returns true while the prompt is active. Once it is fully active, it is dismissed at
        // once, unless the editor holding-screen tweak is on; then it waits for Deny or Next,
        // which also fires the menu-back event.
        if (commonMicroGameUI.TapNowPromptActive)
        {
            if (commonMicroGameUI.TapNowPromptFullyActive)
            {
                if (rcGameController.EditorTweak_MicroGameShowHoldingScreen)
                {
                    if (commonMicroGameUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny) || gameController.buttonNext.down)
                    {
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
                        commonMicroGameUI.DismissTapNowPrompt();
                    }
                }
                else
                {
                    commonMicroGameUI.DismissTapNowPrompt();
                }
            }
            return true;
        }
        return false;
    }

    protected void StartAutoTrans_EndGameDelay(bool zSuccess, bool zPlayerCrashed, float zDelay, Mode zModeToGoTo = Mode.Screen_PlayRace)
    {
        // Stores the request; UpdateAutoTransDelay fires it once the real-time timer passes
        // zDelay.
        transitionTimer = 0;
        transitionDelay = zDelay;

        microGameSuccess = zSuccess;
        m_PlayerCrashed = zPlayerCrashed;
        m_ModeToBootTo = zModeToGoTo;

        runDealyedTransition = true;
    }

    private void UpdateAutoTransDelay(float zDT)
    {
        if (runDealyedTransition)
        {
            // The test runs before the timer advances, so a delay of 0 still fires on the second
            // frame, when the timer is first greater than 0.
            if (transitionTimer > transitionDelay)
            {
                StartAutoTrans_EndGame(microGameSuccess, m_PlayerCrashed, m_ModeToBootTo);
                runDealyedTransition = false;
            }
            transitionTimer += zDT;
        }
    }

    private void UpdateSkidmarkTimer(float zDT)
    {
        // Game time is counted only while physics is not settling, so skidmarks stay blocked
        // during settling.
        if (m_runSkidmarkTimer && !rcGameController.physicsSettling)
        {
            if (m_skidmarkTimer >= SKIDMARK_DELAY)
            {
				AllowSkidmarks = true;
                m_runSkidmarkTimer = false;
            }

            m_skidmarkTimer += zDT;
        }
    }

	private void UpdateMicrogameTitleTimer(float zDT)
    {
        if (m_runMicrogameTitleTimer)
        {
            // Hides the title after MICROGAME_TITLE_TIME of game time and stops the timer.
            if (m_MicrogameTitleTimer >= MICROGAME_TITLE_TIME)
            {
                commonMicroGameUI.microGameName.gameObject.SetActive(false);
                m_runMicrogameTitleTimer = false;
            }

            m_MicrogameTitleTimer += zDT;
        }
    }

    protected virtual int GetNbEffectiveOvertake()
    {
        // Counts vehicles from index 1 that are not backmarkers, not far away and not excluded
        // from XP.
        int nbOvertake = 0;
        //no point testing the player
        for (int i = 1; i < m_Vehicles.Count; i++)
        {
            if (!m_Vehicles[i].IsBackMarker && !m_Vehicles[i].IsFarAway && !m_Vehicles[i].ExcludeFromXPCalcs)
            {
                nbOvertake++;
            }
        }

        return nbOvertake;
    }

    protected void cacheNumCarsOvertaken(int zNumCarsOvertaken)
    {
        m_numCarsOvertaken = zNumCarsOvertaken;
    }

    protected void StartAutoTrans_EndGame(bool zSuccess, bool zPlayerCrashed, Mode zModeToGoTo = Mode.Screen_PlayRace)
    {
        if (zSuccess)
        {
            // On success the stored backmarker position drops by the backmarkers used; 19 with 3
            // placed becomes 16. Below zero it resets to NumRacers, which needs a race day
            // manager.
            rcObjectMgr.playerSettings.backmarkerPos -= numBackmarkers;

            if (rcObjectMgr.playerSettings.backmarkerPos < 0)
            {
                rcObjectMgr.playerSettings.backmarkerPos = m_raceDayManager.NumRacers;
            }
        }

        // A Fuse event and an analytics event are logged on every path; the label carries
        // positionLost only when miniGameTimeToRecordMS is non-zero.
        FuseSDK.RegisterEvent(mode.ToString() + " Results", "Config", configName, "Success", zSuccess ? 1d : 0d);
        if (miniGameTimeToRecordMS != 0)
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("Race", zSuccess ? mode.ToString() + "_Succeed" : mode.ToString() + "_Failed", mode.ToString() + "#" + configName + "#LostPosition_" + positionLost, miniGameTimeToRecordMS);
        }
        else
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("Race", zSuccess ? mode.ToString() + "_Succeed" : mode.ToString() + "_Failed", mode.ToString() + "#" + configName, miniGameTimeToRecordMS);
        }
        List<Mode> modeStack = gameController.ModeStack;

        // An empty mode stack after the tutorial is complete goes through the black screen to
        // loading, with no result.
        bool onMainMenu = modeStack.Count == 0;
        if (onMainMenu && rcTutorialController.Instance().IsTutorialComplete())
        {
            rcObjectMgr.gameController.AddCrossData("Screen_After_Black", Mode.Screen_Loading);
            rcObjectMgr.gameController.AddCrossData("Garbage_Collect", true);

            rcObjectMgr.gameController.AddCrossData("showChallenges", true);
            rcObjectMgr.gameController.AddCrossData("loadAtlases", true);

            this.StartAutoTrans(Mode.Screen_Black, false, 1f, false);
        }
        else if (DebugSettings.isRunningDebugMicrogame && DebugSettings.replayDebugMicrogames)
        {
            // Debug replay reloads the same mode through the black screen.
            rcObjectMgr.gameController.AddCrossData("Screen_After_Black", this.mode);
            rcObjectMgr.gameController.AddCrossData("Garbage_Collect", true);

            rcObjectMgr.gameController.AddCrossData("loadAtlases", true);

            this.StartAutoTrans(Mode.Screen_Black, false, 1f, false);
        }
        else
        {
            List<Mode> zris = rcObjectMgr.gameController.ModeStack;
            // Launched from the debug micro-game screen: it returns there after half a second
            // without storing a result.
            bool tutorialRace = zris.Count > 0 && (zris[zris.Count - 1] == Mode.Screen_Debug_MicroGames);

            if (!tutorialRace)
            {
                var minigame = this.Convert(mode);

                // A backmarker crash counts any player collision with a backmarker, or with the
                // master opponent when vehicle 1 is a backmarker; this reads vehicle 1, so at
                // least two vehicles are needed.
                bool testCollisions = m_Vehicles[0].NumCollisionsBackMarkers > 0;

                testCollisions |= ((m_Vehicles[0].NumCollisionsMasterOpponent > 0) && (m_Vehicles[1].IsBackMarker));

                var minigameResult = new rcMicroGameResults();
                // A crash makes the result a failure even when zSuccess is true.
                minigameResult.success = zSuccess && !zPlayerCrashed;
                minigameResult.crashedIntoBackMarker = testCollisions;
                minigameResult.timeTaken = this.gameTime;
                minigameResult.minigameType = minigame;
                minigameResult.nbCarsOvertaken = m_numCarsOvertaken;
                minigameResult.nbOvertakeOpportunities = GetNbEffectiveOvertake();
                minigameResult.nbCollisions = m_Vehicles[0].NumCollisions;
                // Wall-clock seconds since entering the mode.
                minigameResult.nbTimeInMode = DateTime.Now.Subtract(this.timeEntered).TotalSeconds;
                minigameResult.analyticsMessage = analyticsMessage;

                minigameResult.configName = currentlyActiveConfig.name;
                
                minigameResult.gravelHit = playerResultInGravel;
                minigameResult.playerCutCorner = playerResultCornerCutting;
                minigameResult.playerLeftTrack = playerResultLeftTrack;

                minigameResult.nbCrash = zPlayerCrashed ? rcMicroGameResults.CrashType.Player : rcMicroGameResults.CrashType.None;

                rcObjectMgr.gameController.AddCrossData("minigame_result", minigameResult);

                currentlyActiveConfig = null;
            }
            else
            {
                this.StartAutoTrans(Mode.Screen_Debug_MicroGames, false, 0.5f, false);
                return;
            }

            rcObjectMgr.gameController.AddCrossData("Screen_After_Black", zModeToGoTo);
            // The black screen waits on HasFinishedUnload before moving on to zModeToGoTo.
            rcObjectMgr.gameController.AddCrossData("Black_Wait_Fn", new rcScreen_Black.WaitFinishedFn(HasFinishedUnload));
            rcObjectMgr.gameController.AddCrossData("Garbage_Collect", true);

            rcObjectMgr.gameController.AddCrossData("showChallenges", true);
            rcObjectMgr.gameController.AddCrossData("loadAtlases", true);

            this.StartAutoTrans(Mode.Screen_Black, false, 1f, false);
        }
    }

    public bool HasFinishedUnload()
    {
        return cleanupFinished;
    }

    protected void PlacePositionLabelsOnCars(rcMicroGameConfig config, bool showNonBackmarkers = false)
    {
        // Needs vehicles already created, since labels are parented to each placeable's
        // theVehicleModel. The label prefab is loaded once per AI car.
        for(int i = 0; i < config.VehiclePlaceables().Length; i++)
        {
            rcPlaceable_Vehicle placeable = config.VehiclePlaceables()[i];
            if (!placeable.isPlayer)
            {
                var go = Resources.Load("Misc/NGUIRoot", typeof(GameObject));
                var label = (GameObject)UnityEngine.Object.Instantiate(go);
                label.transform.parent = placeable.theVehicleModel.transform;
                label.transform.localPosition = Vector3.zero;
                label.transform.localRotation = Quaternion.identity;

                UILabel[] labels = label.GetComponentsInChildren<UILabel>(true);
                if (labels.Length > 0)
                {
                    // Near backmarkers show "+1" plus the localised lap label; other cars show
                    // their team name only when showNonBackmarkers is set.
                    if (placeable.isBackmarker && !placeable.IsFarAway)
                    {
                        labels[0].text = "+1 " + Localization.Get("LABEL_LAP");
                    }
                    else
                    {
                        labels[0].text = showNonBackmarkers ? placeable.teamName : string.Empty;
                    }

                    // On Speedway tracks the label is moved 100 units back along its local z.
                    if (rcObjectMgr.gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
                    {
                        var pos = labels[0].transform.localPosition;
                        pos.z -= 100f;
                        labels[0].transform.localPosition = pos;
                    }
                }

                m_backmarkerLabels.Add(label);
            }
        }
    }

    public int GetNumCarsPlayerInFrontOf(bool zDontTestBackmarkers = false)
    {
        // Counts cars from index 1 that are behind the player's heading, optionally leaving
        // backmarkers out.
        int numCars = 0;
        for (int i = 1; i < m_Vehicles.Count; i++)
        {
            if (IsPlayerCarInFront(m_Vehicles[i]))
            {
                if (zDontTestBackmarkers && m_Vehicles[i].IsBackMarker)
                {
                    continue;
                }

                numCars++;
            }
        }
        return numCars;
    }

    public bool IsCarInFront(rcVehicle_HModel v1, rcVehicle_HModel v2)
    {
        // True when v2 lies more than 90 degrees from v1's forward, meaning v1 is ahead of v2. A
        // car directly behind gives 180 and true, one at 45 degrees gives false, and exactly 90
        // gives false.
        float yDiff = Vector3.Angle(v1.transform.forward, v2.transform.position - v1.transform.position);

        if (Mathf.Abs(yDiff) <= 90f)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool IsCarInFront(int zVehIndex1, int zVehIndex2)
    {
        // Index form of the same test, reading both vehicles from m_Vehicles.
        float yDiff = Vector3.Angle(m_Vehicles[zVehIndex1].transform.forward, m_Vehicles[zVehIndex2].transform.position - m_Vehicles[zVehIndex1].transform.position);

        if (Mathf.Abs(yDiff) <= 90f)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool IsPlayerCarInFront(rcVehicle_HModel otherVehicle)
    {
        return IsCarInFront(m_Vehicles[0], otherVehicle);
    }

    public bool IsPlayerCarInFront(int zVehIndex)
    {
        return IsCarInFront(0, zVehIndex);
    }

    public bool IsCarInFrontOfAll(int zVehIndex1)
    {
        // Far-away and XP-excluded cars are ignored; with no other cars counted, the result is
        // true.
        for (int i = 0; i < m_Vehicles.Count; i++)
        {
            if (i != zVehIndex1 && !m_Vehicles[i].IsFarAway && !m_Vehicles[i].ExcludeFromXPCalcs)
            {
                if (!IsCarInFront(zVehIndex1, i))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool IsPlayerCarInFrontOfAll()
    {
        return IsCarInFrontOfAll(0);
    }

    protected rcMicroGameConfig GetWantedConfiguration(rcMicroGameConfigManager.MicroGameType microgame, bool addRandomness, rcTrackLayout.eLayout zTrackLayout, int zPosOverride = -1)
    {
        rcMicroGameConfig config = null;
        // Seeding with whole seconds of game time means calls within the same second get the same
        // roll, val, from 1 to 100.
        UnityEngine.Random.seed = (int)Time.time;
        int val = UnityEngine.Random.Range(1, 101);
        float multiplier = 1.0f;

        if (rcObjectMgr.playerSettings.specialEvent != null && rcObjectMgr.playerSettings.specialEvent.inProgress)
        {
            multiplier = rcObjectMgr.playerSettings.specialEvent.configPlaceMultiplier;
        }

        if (configurationByAbsoluteIndex == -1)
        {
            m_raceDayManager = (rcRaceDayManager)rcObjectMgr.gameController.GetCrossData("Race_Day_Manager");

            int playerRacePosition = zPosOverride != -1 ? zPosOverride : m_raceDayManager.PlayerRacer.CurrentPosition;
            rcMicroGameConfig.PositionClass posClass;
            // Bands use NumRacers times the special-event multiplier. With 20 racers and a
            // multiplier of 1, index 0 gives A, 1 to 3 give B, 4 to 9 give C, 10 to 14 give D and
            // 15 or more give E. Randomness shifts some rolls to a neighbouring class.
            if (playerRacePosition == 0)
            {
                posClass = rcMicroGameConfig.PositionClass.A;
            }
            else if (playerRacePosition < (float)m_raceDayManager.NumRacers * 0.2f * multiplier)
            {
                if (addRandomness)
                {
                    if (val <= 50)
                    {
                        posClass = rcMicroGameConfig.PositionClass.B;
                    }
                    else
                    {
                        posClass = rcMicroGameConfig.PositionClass.C;
                    }
                }
                else
                {
                    posClass = rcMicroGameConfig.PositionClass.B;
                }
            }
            else if (playerRacePosition < (float)m_raceDayManager.NumRacers * 0.5f * multiplier)
            {
                if (addRandomness)
                {
                    if (val <= 50)
                    {
                        posClass = rcMicroGameConfig.PositionClass.C;
                    }
                    else if (val <= 75)
                    {
                        posClass = rcMicroGameConfig.PositionClass.B;
                    }
                    else
                    {
                        posClass = rcMicroGameConfig.PositionClass.D;
                    }
                }
                else
                {
                    posClass = rcMicroGameConfig.PositionClass.C;
                }
            }
            else if (playerRacePosition < (float)m_raceDayManager.NumRacers * 0.75f * multiplier)
            {
                if (addRandomness)
                {
                    if (val <= 50)
                    {
                        posClass = rcMicroGameConfig.PositionClass.D;
                    }
                    else if (val <= 75)
                    {
                        posClass = rcMicroGameConfig.PositionClass.C;
                    }
                    else
                    {
                        posClass = rcMicroGameConfig.PositionClass.E;
                    }
                }
                else
                {
                    posClass = rcMicroGameConfig.PositionClass.D;
                }
            }
            else
            {
                if (addRandomness)
                {
                    posClass = (val <= 75) ? rcMicroGameConfig.PositionClass.E : rcMicroGameConfig.PositionClass.D;
                }
                else
                {
                    posClass = rcMicroGameConfig.PositionClass.E;
                }
            }

            // The position class picks a config for the active championship.
            config = rcMicroGameConfigManager.Instance().GetConfigForPosition(microgame, rtmGameData.Instance.ActiveChampionship.ChampionshipID, posClass, true);
        }
        else
        {
            // A fixed index from debug or selection bypasses position entirely.
            config = rcMicroGameConfigManager.Instance().GetConfigByIndex(microgame, configurationByAbsoluteIndex);
        }

        return config;
    }

    protected void ActivateVehicleCameraRig(rcVehicleCameraRig zRig)
    {
        // Only the child of the rig container that is the given rig stays active.
        foreach (Transform t in modeCameraRigContainer)
        {
            t.gameObject.SetActive(zRig.gameObject == t.gameObject);
        }
    }

    protected void PullMinigameData(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout, rcMicroGameConfigManager.MicroGameType microgameType)
    {
        object minigameData = rcObjectMgr.gameController.GetCrossData("minigame_data");
        if (minigameData != null)
        {
            // Minigame data present means a race run: the config is chosen by position, and AI
            // speeds are tuned from the car against the race's difficulty threshold.
            configurationByAbsoluteIndex = -1;
            float upgradeMod;
            if (rcTutorialController.Instance().CurrentTutorialState >= rcTutorialController.TutorialState.SponsorTrial_Race2)
            {
                rtmGameData gameData = rtmGameData.Instance;

                rtmChampionship activeChampionship = rtmGameData.Instance.ActiveChampionship;
                rtmCar car = gameData.user.currentCar;

                int zeroedChampionship = activeChampionship.ChampionshipID;
                rtmQualifyingGrid.RaceData raceGrid = gameData.qualificationGrids.GetRaceGrid_NEW(zeroedChampionship, gameData.GetCurrentCarChampionshipInfo().RaceNumber);
                int difficultyThreshold = raceGrid.GetDifficultyThreshold();

                int power = car.EffectivePower(true);

                // Pile-up and overtake games compare handling instead of power.
                if (microgameType == rcMicroGameConfigManager.MicroGameType.PileUp || microgameType == rcMicroGameConfigManager.MicroGameType.Overtake)
                {
                    power = car.EffectiveHandling(true);
                }

                // power minus threshold of 2 or more gives 0.5, -2 gives -0.5, -3 or lower gives
                // -1, and anything in between gives 0.
                int modifier = power - difficultyThreshold;
                upgradeMod = 0f;
                if (modifier >= 2)
                {
                    upgradeMod = 0.5f;
                }
                if (modifier <= -2)
                {
                    upgradeMod = -0.5f;
                }
                if (modifier <= -3)
                {
                    upgradeMod = -1f;
                }
            }
            else
            {
                upgradeMod = 0f;
            }

            // Before the tutorial championship is complete, the modifier is fixed at 0.25.
            if (!rcTutorialController.Instance().IsTutorialChampionshipComplete())
            {
                upgradeMod = 0.25f;
            }
            // Maps the modifier onto 0 to 0.75: -1 gives 0, 0 gives 0.5, 0.25 gives 0.625 and 0.5
            // gives 0.75.
            rcPlaceable_Vehicle.s_VehUpgradeMod = (upgradeMod * 0.5f) + 0.5f;
        }
        else
        {
            if (zFromDebugMenu)
            {
                // Post-increment, so the first debug launch uses config 0 and the next uses 1.
                this.configurationByAbsoluteIndex = this.configurationByAbsoluteIndex_FromDbgMenu++;
            }
            else
            {
                rcMicroGameConfigurations configurations = rcMicroGameConfigManager.Instance().GetConfigurationsForMinigame(microgameType);
                if (configurations != null)
                {
                    // Otherwise the configurations' current selected index is used, or -1 when the
                    // micro-game has none.
                    configurationByAbsoluteIndex = configurations.currentSelectedIndex;
                }
                else
                {
                    configurationByAbsoluteIndex = -1;
                }
            }
        }
    }
}
