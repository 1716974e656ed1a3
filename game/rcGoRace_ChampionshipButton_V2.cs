/*
 * Championship carousel button that adds an alternate click, a padlock unlock animation chosen by
 * event type, and helpers for the information pane. The alternate click sets altButtonPressed,
 * which the select action reads to open the tier garage and then clears.
 */
using System.Collections;
using UnityEngine;

public class rcGoRace_ChampionshipButton_V2 : rcGoRace_ChampionshipButton
{
	public void OnClickAlternative()
	{
		// Clicks are ignored while a popup window is open.
		if (rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			return;
		}
		if (this.CheckClicks)
		{
			this.Pressed = true;
			this.altButtonPressed = true;
		}
	}

	public override IEnumerator RunChampionshipUnlockAnimPart1_Coroutine(rcGoRace_CarouselManager.ChampState zUnlockState)
	{
		int lockedID = (int)rcGoRace_CarouselManager.ChampState.Locked;
		// The locked setter's concrete type follows the championship's event type; other event
		// types skip the padlock animation and go straight to the unlocked display.
		if (this.m_stateSetters[lockedID].Championship.EventType == rtmChampionship.ChampionshipEventType.Standard)
		{
			rcGoRace_LockedSetter_Champ_V2 lockedSetter = (rcGoRace_LockedSetter_Champ_V2)this.m_stateSetters[lockedID];
			yield return base.StartCoroutine(lockedSetter.DoPadlockUnlock_Coroutine());
		}
		else if (this.m_stateSetters[lockedID].Championship.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
		{
			rcGoRace_LockedSetter_MEvent_V2 lockedSetter = (rcGoRace_LockedSetter_MEvent_V2)this.m_stateSetters[lockedID];
			yield return base.StartCoroutine(lockedSetter.DoPadlockUnlock_Coroutine());
		}
		this.ActivateDisplay(zUnlockState);
		yield break;
	}

	public void InfoButtonPressed()
	{
		// The Infomation display state holds the information pane.
		this.m_displayStates[(int)rcGoRace_CarouselManager.ChampState.Infomation].GetComponent<rcGoRace_InformationPaneSetter>().ToggleInfoPane(this.m_CurrentPreviewedState);
	}

	public bool ShouldShowSidebarInInfoPane()
	{
		// True only when the information pane is being previewed and was opened from the started
		// state; setCommonColours uses this to keep the titles black and the tab visible.
		bool result = false;
		if (this.m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.Infomation)
		{
			rcGoRace_InformationPaneSetter infoPane = this.m_displayStates[(int)rcGoRace_CarouselManager.ChampState.Infomation].GetComponent<rcGoRace_InformationPaneSetter>();
			if (infoPane != null && infoPane.previousState == rcGoRace_CarouselManager.ChampState.UnlockedStarted)
			{
				result = true;
			}
		}
		return result;
	}

	[HideInInspector]
	public bool altButtonPressed;
}
