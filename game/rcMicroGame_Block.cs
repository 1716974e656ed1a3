/*
 * Runs a block micro-game in which the player must keep one AI opponent from getting past by
 * swiping into the lane the opponent chooses. InitializeMicroGame loads a config, sets the
 * tutorial state, takes the shared input blocks of both vehicles and resets per-round fields.
 * UpdateManual then calls RunLogic each frame while the mode is fully active and no popup or
 * holding screen shows, and runs the camera every frame. RunLogic judges win or loss from game
 * time, collisions, track position and the opponent's braking, and writes lane and braking values
 * into the shared input blocks. Each outcome becomes a message and stats in
 * calculateMessageToDisplay, and after a delay the mode moves to Screen_PlayRace.
 */
using PrivoLor.Phys;
using System;
using UnityEngine;

public class rcMicroGame_Block : rcModeBaseVehicles
{
	/// <summary>
	/// Stick X beyond which a swipe counts; at 0.01 almost any horizontal stick movement picks a
	/// lane.
	/// </summary>
	private const float m_swipeDistance = 0.01f;
	/// <summary>
	/// Passed to StartAutoTrans_EndGameDelay only when the game ends by running out of time.
	/// </summary>
	public float m_FailFactor = 1.5f;

	private const float c_CamHeight = 1.8f;
	private const float c_CamDistFromPlayer = 5.5f;			// Cam Z is local to the players vehicle
	private const float c_CamTargetHeight = 0.6f;
	private const float c_camYVelocity = 2.0f;

	/// <summary>
	/// Game-time seconds after m_gameEndedTime before the end transition starts;
	/// InitializeMicroGame resets it to 2 each round, and a safe-stop win raises it to 3.
	/// </summary>
	private float m_TimeToPlayAfterGameEnd = 2.0f;

	private rcInputManager.Stick m_Stick;

	/// <summary>
	/// Input block of the player, taken from its rcVehicleInputBlock_FullAI; side 0 means no lane
	/// picked, 1 follows a left swipe or "a", -1 a right swipe or "d".
	/// </summary>
	private rcVehicleInputBlock_FullAI.cInputBlock m_InputPlayer;
	/// <summary>
	/// Input block of the master opponent; RunLogic writes its side, halfSide, dummyLaneOffset and
	/// ai braking fields.
	/// </summary>
	private rcVehicleInputBlock_FullAI.cInputBlock m_InputAI;

	private rcMicroGameCamera_Block m_Camera;
	private GameObject m_GameCameraGO;

	// CAM
	private bool m_DoCamPivotAroundPlayer = true;
	/// <summary>
	/// These flags choose between RunCameraLogic_Static and the moving camera; as set, the camera
	/// pivots around the player and rolls, with no acceleration and no instant zoom.
	/// </summary>
	private bool m_DoCamStatic			= false;
	private bool m_DoCamTilt			= true;
	private bool m_DoCamAcceleration	= false;			// Make the cam accelerate to simulate plyr behind will become closer than the opponent
	private bool m_DoCamInstanceZoom	= false;
	/// <summary>
	/// Indices into m_Vehicles passed to BuildTargetBoundingSphere, so the frame covers the player
	/// and the opponent.
	/// </summary>
	private int m_CamTargetVeh0			= 0;
	private int m_CamTargetVeh1			= 1;
	private bool m_IsCamAttachedToVehicle;
	private float m_CamZoomMul			= 1.0f;

	private float m_CamWantedFocusDistance;
	private float m_CamWantedZoom;
	private int m_CamRand0;
	/// <summary>
	/// Player forward Z velocity, copied each frame into the camera body velocity.
	/// </summary>
	private float m_CamZVelocity;
	/// <summary>
	/// Extra forward offset of the camera from the player; it only grows while m_DoCamAcceleration
	/// is set.
	/// </summary>
	private float m_CamExtraZ;
	private float m_CamExtraVelcZ;
	/// <summary>
	/// Latched from Time.time on the first RunLogic call of a round; GetGameTime measures from it.
	/// </summary>
	private float timeGameStarted;
	private bool setRealTimeGameStarted;

	private float gameStartTime;

	public static string LayerName = "Layer_MicroGame_Block";

	/// <summary>
	/// Grows by zDT only after the player has picked a side, and is compared with
	/// block_AIChangeLaneReactionTime before the AI copies the player's lane.
	/// </summary>
	private float m_TimeSincePlayerSwipe;
	/// <summary>
	/// Random -1 or 1 chosen each round; sets the sign of the AI's feint offset.
	/// </summary>
	private int m_DummyDir;

	private string m_winMessage;

	private bool m_warmedUpFonts;

	/// <summary>
	/// Index into s_tutorialConfigs for sponsor trial races, so it must be 0 or 1 or the lookup
	/// throws.
	/// </summary>
	public static int s_TutorialRaceNumber = 0;
	/// <summary>
	/// Counts zDT toward the tutorial pause or the swipe reminder; it stops counting once the
	/// tutorial pauses.
	/// </summary>
	private float m_TutorialPauseTimer;
	private float m_TutorialPauseTime = 2.5f;
	private bool m_TutorialPaused;
	/// <summary>
	/// Config names looked up by GetConfigByName for sponsor trial races.
	/// </summary>
	private static string[] s_tutorialConfigs = 
	{ 
		"TRIAL1_EVENT03 sec1 block left",
		"TRIAL2_EVENT08 sec3 block right"
	};
	private bool m_TutorialRunning;
	private bool m_DidSwipeReminder;

