/*
 * Runs a slipstream micro-game: the player's car follows a lead opponent and must swipe sideways
 * at the right distance to pass it. InitializeMicroGame first picks a configuration from the fixed
 * tutorial list, the regular selection or debug cross data. It then places the vehicles, finds the
 * master opponent and connects the player and AI slipstream input objects; it must run before
 * UpdateManual, which uses them. On each active frame, RunLogic turns stick or key input into a
 * lane side, lets the AI block or tuck in by writing its own side, and picks an end state.
 * calculateMessageToDisplay then records stats and shows the result, while a tutorial state
 * machine can pause play until a valid rightward swipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PrivoLor;

/// <summary>
/// Vehicle index 0 is treated as the player throughout. The AI of index 1 is cast and read for
/// track-position comparisons, while masterOpponent is located separately by its IsMasterOpponent
/// flag.
/// </summary>
public class rcMicroGame_SlipStream : rcModeBaseVehicles
{
    public static string LayerName = "Layer_MicroGame_SlipStream";
    /// <summary>
    /// Magnitude of the stick's x axis beyond which a swipe registers, so almost any sideways stick
    /// movement counts.
    /// </summary>
    private const float m_swipeDistance = 0.01f;
    /// <summary>
    /// On speedway tracks, if the player starts closer than this to the wall hit by a raycast to
    /// the right, the camera's sideways offset is forced to -1.
    /// </summary>
    private const float c_distToWallToUseLeftCam = 8f;
    private const float c_tutorialInstructionGraceDistance = 7f;

    /// <summary>
    /// Outcomes that RunLogic passes to calculateMessageToDisplay. Upgrade is never chosen by
    /// RunLogic; calculateMessageToDisplay may substitute it for BlockedTooEarly or
    /// NoOvertakeTooLate.
    /// </summary>
    public enum EndGameState
    {
        NoInput,
        Crash,
        Overtake,
        BlockedTooEarly,
        NoOvertakeTooLate,
        Upgrade
    }
    /// <summary>
    /// Tutorial pause states. Tutorial_PrePause2 waits until the cars are close enough, then
    /// RunLogic pauses the game and moves to Tutorial_Pause2. A mostly horizontal rightward swipe
    /// then resumes play and returns to Normal.
    /// </summary>
    private enum GameState
    {
        Normal,
        Tutorial_PrePause2,
        Tutorial_Pause2
    }
    /// <summary>
    /// Input stick registered in AwakeManual; RunLogic reads its axisX and axisY to detect swipes.
    /// </summary>
    private rcInputManager.Stick m_Stick = null;
    /// <summary>
    /// Slipstream input object shared with the player's vehicle input. RunLogic writes side (-1
    /// after a leftward swipe, 1 after a rightward one, 0 before any) and fills pl.isInFront and
    /// pl.slowTargetSpeedKPH.
    /// </summary>
    private rcVehicleInputSlipStream_FullAI.cInputSlipStream m_InputPlayer = null;
    /// <summary>
    /// Slipstream input object of vehicle 1's AI. RunLogic stores the distance to the player in
    /// ai.distToPlayer and sets side when the AI blocks or tucks in behind a passing player.
    /// </summary>
    private rcVehicleInputSlipStream_FullAI.cInputSlipStream m_InputAI = null;
    private rcMicroGameCameraBase m_Camera = null;
    private GameObject m_GameCameraGO = null;
    /// <summary>
    /// 0 lets m_CamRand0 choose the sideways camera shift; InitializeMicroGame sets -1 when the
    /// player starts near a speedway wall.
    /// </summary>
    private int m_camXOffsetOverride = 0;
    private rcVehicle_HModel masterOpponent = null;
    /// <summary>
    /// Limit in scaled game seconds, measured by GetGameTime. Once it passes, RunLogic ends the
    /// game by comparing track positions.
    /// </summary>
    private float m_maxGameTime;
    private const float c_CamHeight = 2f;
    private const float c_CamDistFromPlayer = 5f;
    private const float c_CamXOffset = 2f;
    private bool m_IsCamAttachedToVehicle = false;
    private const float c_CamTargetHeight = 0.4f;
    /// <summary>
    /// The -999 values are placeholders until the camera code computes real values each frame.
    /// </summary>
    private float m_CamWantedFocusDistance = -999f;
    private float m_CamWantedZoom = -999f;
    /// <summary>
    /// Each is randomly -1 or 1 in InitCamera. m_CamRand0 picks the side of the sideways camera
    /// shifts and m_CamRand1 picks the direction of the roll tilt.
    /// </summary>
    private int m_CamRand0 = 1;
    private int m_CamRand1 = 1;
    private bool m_DidSwipeReminder = false;
    private bool m_DoCamStatic = false;
    private bool m_DoCamInstanceZoom = false;
    /// <summary>
    /// Vehicle indices passed to BuildTargetBoundingSphere, so the camera frames the player and
    /// vehicle 1 by default.
    /// </summary>
    private int m_CamTargetVeh0 = 0;
    private int m_CamTargetVeh1 = 1;
    /// <summary>
    /// Set on the first RunLogic frame rather than at initialization, so intro time before the
    /// logic runs is not counted.
    /// </summary>
    private float timeGameStarted;
    private bool setRealTimeGameStarted = false;
    private float m_CanBlockTimer = 0f;
    private float m_BlockDelayTimer = 0f;
    /// <summary>
    /// Side the player swiped while still behind and more than 20 units away. Once the gap exceeds
    /// m_distAIBlock, the AI moves to this side to block.
    /// </summary>
    private int m_WantBlockOnSide = 0;
    /// <summary>
    /// Set when the AI moves to block; on the next RunLogic frame it ends the game as
    /// BlockedTooEarly.
    /// </summary>
    private bool m_HasAIBlocked = false;
    /// <summary>
    /// Separates NoInput from the other failure outcomes when the game ends.
    /// </summary>
    private bool m_hasPlayerSwiped = false;
    /// <summary>
    /// Shortens at 10 units per second while the master opponent has any collisions, otherwise it
    /// resets to optimumDistance.
    /// </summary>
    private float m_MasterOppLightBeamLength = 0f;
    private rcRtmTrail[] m_MasterOppLightBeams = null;
    private GameState m_gameState = GameState.Normal;

    private const int m_SuccessFactor = 100;
    /// <summary>
    /// Seconds the game keeps running after an outcome is decided, before the end transition
    /// starts. It is also passed as the delay for the timeout transition.
    /// </summary>
    private const int m_TimeToPlayAfterGameEnd = 2;
    private bool m_TutorialRunning = false;
    /// <summary>
    /// Distance looked up from the configuration name. It sets the light-beam length, and plus
    /// getDistanceModifierForSwipe it gives the distance that triggers the swipe prompt.
    /// </summary>
    private float optimumDistance;
    private bool m_shownTutorialMessage = false;
    /// <summary>
    /// One of three localised win titles, picked at random in warmUpFonts.
    /// </summary>
    private string m_winMessage;

    private GameObject m_slipstreamDistanceLabelGO;

    rcMicroGameConfig_SlipStream currentConfig;
    /// <summary>
    /// warmUpFonts clears this after showing every message once. The first UpdateManual frame then
    /// hides the messages and sets the flag again.
    /// </summary>
    bool m_warmedUpFont;
    /// <summary>
    /// Once true, RunLogic returns without doing anything, including reading input.
    /// </summary>
    bool m_startedTransition;
    float m_slowMoTimer;
    /// <summary>
    /// When true the outcome is fixed, and RunLogic only waits m_TimeToPlayAfterGameEnd past
    /// m_gameEndedTime before calling StartAutoTrans_EndGame.
    /// </summary>
    bool m_gameOver = false;
    bool m_gameSuccess;
    float m_gameEndedTime;

    /// <summary>
    /// Gap beyond which the AI will carry out a requested block: 25 by default, or optimumDistance
    /// plus 7.5 in tutorial races after the first.
    /// </summary>
    float m_distAIBlock;
    /// <summary>
    /// The player must be in front and at least this far from the opponent before the AI copies the
    /// player's side: 7 for an oversized opponent, otherwise 5.
    /// </summary>
    float m_distBeforeAICanTuckIn;

    /// <summary>
    /// Real seconds counted by runTutorialPause toward m_initialPauseTime.
    /// </summary>
    private float m_initialPauseTimer;
    public float Dbg_UpgradeVal = -0.5f;
    [SerializeField]
    private float m_CamZoomMul = 1f;
    [SerializeField]
    private bool m_DoCamPivotAroundPlayer = true;
    [SerializeField]
    private bool m_DoCamHalfXMovement = true;
    [SerializeField]
    private bool m_DoCamOffset = true;
    [SerializeField]
    private bool m_DoCamTilt = true;

    /// <summary>
    /// Index into s_tutorialConfigs for sponsor trial races. Race 0 on the first sponsor trial uses
    /// the paused tutorial; races after 0 get extra time and a distance-based block gap. Because
    /// the field is static, its value persists across instances.
    /// </summary>
    public static int s_TutorialRaceNumber = 0;
    /// <summary>
    /// Configuration names looked up by GetConfigByName. s_TutorialRaceNumber must stay within 0 to
    /// 5, or the array access throws.
    /// </summary>
    private static string[] s_tutorialConfigs = new string[] { "TRIAL1_EVENT01 sec1_1NComp_EASY",
                                                               "TRIAL1_EVENT05 sec3_1FComp_XX_EASY",
                                                               "TRIAL2_EVENT06 sec4_2NComp_LEBack_X_EASY",
                                                               "TRIAL2_EVENT10 sec1_3NLComp_RABack_RHBack_EASY",
                                                               "TRIAL2_EVENT12 sec2_1FComp_X_EASY",
                                                               "TRIAL2_EVENT_A sec3_3NBack_LFBack_RBBack"
    };

    /// <summary>
    /// Real-time seconds runTutorialPause waits before resuming.
    /// </summary>
    private float m_initialPauseTime = 1.5f;


    protected override rcModeBase.Mode GetMode()
    {
        return Mode.MicroGame_SlipStream;
    }

    protected override string GetLayerName()
    {
        return LayerName;

    }

    protected override string GetMicroGameName()
    {
        return "SLIP STREAM";
    }

    /// <summary>
    /// Turns off the common screen UI and turns on the micro-game UI before calling the base setup.
    /// It then registers an input stick and adds the micro-game camera component to the mode
    /// camera, with post-processing enabled before that component's AwakeManual.
    /// </summary>
    public override void AwakeManual()
    {
        useCommonScreenUI = false;
        useCommonMicroGameUI = true;

        base.AwakeManual();

        m_Stick = gameController.InputManager.RegStick();

        m_GameCameraGO = modeGameCamera.gameObject;
        m_Camera = m_GameCameraGO.AddComponent<rcMicroGameCameraBase>();
        m_Camera.WantPostProcessing = true;
        m_Camera.AwakeManual();
    }

    /// <summary>
    /// Adds real (unscaled) frame time. After 1.5 seconds it calls Pause with false, the
    /// counterpart of the Pause(true, ...) call in RunLogic, and moves to Tutorial_PrePause2 so the
    /// distance check can pause again.
    /// </summary>
    private void runTutorialPause()
    {
        m_initialPauseTimer += rcGameController.TimeRealDT;
        if (m_initialPauseTimer > m_initialPauseTime)
        {
            gameController.Pause(false, true, AudioPauseStyle.Silence);
            m_gameState = GameState.Tutorial_PrePause2;
        }
    }

    /// <summary>
    /// Skips everything while the pause screen is shown. When fully active with no popup or holding
    /// screen, it runs the start-message and game logic; when a popup is fully shown, it waits for
    /// the tutorial confirm button. While not fully active it runs the automatic transition. The
    /// camera and light beams update on every frame that is not on the pause screen, including
    /// during transitions.
    /// </summary>
    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        if (rcModeBaseVehicles.DisplayingPauseScreen)
        {
            return;
        }

        // First frame after warmUpFonts: hides the message it showed.
        if (!m_warmedUpFont)
        {
            commonMicroGameUI.HideMessages(true);
            m_warmedUpFont = true;
        }

        if (FullyActive)
        {
            if (!commonMicroGameUI.PopupWindowActive)
            {
                if (!holdingScreenActive)
                {
                    UpdateStartMessage();
                    RunLogic(zDT);
                }
            }
            else if (commonMicroGameUI.PopupWindowFullyActive)
            {                
                // Confirming the tutorial popup restores the engine volume saved in volume, calls
                // Pause with false and starts waiting for the swipe trigger distance.
                if (commonMicroGameUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
                {
                    commonMicroGameUI.DismissPopupWindow();
                    rcObjectMgr.eventMgr.SetSubmixVolume(rcAction.AudioType.CarEngine, volume);
                    gameController.Pause(false, true, AudioPauseStyle.Silence);
                    m_gameState = GameState.Tutorial_PrePause2;                   
                }                
            }
        }
        else
        {
            RunAutoTrans(zRealDT);
        }

        RunCameraLogic(zDT);

        RumLightBeamLogic(zDT);
    }

    void showStartMessages()
    {
    }

    /// <summary>
    /// Once the game controller reports TimeScaleTriggerAtDst, a running tutorial has its finger
    /// animation and messages cleared. Messages are unhidden again only after the tutorial
    /// championship is complete, and this check repeats every frame.
    /// </summary>
    void UpdateStartMessage()
    {
        if (gameController.TimeScaleTriggerAtDst)
        {
            if (m_TutorialRunning)
            {
                rcTutorialFinger.StopFingerAnim();
                commonMicroGameUI.microgameTutorialMessage.gameObject.SetActive(false);
                commonMicroGameUI.HideMessages(true);
            }

            if (rcTutorialController.Instance().IsTutorialChampionshipComplete())
            {
                commonMicroGameUI.HideMessages(false);
            }
        }
    }

    /// <summary>
    /// Counts vehicles from index 1 upward that the player is ahead of by CentreTrackTimeM,
    /// skipping vehicles marked excluded or far away, with backmarkers counted apart. Example: the
    /// player is ahead of one rival and one backmarker, and a third vehicle is far away. Then
    /// NumRivalsOvertaken, NumBackmarkersOvertaken and NumRivalsOvertakenInSlipstream each rise by
    /// 1, and 1 is cached.
    /// </summary>
    protected void getNumCarsOvertaken()
    {
        int numOvertakenRegular = 0;
        int numOvertakenBackmarkers = 0;

        for (int i = 1; i < m_Vehicles.Count; ++i)
        {
            if (m_Vehicles[i].ExcludeFromXPCalcs || m_Vehicles[i].IsFarAway)
            {
                continue;
            }
            // The explicit cast throws InvalidCastException if any counted vehicle's AI is not an
            // rcFullVehicleAI.
            rcFullVehicleAI rivalAI = (rcFullVehicleAI)m_Vehicles[i].VehicleAI;

            if (playerFullVehicleAI.CentreTrackTimeM > rivalAI.CentreTrackTimeM)
            {
                if (m_Vehicles[i].IsBackMarker)
                {
                    ++numOvertakenBackmarkers;
                }
                else
                {
                    ++numOvertakenRegular;
                }
            }
        }

        rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertaken, numOvertakenRegular);
        rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBackmarkersOvertaken, numOvertakenBackmarkers);
        rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertakenInSlipstream, numOvertakenRegular);
        cacheNumCarsOvertaken(numOvertakenRegular);
    }

    /// <summary>
    /// Uses scaled Time.time, so slow-motion time scales stretch the real duration of the game.
    /// </summary>
    private float GetGameTime()
    {
        return Time.time - timeGameStarted;
    }

    /// <summary>
    /// Runs once per active frame. It decides an outcome, turns input into lane sides for both
    /// cars, and drives the tutorial prompts. Branch order matters: the timeout check comes first,
    /// then crashes with other cars, collisions with the master opponent, an AI block, and finally
    /// the overtake test.
    /// </summary>
    private void RunLogic(float zDT)
    {
        if (setRealTimeGameStarted == false)
        {
            setRealTimeGameStarted = true;
            timeGameStarted = Time.time;
        }

        // In a tutorial, shows the wait prompt once, 0.5 game seconds after the logic starts.
        if (m_TutorialRunning && GetGameTime() > 0.5f && !m_shownTutorialMessage)
        {
            commonMicroGameUI.microgamePromptMessage.text = m_localisedMsgWait;
            commonMicroGameUI.microgamePromptMessage.gameObject.SetActive(true);
            m_shownTutorialMessage = true;
        }

        if (m_startedTransition == false)
        {
            if (m_gameOver == false)
            {
                // Timeout ends the game at once with a delayed transition. The result is a win if
                // the player is ahead of vehicle 1 in track position; otherwise NoInput if the
                // player never swiped, else BlockedTooEarly.
                if (GetGameTime() > m_maxGameTime && !gameController.EditorTweak_MicroGameNoEndGame)
                {
                    rcFullVehicleAI masterOppVehicleAI = (rcFullVehicleAI)m_Vehicles[1].VehicleAI;
                    bool playerWon = playerFullVehicleAI.CentreTrackTimeM > masterOppVehicleAI.CentreTrackTimeM;
                    bool hasPlayerCrashed = m_Vehicles[0].Crashed;

                    getNumCarsOvertaken();

                    StartAutoTrans_EndGameDelay(playerWon, hasPlayerCrashed, m_TimeToPlayAfterGameEnd, Mode.Screen_PlayRace);
                    foreach (GameObject backmarkerLabel in m_backmarkerLabels)
                        backmarkerLabel.SetActive(false);
                    m_startedTransition = true;

                    if (playerWon)
                    {
                        calculateMessageToDisplay(EndGameState.Overtake);
                    }
                    else if (m_hasPlayerSwiped == false)
                    {
                        calculateMessageToDisplay(EndGameState.NoInput);
                    }
                    else
                    {
                        calculateMessageToDisplay(EndGameState.BlockedTooEarly);
                    }
                }
                else if (m_Vehicles[0].NumCollisionsOtherOpponents + m_Vehicles[0].NumCollisionsBackMarkers > 0)
                {
                    // Any collision with a non-master opponent or a backmarker ends the game as a
                    // crash.
                    m_gameOver = true;
                    m_gameSuccess = false;
                    m_gameEndedTime = GetGameTime();
                    calculateMessageToDisplay(EndGameState.Crash);
                    foreach (GameObject backmarkerLabel in m_backmarkerLabels)
                        backmarkerLabel.SetActive(false);
                    rcVehicle_HModel.SetMicroGameAudioState(false);
                }
                else if (m_Vehicles[0].NumCollisionsMasterOpponent > 0)
                {
                    // Touching the master opponent is reported as NoOvertakeTooLate if the player
                    // had swiped, otherwise as NoInput.
                    m_gameOver = true;
                    m_gameSuccess = false;
                    m_gameEndedTime = GetGameTime();
                    EndGameState endGameState = m_hasPlayerSwiped ? EndGameState.NoOvertakeTooLate : EndGameState.NoInput;
                    calculateMessageToDisplay(endGameState);
                    foreach (GameObject backmarkerLabel in m_backmarkerLabels)
                        backmarkerLabel.SetActive(false);
                    rcVehicle_HModel.SetMicroGameAudioState(false);
                }
                else if (m_HasAIBlocked)
                {
                    // m_HasAIBlocked was set by the block step on an earlier frame.
                    m_gameOver = true;
                    m_gameSuccess = false;
                    m_gameEndedTime = GetGameTime();
                    calculateMessageToDisplay(EndGameState.BlockedTooEarly);
                    foreach (GameObject backmarkerLabel in m_backmarkerLabels)
                        backmarkerLabel.SetActive(false);
                    rcVehicle_HModel.SetMicroGameAudioState(false);
                }
                else
                {
                    rcFullVehicleAI masterOppVehicleAI = (rcFullVehicleAI)m_Vehicles[1].VehicleAI;
                    if (playerFullVehicleAI.CentreTrackTimeM > masterOppVehicleAI.CentreTrackTimeM + m_SuccessFactor && playerFullVehicleAI.CentreTrackTimeM - masterOppVehicleAI.CentreTrackTimeM < 100)
                    {
                        getNumCarsOvertaken();
                        m_gameOver = true;
                        m_gameSuccess = true;
                        m_gameEndedTime = GetGameTime();
                        calculateMessageToDisplay(EndGameState.Overtake);
                        foreach (GameObject backmarkerLabel in m_backmarkerLabels)
                            backmarkerLabel.SetActive(false);
                        // Audio state is set true only on this success path; each failure path
                        // sets it false.
                        rcVehicle_HModel.SetMicroGameAudioState(true);
                    }
                }
            }
            else
            {
                if (GetGameTime() > m_gameEndedTime + m_TimeToPlayAfterGameEnd)
                {
                    bool playerCrashed = m_Vehicles[0].Crashed;
                    StartAutoTrans_EndGame(m_gameSuccess, playerCrashed, Mode.Screen_PlayRace);
                }
            }

            // Refreshed every frame, even after an outcome, because the AI and player inputs and
            // getDistanceBetweenCars read these values.
            m_InputAI.ai.distToPlayer = Vector3.Distance(masterOpponent.transform.position, m_Vehicles[0].transform.position);
            m_InputPlayer.pl.isInFront = IsPlayerCarInFront(masterOpponent);

            // During Tutorial_PrePause2, swipes are ignored until the game has paused for the
            // instruction.
            bool proceed = m_gameState == GameState.Tutorial_Pause2 || m_gameState == GameState.Normal;

            // Only the first swipe counts: once side is non-zero, input is not read again. Only
            // the tutorial check below resets it.
            if (m_InputPlayer.side == 0 && proceed)
            {

                // The rightward check runs second, so if both directions register in one frame the
                // player ends up on side 1. Example: axisX -0.5 gives side -1.
                if (m_Stick.axisX < -m_swipeDistance || Input.GetKeyDown("a"))
                {
                    m_hasPlayerSwiped = true;
                    m_InputPlayer.side = -1;
                }
                if (m_Stick.axisX > m_swipeDistance || Input.GetKeyDown("d"))
                {
                    m_hasPlayerSwiped = true;
                    m_InputPlayer.side = 1;
                }


                // While paused, only a rightward swipe whose x axis times 0.8 beats the y axis is
                // accepted. Example: x 0.5 and y 0.3 give 0.4 > 0.3, accepted; y 0.45 is rejected
                // and side goes back to 0. A 'd' key press with the stick at rest gives 0 > 0 and
                // is rejected.
                if (m_gameState == GameState.Tutorial_Pause2)
                {
                    if (m_InputPlayer.side == 1 && Mathf.Abs(m_Stick.axisX) * 0.8f > Mathf.Abs(m_Stick.axisY))
                    {
                        // Restores the engine volume muted when the pause began, calls Pause with
                        // false and hides the instruction.
                        m_gameState = GameState.Normal;
                        
                        rcObjectMgr.eventMgr.SetSubmixVolume(rcAction.AudioType.CarEngine, volume);

                        gameController.Pause(false, true, AudioPauseStyle.Silence);
                        commonMicroGameUI.microgameTutorialMessage.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_InputPlayer.side = 0;
                    }
                }

                if (m_InputPlayer.side != 0)
                {
                    rcTutorialFinger.StopFingerAnim();
                }
            }

            // A swipe made while the player is behind and more than 20 units away becomes a
            // request for the AI to block on that side.
            if (m_InputPlayer.pl.isInFront == false && m_InputAI.ai.distToPlayer > 20f)
            {
                if (m_InputPlayer.side != 0)
                {
                    m_WantBlockOnSide = m_InputPlayer.side;
                }
                m_CanBlockTimer -= zDT;
            }

            // While the player leads, the player's slow target speed follows the opponent's target
            // speed.
            if (m_InputPlayer.pl.isInFront)
            {
                rcFullVehicleAI masterOppVehicleAI = (rcFullVehicleAI)m_Vehicles[1].VehicleAI;
                m_InputPlayer.pl.slowTargetSpeedKPH = masterOppVehicleAI.GetTargetSpeedKPH();
            }

            // Blocking happens only when vehicle 1 is not a backmarker. The AI switches side once
            // the gap exceeds m_distAIBlock, and setting m_HasAIBlocked ends the game on the next
            // frame.
            if (m_WantBlockOnSide != 0 && ((m_Vehicles[1].IsBackMarker == false)))
            {
                if (m_InputAI.ai.distToPlayer > m_distAIBlock)
                {
                    m_InputAI.side = m_WantBlockOnSide;
                    m_HasAIBlocked = true;
                }
                m_BlockDelayTimer += zDT;
            }

            // When the player has swiped, is in front and is at least m_distBeforeAICanTuckIn
            // away, an AI that has not yet chosen a side follows the player into the same side.
            if (m_InputPlayer.side != 0 && m_InputAI.side == 0 && m_InputPlayer.pl.isInFront && m_InputAI.ai.distToPlayer >= m_distBeforeAICanTuckIn)
            {
                m_InputAI.side = m_InputPlayer.side;
            }

            // First tutorial race: when the gap drops below optimumDistance + 7, it hides the
            // prompt, saves and mutes the engine submix volume, pauses with HyperReal audio and
            // shows the swipe instruction with a finger animation that loops indefinitely.
            if (m_gameState == GameState.Tutorial_PrePause2)
            {
                float cameraTriggerDistance = optimumDistance + getDistanceModifierForSwipe();

                if (getDistanceBetweenCars() < cameraTriggerDistance)
                {
                    commonMicroGameUI.microgamePromptMessage.gameObject.SetActive(false);
                    volume = rcObjectMgr.eventMgr.GetSubmixVolume(rcAction.AudioType.CarEngine);
                    rcObjectMgr.eventMgr.SetSubmixVolume(rcAction.AudioType.CarEngine, 0);
                    gameController.Pause(true,  true, AudioPauseStyle.HyperReal);
                    m_gameState = GameState.Tutorial_Pause2;

                    commonMicroGameUI.microgameTutorialMessage.text = m_localisedRaceTutorial;
                    rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.Swipe, int.MaxValue);
                }
            }
            else if (rcTutorialController.Instance().IsSponsorTrialRace())
            {
                // Other sponsor trial races show the swipe finger animation once, without pausing,
                // at the same trigger distance.
                float cameraTriggerDistance = optimumDistance + getDistanceModifierForSwipe();
                if (getDistanceBetweenCars() < cameraTriggerDistance && !m_DidSwipeReminder)
                {
                    commonMicroGameUI.microgamePromptMessage.gameObject.SetActive(false);
                    m_DidSwipeReminder = true;

                    rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.SwipeNoPause, 1);
                }
            }
            else if (getDistanceBetweenCars() < optimumDistance && !m_DidSwipeReminder)
            {
                // All other races only stop the finger animation, once, when the gap drops below
                // optimumDistance.
                m_DidSwipeReminder = true;
                rcTutorialFinger.StopFingerAnim();
            }
        }
    }

    /// <summary>
    /// Sets every rcRtmTrail found under the master opponent to the shared beam length.
    /// </summary>
    void RumLightBeamLogic(float zDT)
    {
        if (masterOpponent.NumCollisions != 0)
        {
            // Example: a length of 12 with zDT 0.1 becomes 11, and reaches 0 after 1.2 seconds of
            // collision.
            m_MasterOppLightBeamLength = Mathf.Max(0, m_MasterOppLightBeamLength - zDT * 10);
        }
        else
        {
            m_MasterOppLightBeamLength = optimumDistance;
        }

        for (int i = 0; i != m_MasterOppLightBeams.Length; ++i)
        {
            m_MasterOppLightBeams[i].Length = m_MasterOppLightBeamLength;
        }
    }

    /// <summary>
    /// Places the camera 1.8 units up and 5 units along world +z from the player, rotated to face
    /// back toward it. It marks the camera as attached, picks the two random signs and resets the
    /// camera.
    /// </summary>
    void InitCamera()
    {
        m_GameCameraGO.transform.position = m_Vehicles[0].transform.position + new Vector3(0, 1.8f, c_CamDistFromPlayer);
        m_GameCameraGO.transform.rotation = Quaternion.Euler(25, 180, 8f);

        m_IsCamAttachedToVehicle = true;

        m_CamRand0 = UnityEngine.Random.Range(0f, 1f) < 0.5f ? -1 : 1;
        m_CamRand1 = UnityEngine.Random.Range(0f, 1f) < 0.5f ? -1 : 1;

        m_Camera.Reset();
    }
    /// <summary>
    /// When attached, the camera is positioned each frame relative to the player and opponent. It
    /// is then aimed 0.4 units above the centre of a 3.5-radius bounding sphere around the two
    /// target vehicles, and its zoom is fitted to that sphere.
    /// </summary>
    void RunCameraLogic(float zDT)
    {
        if (m_DoCamStatic)
        {
            RunCameraLogic_Static(zDT);
            return;
        }

        Vector3 playerPos = m_Vehicles[0].transform.position;
        Vector3 oppPos = masterOpponent.transform.position;

        if (m_IsCamAttachedToVehicle)
        {
            if (m_DoCamPivotAroundPlayer)
            {
                // Example with the player at the origin facing +z, the opponent at (0,0,5) and
                // m_CamRand0 = 1: the offset adds +2 along right, the half shift adds -1, stepping
                // back along lookDir gives z -2.5, y becomes 2, and the step back along forward
                // ends at (1, 2, -5).
                float driftFactor = 0.5f;
                float dist = 5;
                Vector3 fromPlayerToOpp = oppPos - playerPos;
                Vector3 lookDir = fromPlayerToOpp.normalized;
                Vector3 posCenter = playerPos;

                if (m_DoCamOffset)
                {
                    float dzToOpp = 5f;
                    float dz = oppPos.z - playerPos.z;
                    dz = Mathf.Clamp01(dz / dzToOpp);
                    dz = m_CamRand0 > 0 ? dz : -dz;

                    posCenter += m_Vehicles[0].transform.right * 2 * dz;
                }
                if (m_DoCamHalfXMovement)
                {
                    float dx = m_camXOffsetOverride;
                    if (dx == 0)
                    {
                        dx = m_CamRand0 > 0 ? -1 : 1;
                    }
                    posCenter += m_Vehicles[0].transform.right * dx;
                }

                posCenter += -lookDir * dist * driftFactor;
                posCenter.y = playerPos.y + c_CamHeight;
                posCenter += m_Vehicles[0].transform.forward * -dist * (1 - driftFactor);

                m_Camera.transform.position = posCenter;
            }
            else
            {
                m_Camera.transform.position = playerPos + new Vector3(0, c_CamHeight, -c_CamDistFromPlayer);
            }

            // Pressing 'r' or a player crash detaches the camera. From then on the camera stops
            // following and only turns and zooms smoothly.
            if (Input.GetKeyDown("r"))
            {
                m_IsCamAttachedToVehicle = false;
            }
            if (m_Vehicles[0].Crashed)
            {
                m_IsCamAttachedToVehicle = false;
            }
            // Matches the camera rigidbody's velocity to the player's so it moves with the car
            // between frames.
            m_Camera.RBody.velocity = m_Vehicles[0].Velocity;
        }

        Vector4 boundingSphere = BuildTargetBoundingSphere(3.5f, false, m_CamTargetVeh0, m_CamTargetVeh1);
        Vector3 targetCenter = new Vector3(boundingSphere.x, boundingSphere.y, boundingSphere.z);
        targetCenter.y += c_CamTargetHeight;

        Vector3 lookEdge0, lookEdge1;
        m_Camera.ComputeFovEdgesFromSphere(boundingSphere, out lookEdge0, out lookEdge1);
        float wantedFov = m_Camera.ComputeFovFromEdges(lookEdge0, lookEdge1);

        m_Camera.transform.forward = (targetCenter - m_Camera.transform.position).normalized;

        if (m_DoCamTilt)
        {
            Vector3 eu = m_Camera.transform.eulerAngles;
            eu.z = m_CamRand1 > 0 ? 8 : -8;
            m_Camera.transform.eulerAngles = eu;
        }

        float wantedFocusDistance = (targetCenter - m_Camera.transform.position).magnitude;

        // UpdateFirst runs before Zoom and FocusDistance are read, so the values below are this
        // frame's current ones.
        m_Camera.UpdateFirst();

        float usedZoom = m_Camera.Zoom;
        float usedFocusDistance = m_Camera.FocusDistance;

        m_CamWantedZoom = m_Camera.ComputeZoomFromFov(wantedFov, wantedFocusDistance);

        // While attached, the current zoom and focus stay as they are. Once detached, they ease
        // toward the wanted values at rate zDT * 0.5; for example, zDT 0.02 closes 1% of the gap
        // per frame.
        if (!m_IsCamAttachedToVehicle)
        {
            usedFocusDistance = Mathf.Lerp(usedFocusDistance, wantedFocusDistance, zDT * 0.5f);
            usedZoom = Mathf.Lerp(usedZoom, m_CamWantedZoom, zDT * 0.5f);
        }

        m_Camera.UpdateByZoom(usedZoom, usedFocusDistance);
        m_Camera.UpdateProjectionMatrix();
    }

    /// <summary>
    /// Alternative camera fixed at world (0, 2, 0). It frames a 2.3-radius sphere and either jumps
    /// to the wanted zoom or eases at rate zDT * 5.5, and the result is scaled by m_CamZoomMul.
    /// </summary>
    void RunCameraLogic_Static(float zDT)
    {
        m_Camera.transform.position = new Vector3(0, c_CamHeight, 0);

        Vector4 boundingSphere = BuildTargetBoundingSphere(2.3f, true, m_CamTargetVeh0, m_CamTargetVeh1);
        Vector3 targetCenter = new Vector3(boundingSphere.x, boundingSphere.y, boundingSphere.z);

        Vector3 lookEdge0, lookEdge1;
        m_Camera.ComputeFovEdgesFromSphere(boundingSphere, out lookEdge0, out lookEdge1);
        float wantedFov = m_Camera.ComputeFovFromEdges(lookEdge0, lookEdge1);

        m_Camera.transform.forward = (targetCenter - m_Camera.transform.position).normalized;

        if (m_DoCamTilt)
        {
            Vector3 eu = m_Camera.transform.eulerAngles;
            eu.z = 8;
            m_Camera.transform.eulerAngles = eu;
        }

        m_Camera.UpdateFirst();

        float usedFocusDistance = m_Camera.FocusDistance;
        float usedZoom = m_Camera.Zoom;

        m_CamWantedFocusDistance = (targetCenter - m_Camera.transform.position).magnitude;
        m_CamWantedZoom = m_Camera.ComputeZoomFromFov(wantedFov, usedFocusDistance);

        if (m_DoCamInstanceZoom)
        {
            usedFocusDistance = m_CamWantedFocusDistance;
            usedZoom = m_CamWantedZoom;
        }
        else
        {
            usedFocusDistance = Mathf.Lerp(usedFocusDistance, m_CamWantedFocusDistance, zDT * 5.5f);
            usedZoom = Mathf.Lerp(usedZoom, m_CamWantedZoom, zDT * 5.5f);
        }

        m_Camera.UpdateByZoom(usedZoom * m_CamZoomMul, usedFocusDistance);
        m_Camera.UpdateProjectionMatrix();
    }

    /// <summary>
    /// Stats are recorded from the state as passed in, before any substitution. A blocked or
    /// too-late result may be replaced by Upgrade depending on s_VehUpgradeMod: below 0.15 there is
    /// a 70% chance, below 0.375 a 50% chance, otherwise never. The final state picks the message,
    /// and its name is stored for analytics.
    /// </summary>
    void calculateMessageToDisplay(EndGameState state)
    {
        rcTutorialFinger.StopFingerAnim();
        if (state == EndGameState.Overtake)
        {
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumSlipstreamsWon, 1);
        }
        else
        {
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumSlipstreamsLost, 1);
        }
        if (state == EndGameState.Crash)
        {
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumCrashes, 1);
        }

        if (state == EndGameState.BlockedTooEarly || state == EndGameState.NoOvertakeTooLate)
        {
            if (rcPlaceable_Vehicle.s_VehUpgradeMod < 0.15f)
            {
                // Seeding with whole seconds of Time.time means that calls within the same second
                // draw the same value.
                UnityEngine.Random.seed = (int)Time.time;
                float val = UnityEngine.Random.value;
                if (val < 0.7f)
                {
                    state = EndGameState.Upgrade;
                }
            }
            else if (rcPlaceable_Vehicle.s_VehUpgradeMod < 0.375f)
            {
                UnityEngine.Random.seed = (int)Time.time;
                float val = UnityEngine.Random.value;
                if (val < 0.5f)
                {
                    state = EndGameState.Upgrade;
                }
            }
        }



        switch (state)
        {
            case EndGameState.Overtake:
                commonMicroGameUI.ShowMessage(m_winMessage, rcMicrogame_Common_UISettings.TitleTextStyle.Success, true, true);
                break;
            case EndGameState.NoInput:
                commonMicroGameUI.ShowMessage(m_localisedRaceNoSwipe, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
            case EndGameState.Crash:
                commonMicroGameUI.ShowMessage(m_localisedRaceCrash, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
            case EndGameState.BlockedTooEarly:
                commonMicroGameUI.ShowMessage(m_localisedRaceEarly, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
            case EndGameState.NoOvertakeTooLate:
                commonMicroGameUI.ShowMessage(m_localisedRaceLate, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                break;
            case EndGameState.Upgrade:
                commonMicroGameUI.ShowMessage(m_localisedRaceUpgrade, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
                // Upgrade also increments the advice counter that tracks too little power.
                rcObjectMgr.randomAdviceManager.IncrementPowerTooLow();
                break;
        }

        // Stores the final state's name, so a substituted result is recorded as "Upgrade".
        analyticsMessage = state.ToString();
    }

    /// <summary>
    /// Resets per-run state, chooses the configuration, builds the scene through
    /// ConfigureMicroGame, then finds the master opponent. After that it sets up the wall-based
    /// camera offset, light beams, the distance label, input objects, timings and the intro time
    /// scale, and finally initialises the camera.
    /// </summary>
    protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
    {
        rcObjectMgr.playerSettings.ResetChallengesChangedFlag();

        m_shownTutorialMessage = false;
        PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.Slipstream);
        m_DidSwipeReminder = false;

        m_gameState = GameState.Normal;

        rcMicroGameConfig_SlipStream wantedConfig = null;
        bool tutorialOverride = false;
        if (!tutorialOverride)
        {
            // Sponsor trial races take their configuration from s_tutorialConfigs. On the first
            // sponsor trial tutorial, race 0 starts in the paused-tutorial state and marks the
            // slipstream tutorial as seen.
            if (rcTutorialController.Instance().IsSponsorTrialRace())
            {
                if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1))
                {
                    if (s_TutorialRaceNumber == 0)
                    {
                        m_gameState = GameState.Tutorial_PrePause2;
                        rcTutorialController.Instance().HasSeenSlipstreamTutorial = true;
                    }
                    else if (!rcTutorialController.Instance().IsSponsorTrialRace())
                    {
                        rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.StaticSwipeFinger, int.MaxValue);
                    }
                    m_TutorialRunning = true;
                }

                wantedConfig = (rcMicroGameConfig_SlipStream)rcMicroGameConfigManager.Instance().GetConfigByName(rcMicroGameConfigManager.MicroGameType.Slipstream, s_tutorialConfigs[s_TutorialRaceNumber]);
            }
            else
            {
                // Other races use the regular configuration selection, flagged as a tutorial run
                // until the tutorial is complete, and show the static swipe finger.
                bool bTutorialRun = rcTutorialController.Instance().IsTutorialComplete() == false;

                wantedConfig = (rcMicroGameConfig_SlipStream)GetWantedConfiguration(rcMicroGameConfigManager.MicroGameType.Slipstream, bTutorialRun, zTrackLayout, -1);

                if (!rcTutorialController.Instance().IsSponsorTrialRace())
                {
                    rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.StaticSwipeFinger, int.MaxValue);
                }
                m_TutorialRunning = false;
            }
        }
        // Launching from the debug menu replaces the chosen configuration with the "CONFIG" cross
        // data, which is then cleared.
        if (zFromDebugMenu)
        {
            wantedConfig = (rcMicroGameConfig_SlipStream)gameController.GetCrossData("CONFIG");
            gameController.ClearCrossData();

        }

        modeGameObjectsContainer.gameObject.SetActive(true);
        gameController.ShowTrack(true);
        gameController.GameCamera = modeGameCamera;
        m_Stick.EnableTouch();

        // Clears timers and flags so a replay starts from the same state as a first run.
        setRealTimeGameStarted = false;
        m_CanBlockTimer = rcMicroGameTweaks.slipStream_AICanBlockTime;
        m_BlockDelayTimer = 0;
        m_WantBlockOnSide = 0;
        m_HasAIBlocked = false;

        m_initialPauseTimer = 0;

        m_hasPlayerSwiped = false;
        m_camXOffsetOverride = 0;

        m_distAIBlock = 25f;
        ConfigureMicroGame(wantedConfig, m_Camera, rcObjectMgr.playerSettings.useSurfaceShadows, true, string.Empty);

        // Takes the first vehicle flagged IsMasterOpponent. If none is flagged, masterOpponent
        // keeps its earlier value, and on a first run the GetComponentsInChildren call below would
        // throw NullReferenceException.
        for (int i = 0; i < m_Vehicles.Count; ++i)
        {
            if (m_Vehicles[i].IsMasterOpponent)
            {
                masterOpponent = m_Vehicles[i];
                break;
            }
        }

        // On speedways, a ray up to 100 units to the player's right finds the nearest wall, and a
        // second ray at 45 degrees toward right-forward finds another point on it. The two points
        // give the wall's line.
        if (gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
        {
            Plane wallPlane;
            Vector3 closestWallPos = Vector3.zero;
            {
                Vector3 rayCenter = m_Vehicles[0].transform.position;

                Ray ray0 = new Ray(rayCenter, m_Vehicles[0].transform.right);

                RaycastHit rayHit;
                if (Physics.Raycast(ray0, out rayHit, 100))
                {

                    closestWallPos = rayHit.point;

                    Ray ray1 = new Ray(rayCenter, (m_Vehicles[0].transform.right + m_Vehicles[0].transform.forward).normalized);

                    RaycastHit rayHit1;
                    if (Physics.Raycast(ray1, out rayHit1, 100))
                    {
                        Vector3 foundPos = rayHit1.point;

                        Vector3 wallDir = (foundPos - closestWallPos).normalized;
                        // The plane passes through the first hit point. Its normal is horizontal
                        // and perpendicular to the line between the two hits, so
                        // GetDistanceToPoint measures the player's sideways distance to the wall.
                        wallPlane = new Plane(Vector3.Cross(wallDir, Vector3.up), closestWallPos);

                        float distToWall = wallPlane.GetDistanceToPoint(m_Vehicles[0].transform.position);

                        if (distToWall < c_distToWallToUseLeftCam)
                        {
                            m_camXOffsetOverride = -1;
                        }
                    }
                }
                else
                {
                    m_camXOffsetOverride = 0;
                }
            }
        }

        m_MasterOppLightBeams = masterOpponent.GetComponentsInChildren<rcRtmTrail>();
        // optimumDistance is keyed by the configuration object's name, so a debug configuration
        // needs a name the lookup knows.
        optimumDistance = rcMicrogame_Slipstream_Info.GetConfigDataForDifficulty(wantedConfig.gameObject.name);

        m_MasterOppLightBeamLength = optimumDistance;

        rcPlaceable_Vehicle masterOppPlacea = null;
        List<int> backmarkerPlaceable = new List<int>();
        for (int i = 0; i < wantedConfig.VehiclePlaceables().Length; ++i)
        {
            if (wantedConfig.VehiclePlaceables()[i].isMasterOpponent)
            {
                masterOppPlacea = wantedConfig.VehiclePlaceables()[i];
            }

            if (wantedConfig.VehiclePlaceables()[i].isBackmarker)
            {
                backmarkerPlaceable.Add(i);
            }
        }


        PlacePositionLabelsOnCars(wantedConfig, false);

        //init NGUI label
        UnityEngine.Object nguiObject = Resources.Load("Misc/NGUIRoot", typeof(GameObject));
        // The label root is parented to the master opponent at its local origin, so it moves with
        // that car; CleanupMicroGame destroys it.
        m_slipstreamDistanceLabelGO = (GameObject)Instantiate(nguiObject);
        m_slipstreamDistanceLabelGO.transform.parent = masterOpponent.transform;
        m_slipstreamDistanceLabelGO.transform.localPosition = new Vector3();
        m_slipstreamDistanceLabelGO.transform.localRotation = Quaternion.identity;

        //warm up font
        warmUpFonts();




        // The light-beam debug setting hides the distance label.
        if (PrivoLor.DebugSettings.debugUseLightBeams)
        {
            m_slipstreamDistanceLabelGO.SetActive(false);
        }

        // The as casts give null when the vehicle input is not a slipstream input; the input
        // fields then keep whatever they held before.
        rcVehicleInputSlipStream_FullAI input_player = playerFullVehicleAI.GetVehicleInput() as rcVehicleInputSlipStream_FullAI;
        if (input_player != null)
            m_InputPlayer = input_player.InputSlipStream;

        //	Get Action from master opponent
        rcFullVehicleAI masterOppVehicleAI = (rcFullVehicleAI)m_Vehicles[1].VehicleAI;
        if (masterOppVehicleAI != null)
        {
            rcVehicleInputSlipStream_FullAI input_ai = masterOppVehicleAI.GetVehicleInput() as rcVehicleInputSlipStream_FullAI;
            if (input_ai != null)
                m_InputAI = input_ai.InputSlipStream;
        }

        // Oversized opponents need a 7-unit lead before the AI tucks in behind, others 5.
        m_distBeforeAICanTuckIn = masterOpponent.IsOversizedVehicle ? 7f : 5f;

        m_startedTransition = false;
        commonMicroGameUI.microGameName.text = m_localisedRaceTitle;
        commonMicroGameUI.HideMessages(true);
        m_gameOver = false;
        m_maxGameTime = rcMicroGameTweaks.slipStream_GameTime;
        // Tutorial races after the first get extra game time, and the block gap becomes tied to
        // the swipe distance; for example, an optimum of 12 gives 12 + 7 + 0.5 = 19.5.
        if (s_TutorialRaceNumber > 0 && m_TutorialRunning)
        {
            m_maxGameTime += rcMicroGameTweaks.slipStream_GameTimeTutorialExtra;
            m_distAIBlock = optimumDistance + getDistanceModifierForSwipe() + 0.5f;
        }

        // Starts at the intro time scale, then blends to normal speed over the intro duration.
        gameController.SetGameTimeScale_Instant(rcMicroGameTweaks.common_IntroTimeScale);
        gameController.SetGameTimeScale_Target(1, rcMicroGameTweaks.common_IntroDuration, rcMicroGameTweaks.common_IntroBlendTimeScale);

        // Registered in m_Cameras here and removed again by CleanupMicroGame.
        m_Cameras.Add(m_Camera);
        InitCamera();


    }

    /// <summary>
    /// Returns the distance cached in m_InputAI by the latest RunLogic frame, not a fresh
    /// measurement.
    /// </summary>
    float getDistanceBetweenCars()
    {
        return m_InputAI.ai.distToPlayer;
    }

    /// <summary>
    /// Picks the win title: Random.Range with int arguments returns 0, 1 or 2. It then shows one
    /// message containing the digits, the metres label, the wait text and every result string, and
    /// clears m_warmedUpFont so the next UpdateManual hides it.
    /// </summary>
    void warmUpFonts()
    {
        UnityEngine.Random.seed = (int)Time.time;
        float val = UnityEngine.Random.Range(0, 3);
        if (val == 0)
        {
            m_winMessage = m_localisedRaceWin1;
        }
        else if (val == 1)
        {
            m_winMessage = m_localisedRaceWin2;
        }
        else
        {
            m_winMessage = m_localisedRaceWin3;
        }

        string allMessages = m_localisedRaceUpgrade + m_localisedRaceNoSwipe + m_localisedRaceCrash + m_localisedRaceEarly + m_localisedRaceLate + m_winMessage;
        commonMicroGameUI.ShowMessage("0123456789" + m_localisedMetres + m_localisedMsgWait + allMessages, true, false);
        m_warmedUpFont = false;
    }

    /// <summary>
    /// Returns true when the angle between the player's forward direction and the direction to the
    /// given vehicle exceeds 90 degrees. In that case the vehicle lies behind the player; one
    /// directly behind gives 180.
    /// </summary>
    bool isCarinFrontOf(int zVehIndex)
    {
        if (Mathf.Abs(Vector3.Angle(m_Vehicles[0].transform.forward, m_Vehicles[zVehIndex].transform.position - m_Vehicles[0].transform.position)) > 90)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the gap linearly to 1 at optimumDistance and 0 at 35 units. Example: an optimum of 15
    /// and a gap of 25 give 1 - 10/20 = 0.5. An optimum of exactly 35 divides by zero.
    /// </summary>
    float getPointerTime()
    {
        float maxDistance = 35f;
        float delta = maxDistance - optimumDistance;
        return 1f - (getDistanceBetweenCars() - optimumDistance) / (delta);
    }

    /// <summary>
    /// Extra distance added to optimumDistance to get the gap at which the swipe prompt or tutorial
    /// pause triggers.
    /// </summary>
    private float getDistanceModifierForSwipe()
    {
        return 7f;
    }

    /// <summary>
    /// Engine submix volume saved just before the tutorial pause mutes it, and restored when play
    /// resumes.
    /// </summary>
    private float volume = 1;


    /// <summary>
    /// Multiplying by 3.6, then dividing by 3600 and multiplying by 1000, returns the rigidbody's
    /// speed in metres per second. For example, 20 m/s becomes 72, then 0.02, then 20.
    /// </summary>
    private float getPlayerSpeedInMPS()
    {
        float speed = m_Vehicles[0].GetComponent<Rigidbody>().velocity.magnitude * 3.6f;

        float SPKPH = speed / 60 / 60;

        return SPKPH * 1000;
    }

    private float getRivalSpeedInMPS()
    {
        float speed = masterOpponent.GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
        float SPKPH = speed / 60 / 60;

        return SPKPH * 1000;
    }

    /// <summary>
    /// Undoes InitializeMicroGame. It removes the camera from m_Cameras, resets the projection
    /// matrix, releases the micro-game, destroys the backmarker and distance labels, hides the mode
    /// objects and track, and disables touch input.
    /// </summary>
    protected override void CleanupMicroGame()
    {
        m_Cameras.Clear();
        m_Camera.GetComponent<Camera>().ResetProjectionMatrix();
        ReleaseMicroGame();

        if (m_backmarkerLabels.Count > 0)
        {
            foreach (GameObject label in m_backmarkerLabels)
            {
                Destroy(label);
            }
        }
        m_backmarkerLabels.Clear();

        Destroy(m_slipstreamDistanceLabelGO);
        m_slipstreamDistanceLabelGO = null;

        modeGameObjectsContainer.gameObject.SetActive(false);
        gameController.ShowTrack(false);
        m_Stick.DisableTouch();
    }

    /// <summary>
    /// Filled by cacheTranslatedStrings and combined into one message by warmUpFonts.
    /// </summary>
    private string m_localisedRaceWin1;
    private string m_localisedRaceWin2;
    private string m_localisedRaceWin3;
    private string m_localisedRaceUpgrade;
    private string m_localisedRaceNoSwipe;
    private string m_localisedRaceCrash;
    private string m_localisedRaceEarly;
    private string m_localisedRaceLate;
    private string m_localisedRaceTitle;
    private string m_localisedRaceTutorial;
    private string m_localisedMetres;
    private string m_localisedMsgWait;

    /// <summary>
    /// Calls the base first, then caches every localised title and label this game shows.
    /// </summary>
    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();
        m_localisedRaceWin1 = Localization.Get("TITLE_RACE_WIN_SLIPSTREAM1");
        m_localisedRaceWin2 = Localization.Get("TITLE_RACE_WIN_SLIPSTREAM2");
        m_localisedRaceWin3 = Localization.Get("TITLE_RACE_WIN_SLIPSTREAM3");
        m_localisedRaceUpgrade = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_UPGRADE");
        m_localisedRaceNoSwipe = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_NO_SWIPE");
        m_localisedRaceCrash = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_CRASH");
        m_localisedRaceEarly = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_EARLY");
        m_localisedRaceLate = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_LATE");
        m_localisedRaceTitle = Localization.Get("TITLE_RACE_SLIPSTREAM");
        m_localisedRaceTutorial = Localization.Get("TUTORIAL_RACE_SLIPSTREAM");
        m_localisedMetres = Localization.Get("LABEL_METRES");
        m_localisedMsgWait = Localization.Get("MESSAGE_WAIT");
    }
}
