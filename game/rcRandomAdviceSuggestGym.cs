/*
 * Offers a yes/no popup leading to the facilities screen when the gym is still locked and the
 * driver's active level trails both the mechanic's and the sponsor's. Init stores the controller
 * and screen UI that Fire and LoadFacilities use, so it must run before either of them. When
 * doTest is set, CanFire returns true without checking anything.
 */
using System;
using UnityEngine;

[Serializable]
public class rcRandomAdviceSuggestGym : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;

	/// <summary>
	/// How far below the mechanic's active level the driver must be to count as trailing. The
	/// sponsor comparison uses a fixed 2 instead.
	/// </summary>
	public int driverLevelBelowOthers = 2;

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

		rtmDriver driver = rtmGameData.Instance.user.userTeam.Driver;
		rtmMechanic mechanic = rtmGameData.Instance.user.userTeam.Mechanic;
		rtmSponsor sponsor = rtmGameData.Instance.user.userTeam.Sponsor;
		rcFacility facility = rtmGameData.Instance.facilities.FacilityDictionary[rcFacility.FacilityType.FAC_GYM];
		// True while the gym is not unlocked yet.
		bool isFacilityLocked = !rtmGameData.Instance.IsFacilityUnlocked(facility.FacilityID);
        bool driverToLow = false;

        // If the driver is 2 levels lower than others & the gym hasn't been purchased yet
        if (isFacilityLocked && driver.GetActiveLevel() <= mechanic.GetActiveLevel() - driverLevelBelowOthers &&
            driver.GetActiveLevel() <= sponsor.GetActiveLevel() - 2)
        {
            // Example with the default of 2: driver 3, mechanic 5 and sponsor 6 give 3 <= 3 and 3
            // <= 4, so the driver counts as trailing.
            driverToLow = true;
        }

		// Fires only when the gym is still locked and the driver trails both others.
		return isFacilityLocked && driverToLow;
	}

	public override void Fire()
    {
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(true, "TITLE_FACILITY", "MESSAGING_FAC4", Localization.Get("TITLE_FACILITIES"), Localization.Get("BUTTON_CONTINUE"), popupStaffMember);

		popupData.m_Expression = expression;
		// Yes dismisses the popup and moves to the facilities screen. No only dismisses it.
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
