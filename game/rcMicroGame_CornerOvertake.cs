using UnityEngine;
using PrivoLor;

/// <summary>
/// Corner overtake micro game: the player's car takes a corner at full throttle among rivals
/// (rcVehicleInputCornerOvertake_FullAI holds the throttle, lowers the front grip and keeps the AI
/// on its line) and the player steers, by tilting the device or, when the debug settings ask for
/// it, with an on-screen arc or wheel. The game ends when the config's time (or, for a distance
/// based config, its driving-line distance) is reached, or early on a crash or after leaving the
/// track. It is won by getting past at least one rival that started ahead.
/// </summary>
public class rcMicroGame_CornerOvertake : rcModeBaseVehicles
{
	public static string LayerName = "Layer_MicroGame_CornerOvertake";

	/// <summary>
	/// Counts the corner overtakes of the sponsor trial races; rcPlayRace_TutorialLogic resets it
	/// before a trial race and increments it before each corner overtake, so the first one of the
	/// first trial race is number 0, which shows the steering tutorial.
	/// </summary>
	public static int s_TutorialRaceNumber = 0;

	private enum EndGameState
	{
		Overtake,
		NoOvertake,
		Crash,
		OffTrack,
	}

	/// <summary>
	/// Seconds the scene keeps running after the result before the end transition.
	/// </summary>
	private const float c_TimeToPlayAfterGameEnd = 2.0f;
	/// <summary>
	/// Seconds off the track (gravel excepted) that end the game.
	/// </summary>
	private const float c_OffTrackTimeAllowed = 2.0f;
	/// <summary>
	/// Seconds the tutorial message stays up at the start of the first trial corner.
	/// </summary>
	private const float c_TutorialMessageTime = 3.0f;

	private const float c_CamDistFromPlayer = 5.5f;
	private const float c_CamHeight = 2.0f;
	private const float c_CamTargetHeight = 0.4f;
	private const float c_CamVehicleRadius = 3.0f;
	/// <summary>
	/// Share of the gap to the wanted zoom and focus closed per second.
	/// </summary>
	private const float c_CamBlendRate = 2.0f;

	private rcInputManager.Gyro m_Gyro;
	private rcInputManager.TouchArea m_TouchArea;
	private rcVehicleInputCornerOvertake_FullAI.cInputCornerOvertake m_InputPlayer;

	private rcMicroGameCameraBase m_Camera;
	private GameObject m_GameCameraGO;

	private rcCornerOvertakeSteeringArc m_SteeringArc;
	private rcCornerOvertakeSteeringWheel m_SteeringWheel;
	private bool m_UseSteeringArc;
	private bool m_UseSteeringWheel;

	private rcMicroGameConfig_CornerOvertake m_Config;
	private bool m_IsTimeBased;
	private float m_MaxGameTime;
	private float m_EndAtTimeM;

	/// <summary>
	/// Per vehicle: started ahead of the player, and has since been passed.
	/// </summary>
	private bool[] m_StartedAhead = new bool[0];
	private bool[] m_Overtaken = new bool[0];

	private bool m_setGameStarted;
	private float m_timeGameStarted;
	private bool m_gameOver;
	private bool m_gameSuccess;
	private float m_gameEndedTime;
	private bool m_startedTransition;
	private bool m_TutorialRunning;
	private bool m_warmedUpFonts;

	private string m_localisedRaceTitle;
	private string m_localisedRaceWin;
	private string m_localisedRaceNoOvertake;
	private string m_localisedRaceCrash;
	private string m_localisedRaceStayOnTrack;
	private string m_localisedRaceTutorial;

	#region MODE_OVERRIDE

	protected override rcModeBase.Mode GetMode()
	{
		return Mode.MicroGame_CornerOvertake;
	}

	protected override string GetLayerName()
	{
		return LayerName;
	}

	protected override string GetMicroGameName()
	{
		return "CORNER OVERTAKE";
	}

