/*
 * Runs the in-race tutorial as a state machine over TutorialState, where each state picks a popup,
 * a highlighted target and a condition for showing it. Initialise chooses the starting state from
 * the sponsor-trial tutorial or pit-stop progress and fills a target table indexed by the state's
 * integer value. Each UpdateManual tick either waits for canDisplayCurrentTutorial and queues
 * showTutorialPopup through a coroutine, or, once the popup's tween has ended, reads button clicks
 * and calls removeTutorial, which advances the state. Tween-end callbacks read flags that
 * showTutorialPopup sets to decide what happens when the popup finishes animating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcPlayRace_TutorialLogic : rcMonoBehaviourManual
{

	/// <summary>
	/// Laps through PitStop2 take the values 0 to 6 and double as indices into
	/// m_tutorialTweenTargets; removeTutorial advances by incrementing, so this order is the order
	/// the steps run in.
	/// </summary>
	public enum TutorialState {
		NONE = -1,
		Laps,
		Position,
		PitStop1,
		TyreAndFuel,
		DrivingStyle,
		DrivingStyle2,
		PitStop2,
		COMPLETE
	};

	/// <summary>
	/// Depth given to the button glow camera while a tutorial popup is up; the camera's own depth
	/// is cached in AwakeManual so it can be put back.
	/// </summary>
	const float c_tutorialButtonGlowCameraDepth = 100;

	private TutorialState m_currentTutorialState = TutorialState.NONE;
	private rcPlayRace_DriveStyleManager m_driveStyleManager;
	private CommonScreenUI m_commonScreen;
	private rcRaceDayManager m_raceDayManager;
	private rcPlayRace_DisplayEventManager m_displayEventmanager;
	private rcScreen_PlayRace_NEW m_playRaceScreen;
	private rcPlayRace_PitDisplayManager m_pitManager;
	/// <summary>
	/// Counted by NotifyFinishedMicrogame and compared against per-step thresholds in
	/// canDisplayCurrentTutorial.
	/// </summary>
	private int m_numMicrogamesPlayed = 0;

	/// <summary>
	/// Set by showTutorialPopup for the current step and read later by HitEndOfTween when the
	/// popup's tween finishes.
	/// </summary>
	private bool prepExitAtEndOfTween = false;
	private bool toggleOKBtnAtEndOfTween = false;
	private bool autoMoveOnAtEndOfTween = false;

	private UnityEngine.Camera m_buttonGlowCamera;
	private float m_normalButtonGlowCameraDepth;

	private GameObject[] m_tutorialTweenTargets;

	/// <summary>
	/// True from the moment the coroutine is started until it has shown the popup, so UpdateManual
	/// does not start a second one.
	/// </summary>
	public bool IsWaitingToDisplayTutorial { get; private set; }
	private bool m_isDisplayingTutorial = false;
	public bool IsDisplayingTutorial { get { return m_isDisplayingTutorial; } }
	public bool IsRunningTutorialThisRace { get; private set; }
	/// <summary>
	/// Set when a popup is shown and cleared by HitEndOfTween or StartPulse; while true,
	/// UpdateManual ignores clicks on the popup.
	/// </summary>
	public bool IsTutorialAnimating { get; private set; }

	private string m_localisedButtonOK;
	private string m_localisedPosition;
	private string m_localisedLapNumber;
	private string m_localisedPitNow2;
	private string m_originalPitNow2Title;
	private string m_originalDriveTitle;
	private string m_localisedTyreAndFuel;
	private string m_localisedDrivingStyle;
	private string m_localisedDrivingStyle2;

	/// <summary>
	/// GameObject.Find returns null when nothing matches, so this throws unless the scene holds
	/// Layer_Screen_COMMON with UIRoot/ButtonGlowCamera beneath it.
	/// </summary>
	public override void AwakeManual()
	{
		cacheTranslatedStrings();

		GameObject _layer_Screen_COMMON = GameObject.Find("Layer_Screen_COMMON");
		m_buttonGlowCamera = _layer_Screen_COMMON.transform.Find("UIRoot/ButtonGlowCamera").GetComponent<UnityEngine.Camera>();
		m_normalButtonGlowCameraDepth = m_buttonGlowCamera.depth;
	}

	/// <summary>
	/// Must run before SetupScreenForTutorial and UpdateManual, which use the managers stored here.
	/// </summary>
	public void Initialise (CommonScreenUI zCommonUI, rcRaceDayManager zRaceDayManager, rcPlayRace_DisplayEventManager zDisplayEventManager, GameObject zLapTweenGO, GameObject zPosTweenGO, GameObject zFuelTyreGO, GameObject zDrive1GO, GameObject zDrive2GO, rcScreen_PlayRace_NEW zPlayRaceScreen, rcPlayRace_DriveStyleManager zDriveStyleManager, rcPlayRace_PitDisplayManager zPitManager)
	{
		m_commonScreen = zCommonUI;
		m_raceDayManager = zRaceDayManager;
		m_displayEventmanager = zDisplayEventManager;
		m_playRaceScreen = zPlayRaceScreen;
		m_pitManager = zPitManager;

		m_numMicrogamesPlayed = 0;
		m_isDisplayingTutorial = false;

		// Slot order matches TutorialState: 0 Laps, 1 Position, 2 PitStop1, 3 TyreAndFuel, 4
		// DrivingStyle, 5 DrivingStyle2, 6 PitStop2; both pit-stop slots point at the same
		// pit-stop button.
		m_tutorialTweenTargets = new GameObject[7];
		m_tutorialTweenTargets[0] = zLapTweenGO;
		m_tutorialTweenTargets[1] = zPosTweenGO;
		m_tutorialTweenTargets[2] = m_commonScreen.bottomElements[3].Find("a_Button_PitStops_Widget/a_Button_PitStops").gameObject;
		m_tutorialTweenTargets[3] = zFuelTyreGO;
		m_tutorialTweenTargets[4] = zDrive1GO;
		m_tutorialTweenTargets[5] = zDrive2GO;
		m_tutorialTweenTargets[6] = m_commonScreen.bottomElements[3].Find("a_Button_PitStops_Widget/a_Button_PitStops").gameObject;

		// Sponsor trial race 1 starts at Laps with the microgame tutorial counters at -1, so the
		// first ActivateNewMicrogame of each kind brings that counter to 0; race 2 starts at
		// TyreAndFuel with counters 1, 1 and 0.
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1))
		{
			m_currentTutorialState = TutorialState.Laps;
			rcMicroGame_SlipStream.s_TutorialRaceNumber = -1;
			rcMicroGame_CornerOvertake.s_TutorialRaceNumber = -1;
			rcMicroGame_Block.s_TutorialRaceNumber = -1;
		}
		else if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2))
		{
			m_currentTutorialState = TutorialState.TyreAndFuel;
			rcMicroGame_SlipStream.s_TutorialRaceNumber = 1;
			rcMicroGame_CornerOvertake.s_TutorialRaceNumber = 1;
			rcMicroGame_Block.s_TutorialRaceNumber = 0;
		}
		else if (rcObjectMgr.playerSettings.seenPitstopTutorial == false)
		{
			// The manual pit-stop step runs only on championship race 3; on any other race in this
			// branch the state keeps its value, which is NONE on a fresh component, and
			// canDisplayCurrentTutorial never returns true for NONE.
			if (rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber == 3)
			{
				m_currentTutorialState = TutorialState.PitStop2;

			}
		}
		else
		{
			// Neither sponsor trial and the pit-stop tutorial already seen, so UpdateManual
			// returns at once.
			m_currentTutorialState = TutorialState.COMPLETE;
		}

		m_driveStyleManager = zDriveStyleManager;

	}

	/// <summary>
	/// Bumps the static tutorial counter for the kind of microgame just started; other modes leave
	/// all three unchanged.
	/// </summary>
	public void ActivateNewMicrogame(rcModeBase.Mode zMicroGame)
	{
		if (zMicroGame == rcModeBase.Mode.MicroGame_SlipStream) {
			rcMicroGame_SlipStream.s_TutorialRaceNumber++;
		}
		else if (zMicroGame == rcModeBase.Mode.MicroGame_CornerOvertake) {
			rcMicroGame_CornerOvertake.s_TutorialRaceNumber++;
		}
		else if (zMicroGame == rcModeBase.Mode.MicroGame_Block) {
			rcMicroGame_Block.s_TutorialRaceNumber++;
		}
	}

	/// <summary>
	/// Race-1 elements stay hidden on both sponsor trials until removeTutorial switches them on
	/// after the TyreAndFuel step; sponsor-trial-1 elements are hidden only on trial 1, and the
	/// driving-style buttons start hidden on either trial.
	/// </summary>
	public void SetupScreenForTutorial()
	{
		bool specialTutorial1 = rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1);
		bool specialTutorial2 = rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2);

		IsRunningTutorialThisRace = specialTutorial1 || specialTutorial2;

		m_playRaceScreen.TurnOnSponsorTrial1Elements(!specialTutorial1);
		m_playRaceScreen.TurnOnRace1Elements(!specialTutorial1 && !specialTutorial2);

		m_driveStyleManager.SetAllButtonsHidden(this.IsRunningTutorialThisRace);
		
	}

	/// <summary>
	/// Ignores the incoming style and sets one by step: Normal during TyreAndFuel and DrivingStyle,
	/// Aggressive during DrivingStyle2, Cautious in every other state including NONE and COMPLETE.
	/// </summary>
	public void PostProcessDriveStyle(ref rcRTMRacer.DrivingStyle zDrivingStyle)
	{
		if (m_currentTutorialState == TutorialState.TyreAndFuel || m_currentTutorialState == TutorialState.DrivingStyle) {
			zDrivingStyle = rcRTMRacer.DrivingStyle.Normal;
		}
		else if (m_currentTutorialState == TutorialState.DrivingStyle2) {
			zDrivingStyle = rcRTMRacer.DrivingStyle.Aggressive;
		}
		else {
			zDrivingStyle = rcRTMRacer.DrivingStyle.Cautious;
		}
	}

	public void NotifyFinishedMicrogame()
	{
		m_numMicrogamesPlayed++;
	}

	/// <summary>
	/// Defaults give the monitor title and cleared flags; each case overrides only what its step
	/// needs, then the game is paused and the popup data is built.
	/// </summary>
	private void showTutorialPopup()
	{
		string _title = "TUT_RACE_MONITOR_TITLE";
		string _text = string.Empty;

		bool _activateImmediate = false;
		bool _deactivateImmediate = false;
		bool _invert = false;
		bool _swapInstr2Hands = false;
		bool _instantTween = false;
		bool _swap = false;

		prepExitAtEndOfTween = false;

		rcRTMTutorialPopup.HitEndOfTween _endOfTweenCallback = new rcRTMTutorialPopup.HitEndOfTween(HitEndOfTween);

		// Read before the switch, so this is the target for the state on entry; only states 0 to 6
		// have a slot.
		GameObject _tutorialTarget = m_tutorialTweenTargets[(int)m_currentTutorialState];

		bool _activateTutorialPopup = true;

		switch (m_currentTutorialState)
		{
			case TutorialState.Laps:
				{
					_text = m_localisedLapNumber;
					// Laps and Position enable OK once the tween ends and then call PrepExit on
					// the popup.
					toggleOKBtnAtEndOfTween = true;
					autoMoveOnAtEndOfTween = false;

					_invert = true;
					prepExitAtEndOfTween = true;
					break;
				}

			case TutorialState.Position:
				{
					_text = m_localisedPosition;
					toggleOKBtnAtEndOfTween = true;
					autoMoveOnAtEndOfTween = false;

					_activateImmediate = true;
					_invert = true;

					_swapInstr2Hands = false;

					_tutorialTarget.SetActive(true);
					prepExitAtEndOfTween = true;
					_instantTween = true;
					break;
				}

			// This step has no popup: the player is pitted directly and the tutorial ends here.
			case TutorialState.PitStop1:
				{
					_activateTutorialPopup = false;
					m_raceDayManager.PlayerRacer.DoPitStop();
					m_currentTutorialState = TutorialState.COMPLETE;
					break;
				}

			case TutorialState.TyreAndFuel:
				{
					_text = m_localisedTyreAndFuel;
					_text = m_localisedTyreAndFuel;
					toggleOKBtnAtEndOfTween = true;
					autoMoveOnAtEndOfTween = false;

					_instantTween = true;

					break;
				}

			// OK stays off; ActivateDriveStyle runs at tween end, and the step ends when the
			// player clicks the newly enabled Aggressive button, handled in UpdateManual.
			case TutorialState.DrivingStyle:
				{
					_title = m_originalDriveTitle;

					m_driveStyleManager.SetButtonEnabled(rcRTMRacer.DrivingStyle.Aggressive, true);
					_text = m_localisedDrivingStyle;
					toggleOKBtnAtEndOfTween = false;

					_invert = true;
					_tutorialTarget.gameObject.SetActive(true);
					_endOfTweenCallback = new rcRTMTutorialPopup.HitEndOfTween(ActivateDriveStyle);
					_instantTween = true;
					_activateImmediate = false;

					break;
				}

			// Same pattern as DrivingStyle, ending on a click of the Cautious button.
			case TutorialState.DrivingStyle2:
			{
					_title = m_originalDriveTitle;

					m_driveStyleManager.SetButtonEnabled(rcRTMRacer.DrivingStyle.Cautious, true);
					_text = m_localisedDrivingStyle2;
					toggleOKBtnAtEndOfTween = false;

					_invert = true;
					_endOfTweenCallback = new rcRTMTutorialPopup.HitEndOfTween(ActivateDriveStyle);
					_swap = true;
					_instantTween = true;

				break;
			}

			// Ends when the player presses the highlighted pit-stop button; the seen flag is set
			// as soon as the popup opens, so Initialise will not pick this step on a later race.
			case TutorialState.PitStop2:
				{
					_title = m_originalPitNow2Title;

					_text = m_localisedPitNow2;
					toggleOKBtnAtEndOfTween = false;

					_tutorialTarget.SetActive(true);

					_activateImmediate = true;
					prepExitAtEndOfTween = true;
					_instantTween = true;
					_endOfTweenCallback = new rcRTMTutorialPopup.HitEndOfTween(ActivatePitNow);
					rcObjectMgr.playerSettings.seenPitstopTutorial = true;
					break;
				}
		}

		rcObjectMgr.gameController.Pause(false, true, AudioPauseStyle.Silence);
		// The sprite follows whatever pause state the call above left.
		m_playRaceScreen.m_PauseSprite.spriteName = rcObjectMgr.gameController.IsPaused ? "Pause _un" : "Pause";
		
		if (_activateTutorialPopup) {
			rcRTMTutorialPopupData _popupData = new rcRTMTutorialPopupData(_title, _text, m_localisedButtonOK, false, rcRTMStaffTextureManager.StaffMember.Mechanic, 0, new GameObject[] { _tutorialTarget }, _endOfTweenCallback, _swapInstr2Hands, _instantTween);
			_popupData.m_ActivateImmediate = _activateImmediate;
			_popupData.m_DeactivateImmediate = _deactivateImmediate;
			_popupData.invert = _invert;
			_popupData.instantTween = _swap;

			m_commonScreen.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, _popupData, 0);
						
			rcObjectMgr.fuseManager.PostUserFunnelEvent("Show Popup. Name=" + m_currentTutorialState.ToString(), false);
			m_isDisplayingTutorial = true;
			IsTutorialAnimating = true;

			// The raised depth stays until RestoreButtonGlowCameraDepth is called.
			m_buttonGlowCamera.depth = c_tutorialButtonGlowCameraDepth;
		}
	}

	/// <summary>
	/// End-of-tween callback for the driving-style steps: the usual glow handling, then the pulsing
	/// hand on the target and the Driver Style panel turned on.
	/// </summary>
	private void ActivateDriveStyle(GameObject ZGO)
	{
		HitEndOfTween(ZGO);

		StartPulse(ZGO);
		m_commonScreen.bottomElements[3].Find("Driver Style").gameObject.SetActive(true);
	}

	/// <summary>
	/// End-of-tween callback for PitStop2; HitEndOfTween also runs PrepExit here because
	/// showTutorialPopup set that flag for this step.
	/// </summary>
	private void ActivatePitNow(GameObject ZGO)
	{
		HitEndOfTween(ZGO);

		StartPulse(ZGO);

	}

	public void RestoreButtonGlowCameraDepth()
	{
		m_buttonGlowCamera.depth = m_normalButtonGlowCameraDepth;
	}

	/// <summary>
	/// Shows the target's SpritePulseWithHand child when there is one and, either way, lets
	/// UpdateManual start reading clicks.
	/// </summary>
	public void StartPulse(GameObject zGO)
	{
		Transform _pulseHand = zGO.transform.Find("SpritePulseWithHand");
		if (_pulseHand)
		{
			_pulseHand.gameObject.SetActive(true);
		}
		IsTutorialAnimating = false;
	}

    /// <summary>
    /// Default end-of-tween callback, also called by the two above: shows and highlights the
    /// target's button_glow child if present, then the flags left by showTutorialPopup choose
    /// whether OK is enabled, the tutorial removed at once, or the popup prepared to exit.
    /// </summary>
    public void HitEndOfTween(GameObject zGO)
	{
		Transform _glow = zGO.transform.Find("button_glow");
		if (_glow)
		{
			_glow.gameObject.SetActive(true);
			_glow.gameObject.GetComponent<rcRTMButtonHighlight>().ActivateHighlight();
		}

		if (toggleOKBtnAtEndOfTween == true)
		{
			// The cast gives null when the active popup is not a tutorial popup, and the next line
			// would then throw.
			rcRTMTutorialPopup _popup = m_commonScreen.PopupWindowControl as rcRTMTutorialPopup;
			_popup.ToggleButton(true);
		}
            

		if (autoMoveOnAtEndOfTween == true)
		{
			rcObjectMgr.gameController.Pause(false, true, AudioPauseStyle.Silence);
			removeTutorial();
			autoMoveOnAtEndOfTween = false;
		}

		if (prepExitAtEndOfTween == true)
		{
			m_commonScreen.PopupWindowControl.PrepExit();
		}

		IsTutorialAnimating = false;

	}

	/// <summary>
	/// With no popup up, starts the display coroutine once the step's condition holds; with a popup
	/// up and its tween finished, reacts to the buttons that end a step. Each handler removes the
	/// tutorial first, so the state has already advanced when the pit stop or style change is
	/// applied.
	/// </summary>
	public override void UpdateManual(float zRealDT, float zDT)
	{
		if (m_currentTutorialState == TutorialState.COMPLETE)
			return;

		if (!m_isDisplayingTutorial)
		{
			// Without the waiting flag a new coroutine would start every frame while the previous
			// one is still waiting.
			if (!IsWaitingToDisplayTutorial && canDisplayCurrentTutorial())
			{
				IsWaitingToDisplayTutorial = true;
				StartCoroutine(showTutorialWhenPossible_Coroutine());
			}
		}
		else // is already displaying a tutorial
		{
			if (!IsTutorialAnimating)
			{
				if (m_commonScreen.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
				{
				
					removeTutorial();
				}
				else if (m_commonScreen.OnClicks.Contains(rcRTMButton.eButton.MicroGame_PitStopTyres))
                {
					
					// Records the pending pit on the current lap and counts it like any manual pit
					// this race.
					removeTutorial();
					m_raceDayManager.PlayerRacer.DoPitStop();
					m_playRaceScreen.m_PitDisplayManager.AddPendingManualPitStop(m_raceDayManager.CurrentLap);

					rcObjectMgr.playerSettings.numTimesManualPittedThisRace++;
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				}
				else if (m_commonScreen.OnClicks.Contains(rcRTMButton.eButton.Race_Aggressive))
				{
					removeTutorial();

					// as we need to re-enable the normal button, set it before messing with the others
					m_driveStyleManager.SetButtonHidden(rcRTMRacer.DrivingStyle.Normal, false);
					m_driveStyleManager.SetButtonEnabled(rcRTMRacer.DrivingStyle.Normal, false);
					m_driveStyleManager.SetButtonHidden(rcRTMRacer.DrivingStyle.Aggressive, false);
					m_driveStyleManager.SelectButton(rcRTMRacer.DrivingStyle.Aggressive);

					// Both the racer's style and the button row change, then the pit display is
					// told about it.
					m_raceDayManager.SetPlayerDrivingStyle(rcRTMRacer.DrivingStyle.Aggressive);

					m_pitManager.DoDriveStyleChange();
				}
				else if (m_commonScreen.OnClicks.Contains(rcRTMButton.eButton.Race_Cautious))
				{
					removeTutorial();

					// Aggressive, enabled by the DrivingStyle popup, is switched off before
					// Cautious is shown and selected.
					m_driveStyleManager.SetButtonEnabled(rcRTMRacer.DrivingStyle.Aggressive, false);
					m_driveStyleManager.SetButtonHidden(rcRTMRacer.DrivingStyle.Cautious, false);
					m_driveStyleManager.SelectButton(rcRTMRacer.DrivingStyle.Cautious);

					m_raceDayManager.SetPlayerDrivingStyle(rcRTMRacer.DrivingStyle.Cautious);

					m_pitManager.DoDriveStyleChange();
				}
			}
		}
	}

	
	/// <summary>
	/// Checks once per frame and opens the popup only after the display event manager stops
	/// animating.
	/// </summary>
	private System.Collections.IEnumerator showTutorialWhenPossible_Coroutine()
	{
		while (m_displayEventmanager.IsAnimating)
		{
			yield return null;
		}

		showTutorialPopup();
		IsWaitingToDisplayTutorial = false;
	}

	/// <summary>
	/// Advances one step. Trial 1 is forced to COMPLETE instead of reaching TyreAndFuel and trial 2
	/// instead of reaching PitStop2, so each trial runs only its own steps. Leaving Laps opens
	/// Position at once and keeps m_isDisplayingTutorial true; any other step clears it so
	/// UpdateManual waits for the next condition.
	/// </summary>
	private void removeTutorial(bool zDismiss = true)
	{
		if (zDismiss && m_commonScreen.PopupWindowActive)
			m_commonScreen.DismissPopupWindow();
		
		
		rcObjectMgr.gameController.Pause(false, true, AudioPauseStyle.Silence);
		rcObjectMgr.fuseManager.PostUserFunnelEvent("Dismiss Popup. Name=" + m_currentTutorialState.ToString(), false);

		if (m_currentTutorialState == TutorialState.TyreAndFuel)
		{
			m_playRaceScreen.TurnOnRace1Elements(true);
		}

		// Keeps COMPLETE from being incremented past the end of the enum.
		if (m_currentTutorialState != TutorialState.COMPLETE)
		{
			m_currentTutorialState++;
		}

		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1) && m_currentTutorialState == TutorialState.TyreAndFuel)
		{
			m_currentTutorialState = TutorialState.COMPLETE;
		}

		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2) && m_currentTutorialState == TutorialState.PitStop2)
		{
			m_currentTutorialState = TutorialState.COMPLETE;
		}

		if (m_currentTutorialState == TutorialState.Position)
		{
			// Don't have a tutorial inbetween these two so display immediately for now.
			showTutorialPopup();
		}
		else
		{
			m_isDisplayingTutorial = false;
		}

	}

	/// <summary>
	/// False while the player has a microgame queued, so no popup opens over one; otherwise each
	/// step has its own gate, and NONE and COMPLETE fall through to false.
	/// </summary>
	private bool canDisplayCurrentTutorial()
	{
		if (m_raceDayManager.PlayerRacer.IsWaitingToPlayMicroGame)
			return false;

		switch (m_currentTutorialState)
		{
			case TutorialState.Laps:
			case TutorialState.Position:
				return m_numMicrogamesPlayed >= 2;

			case TutorialState.PitStop1:
				return m_numMicrogamesPlayed >= 3;

			case TutorialState.PitStop2:
				{
					// Player should be able to pit without hitting the 3 lap being low on tyres / fuel limit.
					int _lapsTillEnd = (m_raceDayManager.TotalNumLaps - m_raceDayManager.CurrentLap);
					int _extraLapsCanCoverIfRefullTyresFuel = m_raceDayManager.PlayerRacer.GetLapsTillPitOnFullTankTyres();

					// Example: 30 laps at lap 20 leaves 10; with 12 laps on a full tank,
					// FuelStateLaps 6 and TyreStateLaps 9, fuel passes (10 > 8) but tyres fail (10
					// > 11 is false), so the step keeps waiting.
					return _lapsTillEnd <= _extraLapsCanCoverIfRefullTyresFuel &&
							_lapsTillEnd > m_raceDayManager.PlayerRacer.FuelStateLaps + 2 &&
							_lapsTillEnd > m_raceDayManager.PlayerRacer.TyreStateLaps + 2;
				}
			case TutorialState.TyreAndFuel:
				{
					return m_numMicrogamesPlayed >= 1;
				}
			case TutorialState.DrivingStyle:
				{
					return m_raceDayManager.CurrentLap >= 5;
				}
			case TutorialState.DrivingStyle2:
				{
					return m_raceDayManager.CurrentLap >= 20;
				}
		}

		return false;
	}

	/// <summary>
	/// Translations are looked up once at awake; the two title fields keep raw keys, like the
	/// default title in showTutorialPopup.
	/// </summary>
	private void cacheTranslatedStrings()
	{
		m_localisedButtonOK = Localization.Get("BUTTON_OK");
		m_localisedLapNumber = Localization.Get("TUT_MESSAGE_LAPS");
		m_localisedPosition = Localization.Get("TUT_MESSAGE_POSITION");
		m_localisedPitNow2 = Localization.Get("TUT_MESSAGE_MANUAL_PIT_STOP");
		m_originalPitNow2Title = "TITLE_RACE_MANUAL_PIT_STOP";
		m_originalDriveTitle = "LABEL_DRIVING_STYLE";
		m_localisedTyreAndFuel = Localization.Get("TUT_MESSAGE_TYRE_FUEL");
		m_localisedDrivingStyle = Localization.Get("TUT_MESSAGE_DRIVING_STYLE3");
		m_localisedDrivingStyle2 = Localization.Get("TUT_MESSAGE_DRIVING_STYLE4");
	}
}
