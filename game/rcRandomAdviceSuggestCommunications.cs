/*
 * Offers to open the facilities screen when the control centre facility is still locked and the
 * player did not finish their latest race. The popup's yes button dismisses it and
 * auto-transitions to the facilities screen, while no only dismisses it.
 */
using System;
using UnityEngine;

[Serializable]
public class rcRandomAdviceSuggestCommunications : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);

		gameController = zGameController;
		commonScreenUI = zCommonScreenUI;
	}

	public override bool CanFire()
	{
		if (doTest)
		{
			return true;
		}

		// The dictionary indexer needs an entry for FAC_CONTROL_CENTRE, or this lookup throws.
		rcFacility facility = rtmGameData.Instance.facilities.FacilityDictionary[rcFacility.FacilityType.FAC_CONTROL_CENTRE];
		bool isFacilityLocked = !rtmGameData.Instance.IsFacilityUnlocked(facility.FacilityID);
        // Defaults to true, so an empty race history or an unlocked facility makes CanFire return
        // false.
        bool finishedLatestRace = true;

        if (isFacilityLocked && rcObjectMgr.playerSettings.raceHistory.Count > 0)
        {            
			finishedLatestRace = rcObjectMgr.playerSettings.raceHistory[rcObjectMgr.playerSettings.raceHistory.Count - 1].didFinishRace;
        }         

		// Example: a locked control centre and a last entry with didFinishRace false give true,
		// and failing either condition gives false.
		return isFacilityLocked && !finishedLatestRace;
	}

	public override void Fire()
	{
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(true, "TITLE_FACILITY", "MESSAGING_FAC3", Localization.Get("TITLE_FACILITIES") , Localization.Get("BUTTON_CONTINUE"), popupStaffMember);

		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = LoadFacilities;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 0);
	}

	public void LoadFacilities()
	{
		commonScreenUI.DismissPopupWindow();
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Facilities, true, 0.5f);
	}
}