	public override void AwakeManual()
	{
		useCommonScreenUI = false;
		useCommonMicroGameUI = true;

		base.AwakeManual();

		m_Gyro = gameController.InputManager.RegGyro();
		m_TouchArea = gameController.InputManager.RegTouchArea();

		m_GameCameraGO = modeGameCamera.gameObject;
		m_Camera = m_GameCameraGO.AddComponent<rcMicroGameCameraBase>();
		m_Camera.WantPostProcessing = true;
		m_Camera.AwakeManual();

		// The on-screen steering controls are optional parts of the layer's UI.
		rcCornerOvertakeSteeringArc[] arcs = modeRoot.GetComponentsInChildren<rcCornerOvertakeSteeringArc>(true);
		m_SteeringArc = arcs.Length > 0 ? arcs[0] : null;
		rcCornerOvertakeSteeringWheel[] wheels = modeRoot.GetComponentsInChildren<rcCornerOvertakeSteeringWheel>(true);
		m_SteeringWheel = wheels.Length > 0 ? wheels[0] : null;
		showSteeringControls(false, false);
	}

	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);

		// While the pause screen is up nothing below runs, the camera included.
		if (DisplayingPauseScreen)
		{
			return;
		}

		// The first update after setup hides the font warm-up text.
		if (!m_warmedUpFonts)
		{
			commonMicroGameUI.HideMessages(true);
			m_warmedUpFonts = true;
		}

		if (FullyActive)
		{
			if (!commonMicroGameUI.PopupWindowActive && !holdingScreenActive)
			{
				RunLogic(zRealDT, zDT);
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}

		RunCameraLogic(zDT);
	}

	/// <summary>
	/// Only cars that start ahead of the player can be overtaken.
	/// </summary>
	protected override int GetNbEffectiveOvertake()
	{
		int count = 0;
		for (int i = 1; i < m_Vehicles.Count && i < m_StartedAhead.Length; i++)
		{
			if (m_StartedAhead[i] && !m_Vehicles[i].IsBackMarker && !m_Vehicles[i].IsFarAway && !m_Vehicles[i].ExcludeFromXPCalcs)
			{
				count++;
			}
		}
		return count;
	}

	#endregion

	#region LOGIC

	/// <summary>
	/// Scaled game time since the first logic frame, so the intro and any holding screen do not
	/// count.
	/// </summary>
	private float GetGameTime()
	{
		if (!m_setGameStarted)
		{
			return 0.0f;
		}
		return Time.time - m_timeGameStarted;
	}

	private void RunLogic(float zRealDT, float zDT)
	{
		if (!m_setGameStarted)
		{
			m_setGameStarted = true;
			m_timeGameStarted = Time.time;
		}

		if (m_TutorialRunning && GetGameTime() > c_TutorialMessageTime)
		{
			commonMicroGameUI.microgameTutorialMessage.gameObject.SetActive(false);
			m_TutorialRunning = false;
		}

		if (!m_gameOver)
		{
			updateOvertakes();

			bool timeUp;
			if (m_IsTimeBased)
			{
				timeUp = GetGameTime() > m_MaxGameTime;
			}
			else
			{
				timeUp = playerFullVehicleAI.CheckIfReachedTimeM(m_EndAtTimeM);
			}

			// A crash is checked first, so a crash on the last frame is still a crash.
			if (m_Vehicles[0].Crashed)
			{
				endGame(EndGameState.Crash);
			}
			else if (playerLeftTrack && !playerInGravel && (Time.time - timePlayerStartLeftTrack) > c_OffTrackTimeAllowed)
			{
				endGame(EndGameState.OffTrack);
			}
			else if (timeUp && !gameController.EditorTweak_MicroGameNoEndGame)
			{
				endGame(getNumCarsOvertaken() > 0 ? EndGameState.Overtake : EndGameState.NoOvertake);
			}

			RunSteeringLogic(zRealDT, zDT);
		}
		else if (!m_startedTransition && GetGameTime() > m_gameEndedTime + c_TimeToPlayAfterGameEnd)
		{
			m_startedTransition = true;
			StartAutoTrans_EndGame(m_gameSuccess, m_Vehicles[0].Crashed, Mode.Screen_PlayRace);
		}
	}

	/// <summary>
	/// Marks each rival that started ahead as overtaken once the player is in front of it. With
	/// DisableCarsAfterOvertake a passed car stops colliding, so it cannot take the player out from
	/// behind.
	/// </summary>
	private void updateOvertakes()
	{
		for (int i = 1; i < m_Vehicles.Count && i < m_Overtaken.Length; i++)
		{
			if (!m_StartedAhead[i] || m_Overtaken[i])
			{
				continue;
			}
			if (IsPlayerCarInFront(i))
			{
				m_Overtaken[i] = true;
				if (m_Config.DisableCarsAfterOvertake)
				{
					m_Vehicles[i].EnabledCollision(false);
				}
			}
		}
	}

	/// <summary>
	/// Rivals that started ahead and are behind the player now.
	/// </summary>
	private int getNumCarsOvertaken()
	{
		int count = 0;
		for (int i = 1; i < m_Vehicles.Count && i < m_StartedAhead.Length; i++)
		{
			if (m_StartedAhead[i] && IsPlayerCarInFront(i))
			{
				count++;
			}
		}
		return count;
	}

	private void endGame(EndGameState zState)
	{
		m_gameOver = true;
		m_gameSuccess = zState == EndGameState.Overtake;
		m_gameEndedTime = GetGameTime();

		// Steering is let go; the AI input keeps the throttle on.
		m_InputPlayer.enableInput = false;

		int numOvertakenRegular = 0;
		int numOvertakenBackmarkers = 0;
		if (zState == EndGameState.Overtake || zState == EndGameState.NoOvertake)
		{
			for (int i = 1; i < m_Vehicles.Count && i < m_StartedAhead.Length; i++)
			{
				if (!m_StartedAhead[i] || m_Vehicles[i].ExcludeFromXPCalcs || m_Vehicles[i].IsFarAway || !IsPlayerCarInFront(i))
				{
					continue;
				}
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
		rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertakenInCornerOvertake, numOvertakenRegular);
		rcObjectMgr.playerSettings.IncrementStat(m_gameSuccess ? PlayerSettings.StatType.NumOvertakesWon : PlayerSettings.StatType.NumOvertakesLost, 1);
		if (zState == EndGameState.Crash)
		{
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumCrashes, 1);
		}
		cacheNumCarsOvertaken(numOvertakenRegular);

		foreach (GameObject backmarkerLabel in m_backmarkerLabels)
		{
			backmarkerLabel.SetActive(false);
		}

		rcVehicle_HModel.SetMicroGameAudioState(m_gameSuccess);
		showEndMessage(zState);
		analyticsMessage = zState.ToString();
	}

	private void showEndMessage(EndGameState zState)
	{
		switch (zState)
		{
			case EndGameState.Overtake:
				commonMicroGameUI.ShowMessage(m_localisedRaceWin, rcMicrogame_Common_UISettings.TitleTextStyle.Success, true, true);
				break;
			case EndGameState.NoOvertake:
				commonMicroGameUI.ShowMessage(m_localisedRaceNoOvertake, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
				break;
			case EndGameState.Crash:
				commonMicroGameUI.ShowMessage(m_localisedRaceCrash, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
				break;
			case EndGameState.OffTrack:
				commonMicroGameUI.ShowMessage(m_localisedRaceStayOnTrack, rcMicrogame_Common_UISettings.TitleTextStyle.Fail, true, true);
				break;
		}
	}

	/// <summary>
	/// Reads the steering from the arc or wheel when one is in use, else from the device tilt:
	/// tilting by cornerOvertake_DegsToFullSteeringLock gives full lock, the sign flipped for the
	/// vehicle input.
	/// </summary>
	private void RunSteeringLogic(float zRealDT, float zDT)
	{
		if (m_InputPlayer == null)
		{
			return;
		}

		float steer;
		if (m_UseSteeringArc)
		{
			m_SteeringArc.UpdateManual(zRealDT, zDT);
			steer = m_SteeringArc.GetSteer();
		}
		else if (m_UseSteeringWheel)
		{
			m_SteeringWheel.UpdateManual(zRealDT, zDT);
			steer = m_SteeringWheel.GetSteer();
		}
		else
		{
			float degs = m_Gyro.rotation.eulerAngles.z;
			// Roll arrives as 0..360; folded to -180..180 so left and right tilt differ in sign.
			if (degs > 180.0f)
			{
				degs = -(360.0f - degs);
			}
			steer = -Mathf.Clamp(degs / rcMicroGameTweaks.cornerOvertake_DegsToFullSteeringLock, -1.0f, 1.0f);
		}
		m_InputPlayer.steer = steer;
	}

	#endregion

	#region CAMERA

	private void InitCamera()
	{
		Vector3 eu = m_Camera.transform.eulerAngles;
		eu.z = 0.0f;
		m_Camera.transform.eulerAngles = eu;
		m_Camera.Reset();
		placeCamera();
	}

	/// <summary>
	/// Behind and above the player, along the car's heading.
	/// </summary>
	private void placeCamera()
	{
		Transform player = m_Vehicles[0].transform;
		m_Camera.transform.position = player.position - player.forward * c_CamDistFromPlayer + Vector3.up * c_CamHeight;
	}

	/// <summary>
	/// Follows the player until the game is over, then holds still; frames the player together with
	/// the nearest rival not yet passed, zooming towards the field of view that fits both.
	/// </summary>
	private void RunCameraLogic(float zDT)
	{
		if (m_Vehicles.Count == 0)
		{
			return;
		}
		if (!m_gameOver)
		{
			placeCamera();
			m_Camera.RBody.velocity = m_Vehicles[0].Velocity;
		}

		int target = getCameraTarget();
		Vector4 sphere = BuildTargetBoundingSphere(c_CamVehicleRadius, false, 0, target);
		Vector3 centre = new Vector3(sphere.x, sphere.y + c_CamTargetHeight, sphere.z);

		Vector3 lookEdge0, lookEdge1;
		m_Camera.ComputeFovEdgesFromSphere(sphere, out lookEdge0, out lookEdge1);
		float wantedFov = m_Camera.ComputeFovFromEdges(lookEdge0, lookEdge1);

		Vector3 toCentre = centre - m_Camera.transform.position;
		if (toCentre.sqrMagnitude > 1e-6f)
		{
			m_Camera.transform.forward = toCentre.normalized;
		}
		float wantedFocusDistance = toCentre.magnitude;

		m_Camera.UpdateFirst();

		float blend = Mathf.Clamp01(zDT * c_CamBlendRate);
		float focus = Mathf.Lerp(m_Camera.FocusDistance, wantedFocusDistance, blend);
		float zoom = Mathf.Lerp(m_Camera.Zoom, m_Camera.ComputeZoomFromFov(wantedFov, wantedFocusDistance), blend);

		m_Camera.UpdateByZoom(zoom, focus);
		m_Camera.UpdateProjectionMatrix();
	}

	/// <summary>
	/// The closest rival still ahead of the player, or the player alone (index 0) when none is.
	/// </summary>
	private int getCameraTarget()
	{
		int best = 0;
		float bestDist = float.MaxValue;
		Vector3 playerPos = m_Vehicles[0].transform.position;
		for (int i = 1; i < m_Vehicles.Count; i++)
		{
			if (IsPlayerCarInFront(i))
			{
				continue;
			}
			float dist = (m_Vehicles[i].transform.position - playerPos).sqrMagnitude;
			if (dist < bestDist)
			{
				bestDist = dist;
				best = i;
			}
		}
		return best;
	}

	#endregion

	#region SETUP

	protected override void InitializeMicroGame(bool zFromDebugMenu, rcTrackLayout.eLayout zTrackLayout)
	{
		rcObjectMgr.playerSettings.ResetChallengesChangedFlag();

		PullMinigameData(zFromDebugMenu, zTrackLayout, rcMicroGameConfigManager.MicroGameType.Overtake);

		// The tutorial message shows on the first corner overtake of the first sponsor trial race.
		m_TutorialRunning = rcTutorialController.Instance().IsSponsorTrialRace()
			&& rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1)
			&& s_TutorialRaceNumber <= 0;

		bool tutorialRun = rcTutorialController.Instance().IsTutorialComplete() == false;
		m_Config = (rcMicroGameConfig_CornerOvertake)GetWantedConfiguration(rcMicroGameConfigManager.MicroGameType.Overtake, tutorialRun, zTrackLayout, -1);

		// A config passed from the debug menu replaces the one chosen above.
		if (zFromDebugMenu)
		{
			m_Config = (rcMicroGameConfig_CornerOvertake)gameController.GetCrossData("CONFIG");
			gameController.ClearCrossData();
		}

		modeGameObjectsContainer.gameObject.SetActive(true);
		gameController.ShowTrack(true);
		gameController.GameCamera = modeGameCamera;

		m_Gyro.EnableHardware(true);
		m_TouchArea.Enable(true);

		setupGameLength();

		m_setGameStarted = false;
		m_gameOver = false;
		m_gameSuccess = false;
		m_gameEndedTime = 0.0f;
		m_startedTransition = false;

		ConfigureMicroGame(m_Config, m_Camera, rcObjectMgr.playerSettings.useSurfaceShadows, true, string.Empty);

		rcVehicleInputCornerOvertake_FullAI playerInput = playerFullVehicleAI.GetVehicleInput() as rcVehicleInputCornerOvertake_FullAI;
		m_InputPlayer = playerInput != null ? playerInput.InputCornerOvertake : new rcVehicleInputCornerOvertake_FullAI.cInputCornerOvertake();
		m_InputPlayer.enableInput = true;
		m_InputPlayer.steer = 0.0f;

		m_StartedAhead = new bool[m_Vehicles.Count];
		m_Overtaken = new bool[m_Vehicles.Count];
		for (int i = 1; i < m_Vehicles.Count; i++)
		{
			m_StartedAhead[i] = !IsPlayerCarInFront(i);
		}

		setupSteeringControls();

		PlacePositionLabelsOnCars(m_Config, false);

		warmUpFonts();

		commonMicroGameUI.microGameName.text = m_localisedRaceTitle;
		commonMicroGameUI.HideMessages(true);
		if (m_TutorialRunning)
		{
			commonMicroGameUI.microgameTutorialMessage.text = m_localisedRaceTutorial;
			commonMicroGameUI.microgameTutorialMessage.gameObject.SetActive(true);
		}

		gameController.SetGameTimeScale_Instant(rcMicroGameTweaks.common_IntroTimeScale);
		gameController.SetGameTimeScale_Target(1.0f, rcMicroGameTweaks.common_IntroDuration, rcMicroGameTweaks.common_IntroBlendTimeScale);

		// CleanupMicroGame clears the list, so the camera is added on every initialisation.
		m_Cameras.Add(m_Camera);
		InitCamera();
	}

	/// <summary>
	/// A time based config runs for one of its four overtake times, shorter the harder the
	/// championship's collision difficulty (0 gets the longest, 3 and above the shortest); the
	/// times are generated from the base time unless the config specifies its own. A distance
	/// based config runs until the player reaches its driving-line distance.
	/// </summary>
	private void setupGameLength()
	{
		m_IsTimeBased = m_Config.IsTimeBased;
		if (m_IsTimeBased)
		{
			if (!m_Config.SpecifyManualTimes || m_Config.CornerOvertakeTimes == null || m_Config.CornerOvertakeTimes.Length < 4)
			{
				m_Config.AutoGenerateOvertakeTimes();
			}
			int difficulty = Mathf.Clamp(rtmGameData.Instance.ActiveChampionship.ChampionshipCollisionDifficulty, 0, 3);
			m_MaxGameTime = m_Config.CornerOvertakeTimes[3 - difficulty];
		}
		else
		{
			m_EndAtTimeM = m_Config.TimeMForDistanceBasedGame;
		}
	}

	/// <summary>
	/// Shows the steering arc or wheel when the debug settings choose one and the layer has it; the
	/// wheel sits on the side the settings ask for.
	/// </summary>
	private void setupSteeringControls()
	{
		m_UseSteeringArc = DebugSettings.debugTestSteeringArcControl && m_SteeringArc != null;
		m_UseSteeringWheel = !m_UseSteeringArc && DebugSettings.debugTestSteeringWheelControl && m_SteeringWheel != null;
		showSteeringControls(m_UseSteeringArc, m_UseSteeringWheel);

		Camera uiCamera = commonMicroGameUI.uiCamera != null ? commonMicroGameUI.uiCamera.GetComponent<Camera>() : null;
		if (m_UseSteeringArc)
		{
			m_SteeringArc.Initialise(m_TouchArea, uiCamera);
		}
		if (m_UseSteeringWheel)
		{
			Vector3 pos = m_SteeringWheel.transform.localPosition;
			pos.x = DebugSettings.debugTestSteeringWheelOnLeft ? -Mathf.Abs(pos.x) : Mathf.Abs(pos.x);
			m_SteeringWheel.transform.localPosition = pos;
			m_SteeringWheel.Initialise(m_TouchArea, uiCamera);
		}
	}

	private void showSteeringControls(bool zArc, bool zWheel)
	{
		if (m_SteeringArc != null)
		{
			m_SteeringArc.gameObject.SetActive(zArc);
		}
		if (m_SteeringWheel != null)
		{
			m_SteeringWheel.gameObject.SetActive(zWheel);
		}
	}

	/// <summary>
	/// Shows every result message at once so the font builds their glyphs before they are needed;
	/// the next UpdateManual hides them.
	/// </summary>
	private void warmUpFonts()
	{
		string allMessages = m_localisedRaceWin + m_localisedRaceNoOvertake + m_localisedRaceCrash + m_localisedRaceStayOnTrack;
		commonMicroGameUI.ShowMessage(allMessages, true, false);
		m_warmedUpFonts = false;
	}

	protected override void CleanupMicroGame()
	{
		m_Cameras.Clear();
		// Drops the custom projection matrix the camera logic set every frame.
		m_Camera.GetComponent<Camera>().ResetProjectionMatrix();

		foreach (GameObject label in m_backmarkerLabels)
		{
			Destroy(label);
		}
		m_backmarkerLabels.Clear();

		ReleaseMicroGame();

		modeGameObjectsContainer.gameObject.SetActive(false);
		gameController.ShowTrack(false);

		showSteeringControls(false, false);
		m_Gyro.DisableGamepad();
		m_Gyro.EnableHardware(false);
		m_TouchArea.Enable(false);
	}

	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();
		m_localisedRaceTitle = Localization.Get("TITLE_RACE_CORNER_OVERTAKE");
		m_localisedRaceWin = Localization.Get("TITLE_RACE_WIN_CORNER_OVERTAKE");
		m_localisedRaceNoOvertake = Localization.Get("TITLE_RACE_FAIL_CORNER_OVERTAKE_NO_OVERTAKE");
		m_localisedRaceCrash = Localization.Get("TITLE_RACE_FAIL_SLIPSTREAM_CRASH");
		m_localisedRaceStayOnTrack = Localization.Get("TITLE_RACE_FAIL_OVERTAKE_STAY_ON_TRACK");
		m_localisedRaceTutorial = Localization.Get("TUTORIAL_RACE_CORNER_OVERTAKE");
	}

	#endregion
}
