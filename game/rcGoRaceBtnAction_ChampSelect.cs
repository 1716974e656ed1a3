/// <summary>
/// Handles the go-race button press for a championship on the carousel. DoAction reads the
/// carousel's current selection state and sends locked or car-less championships to the tier
/// garage. For a championship whose index is inside the player's saved list, it first shows a
/// one-time speedway popup or a "start another event" prompt when needed, and otherwise calls
/// goToChamp directly. Both popups confirm through GoToChampFromPopup, which dismisses the popup,
/// runs goToChamp and records the championship as the screen's last one. goToChamp either checks
/// the car and starts the race, or offers a loan car once.
/// </summary>
public class rcGoRaceBtnAction_ChampSelect : rcBaseGoRaceBtnAction
{
	public rcScreen_GoRace m_GoRaceScreen;
	public rtmChampionships.Championship m_ChampionshipToStart;
	public rcGoRace_ChampsCarouselManager m_CarouselManager;
	public bool m_IsMEventBtn;
	
	/// <summary>
	/// Adds 4 to the carousel focus index when m_IsMEventBtn is set, so focus index 2 gives 6 for
	/// that button and 2 otherwise.
	/// </summary>
	private int getCarouselFocusIndex()
	{
		int offset = (m_IsMEventBtn == true) ? 4 : 0;
		return m_CarouselManager.FocusItemIndex + offset;
	}
	
	public override void DoAction()
	{
		rcGoRace_CarouselManager.ChampState champState = m_CarouselManager.CurrentSelectionChampState();

		// Both states go to the tier garage, and the bool tells the garage whether the
		// championship is locked or only lacks a car.
		if (champState == rcGoRace_CarouselManager.ChampState.Locked || 
            champState == rcGoRace_CarouselManager.ChampState.UnlockedNoCar)
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");	
			m_GoRaceScreen.GoToTierGarage((int)m_ChampionshipToStart, champState == rcGoRace_CarouselManager.ChampState.Locked);
		}
		else if ((int)m_ChampionshipToStart < rcObjectMgr.playerSettings.carChampionships.Count)
		{
			// A RaceNumber of 1 means no race of this championship has been run yet.
			bool raceNumberIsOne = (rcObjectMgr.playerSettings.carChampionships[(int)m_ChampionshipToStart].RaceNumber == 1);
			bool hasAnyAlreadyStartedChamps = false;
			
            // Scans every other championship from ID 1 to NUM_CHAMPIONSHIPS and stops at the first
            // one whose RaceNumber has moved past 1.
            for (int champID = 1; champID <= rtmChampionships.NUM_CHAMPIONSHIPS; champID++) {
                if (champID != (int)m_ChampionshipToStart) {
                    if (rcObjectMgr.playerSettings.carChampionships[champID].RaceNumber != 1){
						hasAnyAlreadyStartedChamps = true;
						break;
					}
                }
            }
			
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship((int)m_ChampionshipToStart, true);
			
			// The speedway onboarding takes priority over the new-championship prompt, and its
			// popup sets hasPlayedSpeedway, so it is shown once.
			if (champ.ChampionshipTrack == rcTrackFactory.eTrackType.Speedway && 
                !rcObjectMgr.playerSettings.hasPlayedSpeedway)
			{
				StartCoroutine(DisplaySpeedwayOnboarding());
			}
			else if (raceNumberIsOne && hasAnyAlreadyStartedChamps)
			{
				StartCoroutine(DisplayNewChampPopup());
			}
			else
			{
				goToChamp();
			}
		}
		// Runs on every path, including after a popup coroutine has only been started, so the flag
		// is cleared before the player answers the popup.
		m_CarouselManager.IsItemSelected = false;
	}

	/// <summary>
	/// Dismisses the popup before goToChamp so the next screen does not open underneath it.
	/// </summary>
	private void GoToChampFromPopup()
	{
		rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
		goToChamp();
        m_GoRaceScreen.lastChampionship = (int)m_ChampionshipToStart;
    }
	
	public System.Collections.IEnumerator DisplaySpeedwayOnboarding()
	{
		// Polls once per frame until no popup window is active, then opens this one.
		while (rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			yield return null;
		}
		rcRTMOKPopupData speedwayPopupData = new rcRTMOKPopupData("ENDURANCE_RACES_TITLE", Localization.Get("ENDURANCE_RACES_DESC"), Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
		speedwayPopupData.m_OKButtonPressed = GoToChampFromPopup;
		rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, speedwayPopupData, 0);
		// Marked and saved as soon as the popup opens, so the onboarding counts as seen before OK
		// is pressed.
		rcObjectMgr.playerSettings.hasPlayedSpeedway = true;
		ProfileManager.Instance().Save(false);
	}
	
	public System.Collections.IEnumerator DisplayNewChampPopup()
	{
		while (rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			yield return null;
		}
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("EVENT", Localization.Get("START_ANOTHER_EVENT"), Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
		popupData.m_YesButtonPressed = GoToChampFromPopup;
		// No only closes the popup and leaves the player on the carousel with nothing started.
		popupData.m_NoButtonPressed = () =>
		{
			rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
			return;
		};
		rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 0);
	}
	
	protected void goToChamp()
	{
		// With an owned car, UpdateCarToChampionship reports whether that car is legal, and
		// CanRaceInChamp is the fallback check on the current car; if neither passes, nothing
		// happens.
		if (m_CarouselManager.HasCarForChampionship())
		{
			bool carIsLegal = m_CarouselManager.UpdateCarToChampionship((int)m_ChampionshipToStart);
			if (carIsLegal || rtmGameData.Instance.user.currentCar.CanRaceInChamp((int)m_ChampionshipToStart))
			{
				rtmGameData.Instance.SetActiveChampionship((int)m_ChampionshipToStart);
				m_GoRaceScreen.GoToRace();
			}
		}
		else
		{
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship((int)m_ChampionshipToStart, true);
			// The loan screen opens only when the championship defines a first-time loan car (not
			// -1) and no loan has been offered yet for this championship ID; otherwise nothing
			// happens.
			if ((champ.OfferLoanCarFirstTime != -1) && !rcObjectMgr.playerSettings.ActiveChampionshipOfferedLoan[champ.ChampionshipID])
			{
				m_GoRaceScreen.GotoCarLoan(champ, champ.OfferLoanCarFirstTime, rcModeBase.Mode.Screen_GoRace);
			}
		}
	}
}