	private bool m_startedTransition;
	private bool m_gameOver;
	private bool m_gameSuccess;
	private float m_gameEndedTime;
	/// <summary>
	/// Read only by hasPlayerBlocked, as the player's X position when a lane change began.
	/// </summary>
	private float m_posAtStartBlock;
	private bool m_changingLane;
	private bool m_hasPlayerSwipedEarly;
	/// <summary>
	/// Half the Z depth of each vehicle's "BoxCollider" child, used by getDistanceBetweenCars to
	/// measure between the car ends rather than their centres.
	/// </summary>
	private Vector3 m_playerZOffset;
	private Vector3 m_oppenentZOffset;

	protected override rcModeBase.Mode GetMode()	{ return rcModeBase.Mode.MicroGame_Block; }
	protected override string GetLayerName()		{ return LayerName; }
    protected override string GetMicroGameName()    { return "BLOCK"; }

	/// <summary>
	/// Distance to the player at which the AI opponent commits to a side, with separate tuning for
	/// Speedway tracks.
	/// </summary>
	private float getBlockOvertakeDistance()
	{
		if (gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
		{
			return rcMicroGameTweaks.block_AIOvertakeDistanceToPlayer_Speedway;
		}

		return rcMicroGameTweaks.block_AIOvertakeDistanceToPlayer;
	}

	/// <summary>
	/// Smaller-or-other threshold, used only when the player swiped before the block window opened,
	/// to pick the AI's halfSide.
	/// </summary>
	private float getBlockOvertakeDistance2()
	{
		if (gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
		{
			return rcMicroGameTweaks.block_AIOvertakeDistanceToPlayer2_Speedway;
		}

		return rcMicroGameTweaks.block_AIOvertakeDistanceToPlayer2;
	}

	/// <summary>
	/// One-time setup: registers a stick with the input manager and adds the block camera component
	/// to the mode's game camera; each call adds another component.
	/// </summary>
	public override void AwakeManual()
	{
		// This mode uses the shared micro-game UI but not the common screen UI, so both flags must
		// be set before the base setup reads them.
		useCommonScreenUI = false;
		useCommonMicroGameUI = true;


		base.AwakeManual();

		m_Stick = gameController.InputManager.RegStick();

		m_GameCameraGO = modeGameCamera.gameObject;

		m_Camera = m_GameCameraGO.AddComponent<rcMicroGameCamera_Block>();
		m_Camera.WantPostProcessing = true;
		m_Camera.FovBaseDegs = 50.0f;
		m_Camera.AwakeManual();
	}
	// ----------------------------------------------------




	// UPDATE FUNCS
	// ----------------------------------------------------
	public override void UpdateManual(float zRealDT, float zDT)
	{

		// Base update runs first, even while paused, so shared mode state stays current.
		base.UpdateManual(zRealDT, zDT);

		if (rcModeBaseVehicles.DisplayingPauseScreen)
		{
			return;
		}

		// On the first update after warmUpFonts, the combined message it showed is hidden again.
		if (!m_warmedUpFonts)
		{
			commonMicroGameUI.HideMessages(title: true);
			m_warmedUpFonts = true;
		}

		if (FullyActive)
		{
			if(!commonScreenUI.PopupWindowActive && !holdingScreenActive)
			{
				UpdateStartMessage();

				RunLogic(zRealDT, zDT);
			}
		}
		else
		{
			// Starting up or transitioning to Recycle mode? Is so, get the gameController to do all
			// the transition update logic.
			RunAutoTrans(zRealDT);
		}

		// The camera is updated on both branches, so it keeps tracking during the intro and end
		// transitions.
		RunCameraLogic(zDT);
	}

	/// <summary>
	/// Seconds of Time.time since RunLogic first ran this round.
	/// </summary>
	private float GetGameTime()
	{
		return Time.time - timeGameStarted;
	}

	private rcFullVehicleAI m_masterOpponentFullAI;
	private bool m_mainOppenentCrashed;
	private float? m_distanceBetweenCars;
	/// <summary>
	/// Per-frame rules. Until a transition starts, it checks end conditions in priority order (time
	/// out, crash, hitting the opponent, being passed, opponent safely stopped) and runs tutorial
	/// pauses. It reads player swipes and drives the opponent's lane and braking through m_InputAI.
	/// </summary>
	private void RunLogic(float zRealDT, float zDT)
	{
		if(!setRealTimeGameStarted)
		{
			setRealTimeGameStarted = true;
			timeGameStarted = Time.time;
		}

		// While the player is intact, counts one opponent-crash stat per round when the opponent
		// crashes or is nudged; m_mainOppenentCrashed keeps it from repeating.
		if(!m_Vehicles[0].Crashed)
		{
			if(m_Vehicles[1].Crashed || m_Vehicles[1].NumNudges > 0 || m_Vehicles[1].NumCollisionsBarrier < 0)		// AARGH
			{
				if(!m_mainOppenentCrashed)	{ m_mainOppenentCrashed = true; rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBlockOppCrashes, 1); }
			}
		}

		// Clears the per-frame cache so getDistanceBetweenCars measures at most once per frame.
		m_distanceBetweenCars = null;

		if(!m_startedTransition)
		{
			if(!m_gameOver)
			{
				// Time out: the player wins only if further along the track (CentreTrackTimeM)
				// than the opponent. Setting m_startedTransition stops all later logic, including
				// opponent control.
				if(GetGameTime() > rcMicroGameTweaks.block_GameTime && !gameController.EditorTweak_MicroGameNoEndGame)
				{
					bool success = playerFullVehicleAI.CentreTrackTimeM > m_masterOpponentFullAI.CentreTrackTimeM;
					bool playerCrashed = m_Vehicles[0].Crashed;
					StartAutoTrans_EndGameDelay(success, playerCrashed, m_FailFactor, rcModeBase.Mode.Screen_PlayRace);
					m_startedTransition = true;

					if(success)
					{
						calculateMessageToDisplay(EndGameState.Blocked);
					}
					else
					{
						// Failure causes are checked in order: no swipe, swipe before the AI chose
						// a side, opposite side to the AI, otherwise late.
						if (m_InputPlayer.side == 0)
						{
							calculateMessageToDisplay(EndGameState.NoInput);
						}
						else if (m_hasPlayerSwipedEarly)
						{
							calculateMessageToDisplay(EndGameState.OvertakenEarly);
						}
						else if(m_InputPlayer.side != m_InputAI.side)
						{
							calculateMessageToDisplay(EndGameState.WrongSide);
						}
						else
						{
							calculateMessageToDisplay(EndGameState.OvertakenLate);
						}

					}
				} 
				else if (m_Vehicles[0].NumCollisionsOtherOpponents + m_Vehicles[0].NumCollisionsBarrier + m_Vehicles[0].NumCollisionsBackMarkers > 0)		// Crashed
				{
					m_gameOver		= true;
					m_gameSuccess	= false;
					m_gameEndedTime = GetGameTime();
					calculateMessageToDisplay(EndGameState.Crash);
				}
				else if (m_Vehicles[0].NumCollisionsMasterOpponent > 0)		// Slammed into the master opponent
				{
					m_gameOver		= true;
					m_gameSuccess	= false;
					m_gameEndedTime = GetGameTime();  
					calculateMessageToDisplay(EndGameState.OvertakenLate);
				}
				else if(!IsPlayerCarInFront(1))									// Player failed to Block AI
				{
					m_gameOver		= true;
					m_gameSuccess	= false;
					m_gameEndedTime = GetGameTime();
					rcVehicle_HModel.SetMicroGameAudioState(false);		// failed, let the symphony play to seal your fate

					if (m_InputPlayer.side == 0)
					{
						calculateMessageToDisplay(EndGameState.NoInput);
					}
					else if (m_hasPlayerSwipedEarly)
					{
						calculateMessageToDisplay(EndGameState.OvertakenEarly);
					}
					else if(m_InputPlayer.side != m_InputAI.side)
					{
						calculateMessageToDisplay(EndGameState.WrongSide);
					}
					else
					{
						calculateMessageToDisplay(EndGameState.OvertakenLate);
					}
				}
				else if (m_InputAI.ai.isBraking && m_InputAI.ai.brakeTimeLine > 0.5f && getDistanceBetweenCars() > 12f) // Came to a safe stop
				{	
					m_gameOver		= true;
					m_gameSuccess	= true; 
					m_gameEndedTime = GetGameTime();
					// Holds the end screen 3 seconds instead of 2 so the win sound can finish.
					m_TimeToPlayAfterGameEnd = 3.0f;	// Win sound is longer
					rcVehicle_HModel.SetMicroGameAudioState(true);
					calculateMessageToDisplay(EndGameState.Blocked);					
				}
				else if (m_TutorialRunning)
				{
					// Once the timer passes m_TutorialPauseTime (2.5), mutes the engine submix,
					// pauses the game, shows the tutorial text and loops the swipe finger;
					// m_TutorialPaused is never cleared here, so this runs once.
					if (!m_TutorialPaused)
					{
						if (m_TutorialPauseTimer > m_TutorialPauseTime)
						{
							// Saves the engine submix volume so a correct swipe can restore it.
							volume = rcObjectMgr.eventMgr.GetSubmixVolume(rcAction.AudioType.CarEngine);
							rcObjectMgr.eventMgr.SetSubmixVolume(rcAction.AudioType.CarEngine, 0.0f);

							gameController.Pause(true, true, AudioPauseStyle.HyperReal);
							m_TutorialPaused = true;

							commonMicroGameUI.microgameTutorialMessage.text = m_localisedRaceTutorial;
							rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.Swipe, int.MaxValue);
						}

						m_TutorialPauseTimer += zDT;
					}
				}
				else if (rcTutorialController.Instance().IsSponsorTrialRace() && !m_DidSwipeReminder)
				{
					if (m_TutorialPauseTimer > m_TutorialPauseTime - 0.5f)
					{
						m_DidSwipeReminder = true;
						rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.Swipe, 1);
					}

					m_TutorialPauseTimer += zDT;
				}

			}
			else	// m_gameOver
			{
				// After the end delay the normal end transition starts.
				if (GetGameTime() > (m_gameEndedTime + m_TimeToPlayAfterGameEnd))
				{
					bool playerCrashed = m_Vehicles[0].Crashed;
					StartAutoTrans_EndGame(m_gameSuccess, playerCrashed, rcModeBase.Mode.Screen_PlayRace);
				}
			}

			// Centre-to-centre distance, unlike getDistanceBetweenCars; the opponent's distance
			// thresholds below use this value.
			m_InputAI.ai.distToPlayer = Vector3.Distance(m_Vehicles[0].transform.position, m_Vehicles[1].transform.position);

			if (m_InputPlayer.side == 0)
			{
				// START: player input
				if (!m_TutorialRunning || m_TutorialRunning && m_TutorialPaused)
				{
					// Left swipe or "a" sets side 1; a right check in the same frame is skipped
					// because side is then nonzero.
					if ((m_Stick.axisX < -m_swipeDistance) || Input.GetKeyDown("a"))
					{
						if (m_InputPlayer.side == 0)
						{
							m_InputPlayer.side = 1;

							// Swiping before the AI has picked a side marks the swipe as early for
							// the failure message.
							if (m_InputAI.side == 0)
							{
								this.m_hasPlayerSwipedEarly = true;
							}

							if (m_TutorialRunning)
							{
								// Check the swipe is LEFT, then time to resume game
								if (Mathf.Abs(m_Stick.axisX) * 0.8f > Mathf.Abs(m_Stick.axisY))		// Horizontal is greater
								{
									rcObjectMgr.eventMgr.SetSubmixVolume(rcAction.AudioType.CarEngine, volume);
									gameController.Pause(false, true, AudioPauseStyle.Silence);
									commonMicroGameUI.microgameTutorialMessage.gameObject.SetActive(false);
								}
								else
								{
									m_InputPlayer.side = 0;
								}
							}
						}
					}

					// Right swipe or "d" sets side -1; during the tutorial it is undone at once,
					// so only a left swipe is accepted there.
					if ((m_Stick.axisX > m_swipeDistance) || Input.GetKeyDown("d"))
					{
						if (m_InputPlayer.side == 0)
						{
							m_InputPlayer.side = -1;

							if (m_InputAI.side == 0)
							{
								this.m_hasPlayerSwipedEarly = true;
							}

							if (m_TutorialRunning)
							{
								m_InputPlayer.side = 0;
							}
						}
					}



					// Outside sponsor trial races the static finger hint is hidden once the
					// opponent is within 8.
					if (!rcTutorialController.Instance().IsSponsorTrialRace())
					{
						if (m_InputAI.ai.distToPlayer < 8f)
						{
							rcTutorialFinger.StopFingerAnim();
						}
					}
				}
				// END: player input

				if (m_InputPlayer.side != 0)
				{
					rcTutorialFinger.StopFingerAnim();
				}

			}
			else
			{
				// Starts the reaction-time clock once the player has picked a side.
				m_TimeSincePlayerSwipe += zDT;
			}
			
			// Cleared every frame so a feint only holds while its distance window is met.
			m_InputAI.dummyLaneOffset = 0;
			// START: ai politeness control as region forward of player has been transversed
			if (!m_InputPlayer.pl.inBlockWindow && m_InputPlayer.side != 0)		// if we are in the box of no influence but the player moves to block
			{
				// After the reaction time the AI copies the player's lane once, setting
				// isTracking.
				if (!m_InputAI.ai.isTracking && m_InputPlayer.side != 0 && m_TimeSincePlayerSwipe > rcMicroGameTweaks.block_AIChangeLaneReactionTime)	// Trigger tracking
				{
					m_InputAI.ai.isTracking = true;
					m_InputAI.side = m_InputPlayer.side;// set the ai lane to the player's (exa: "Follow me, do exactly what I do")
				}

				// Within the second distance the AI picks a half-lane side once, always -1 on
				// Speedway and randomly otherwise.
				if (m_InputAI.ai.distToPlayer < getBlockOvertakeDistance2() && m_InputAI.halfSide == 0)
				{
					// block, if only left or right not in middle
					if (this.gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway)
					{
						m_InputAI.halfSide = -1;		// Always go left on the Stadium Track
					}
					else
					{
						m_InputAI.halfSide = UnityEngine.Random.Range(0.0f, 1f) < 0.5f ? -1 : 1;
					}
				}
			}
			else
			{
				// Feint: with getBlockOvertakeDistance at 10, the AI offsets by 3 toward
				// m_DummyDir between 12 and 14 away; below 12 the feint is cancelled, and below 10
				// it commits.
				if (m_InputAI.ai.doDummyMovement && m_InputAI.ai.distToPlayer < getBlockOvertakeDistance() + 4f)
				{
					m_InputAI.dummyLaneOffset = m_DummyDir == -1 ? -3 : 3;
				}

				if (m_InputAI.ai.distToPlayer < (getBlockOvertakeDistance() + 2f))
				{
					m_InputAI.dummyLaneOffset = 0;
				}

				// ai decides it's time to move; change lane and let the person know it's time
				if (m_InputAI.ai.distToPlayer < getBlockOvertakeDistance())
				{
					// The AI commits to its overtaking side and opens the player's block window.
					m_InputAI.side = m_InputAI.ai.overtakeOnLeft ? 1 : -1;
					m_InputAI.dummyLaneOffset = 0;
					m_InputPlayer.pl.inBlockWindow = true;	// turn on shot clock for player
				}

				// if previously closed control, move ai only when ai has progressed a bit forward AND the player is on the same lane
				if (m_InputPlayer.pl.inBlockWindow && m_InputPlayer.side == m_InputAI.side)
				{
					m_InputAI.halfSide = 0;

					// Triggered once per round, because isBraking is then set.
					if (m_InputAI.ai.distToPlayer > 4 && !m_InputAI.ai.isBraking)	// This is the point that the ai will start it's "evasive manuever"
					{
						m_InputAI.ai.isBraking = true;
						m_InputAI.ai.isBrakingOnce = true;

						float corneringDistance = 10f;
						float cornerDistance = corneringDistance -.5f;
						float rearGripCornering = 1.5f;// cars might be fishtailing a bit, this makes it more authentic

						// Rear grip lerps from 1.5 to 1.8 as distance goes from 9.5 to 10: at 9.75
						// the interp is 0.5 and grip is 1.65; at 4 to 9.5 it stays 1.5.
						float wantedInterp = Mathf.Clamp01((m_InputAI.ai.distToPlayer - cornerDistance) / (corneringDistance - cornerDistance));
						m_InputAI.ai.brakingRearGrip = Mathf.Lerp(rearGripCornering, 1.8f, wantedInterp);
						m_InputAI.ai.isSlipstreaming = false;
						// Drops the target speed by 20 and steers braking with the sign of the
						// AI's current side.
						m_InputAI.ai.targetSpeedKPH -= 20.0f;
						m_InputAI.ai.brakeSteerMul = m_InputAI.side;
						m_InputAI.ai.wantedTargetSpeedKPH = m_InputAI.ai.targetSpeedKPH;
					}

					// While braking the AI keeps no lane preference.
					if (m_InputAI.ai.isBraking)
					{
						m_InputAI.side = 0;
					}

				}
			}
			// END: ai politeness control

			if (m_InputAI.ai.isBraking && m_InputAI.ai.brakeTimeLine > 2.0f && !m_InputAI.ai.doneSecondBrake)
			{
				m_InputAI.ai.doneSecondBrake = true;
				m_InputAI.ai.targetSpeedKPH = playerFullVehicleAI.GetTargetSpeedKPH() - 5;
				m_InputAI.ai.wantedTargetSpeedKPH = m_InputAI.ai.targetSpeedKPH;
			}
		}
	}

	/// <summary>
	/// Distance from the player's front (centre plus half depth plus 0.77 on world Z) to the
	/// opponent's rear (centre minus half depth), cached until RunLogic clears it.
	/// </summary>
	private float getDistanceBetweenCars()
	{
		if(m_distanceBetweenCars != null)
		{
			return m_distanceBetweenCars.Value;
		}

		m_distanceBetweenCars = Vector3.Distance(m_Vehicles[0].transform.position + m_playerZOffset + new Vector3(0, 0, 0.77f), m_Vehicles[1].transform.position - m_oppenentZOffset);

		return m_distanceBetweenCars.Value;
	}

	// Cameraing
	// ----------------------------------------------------
	private void InitCamera()
	{
		// Places the camera 1.8 up and 5 along world Z from the player, rotated to face back at
		// it, and attaches it to the vehicle.
		m_GameCameraGO.transform.position = m_Vehicles[0].transform.position + new Vector3(0, c_CamHeight, 5.0f);
		m_GameCameraGO.transform.rotation = Quaternion.Euler(25, 180, 8);
		m_IsCamAttachedToVehicle = true;
		m_CamExtraZ = 0;

		// Random side chosen per round; it sets the camera's sideways shift and the sign of its
		// roll.
		m_CamRand0 = UnityEngine.Random.Range(0.0f, 1f) < 0.5f ? -1 : 1;

		m_Camera.Reset();
	}

	/// <summary>
	/// Moving camera. While attached, it positions itself from the player and opponent positions
	/// and matches the player's Z speed; once detached it rises at a constant rate. It then looks
	/// at the vehicles' bounding sphere and sets zoom and focus through m_Camera.
	/// </summary>
	private void RunCameraLogic(float zDT)
	{
		if (m_DoCamStatic)
		{
			RunCameraLogic_Static(zDT);
		}
		else
		{
			rcRBody RB = m_Camera.RBody;
			Vector3 vPlrPos = m_Vehicles[0].transform.position;
			Vector3 vOppPos = m_Vehicles[1].transform.position;

			if (m_IsCamAttachedToVehicle)
			{
				if (m_DoCamPivotAroundPlayer)
				{
					// From the player, the camera moves by m_CamExtraZ forward and 0.5 sideways,
					// 1.1 (5.5 times 0.2) away from the opponent, up to 1.8 above the player, and
					// 4.4 (5.5 times 0.8) forward.
					const float whereOnLine = 0.2f;		// Position (0 - 1) along the player to Opp Line

					float vY			= c_CamDistFromPlayer;
					Vector3 toOppVec	= vOppPos - vPlrPos;
					Vector3 toOppDir	= toOppVec.normalized;
					Vector3 objPlrPos   = vPlrPos;
					objPlrPos += m_Vehicles[0].transform.forward * m_CamExtraZ;
					objPlrPos += m_Vehicles[0].transform.right * (m_CamRand0 > 0 ? (-0.5f) : 0.5f);

					Vector3 test	= (-toOppDir) * vY;
					// Position along line
					objPlrPos += (test * whereOnLine);

					// Bring cam up to a constant height relative to the vehicle
					objPlrPos.y = m_Vehicles[0].transform.position.y + c_CamHeight;

					// Slight forward adjustment to keep a centred look, as it rotate around the oppenet pred
					objPlrPos += (m_Vehicles[0].transform.forward * c_CamDistFromPlayer * (1.0f - whereOnLine));

					m_Camera.transform.position = objPlrPos;
				}
				else
				{
					// Constant pos behind player
					m_Camera.transform.position = vPlrPos + new Vector3(0, c_CamHeight, c_CamDistFromPlayer);
					m_Camera.transform.position = new Vector3(0, c_CamHeight, 0);
				}

				// Allow cam manual rotation control to test various settings
				if (Input.GetKeyDown("r"))
				{
					m_IsCamAttachedToVehicle = false;
				}

				if (m_Vehicles[0].Crashed)
				{
					m_IsCamAttachedToVehicle = false;
				}

				// Only while the opponent leads, the extra camera speed grows by 5 per second
				// whenever the opponent's Z velocity beats the camera's.
				if (m_DoCamAcceleration && m_masterOpponentFullAI.CentreTrackTimeM > playerFullVehicleAI.CentreTrackTimeM)
				{
					float camAccelerate = 5.0f;
					float wantAccModel = m_CamZVelocity;

					if (m_Vehicles[1].Velocity.z > (wantAccModel + m_CamExtraVelcZ))
					{
						m_CamExtraVelcZ += camAccelerate * zDT;
					}

					m_CamExtraZ += m_CamExtraVelcZ * zDT;
				}

				// The rigid body carries the camera forward at the player's Z speed between
				// position updates.
				m_CamZVelocity = m_Vehicles[0].Velocity.z;
				RB.velocity = new Vector3(0, 0, m_CamZVelocity);
			}
			else
			{
				Vector3 tmpVel = RB.velocity;
				tmpVel.y = c_camYVelocity;
				RB.velocity = tmpVel;			// Simple pan upwards
			}

			// Far enough that most of the vehicles are on screen
			// Make m_CamTargetVeh0 0 for just player and 1 for both
			Vector4 testSphere = BuildTargetBoundingSphere(3.5f, false, m_CamTargetVeh0, m_CamTargetVeh1);
			Vector3 targCamPos = new Vector3(testSphere.x, testSphere.y, testSphere.z);
			// The sphere centre raised by 0.6 becomes the look target; its screen edges give the
			// wanted field of view.
			targCamPos.y += c_CamTargetHeight;
			Vector3 worldLeft;
			Vector3 worldRight;
			m_Camera.ComputeFovEdgesFromSphere(testSphere, out worldLeft, out worldRight);
			float wantedFOV = m_Camera.ComputeFovFromEdges(worldLeft, worldRight);


			// Look at vehicles
			m_Camera.transform.forward = (targCamPos - m_Camera.transform.position).normalized;

			// Roll the camera to one side
			if (m_DoCamTilt)
			{
				Vector3 angles = m_Camera.transform.eulerAngles;
				// Rolls 8 degrees, to the side set by m_CamRand0.
				angles.z = (m_CamRand0 > 0 ? 8.0f : -8.0f);
				m_Camera.transform.eulerAngles = angles;
			}



			// Calc up to now, then build cameraering from real time dependencies
			float wantedFocusDistance = (targCamPos - m_Camera.transform.position).magnitude;
			m_Camera.UpdateFirst();

			float newZoomLevel = m_Camera.Zoom;
			float newFocusDist = m_Camera.FocusDistance;

			m_CamWantedZoom = m_Camera.ComputeZoomFromFov(wantedFOV, wantedFocusDistance);

			// Only a detached camera eases toward the wanted focus and zoom, at zDT times 0.5 per
			// frame; while attached it keeps the camera's current values.
			if (!m_IsCamAttachedToVehicle)
			{
				// Pan out, joypad movement means we need to pan out quickly
				newFocusDist = Mathf.Lerp(newFocusDist, wantedFocusDistance, zDT * 0.5f);
				newZoomLevel = Mathf.Lerp(newZoomLevel, m_CamWantedZoom, zDT * 0.5f);
			}

			// We call UpdateByZoom instead, to make the shaking more constant
			m_Camera.UpdateByZoom(newZoomLevel, newFocusDist);
			m_Camera.UpdateProjectionMatrix();// Update projection matrix
		}
	}

	// When the bike is on a hill, it's moving up and down when translating across it
	// This is very high speed object disturbing to the player - so lets lock the camera
	private void RunCameraLogic_Static(float zDT)
	{
		// Fixed at 1.8 above the world origin, so hills do not move the camera.
		m_Camera.transform.position = new Vector3(0, c_CamHeight, 0);

		Vector4 testSphere = BuildTargetBoundingSphere(2.5f, true, 0, 0);

		Vector3 targCamPos = new Vector3(testSphere.x, testSphere.y, testSphere.z);

		Vector3 worldLeft;
		Vector3 worldRight;
		m_Camera.ComputeFovEdgesFromSphere(testSphere, out worldLeft, out worldRight);
		float wantedFOV = m_Camera.ComputeFovFromEdges(worldLeft, worldRight);


		m_Camera.transform.forward = (targCamPos - m_Camera.transform.position).normalized;

		// Roll the camera to one side
		if (m_DoCamTilt)
		{
			Vector3 angles = m_Camera.transform.eulerAngles;
			angles.z = 8.0f;
			m_Camera.transform.eulerAngles = angles;
		}



		// Calc up to now, then build cameraering from real time dependencies
		m_Camera.UpdateFirst();

		float newFocusDist = m_Camera.FocusDistance;
		float newZoomLevel = m_Camera.Zoom;

		// Target focus distance, used for InstantZoom
		m_CamWantedFocusDistance = (targCamPos - m_Camera.transform.position).magnitude;

		// Zoom is computed at the current focus distance, not the wanted one.
		m_CamWantedZoom = m_Camera.ComputeZoomFromFov(wantedFOV, newFocusDist);

		// Fast track, instance dolly zoom
		if (m_DoCamInstanceZoom)
		{
			newFocusDist = m_CamWantedFocusDistance;
			newZoomLevel = m_CamWantedZoom;
		}
		else
		{
			// Lerp across the screen, damp the motion movement of the cam
			newFocusDist = Mathf.Lerp(newFocusDist, m_CamWantedFocusDistance, zDT * c_CamDistFromPlayer);
			newZoomLevel = Mathf.Lerp(newZoomLevel, m_CamWantedZoom, zDT * c_CamDistFromPlayer);
		}

		// We call UpdateByZoom instead, for more constant control
		m_Camera.UpdateByZoom(newZoomLevel * m_CamZoomMul, newFocusDist);
		m_Camera.UpdateProjectionMatrix();// Update projection matrix
	}
	// ----------------------------------------------------

	private void UpdateStartMessage()
	{
		// The title message is hidden. Once the tutorial championship is complete, the description
		// is hidden as well.
		if(gameController.TimeScaleTriggerAtDst)
		{
			commonMicroGameUI.HideMessages(title : true);

			if (rcTutorialController.Instance().IsTutorialChampionshipComplete())
			{
				commonMicroGameUI.HideMessages(title : false);
			}
		}

	}

	/// <summary>
	/// Outcomes that pick the end message and stats; Upgrade is only reached by conversion from
	/// OvertakenLate.
	/// </summary>
	private enum EndGameState
	{
		NoInput,
		Crash,
		OvertakenEarly,
		OvertakenLate,
		Blocked,
		Upgrade,
		WrongSide
	}

	/// <summary>
	/// Turns an outcome into stats, a title message and the analytics text. A late overtake becomes
	/// Upgrade when s_VehUpgradeMod is below 0.25, or with a 50% roll when below 0.375.
	/// </summary>
	private void calculateMessageToDisplay(EndGameState state)
	{

		if(state == EndGameState.OvertakenLate)
		{
			if(rcPlaceable_Vehicle.s_VehUpgradeMod < 0.25f)
			{
				state = EndGameState.Upgrade;
			}
			else if(rcPlaceable_Vehicle.s_VehUpgradeMod < 0.375f)
			{
				// Seeding from whole seconds of Time.time makes rolls in the same second repeat.
				UnityEngine.Random.seed = (int)Time.time;
				float value = UnityEngine.Random.value;
				if(value < 0.5f)
				{
					state = EndGameState.Upgrade;
				}
			}
		}

		// Every outcome except Blocked counts as a lost block, and a crash also counts toward
		// total crashes.
		if(state == EndGameState.Blocked)
		{
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBlocksWon, 1);
		}
		else
		{
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBlocksLost, 1);
		}
		if(state == EndGameState.Crash)
		{
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumCrashes, 1);
		}
		switch(state)
		{
		case EndGameState.Blocked:
			UnityEngine.Random.seed = (int)Time.time;
			// Scaling by 3 gives three equal bands, one per win message.
			float value = UnityEngine.Random.value * 3f;

			if(value < 1)
			{
				commonMicroGameUI.ShowMessage(m_localisedRaceWin1, rcMicrogame_Common_UISettings.TitleTextStyle.Success, title : true);
			}
			else if(value < 2)
			{
				commonMicroGameUI.ShowMessage(m_localisedRaceWin2, rcMicrogame_Common_UISettings.TitleTextStyle.Success, title : true);
			}
			else
			{
				commonMicroGameUI.ShowMessage(m_localisedRaceWin3, rcMicrogame_Common_UISettings.TitleTextStyle.Success, title : true);
			}
			break;
		case EndGameState.OvertakenEarly:
			commonMicroGameUI.ShowMessage(m_localisedRaceEarly, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, title : true);
			break;
		case EndGameState.OvertakenLate:
			commonMicroGameUI.ShowMessage(m_localisedRaceLate, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, title : true);
			break;
		case EndGameState.NoInput:
			commonMicroGameUI.ShowMessage(m_localisedRaceNoSwipe, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, title : true);
			break;
		case EndGameState.Crash:
			commonMicroGameUI.ShowMessage(m_localisedRaceCrash, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, title : true);
			break;
		case EndGameState.Upgrade:
			commonMicroGameUI.ShowMessage(m_localisedRaceUpgrade, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, title : true);
			rcObjectMgr.randomAdviceManager.IncrementPowerTooLow();
			break;
		case EndGameState.WrongSide:
			commonMicroGameUI.ShowMessage(m_localisedRaceWrongSide, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, title : true);
			break;
		}

		// Records the final state, so a converted late overtake is reported as Upgrade.
		analyticsMessage = state.ToString();
	}

	/// <summary>
	/// True only when both sides match and are nonzero, a lane change is in progress, and the
	/// player's line offset minus the distance moved since m_posAtStartBlock is at most
	/// m_offsetIndicatingLaneChange.
	/// </summary>
	private bool hasPlayerBlocked(int playerSide, int aiSide)
	{
		if((playerSide == 1 && aiSide == 1) || (playerSide == -1 && aiSide == -1))
		{
			if(m_changingLane)
			{
				float currentOffsetFromLine = Mathf.Abs(m_Vehicles[0].transform.position.x - m_posAtStartBlock);

				if(playerFullVehicleAI.OffsetFromLine - currentOffsetFromLine <= m_offsetIndicatingLaneChange)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Always 0 in this mode.
	/// </summary>
	protected override int GetNbEffectiveOvertake()		// Num effective overtakes, used till determine audio state
	{
		return 0;
	}

	/// <summary>
	/// Per-round setup: picks the config, resets flags and timers, configures vehicles, then reads
	/// the vehicles' input blocks and collider sizes, which need ConfigureMicroGame to have run.
	/// </summary>
	protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
	{
		rcObjectMgr.playerSettings.ResetChallengesChangedFlag();

		PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.Block);

		// Load up our config
		rcMicroGameConfig_Block config = null;

		if (rcTutorialController.Instance().IsSponsorTrialRace())
		{
			if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1))
			{
				m_TutorialRunning = true;
			}
			else
			{
				m_TutorialRunning = false;
			}

			// Sponsor trial races use fixed named configs; only the first trial race runs the
			// paused tutorial.
			config = (rcMicroGameConfig_Block)rcMicroGameConfigManager.Instance().GetConfigByName(rcMicroGameConfigManager.MicroGameType.Block, s_tutorialConfigs[s_TutorialRaceNumber]);
		}
		else
		{
			bool tutorialRun = !rcTutorialController.Instance().IsTutorialComplete();
			config = (rcMicroGameConfig_Block)GetWantedConfiguration(rcMicroGameConfigManager.MicroGameType.Block, tutorialRun, zTrackLayout);

			if (!rcTutorialController.Instance().IsSponsorTrialRace())
			{
				rcTutorialFinger.StartFingerAnim(rcTutorialFinger.AnimType.StaticSwipeFinger, int.MaxValue);
			}

			m_TutorialRunning = false;

		}




		// Debug-menu launches replace the config with the cross data and clear it.
		if (zFromDebugMenu)
		{
			config = (rcMicroGameConfig_Block)gameController.GetCrossData("CONFIG");
			gameController.ClearCrossData();
		}

		modeGameObjectsContainer.gameObject.SetActive(true);
		gameController.ShowTrack(true);
		gameController.GameCamera = modeGameCamera;
		m_Stick.EnableTouch();
		setRealTimeGameStarted = false;
		m_TimeSincePlayerSwipe = 0f;
		m_DummyDir = UnityEngine.Random.Range(0.0f, 1f) < 0.5f ? -1 : 1;
		m_TutorialPauseTimer = 0f;
		m_TutorialPaused = false;

		m_TimeToPlayAfterGameEnd = 2.0f;

		m_DidSwipeReminder = false;

		ConfigureMicroGame(config, m_Camera, rcObjectMgr.playerSettings.useSurfaceShadows, true);

		m_hasPlayerSwipedEarly = false;

		// The opponent at index 1 is used as master opponent when it has full AI.
		if(m_Vehicles[1].VehicleAI.GetAIType() == rcVehicle_HModel.AIType.Full)
		{
			m_masterOpponentFullAI = (rcFullVehicleAI)m_Vehicles[1].VehicleAI;
		}

		rcVehicleInputBlock_FullAI player_BlockInput = playerFullVehicleAI.GetVehicleInput() as rcVehicleInputBlock_FullAI;
		if (player_BlockInput != null)
		{
			m_InputPlayer = player_BlockInput.InputBlock;
		}

		rcVehicleInputBlock_FullAI ai_BlockInput = m_masterOpponentFullAI.GetVehicleInput() as rcVehicleInputBlock_FullAI;
		if (ai_BlockInput != null)
		{
			m_InputAI = ai_BlockInput.InputBlock;
		}

		// Shows every result string once so later messages draw without a hitch; the next
		// UpdateManual hides it.
		warmUpFonts();	// Prevent hitching when game starts

		// The feint is disabled until the tutorial championship is complete.
		if(!rcTutorialController.Instance().IsTutorialChampionshipComplete())
		{
			m_InputAI.ai.doDummyMovement = false;
		}

		m_startedTransition = false;

		commonMicroGameUI.microGameName.text = m_localisedRaceTitle;
		commonMicroGameUI.HideMessages(title : true);

		m_gameOver = false;
		m_gameEndedTime = 0;

		m_posAtStartBlock = 0;

		m_changingLane = false;

		// Half depth of each vehicle's "BoxCollider" child, for getDistanceBetweenCars.
		BoxCollider bc = m_Vehicles[0].transform.Find("BoxCollider").gameObject.GetComponent<BoxCollider>();
		m_playerZOffset = new Vector3(0f, 0f, bc.size.z / 2);

		bc = m_Vehicles[1].transform.Find("BoxCollider").gameObject.GetComponent<BoxCollider>();
		m_oppenentZOffset = new Vector3(0f, 0f, bc.size.z / 2);

		// Starts at the intro time scale and blends back to 1 over the intro duration.
		gameController.SetGameTimeScale_Instant(rcMicroGameTweaks.common_IntroTimeScale);
		gameController.SetGameTimeScale_Target(1f, rcMicroGameTweaks.common_IntroDuration, rcMicroGameTweaks.common_IntroBlendTimeScale);
		m_mainOppenentCrashed = false;

		// Registers the camera with the shared list before InitCamera resets it.
		m_Cameras.Add(m_Camera);
		// Camera
		InitCamera();
	}

	/// <summary>
	/// Undoes the setup: removes the camera, restores its projection, releases the game and
	/// disables touch input.
	/// </summary>
	protected override void CleanupMicroGame()
	{
		m_Cameras.Clear();

		m_Camera.GetComponent<Camera>().ResetProjectionMatrix();


		ReleaseMicroGame();
		modeGameObjectsContainer.gameObject.SetActive(false);
		gameController.ShowTrack(false);
		m_Stick.DisableTouch();


	}

	private void warmUpFonts()
	{
		UnityEngine.Random.seed = (int)Time.time;
		// The int overload returns 0, 1 or 2, picking one win message.
		float random = UnityEngine.Random.Range(0, 3);
		if(random == 0)
			m_winMessage = m_localisedRaceWin1;
		else if(random == 1)
			m_winMessage = m_localisedRaceWin2;
		else
			m_winMessage = m_localisedRaceWin3;

		string message = m_localisedRaceUpgrade + m_localisedRaceNoSwipe + m_localisedRaceCrash + m_localisedRaceEarly + m_localisedRaceLate + m_winMessage;

		commonMicroGameUI.ShowMessage(message, title : true);

		// Cleared so the next UpdateManual hides the combined message.
		m_warmedUpFonts = false;
	}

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
	private string m_localisedRaceWrongSide;
	/// <summary>
	/// Looks up all display strings once per cache so messages need no lookup during play.
	/// </summary>
	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();
		m_localisedRaceWin1 		= Localization.Get("TITLE_RACE_WIN_BLOCK1");
		m_localisedRaceWin2 		= Localization.Get("TITLE_RACE_WIN_BLOCK2");
		m_localisedRaceWin3 		= Localization.Get("TITLE_RACE_WIN_BLOCK3");
		m_localisedRaceUpgrade 		= Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_UPGRADE");
		m_localisedRaceNoSwipe 		= Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_NO_SWIPE");
		m_localisedRaceCrash 		= Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_CRASH");
		m_localisedRaceEarly 		= Localization.Get("TITLE_RACE_FAIL_BLOCK_EARLY");
		m_localisedRaceLate 		= Localization.Get("TITLE_RACE_FAIL_BLOCK_LATE");
		m_localisedRaceWrongSide 	= Localization.Get("TITLE_RACE_FAIL_BLOCK_WRONGSIDE");
		m_localisedRaceTitle		= Localization.Get("TITLE_RACE_BLOCK");

		m_localisedRaceTutorial		= Localization.Get("TUTORIAL_RACE_BLOCK");
	}

	/// <summary>
	/// Threshold used by hasPlayerBlocked.
	/// </summary>
	private float m_offsetIndicatingLaneChange = 1;
	/// <summary>
	/// Engine submix volume saved before the tutorial pause and restored on resume.
	/// </summary>
	private float volume = 1.0f;
}
