/*
 * Runs the race-day screen: on entry it sets up a new race, or, when returning from a microgame,
 * applies that microgame's result, and each frame it advances the race through m_RaceDayManager
 * and refreshes the lap, fuel and tyre displays. Button clicks read from the UI's OnClicks lists
 * drive pause, game speed, driving style and manual pit stops. When the race manager asks for a
 * microgame, the screen hands it over through gameController cross-data and an auto transition.
 * m_isWaitingForMicroGameResult is the shared flag that tells Transition which of the two entry
 * paths to take. At race end, or after a DNF popup is confirmed, exitRace picks the next screen
 * from the tutorial state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcScreen_PlayRace_NEW : rcModeBase
{
	/// <summary>
	/// Pairs a circular slider with its label for one gauge; updateFuelCounters feeds the slider a
	/// 0..1 fraction.
	/// </summary>
	public class UICounter
	{
		public rcCircularSlider progress;

		public UILabel label;
	}

	/// <summary>
	/// The lap label starts flashing once fewer than this many laps remain.
	/// </summary>
	private const int c_lapsRemainingBeforeLabelFlash = 5;

	/// <summary>
	/// A manual pit stop is refused with the too-early popup while CurrentLap is below this.
	/// </summary>
	private const int c_minLapsBeforePitAllowed = 5;

	/// <summary>
	/// The car's RepairState below this value can trigger the one-off low-service warning.
	/// </summary>
	private const float c_ServiceToWarnPlayerAt = 0.3f;

	/// <summary>
	/// Seconds of game delta that must pass after the end events are shown before exitRace is
	/// called.
	/// </summary>
	private const float c_endOfRaceTime = 0.5f;

	public UILabel m_LapLabel;

	public UILabel m_GameSpeedLabel;

	public UISprite m_GameSpeedSprite;

	public UISprite m_PauseSprite;

	public rcRaceDayManager m_RaceDayManager;

	public rcPlayRace_RacePlanManager m_RacePlanManager;

	public rcPlayRace_DisplayEventManager m_DisplayEventManager;

	public rcPlayRace_TutorialLogic m_TutorialLogic;

	public rcPlayRace_PitDisplayManager m_PitDisplayManager;

	public rcNGUITextureScroll[] m_ScrollingBackgrounds;

	public rcPlayRace_PositionDisplayManager_NEW m_PositionDisplayManagerNew;

	/// <summary>
	/// Set only by exitRace, so leaving the screen for a microgame keeps the track loaded.
	/// </summary>
	private bool m_unloadTrack;

	/// <summary>
	/// True from the moment a microgame is launched until its result is applied; Transition reads
	/// it to choose between starting a new race and resuming this one.
	/// </summary>
	private bool m_isWaitingForMicroGameResult;

	private bool m_isExitingRace;

	private bool m_hasDisplayedStartEvents;

	private bool m_hasDisplayedEndEvents;

	private rcPlayRace_DriveStyleManager m_driveStyleManager;

	private UIButton m_pitStopButton;

	private UICounter m_fuelCounter;

	private UICounter m_tyreCounter;

	private UILabel m_fuelLapsUntilPitLabel;

	private UILabel m_tyreLapsUntilPitLabel;

	private List<string> m_lapStrings = new List<string>();

	private List<string> m_fuelTyreStrings = new List<string>();

	private Color m_initialLapCounterColour;

	private Color m_flashingLapCounterColour = Color.white;

	private float m_lapCounterFlasher;

	private bool m_hasStartedLapLabelFlash;

	/// <summary>
	/// While true, pause and speed input, tutorial updates, pit requests and driving-style input
	/// are ignored; it is cleared when the screen finishes transitioning out.
	/// </summary>
	private bool m_isMicroGameQueued;

	private bool m_hasWarnedPlayerAboutLowService;

	private bool m_hasShownPlayerDNFMessage;

	/// <summary>
	/// Makes the next fully active update that gets past popups and service messages call exitRace.
	/// </summary>
	private bool m_doExitRace;

	private int m_numCarsOvertakenOnStartingGrid;

	private bool m_falseStartOnStartingGrid;

	private bool m_hasTransitionedFromStartingGrid;

	private float m_endOfRaceTimer;

	private string m_localisedLaps;

	private string m_localisedButtonOK;

	private string m_originalTitleService;

	private string m_localisedDescServiceLow;

	private string m_localisedDescServiceEmpty;

	private string m_originalPitStopNotRequiredTitle;

	private string m_localisedPitStopNotRequiredDesc;

	private string m_localisedPitStopEarlyDesc;

	public bool IsMicroGameQueued
	{
		get
		{
			return m_isMicroGameQueued;
		}
	}

	protected override rcModeBase.Mode GetMode()
	{
		return rcModeBase.Mode.Screen_PlayRace;
	}

	protected override string GetLayerName()
	{
		return "Layer_Screen_PlayRace";
	}

	public override void AwakeManual()
	{
		hasBackButton = false;
		hasCheckerBackground = false;
		hasPauseButton = true;
		base.AwakeManual();
		m_DisplayEventManager.Initialise(commonScreenUI.uiCamera.GetComponent<Camera>(), thisUI.uiRoot.GetComponent<UIRoot>());
		m_TutorialLogic.AwakeManual();
		setUIElements();
		m_driveStyleManager = new rcPlayRace_DriveStyleManager();
		m_driveStyleManager.Initialise(commonScreenUI);
	}

	/// <summary>
	/// Locates the widgets by fixed hierarchy paths, so renaming or moving these objects in the
	/// scene breaks the lookups here. The lap label's starting colour is captured so it can be
	/// restored after the flash coroutine has tinted it.
	/// </summary>
	private void setUIElements()
	{
		Transform widgetTransform = thisUI.uiPanel.transform.Find("Anchor TopRight/lbl_LapCounter");
		m_fuelCounter = new UICounter();
		widgetTransform = thisUI.uiPanel.transform.Find("Anchor Centre/FuelAndTyreWidget/FuelAndTyre/Fuel");
		m_fuelCounter.progress = widgetTransform.GetComponent<rcCircularSlider>();
		m_fuelCounter.label = widgetTransform.Find("lbl_Fuel").GetComponent<UILabel>();
		m_fuelLapsUntilPitLabel = widgetTransform.Find("lbl_FuelLapsUntilPit").GetComponent<UILabel>();
		m_tyreCounter = new UICounter();
		widgetTransform = thisUI.uiPanel.transform.Find("Anchor Centre/FuelAndTyreWidget/FuelAndTyre/TireLife");
		m_tyreCounter.progress = widgetTransform.GetComponent<rcCircularSlider>();
		m_tyreCounter.label = widgetTransform.Find("lbl_TireLife").GetComponent<UILabel>();
		m_tyreLapsUntilPitLabel = widgetTransform.Find("lbl_TyreLapsUntilPit").GetComponent<UILabel>();
		m_pitStopButton = commonScreenUI.bottomElements[3].Find("a_Button_PitStops_Widget/a_Button_PitStops").gameObject.GetComponent<UIButton>();
		m_initialLapCounterColour = m_LapLabel.color;
	}

	/// <summary>
	/// Gauges get state divided by 100, so a FuelState of 75 shows 0.75 of the ring. The laps-left
	/// labels index m_fuelTyreStrings by the truncated lap count, so CacheLapStrings must already
	/// have filled that list.
	/// </summary>
	private void updateFuelCounters()
	{
		if (m_RaceDayManager != null && m_RaceDayManager.PlayerRacer != null)
		{
			m_fuelCounter.progress.m_Value = m_RaceDayManager.PlayerRacer.FuelState / 100f;
			m_tyreCounter.progress.m_Value = m_RaceDayManager.PlayerRacer.TyreState / 100f;
			m_fuelLapsUntilPitLabel.text = m_fuelTyreStrings[(int)m_RaceDayManager.PlayerRacer.FuelStateLaps];
			m_tyreLapsUntilPitLabel.text = m_fuelTyreStrings[(int)m_RaceDayManager.PlayerRacer.TyreStateLaps];
		}
	}

	/// <summary>
	/// Shows at most one low-service warning and one DNF popup per race, and returns true when a
	/// popup was opened so UpdateManual stops for that frame. Because the DNF check is an else
	/// branch, it runs only when the low-service condition is false.
	/// </summary>
	private bool checkPlayerServiceMessages()
	{
		rcRTMPlayerRacer playerRacer = m_RaceDayManager.PlayerRacer;
		float repairState = rtmGameData.Instance.user.currentCar.RepairState;
		if (repairState < c_ServiceToWarnPlayerAt && !m_hasWarnedPlayerAboutLowService)
		{
			float lapsUntilPit = 0f;
			// Takes the smaller of the fuel and tyre lap estimates, since whichever runs out first
			// forces the pit stop.
			lapsUntilPit = ((!(playerRacer.FuelStateLaps <= playerRacer.TyreStateLaps)) ? playerRacer.TyreStateLaps : playerRacer.FuelStateLaps);
			int lapsRemaining = m_RaceDayManager.TotalNumLaps - m_RaceDayManager.CurrentLap;
			// Example: 20 laps, on lap 12, leaves 8 remaining; with fuel at 10 laps and tyres at
			// 7, lapsUntilPit is 7, 8 < 7 is false, and the player is warned.
			bool canFinishWithoutPit = (float)lapsRemaining < lapsUntilPit;
			// The warning is held back until the tutorial championship is complete and is skipped
			// while driving Cautious. The flag stays false in those cases, so the check repeats on
			// later frames.
			if (!canFinishWithoutPit && rcTutorialController.Instance().IsTutorialChampionshipComplete() && playerRacer.CurrentDrivingStyle != rcRTMRacer.DrivingStyle.Cautious)
			{
				rcRTMTutorialPopupData lowServicePopup = new rcRTMTutorialPopupData(m_originalTitleService, m_localisedDescServiceLow, m_localisedButtonOK, true, rcRTMStaffTextureManager.StaffMember.Mechanic, 1, null, null, true, true);
				lowServicePopup.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
				commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, lowServicePopup);
				m_hasWarnedPlayerAboutLowService = true;
				return true;
			}
		}
		else if (playerRacer.KickedOut && !m_hasShownPlayerDNFMessage)
		{
			rcRTMTutorialPopupData emptyServicePopup = new rcRTMTutorialPopupData(m_originalTitleService, m_localisedDescServiceEmpty, m_localisedButtonOK, true, rcRTMStaffTextureManager.StaffMember.Mechanic, 1, null, null, true, true);
			emptyServicePopup.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
			// The extra argument 1 is the popup ID that UpdateManual checks to turn a
			// TutorialConfirm click into m_doExitRace.
			commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, emptyServicePopup, 1);
			m_hasShownPlayerDNFMessage = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Prepares everything for a fresh race. The game data is prepared before the race manager is
	/// initialised, and the position and pit displays are initialised only after the race manager
	/// they read from.
	/// </summary>
	private void initialiseScreenOnNewRace()
	{
		SetGameSpeed(rcObjectMgr.playerSettings.selectedGameSpeed);
		commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.RaceDay);
		rtmGameData.Instance.PrepareRace(rtmGameData.Instance.ActiveChampionship);
		m_RaceDayManager.InitialiseRace(m_RacePlanManager);
		m_PositionDisplayManagerNew.Initialise(m_RaceDayManager);
		m_PitDisplayManager.Initialise(m_RaceDayManager);
		rcObjectMgr.randomAdviceManager.StartedARace();
		rcObjectMgr.playerSettings.StartedARace();
		commonScreenUI.SetPageTitle(Localization.Get("TITLE_PLAY_RACE"));
		commonScreenUI.HideCurrencyGroup();
		// The presence of this cross-data entry, not its value, marks that the race began from the
		// starting grid screen.
		object carsOvertakenData = gameController.GetCrossData("Cars_Overtaken_On_Starting_Grid");
		if (carsOvertakenData == null)
		{
			m_hasTransitionedFromStartingGrid = false;
		}
		else
		{
			m_hasTransitionedFromStartingGrid = true;
			m_numCarsOvertakenOnStartingGrid = (int)carsOvertakenData;
		}
		object falseStartData = gameController.GetCrossData("False_Start_On_Starting_Grid");
		if (falseStartData != null)
		{
			m_falseStartOnStartingGrid = (bool)falseStartData;
		}
		m_driveStyleManager.UpdateDriveStyleBtns(m_RaceDayManager.PlayerRacer.CurrentDrivingStyle);
		GameObject fuelAndTyreObject = m_fuelCounter.label.gameObject.transform.parent.parent.gameObject;
		GameObject aggressiveButton = commonScreenUI.bottomElements[3].Find("Driver Style/f_Button_Aggressive_Widget/f_Button_Aggressive").gameObject.GetComponent<rtmNGUIGridButton>().gameObject;
		GameObject cautiousButton = commonScreenUI.bottomElements[3].Find("Driver Style/d_Button_Cautious_Widget/d_Button_Cautious").gameObject.GetComponent<rtmNGUIGridButton>().gameObject;
		// The tutorial logic receives the same fuel-and-tyre parent object that
		// TurnOnRace1Elements toggles: the fuel label's grandparent.
		m_TutorialLogic.Initialise(commonScreenUI, m_RaceDayManager, m_DisplayEventManager, m_LapLabel.gameObject, m_PositionDisplayManagerNew.PlayerMarker.m_PositionLabel.gameObject, fuelAndTyreObject, aggressiveButton, cautiousButton, this, m_driveStyleManager, m_PitDisplayManager);
		m_TutorialLogic.SetupScreenForTutorial();
		// The stamina display is shown only after the tutorial state has passed Start.
		commonScreenUI.topSection.transform.FindChild("Stamina Display").gameObject.SetActive(rcTutorialController.Instance().CurrentTutorialState > rcTutorialController.TutorialState.Start);
		rcMicroGameConfigManager.Instance().Initialise();
		rcObjectMgr.audioManager.StopMenuMusic();
		// These per-race flags must be reset here because the screen object is reused across
		// races.
		m_hasDisplayedStartEvents = false;
		m_hasDisplayedEndEvents = false;
		m_hasStartedLapLabelFlash = false;
		m_isExitingRace = false;
		m_isMicroGameQueued = false;
		m_hasWarnedPlayerAboutLowService = false;
		m_hasShownPlayerDNFMessage = false;
		m_doExitRace = false;
		// When dbgQuickRace is nonzero, several stats are bumped and the race is set to exit on
		// the first eligible update. NumBlockOppCrashes is incremented twice, by 6 and 30, for a
		// total of 36.
		if (rcObjectMgr.playerSettings.dbgQuickRace != 0)
		{
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBlockOppCrashes, 6);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBackmarkersOvertaken, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumPerfectPitstops, 10);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertaken, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertakenInCornerOvertake, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertakenInPileUpAvoid, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBlocksWon, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRivalsOvertakenInSlipstream, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRacesNoCrash, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumBlockOppCrashes, 30);
			rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumNudges, 30);
			m_doExitRace = true;
		}
		m_lapCounterFlasher = 0f;
		m_endOfRaceTimer = 0f;
		rcObjectMgr.facebookManager.TurnOffRefresh();
		rcObjectMgr.notificationsManager.AllowScheduling = false;
		// Restores the colour in case the previous race's flash coroutine left the label tinted.
		m_LapLabel.color = m_initialLapCounterColour;
		m_LapLabel.text = string.Empty;
		gameController.Pause(false, true);
	}

	/// <summary>
	/// Per-frame order matters: pause input first, then nothing more while paused. When a popup is
	/// open, only the DNF confirm is handled. After that come pit requests, service popups, the
	/// exit request, race simulation, start and end events, display refresh, drive-style input, and
	/// finally microgame launch. When not fully active, only the auto transition runs.
	/// </summary>
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		if (!m_isMicroGameQueued && !m_hasDisplayedEndEvents)
		{
			checkPauseAndRaceSpeed();
		}
		if (gameController.IsPaused)
		{
			return;
		}
		m_PositionDisplayManagerNew.UpdateManual(zRealDT, zDT);
		if (FullyActive)
		{
			for (int i = 0; i < m_ScrollingBackgrounds.Length; i++)
			{
				// Backgrounds stop scrolling while any popup is open.
				m_ScrollingBackgrounds[i].scroll = !commonScreenUI.PopupWindowActive;
			}
			if (!m_isMicroGameQueued)
			{
				m_TutorialLogic.UpdateManual(zRealDT, zDT);
			}
			if (commonScreenUI.PopupWindowActive)
			{
				// Popup ID 1 is the DNF popup from checkPlayerServiceMessages; confirming it
				// dismisses the popup and requests exit on the next frame.
				if (commonScreenUI.PopupWindowFullyActive && commonScreenUI.PopupWindowID == 1 && thisUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
				{
					commonScreenUI.DismissPopupWindow();
					m_doExitRace = true;
				}
				return;
			}
			checkForPitstops();
			if (checkPlayerServiceMessages())
			{
				return;
			}
			if (m_doExitRace)
			{
				exitRace();
				return;
			}
			// The race advances only after the position display is ready and while no tutorial is
			// pending or showing.
			if (m_PositionDisplayManagerNew.ReadyForProgress && !m_TutorialLogic.IsWaitingToDisplayTutorial && !m_TutorialLogic.IsDisplayingTutorial)
			{
				m_RaceDayManager.UpdateManual(zRealDT, zDT);
			}
			// Start events fire once while still on lap 0. End events fire once the race is over,
			// and then the timer waits c_endOfRaceTime of game time plus the end of any animation
			// before exiting.
			if (!m_hasDisplayedStartEvents && m_RaceDayManager.CurrentLap == 0)
			{
				m_DisplayEventManager.DisplayStartEvents(m_hasTransitionedFromStartingGrid, m_numCarsOvertakenOnStartingGrid, m_falseStartOnStartingGrid);
				m_hasDisplayedStartEvents = true;
			}
			else if (m_RaceDayManager.IsRaceOver)
			{
				if (!m_hasDisplayedEndEvents)
				{
					m_DisplayEventManager.DisplayEndEvents(rtmGameData.Instance.ActiveChampionship.NumLapsPerRace);
					m_hasDisplayedEndEvents = true;
				}
				else
				{
					m_endOfRaceTimer += zDT;
					if (m_endOfRaceTimer >= c_endOfRaceTime && !m_DisplayEventManager.IsAnimating)
					{
						exitRace();
					}
				}
			}
			updateLapLabel();
			updateFuelCounters();
			if (!m_TutorialLogic.IsRunningTutorialThisRace)
			{
				m_driveStyleManager.SetAllButtonsEnabled(!m_isMicroGameQueued);
			}
			if (!m_isMicroGameQueued)
			{
				checkDriveStyleButtons();
			}
			// A microgame is launched only after the display event animations have finished.
			if (m_RaceDayManager.IsWaitingMicrogame && !m_DisplayEventManager.IsAnimating)
			{
				runMicroGame(m_RaceDayManager.GetMicroGame());
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}
	}

	/// <summary>
	/// Waits frame by frame until event animations, pit animations and popups have all cleared,
	/// then freezes the pit display and stores the race manager in cross-data for the microgame.
	/// The waiting flag is set so Transition applies the result on return. With atlas unloading
	/// enabled, the route goes through the black screen, which is told the microgame to open next
	/// along with the cleanup flags.
	/// </summary>
	private IEnumerator runMicroGame_Coroutine(Mode zMicroGame)
	{
		while (m_DisplayEventManager.IsAnimating || m_PitDisplayManager.IsAnimating() || commonScreenUI.PopupWindowActive)
		{
			yield return null;
		}
		m_PitDisplayManager.AllowDisplayToUpdate(false);
		m_TutorialLogic.ActivateNewMicrogame(zMicroGame);
		gameController.AddCrossData("Race_Day_Manager", m_RaceDayManager);
		gameController.AddCrossData("minigame_data", -1);
		m_isWaitingForMicroGameResult = true;
		if (rcQualityController.UnloadAtlasesForMicroGames)
		{
			gameController.AddCrossData("Screen_After_Black", zMicroGame);
			gameController.AddCrossData("Garbage_Collect", true);
			gameController.AddCrossData("unloadAtlases", true);
			gameController.AddCrossData("unloadUnusedAssets", true);
			gameController.AddCrossData("ShowLoadingIcon", true);
			gameController.AddCrossData("ShowLoadingTip", true);
			StartAutoTrans(Mode.Screen_Black, false, 0.5f);
		}
		else
		{
			StartAutoTrans(zMicroGame, false, 0.5f);
		}
	}

	/// <summary>
	/// Mode.MAX is treated as no microgame: a successful result with no cars, crashes or collisions
	/// is applied immediately and no transition happens.
	/// </summary>
	private void runMicroGame(Mode zMicroGame)
	{
		if (zMicroGame == Mode.MAX)
		{
			rcMicroGameResults results = new rcMicroGameResults();
			results.success = true;
			results.nbCarsInvolved = 0;
			results.nbCrash = rcMicroGameResults.CrashType.none;
			results.nbCollisions = 0;
			results.minigameType = rtmRaceUtils.MiniGames.None;
			m_RaceDayManager.PlayerRacer.SetMicroGameResults(results);
			m_RaceDayManager.PlayerRacer.ProcessMicroGameResults();
			m_isWaitingForMicroGameResult = false;
		}
		else
		{
			// Setting the queued flag first blocks input and tutorial updates while the coroutine
			// waits to transition.
			m_isMicroGameQueued = true;
			m_DisplayEventManager.DisplayNextmicroGame(zMicroGame, m_RaceDayManager.CurrentLap, m_RaceDayManager.PlayerRacer.CurrentPosition);
			StartCoroutine(runMicroGame_Coroutine(zMicroGame));
		}
	}

	/// <summary>
	/// Sets m_unloadTrack and m_isExitingRace so the outgoing Transition unloads the track and
	/// cleans up the display managers. The destination depends on the tutorial state: sponsor trial
	/// race 1 returns to the tutorial's current mode with the player's position, race 2 goes to
	/// championship results with the racer, and everything else goes to the championship standings.
	/// </summary>
	private void exitRace()
	{
		m_unloadTrack = true;
		m_isExitingRace = true;
		m_isWaitingForMicroGameResult = false;
		gameController.AddCrossData("Race_Day_Manager", m_RaceDayManager);
		if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.SponsorTrial_Race1)
		{
			rcTutorialController.Instance().CompleteCurrentTutorial();
			gameController.AddCrossData("SponsorRacePosition", m_RaceDayManager.PlayerRacer.CurrentPosition);
			StartAutoTrans(rcTutorialController.Instance().CurrentMode, true, 0.5f);
		}
		else if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.SponsorTrial_Race2)
		{
			rcTutorialController.Instance().CompleteCurrentTutorial();
			gameController.AddCrossData("IsSponsorTrial", true);
			gameController.AddCrossData("racer", m_RaceDayManager.PlayerRacer);
			StartAutoTrans(Mode.Screen_ChampionshipResults, false, 0.5f, true);
		}
		else
		{
			// Some tutorial stages are completed on leaving the race: pile-up only on the race
			// where its tutorial was shown, and the hire-driver, facilities and staff stages
			// unconditionally.
			if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.IntroducePileUp && rtmGameData.Instance.GetCurrentCarChampionshipInfo().RaceNumber == rcTutorialController.Instance().PileupTutorialShownAtRace || rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.PreHireDriver || rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.PreFacilities || rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.PreStaff)
			{
				rcTutorialController.Instance().CompleteCurrentTutorial();
			}
			StartAutoTrans(Mode.Screen_StandingsChampionship, false, 0.5f);
		}
	}

	/// <summary>
	/// A positive zDirection means this screen is being entered; otherwise it is being left. The
	/// entry path splits on m_isWaitingForMicroGameResult. Lap and fuel/tyre strings are built only
	/// when the entry transition is done, after the race manager has its lap count.
	/// </summary>
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		if (zDirection > 0)
		{
			if (zFirstFrame)
			{
				rcObjectMgr.audioManager.StartRaceAmbience();
				if (!m_isWaitingForMicroGameResult)
				{
					initialiseScreenOnNewRace();
					int championshipID = rtmGameData.Instance.ActiveChampionship.ChampionshipID;
					// A championship is flagged as started on its first race, except for the
					// championship with ID 0.
					if (rcObjectMgr.playerSettings.carChampionships[championshipID].RaceNumber == 1 && championshipID != 0)
					{
						rcObjectMgr.playerSettings.ChampionshipsStarted[championshipID] = true;
					}
				}
				else
				{
					// Re-enables the pit display that runMicroGame_Coroutine froze before the
					// microgame.
					m_PitDisplayManager.AllowDisplayToUpdate(true);
					getMicroGameResults();
				}
				m_pitStopButton.gameObject.SetActive(rcObjectMgr.playerSettings.seenPitstopTutorial);
			}
			if (zDone)
			{
				CacheLapStrings();
				m_RaceDayManager.StartRace();
			}
		}
		else
		{
			if (zFirstFrame)
			{
				// The track is unloaded only when the race is really exiting and the quality
				// setting does not keep tracks loaded.
				if (!rcQualityController.KeepTrackLoaded && m_unloadTrack)
				{
					rcObjectMgr.gameController.DestroyOldTrackConfigs();
					gameController.UnloadTrack();
					m_unloadTrack = false;
				}
				thisUI.SetActive(false);
			}
			if (zDone)
			{
				rcObjectMgr.audioManager.StopRaceAmbience();
				m_TutorialLogic.RestoreButtonGlowCameraDepth();
				// Clearing the queued flag here re-enables input when this screen is entered again
				// after a microgame.
				m_isMicroGameQueued = false;
				if (m_isExitingRace)
				{
					m_PositionDisplayManagerNew.CleanUp();
					m_PitDisplayManager.CleanUp();
				}
			}
		}
	}

	/// <summary>
	/// A pit request is ignored unless no tutorial is showing, no microgame is queued and the
	/// pit-stop tutorial has been seen. It then resolves to one of three outcomes: not needed, too
	/// early, or a pit stop.
	/// </summary>
	private void checkForPitstops()
	{
		if (!m_TutorialLogic.IsDisplayingTutorial && !m_isMicroGameQueued && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.MicroGame_PitStopTyres) && rcObjectMgr.playerSettings.seenPitstopTutorial)
		{
			rcRTMPlayerRacer playerRacer = m_RaceDayManager.PlayerRacer;
			int lapsRemaining = m_RaceDayManager.TotalNumLaps - m_RaceDayManager.CurrentLap;
			// Not needed when both truncated lap estimates exceed the laps left. For example, with
			// 6 laps left, fuel at 7.8 truncates to 7 > 6 and tyres at 9 > 6, so the
			// pit-not-needed popup is shown.
			if (!playerRacer.IsWaitingToRefreshFuelTyreState && (int)playerRacer.FuelStateLaps > lapsRemaining && (int)playerRacer.TyreStateLaps > lapsRemaining)
			{
				rcRTMOKPopupData notRequiredPopup = new rcRTMOKPopupData(m_originalPitStopNotRequiredTitle, m_localisedPitStopNotRequiredDesc, m_localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic);
				notRequiredPopup.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
				commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, notRequiredPopup);
			}
			else if (playerRacer.IsWaitingToRefreshFuelTyreState || m_RaceDayManager.CurrentLap < c_minLapsBeforePitAllowed)
			{
				rcRTMOKPopupData tooEarlyPopup = new rcRTMOKPopupData(m_originalPitStopNotRequiredTitle, m_localisedPitStopEarlyDesc, m_localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic);
				tooEarlyPopup.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
				commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, tooEarlyPopup);
			}
			else
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "PitStopInAdvance", "LapsLeft_" + lapsRemaining, 0L);
				playerRacer.DoPitStop();
				// Records the lap of the manual stop for the pit display; getMicroGameResults
				// later calls EndManualPit.
				m_PitDisplayManager.AddPendingManualPitStop(m_RaceDayManager.CurrentLap);
				rcObjectMgr.playerSettings.numTimesManualPittedThisRace++;
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			}
		}
	}

	/// <summary>
	/// A Pause click is ignored while a popup is open, and toggles only while the mode is
	/// Screen_PlayRace. The sprite and pause overlay are then synced to the final pause state each
	/// frame.
	/// </summary>
	private void checkPauseAndRaceSpeed()
	{
		if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Pause) && !commonScreenUI.PopupWindowActive)
		{
			if (mode == Mode.Screen_PlayRace)
			{
				gameController.Pause(!gameController.IsPaused);
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			}
		}
		else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Race_Speed_Toggle) && !commonScreenUI.PopupWindowActive)
		{
			// Cycles the speed by adding one to its numeric value modulo 3, so a value of 2 wraps
			// back to 0.
			PlayerSettings.GameSpeed zGameSpeed = (PlayerSettings.GameSpeed)(((int)(rcObjectMgr.playerSettings.selectedGameSpeed + 1) % 3));
			SetGameSpeed(zGameSpeed);
		}
		m_PauseSprite.spriteName = ((!gameController.IsPaused) ? "Pause" : "Pause _un");
		commonScreenUI.pauseDisplay.SetActive(gameController.IsPaused);
		if (gameController.IsPaused && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Pause_Continue))
		{
			gameController.Pause(false, true);
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
		}
	}

	/// <summary>
	/// Pauses the race on a focus callback while fully active, unless an activity is showing or a
	/// microgame is queued.
	/// </summary>
	private void OnApplicationFocus()
	{
		if (FullyActive && !rcEtceteraManager.s_ActivityShowing && !IsMicroGameQueued)
		{
			gameController.Pause(true);
		}
	}

	/// <summary>
	/// If the microgame left no result in cross-data, a default successful result involving one car
	/// is used. ClearCrossData then wipes every cross-data entry, including the race manager stored
	/// for the microgame, before the waiting flag is cleared.
	/// </summary>
	private void getMicroGameResults()
	{
		rcMicroGameResults results = gameController.GetCrossData("minigame_result") as rcMicroGameResults;
		if (results == null)
		{
			results = new rcMicroGameResults();
			results.success = true;
			results.nbCarsInvolved = 1;
			results.nbCrash = rcMicroGameResults.CrashType.none;
			results.nbCollisions = 0;
			results.minigameType = m_RaceDayManager.GetMiniGame();
		}
		m_RaceDayManager.PlayerRacer.SetMicroGameResults(results);
		m_RaceDayManager.PlayerRacer.ProcessMicroGameResults();
		m_DisplayEventManager.DisplayMicroGameResults(results, m_RaceDayManager.CurrentLap, m_RaceDayManager.PlayerRacer.GetWantedPositionChange());
		m_TutorialLogic.NotifyFinishedMicrogame();
		updateFuelCounters();
		m_PitDisplayManager.EndManualPit();
		gameController.ClearCrossData();
		m_isWaitingForMicroGameResult = false;
	}

	/// <summary>
	/// Speeds other than the three listed leave the label unchanged, but the value is still stored.
	/// Here it updates only the label and the stored setting.
	/// </summary>
	private void SetGameSpeed(PlayerSettings.GameSpeed zGameSpeed)
	{
		if (zGameSpeed == PlayerSettings.GameSpeed.NORMAL)
		{
			m_GameSpeedLabel.text = "x1";
		}
		else if (zGameSpeed == PlayerSettings.GameSpeed.FAST)
		{
			m_GameSpeedLabel.text = "x2";
		}
		else if (zGameSpeed == PlayerSettings.GameSpeed.VFAST)
		{
			m_GameSpeedLabel.text = "x4";
		}
		rcObjectMgr.playerSettings.selectedGameSpeed = zGameSpeed;
	}

	/// <summary>
	/// Lap 0 shows an empty label; lap n shows m_lapStrings[n - 1], such as the lap word followed
	/// by "3/10" on lap 3 of 10. With 20 laps, flashing starts on lap 16, because 20 - 16 = 4 &lt;
	/// 5.
	/// </summary>
	private void updateLapLabel()
	{
		int currentLap = m_RaceDayManager.CurrentLap;
		if (currentLap == 0)
		{
			m_LapLabel.text = string.Empty;
		}
		else
		{
			m_LapLabel.text = m_lapStrings[currentLap - 1];
		}
		if (!m_hasStartedLapLabelFlash && m_RaceDayManager.TotalNumLaps - m_RaceDayManager.CurrentLap < c_lapsRemainingBeforeLabelFlash)
		{
			StartCoroutine(flashLapCounter_Coroutine());
			m_hasStartedLapLabelFlash = true;
		}
	}

	/// <summary>
	/// At most one style change is taken per frame, checked in the order Cautious, Normal,
	/// Aggressive, and a click on the current style is ignored. During a tutorial race clicks are
	/// skipped, but a sponsor trial race can still have the style rewritten by the tutorial logic.
	/// Stats, the race manager and the pit display are updated only when the final style differs.
	/// </summary>
	private void checkDriveStyleButtons()
	{
		rcRTMRacer.DrivingStyle drivingStyle = m_RaceDayManager.PlayerRacer.CurrentDrivingStyle;
		if (!m_TutorialLogic.IsRunningTutorialThisRace)
		{
			if (drivingStyle != rcRTMRacer.DrivingStyle.Cautious && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Race_Cautious))
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "StyleChangedTo_Cautious", "StyleChanged_From_" + drivingStyle, 0L);
				drivingStyle = rcRTMRacer.DrivingStyle.Cautious;
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_CAUTIOUS");
			}
			else if (drivingStyle != rcRTMRacer.DrivingStyle.Normal && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Race_Normal))
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "StyleChangedTo_Normal", "StyleChanged_From_" + drivingStyle, 0L);
				drivingStyle = rcRTMRacer.DrivingStyle.Normal;
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_NORMAL");
			}
			else if (drivingStyle != rcRTMRacer.DrivingStyle.Aggressive && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Race_Aggressive))
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "StyleChangedTo_Aggressive", "StyleChanged_From_" + drivingStyle, 0L);
				drivingStyle = rcRTMRacer.DrivingStyle.Aggressive;
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_AGGRESSIVE");
			}
		}
		if (rcTutorialController.Instance().IsSponsorTrialRace())
		{
			m_TutorialLogic.PostProcessDriveStyle(ref drivingStyle);
		}
		m_driveStyleManager.UpdateDriveStyleBtns(drivingStyle);
		if (m_RaceDayManager.PlayerRacer.CurrentDrivingStyle != drivingStyle)
		{
			rcObjectMgr.playerSettings.numTimesDrivingStyleChangedThisRace++;
			m_RaceDayManager.SetPlayerDrivingStyle(drivingStyle);
			m_PitDisplayManager.DoDriveStyleChange();
		}
	}

	/// <summary>
	/// The phase grows by 2π per second, so cos completes one cycle per second. flashFactor goes
	/// from 1 (initial colour) to 0 (white) and back. The loop ends when the race is over, leaving
	/// whatever colour was last set until the next race resets it.
	/// </summary>
	private IEnumerator flashLapCounter_Coroutine()
	{
		while (!m_RaceDayManager.IsRaceOver)
		{
			m_lapCounterFlasher += Time.deltaTime * Mathf.PI * 2f;
			float flashFactor = (Mathf.Cos(m_lapCounterFlasher) + 1f) * 0.5f;
			m_LapLabel.color = Color.Lerp(m_flashingLapCounterColour, m_initialLapCounterColour, flashFactor);
			yield return null;
		}
	}

	public void TurnOnSponsorTrial1Elements(bool zEnable)
	{
	}

	public void TurnOnRace1Elements(bool zEnable)
	{
		// Toggles the whole fuel-and-tyre widget, which is the fuel label's grandparent.
		m_fuelCounter.label.gameObject.transform.parent.parent.gameObject.SetActive(zEnable);
	}

	/// <summary>
	/// The two popup titles are kept as raw keys, while the descriptions and the button text are
	/// stored as translated text.
	/// </summary>
	protected override void cacheTranslatedStrings()
	{
		m_localisedLaps = Localization.Get("LABEL_LAP");
		m_localisedButtonOK = Localization.Get("BUTTON_OK");
		m_originalTitleService = "TITLE_SERVICE";
		m_localisedDescServiceLow = Localization.Get("DESCRIPTION_SERVICE_LOW");
		m_localisedDescServiceEmpty = Localization.Get("DESCRIPTION_SERVICE_EMPTY");
		m_originalPitStopNotRequiredTitle = "TITLE_RACE_PASS_PITSTOP";
		m_localisedPitStopNotRequiredDesc = Localization.Get("MESSAGING_PITSTOP_NOTNEEDED");
		m_localisedPitStopEarlyDesc = Localization.Get("DESC_PIT_STOP_EARLY");
	}

	/// <summary>
	/// Builds display strings up front so the per-frame updates only index lists. m_lapStrings
	/// holds one entry per lap. m_fuelTyreStrings holds "0" up to three times the lap count minus
	/// one; for 20 laps that is "0" to "59", indexed by truncated lap estimates.
	/// </summary>
	protected void CacheLapStrings()
	{
		m_lapStrings.Clear();
		for (int i = 0; i < m_RaceDayManager.TotalNumLaps; i++)
		{
			m_lapStrings.Add(m_localisedLaps + " " + (i + 1) + "/" + m_RaceDayManager.TotalNumLaps);
		}
		m_fuelTyreStrings.Clear();
		for (int j = 0; j < m_RaceDayManager.TotalNumLaps * 3; j++)
		{
			m_fuelTyreStrings.Add(j.ToString());
		}
	}
}
