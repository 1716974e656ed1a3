/*
 * Runs the finish-line micro game as a vehicle mode: AwakeManual attaches a custom camera to the
 * mode's game camera, InitializeMicroGame loads a config and starts an intro slow-motion blend,
 * and CleanupMicroGame undoes that setup. Each UpdateManual call either advances the game timer
 * or, while the mode is not fully active, drives the automatic transition. It then always reframes
 * the camera around the tracked vehicles. After six real seconds the game ends and hands over to
 * the race screen.
 */
using UnityEngine;

public class rcMicroGame_FinishLine : rcModeBaseVehicles
{
    public static string LayerName = "Layer_MicroGame_FinishLine";
    rcMicroGameCameraBase m_Camera;
    GameObject m_GameCameraGO;

    float m_CamWantedZoom;

    /// <summary>
    /// Vehicle indices passed to BuildTargetBoundingSphere when framing the camera.
    /// </summary>
    int m_CamTargetVeh0;
    int m_CamTargetVeh1;

    /// <summary>
    /// Counts unscaled seconds, so the intro slow motion does not lengthen the game.
    /// </summary>
    float m_GameTimer;

    public rcMicroGame_FinishLine()
    {
    }
    protected override rcModeBase.Mode GetMode()
    {
        return rcModeBase.Mode.MicroGame_FinishLine;
    }

    protected override string GetLayerName()
    {
        return LayerName;
    }
    protected override string GetMicroGameName()
    {
        return "FINISH LINE";
    }

    public override void AwakeManual()
    {
        useCommonScreenUI = false;
        useCommonMicroGameUI = true;

        base.AwakeManual();

        m_GameCameraGO = modeGameCamera.gameObject;

        // The camera component is added at runtime onto the mode's existing camera object and
        // awakened by hand.
        m_Camera = m_GameCameraGO.AddComponent<rcMicroGameCameraBase>();
        m_Camera.WantPostProcessing = true;
        m_Camera.AwakeManual();
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        if( FullyActive == true )
        {
            // Logic pauses while a popup or holding screen is shown, but the camera below keeps
            // updating.
            if( commonScreenUI.PopupWindowActive == false && holdingScreenActive == false )
                RunLogic(zRealDT, zDT);
        }
        else
        {
            RunAutoTrans(zRealDT);
        }

        RunCameraLogic(zDT);
    }

    void RunLogic(float zRealDT, float zDT)
    {
        // The check runs before this frame's increment, so the end transition starts on the frame
        // after the timer reaches 6.
        if( m_GameTimer >= 6f )
        {
            StartAutoTrans_EndGame(true, false, rcModeBase.Mode.Screen_PlayRace);
        }

        // With the editor tweak set, the timer freezes and the game never ends on its own.
        if (gameController.EditorTweak_MicroGameNoEndGame == false)
            m_GameTimer += zRealDT;
    }

    void InitCamera()
    {
        m_Camera.Reset();
    }

    void RunCameraLogic(float zDT)
    {
        Vector4 targetSphere = BuildTargetBoundingSphere(3.5f, false, m_CamTargetVeh0, m_CamTargetVeh1);
        Vector3 targetCenter = new Vector3(targetSphere.x, targetSphere.y, targetSphere.z);

        Vector3 wantedTargetCenter = m_Camera.transform.position + m_Camera.transform.forward;
        // Eases the look point from one unit ahead of the camera toward the sphere centre; at zDT
        // 0.02 the factor is 0.05, closing 5% of the gap per frame.
        targetCenter = Vector3.Lerp(wantedTargetCenter, targetCenter, zDT * 2.5f);

        Vector3 fov_left; Vector3 fov_right;
        m_Camera.ComputeFovEdgesFromSphere(targetSphere, out fov_left, out fov_right);
        float wanted_fov = m_Camera.ComputeFovFromEdges(fov_left, fov_right);

        m_Camera.transform.forward = (targetCenter - m_Camera.transform.position).normalized;
        float dist = (targetCenter - m_Camera.transform.position).magnitude;

        // UpdateFirst runs before Zoom and FocusDistance are read, so the easing starts from the
        // camera's refreshed values.
        m_Camera.UpdateFirst();

        float z = m_Camera.Zoom;
        float distf = m_Camera.FocusDistance;

        m_CamWantedZoom = m_Camera.ComputeZoomFromFov(wanted_fov, dist);

        // Focus distance and zoom ease at a quarter of the look-point rate, about 1% per frame at
        // zDT 0.02.
        distf = Mathf.Lerp(distf, dist, zDT * 0.5f);
        z = Mathf.Lerp(z, m_CamWantedZoom, zDT * 0.5f);

        m_Camera.UpdateByZoom(z, distf);
        m_Camera.UpdateProjectionMatrix();
    }

    protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
    {
        PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.StartingGrid);

        rcMicroGameConfig_StartingGrid config = null;

        rcMicroGameConfigManager.MicroGameType wantedType = rcMicroGameConfigManager.MicroGameType.StartingGrid;
        bool useTutorial = rcTutorialController.Instance().IsTutorialComplete() == false;
        config = (rcMicroGameConfig_StartingGrid)GetWantedConfiguration(wantedType, useTutorial, zTrackLayout);

        // A config passed from the debug menu replaces the one chosen above, and the cross data is
        // cleared so it is not reused.
        if (zFromDebugMenu)
        {
            config = (rcMicroGameConfig_StartingGrid)gameController.GetCrossData("CONFIG");
            gameController.ClearCrossData();
        }

        modeGameObjectsContainer.gameObject.SetActive(true);
        gameController.ShowTrack(true);
        gameController.GameCamera = modeGameCamera;
        m_GameTimer = 0f;

        ConfigureMicroGame(config, m_Camera,
            rcObjectMgr.playerSettings.useSurfaceShadows, true, string.Empty);

        commonMicroGameUI.HideMessages(true);
        // Starts at the intro time scale and blends back to normal speed over the intro duration.
        gameController.SetGameTimeScale_Instant(rcMicroGameTweaks.common_IntroTimeScale);
        gameController.SetGameTimeScale_Target(1f, rcMicroGameTweaks.common_IntroDuration, rcMicroGameTweaks.common_IntroBlendTimeScale);

        // Registers the camera with the base mode; CleanupMicroGame clears this list.
        m_Cameras.Add(m_Camera);
        InitCamera();
    }

    protected override void CleanupMicroGame()
    {
        m_Cameras.Clear();
        // Restores Unity's default projection, since UpdateProjectionMatrix replaced it each
        // frame.
        m_Camera.GetComponent<Camera>().ResetProjectionMatrix();

        ReleaseMicroGame();
        modeGameObjectsContainer.gameObject.SetActive(false);
        gameController.ShowTrack(false);
    }

    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();
    }
}
