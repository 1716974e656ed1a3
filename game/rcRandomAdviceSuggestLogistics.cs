/*
 * While the logistics facility is not purchased, counts the current car's upgrades that are at
 * level 2 and have a delivery waiting. When that count reaches deliveriesWaitingFor, it shows a
 * yes/no popup leading to the facilities screen. Init must run first to store the controller and
 * screen UI used by Fire and LoadFacilities. When doTest is set, CanFire returns true without
 * counting.
 */
using System;
using UnityEngine;

[Serializable]
public class rcRandomAdviceSuggestLogistics : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;

	/// <summary>
	/// Minimum number of waiting deliveries. A value of 0 or less lets the advice fire with none
	/// waiting, as long as logistics is not purchased.
	/// </summary>
	public int deliveriesWaitingFor = 3;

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

		rtmCar car = rtmGameData.Instance.GetUserCurrentCar();
		rcFacility facility = rtmGameData.Instance.facilities.FacilityDictionary[rcFacility.FacilityType.FAC_LOGISTICS];
		int parcelCount = 0;
		// The parcel count is only gathered while logistics is not purchased.
		bool isFacilityNotPurchased = !rtmGameData.Instance.IsFacilityUnlocked(facility.FacilityID);

		if (isFacilityNotPurchased)
		{
			// NONE and MAX are skipped, so each real upgrade id adds at most one to the count.
			foreach (rcCarUpgradeButton.UpgradeID upgradeId in Enum.GetValues(typeof(rcCarUpgradeButton.UpgradeID)))
			{
				// Counts only upgrades at level 2 that have a delivery waiting.
				if (upgradeId != rcCarUpgradeButton.UpgradeID.NONE && upgradeId != rcCarUpgradeButton.UpgradeID.MAX && car.carUpgradesDictionary[upgradeId] == 2 && rcObjectMgr.playerSettings.CarUpgradeWaitingDelivery(upgradeId, car.carID) > 0)
				{
					++parcelCount;
				}
			}
		}

		// With the default of 3, three such waiting upgrades are needed.
		return isFacilityNotPurchased && parcelCount >= deliveriesWaitingFor;
	}

	public override void Fire()
	{
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(true, "TITLE_FACILITY", "MESSAGING_FAC2", Localization.Get("TITLE_FACILITIES"), Localization.Get("BUTTON_CONTINUE"), popupStaffMember);

		popupData.m_Expression = expression;
		// Yes dismisses the popup and moves to the facilities screen without passing any facility
		// id as cross data.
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
