/*
 * Handles the select action on a championship carousel entry. It can open the tier garage, show a
 * first-time speedway onboarding, show a new-championship popup, or go straight into the
 * championship. It reads and clears the alternate-button flag set by
 * rcGoRace_ChampionshipButton_V2.OnClickAlternative, and it always clears the carousel's selection
 * flag at the end.
 */
using System;

public class rcGoRaceBtnAction_ChampSelect_V2 : rcGoRaceBtnAction_ChampSelect
{
	public override void DoAction()
	{
		rcGoRace_CarouselManager.ChampState champState = this.m_CarouselManager.CurrentSelectionChampState();
		if (champState == rcGoRace_CarouselManager.ChampState.Locked || champState == rcGoRace_CarouselManager.ChampState.UnlockedNoCar || base.gameObject.GetComponent<rcGoRace_ChampionshipButton_V2>().altButtonPressed)
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			// Locked entries, entries with no car, and alternate-button presses all open the tier
			// garage; the second argument tells it whether the tier is locked.
			this.m_GoRaceScreen.GoToTierGarage((int)this.m_ChampionshipToStart, champState == rcGoRace_CarouselManager.ChampState.Locked);
			base.gameObject.GetComponent<rcGoRace_ChampionshipButton_V2>().altButtonPressed = false;
			this.m_GoRaceScreen.lastChampionship = (int)this.m_ChampionshipToStart;
		}
		else if ((int)this.m_ChampionshipToStart < rcObjectMgr.playerSettings.carChampionships.Count)
		{
			// RaceNumber 1 means this championship has not been started. Example: picking
			// championship 2 at race 1 while championship 1 sits at race 3 shows the
			// new-championship popup.
			bool raceNumberIsOne = rcObjectMgr.playerSettings.carChampionships[(int)this.m_ChampionshipToStart].RaceNumber == 1;
			bool hasAnyAlreadyStartedChamps = false;
			for (int i = 1; i <= rtmChampionships.NUM_CHAMPIONSHIPS; i++)
			{
				if (i != (int)this.m_ChampionshipToStart && rcObjectMgr.playerSettings.carChampionships[i].RaceNumber != 1)
				{
					hasAnyAlreadyStartedChamps = true;
					break;
				}
			}
			rtmChampionship championship = rtmGameData.Instance.championships.GetChampionship((int)this.m_ChampionshipToStart, true);
			// The speedway check comes first, so it wins even when the popup conditions also hold;
			// the popup branch leaves lastChampionship unchanged.
			if (championship.ChampionshipTrack == rcTrackFactory.eTrackType.Speedway && !rcObjectMgr.playerSettings.hasPlayedSpeedway)
			{
				base.StartCoroutine(this.DisplaySpeedwayOnboarding());
				this.m_GoRaceScreen.lastChampionship = (int)this.m_ChampionshipToStart;
			}
			else if (raceNumberIsOne && hasAnyAlreadyStartedChamps)
			{
				base.StartCoroutine(this.DisplayNewChampPopup());
			}
			else
			{
				this.goToChamp();
				this.m_GoRaceScreen.lastChampionship = (int)this.m_ChampionshipToStart;
			}
		}
		this.m_CarouselManager.IsItemSelected = false;
	}
}
