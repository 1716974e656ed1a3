/*
 * Suggests buying one affordable facility. CanFire rebuilds the potentials list from every
 * facility type, and Fire picks one of them at random, so Fire relies on a CanFire call that has
 * just returned true. The pick is kept in chosenFacility so that the yes handler can pass its ID
 * to the facilities screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class rcRandomAdviceSuggestFacility : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;

	List<rcFacility> potentials = new List<rcFacility>();
	string canBuyString;
	rcFacility chosenFacility;
	int chosenUpgradeId;

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);

		gameController = zGameController;
		commonScreenUI = zCommonScreenUI;
	}

	public override bool CanFire()
	{
		// Cleared on each call so candidates from an earlier check never carry over.
		potentials.Clear();

		if (doTest)
		{
			ProfileManager.Instance().purseManager.EarnSoftCurrency(1000000, true, false);
		}

		foreach (rcFacility.FacilityType facType in Enum.GetValues(typeof(rcFacility.FacilityType)))
		{
			// NONE and MAX are skipped; every other enum value must have a dictionary entry, or
			// the indexer throws.
			if (facType != rcFacility.FacilityType.NONE && facType != rcFacility.FacilityType.MAX)
			{
				rcFacility facility = rtmGameData.Instance.facilities.FacilityDictionary[facType];
				bool hasEnough = false;
				bool isFacilityNotUnlocked = !rtmGameData.Instance.IsFacilityUnlocked(facility.FacilityID);

				// A facility qualifies only if it is still locked, its PurchaseFacilityPrompted
				// flag is unset and the user's level has reached its unlock level. That flag array
				// is indexed by type minus one, so the first real type uses slot 0.
				if (isFacilityNotUnlocked && !rcObjectMgr.playerSettings.PurchaseFacilityPrompted[(int)facType - 1] && facility.UnlockLevel <= rtmGameData.Instance.GetUserLevel())
				{
					if (facility.IsPremiumFacility)
					{
						// The cost must be strictly below the balance: with 50 premium currency, a
						// facility costing 50 is not suggested but one costing 49 is.
						if (facility.PremiumCurrencyCost < ProfileManager.Instance().purseManager.PlayerPremiumCurrency)
						{
							hasEnough = true;
						}
					}
					else
					{
						if (facility.SoftCurrencyCost < ProfileManager.Instance().purseManager.PlayerSoftCurrency)
						{
							hasEnough = true;
						}
					}

					if (hasEnough)
					{
						potentials.Add(facility);
					}
				}
			}
		}

		return potentials.Count > 0;
	}

	public override void Fire()
	{
		// Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1
		// can be chosen; an empty list would throw here.
		chosenFacility = potentials[UnityEngine.Random.Range(0, potentials.Count)];

		// Set the description text
		canBuyString = Localization.Get("MESSAGING_CANBUYFAC");
		// Only the [Facility] placeholder is replaced, with the localized title of the chosen
		// facility.
		canBuyString = canBuyString.Replace("[Facility]", Localization.Get(chosenFacility.TitleID));
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("TITLE_FACILITY", canBuyString, Localization.Get("TITLE_FACILITIES"), Localization.Get("BUTTON_CONTINUE"), popupStaffMember);

		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = LoadFacilities;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 0);
	}

	public void LoadFacilities()
	{
		commonScreenUI.DismissPopupWindow();
		// Hands the chosen facility's ID to the next screen through cross data before the
		// transition starts.
		gameController.AddCrossData("FacilitiesId", (int)chosenFacility.FacilityID);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Facilities, true, 0.5f);
	}
}
