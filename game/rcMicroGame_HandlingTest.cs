/*
 * Runs the handling test micro game. Initialization turns on the mode's objects and track, sets
 * the game camera, resets a timer and applies the default config; cleanup releases the game and
 * hides them again. Each update either runs the timer logic while fully active and no popup or
 * holding screen is up, or advances the automatic transition. In both cases the camera is then
 * held straight above the first vehicle.
 */
using UnityEngine;

public class rcMicroGame_HandlingTest : rcModeBaseVehicles
{

    public rcMicroGameConfig	m_DefaultConfig;

    /// <summary>
    /// Advances on scaled time and only while RunLogic runs, so it pauses during popups and the
    /// holding screen.
    /// </summary>
    float gameTimer;

    // ================================================================================================
    protected override rcModeBase.Mode        GetMode()
    {
        return rcModeBase.Mode.MicroGame_HandlingTest;
    }

    protected override string        GetLayerName()
    {
        return "Layer_MicroGame_HandlingTest";
    }

    protected override string        GetMicroGameName()
    {
        return "HANDLING TEST";
    }

    public override void AwakeManual()
    {
        // Set before the base call so the flags are already in place when base.AwakeManual runs.
        useCommonScreenUI = false;
        useCommonMicroGameUI = true;
        base.AwakeManual();
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        if (FullyActive)
        {
            if (commonScreenUI.PopupWindowActive == false && holdingScreenActive == false)
            {
                RunLogic(zDT);
				
                if (m_ScreenSwipeDoneTrigger)
                {
                    // Applied every frame once the swipe trigger is set, so the time scale stays
                    // at 1.
                    gameController.SetGameTimeScale_Instant(1.0f);
                }
            }
        }
        else
        {
            // Real time is used so transitions keep moving whatever the game time scale is.
            RunAutoTrans(zRealDT);
        }

        UpdateCamera(zDT);
    }

    void UpdateCamera(float zDT)
    {
        // Needs at least one entry in m_Vehicles; the camera sits 40 units above it and a
        // 90-degree pitch looks straight down.
        modeGameCamera.transform.position = m_Vehicles[0].transform.position + new Vector3(0, 40, 0);
        modeGameCamera.transform.eulerAngles = new Vector3(90, 0, 0);
    }

    void RunLogic(float zDT)
    {
        // Tested before adding dt, so the end is triggered on the first frame that starts with
        // more than 5 seconds counted.
        if (gameTimer > 5 && !gameController.EditorTweak_MicroGameNoEndGame)
        {
            StartAutoTrans_EndGame(true, false);
        }

        gameTimer += zDT;
    }


    // ================================================================================================
    protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
    {
        modeGameObjectsContainer.gameObject.SetActive(true);
        gameController.ShowTrack(true);

        gameController.GameCamera = modeGameCamera;

        PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.MAX);

        gameTimer = 0.0f;

        ConfigureMicroGame(m_DefaultConfig, null, rcObjectMgr.playerSettings.useSurfaceShadows, true);
    }


    protected override void CleanupMicroGame()
    {
        // Released before the container is hidden.
        ReleaseMicroGame();

        modeGameObjectsContainer.gameObject.SetActive(false);
        gameController.ShowTrack(false);
    }
}
