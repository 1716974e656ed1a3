/*
 * Suggests one affordable upgrade for the user's current car, steering toward a lagging stat.
 * CanFire sorts affordable upgrades into three lists by type and picks a category by comparing the
 * car's effective power, handling and efficiency. It then picks one upgrade at random and stores
 * it in chosenUpgrade. Fire reads chosenUpgrade and the lists to choose the message, and the yes
 * handler passes the upgrade ID to the upgrades screen, so both depend on CanFire having just
 * returned true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class rcRandomAdviceSuggestUpgrade : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;

	/// <summary>
	/// Index 0 holds power upgrades, 1 handling and 2 efficiency, matching UpgradeType minus one.
	/// </summary>
	List<List<rcCarUpgradeData>> possibleUpgrades = new List<List<rcCarUpgradeData>>();
	string canBuyString;
	rcCarUpgradeData chosenUpgrade;

	/// <summary>
	/// Margin by which effective power may exceed handling or efficiency and still be the category
	/// picked.
	/// </summary>
	public int powerAdvantage = 1;

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);

		gameController = zGameController;
		commonScreenUI = zCommonScreenUI;

		// -1 as None is present
		for (int index = 1; index < 4; ++index)
		{
			// Runs three times, one list per upgrade type, because CanFire indexes slots 0 to 2
			// directly.
			possibleUpgrades.Add(new List<rcCarUpgradeData>());
		}
	}

	void ClearPossibleUpgrades()
	{
		for (int index = 0; index < possibleUpgrades.Count; ++index)
		{
			possibleUpgrades[index].Clear();
		}

		// Resetting chosenUpgrade makes CanFire return false unless a new pick is made.
		chosenUpgrade = null;
	}

	public override bool CanFire()
	{
		if (doTest)
		{
			ProfileManager.Instance().purseManager.EarnSoftCurrency(20000, true, false);
		}

		ClearPossibleUpgrades();

		rtmCar car = rtmGameData.Instance.GetUserCurrentCar();
		int pickableUpgrades = 0;

		foreach (rcCarUpgradeButton.UpgradeID upgrade in Enum.GetValues(typeof(rcCarUpgradeButton.UpgradeID)))
		{
			if (upgrade != rcCarUpgradeButton.UpgradeID.NONE && upgrade != rcCarUpgradeButton.UpgradeID.MAX)
			{
				// Each upgrade ID other than NONE and MAX must be present for the car's type, or
				// the indexers throw.
				rcCarUpgradeData carUpgradeData = rtmGameData.Instance.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary[car.carType].CarUpgradeInformationDictionary[upgrade];

				if (carUpgradeData != null)
				{
					long deliveryWaiting = rcObjectMgr.playerSettings.CarUpgradeWaitingDelivery(carUpgradeData.UpgradeID, car.carID);

					// Only upgrades that are available, below level 3 and with no delivery pending
					// are considered.
					if (carUpgradeData.IsAvailable && car.carUpgradesDictionary[carUpgradeData.UpgradeID] < 3 && deliveryWaiting == 0)
					{
						// At current level 1 the price is SoftCurrencyCostSport, and at level 2 it
						// is SoftCurrencyCostRace, either at or below the soft balance. Any other
						// level never counts as affordable.
						bool hasSufficientFunds = (car.carUpgradesDictionary[carUpgradeData.UpgradeID] == 1 && carUpgradeData.SoftCurrencyCostSport <= ProfileManager.Instance().purseManager.PlayerSoftCurrency) || (car.carUpgradesDictionary[carUpgradeData.UpgradeID] == 2 && carUpgradeData.SoftCurrencyCostRace <= ProfileManager.Instance().purseManager.PlayerSoftCurrency);

						if (hasSufficientFunds)
						{
							// Index is 0 based, so we have to adjust here
							possibleUpgrades[((int)carUpgradeData.UpgradeType) - 1].Add(carUpgradeData);
							++pickableUpgrades;
						}
					}
				}
			}
		}

		if (pickableUpgrades > 0)
		{
			bool pickPower = false;
			bool pickHandling = false;
			bool pickEfficiency = false;

			int powerUps = possibleUpgrades[0].Count;
			int handlingUps = possibleUpgrades[1].Count;
			int efficiencyUps = possibleUpgrades[2].Count;

			// Power is picked when it has candidates and does not exceed handling or efficiency by
			// more than powerAdvantage; the check is waived for a type with no candidates.
			// Example: power 6, handling 5 and powerAdvantage 1 pass (6 <= 6), while power 7 falls
			// through.
			if (powerUps > 0 && (handlingUps == 0 || car.EffectivePower(false) <= (car.EffectiveHandling(false) + powerAdvantage)) && (efficiencyUps == 0 || car.EffectivePower(false) <= (car.EffectiveEfficiency(false) + powerAdvantage)))
			{
				pickPower = true;
			}
			else if (efficiencyUps > 0 && car.EffectiveHandling(false) >= car.EffectiveEfficiency(false))
			{
				// Reached only when power was not picked. Efficiency wins when handling is at
				// least efficiency, and otherwise handling is tried. If only efficiency has
				// candidates but handling is below efficiency, nothing is chosen and CanFire
				// returns false.
				pickEfficiency = true;
			}
			else if (handlingUps > 0)
			{
				pickHandling = true;
			}

			if (pickPower)
			{
				// power
				chosenUpgrade = possibleUpgrades[0][UnityEngine.Random.Range(0, possibleUpgrades[0].Count)];
			}
			else if (pickHandling)
			{
				// handling
				chosenUpgrade = possibleUpgrades[1][UnityEngine.Random.Range(0, possibleUpgrades[1].Count)];
			}
			else if (pickEfficiency)
			{
				// efficiency
				chosenUpgrade = possibleUpgrades[2][UnityEngine.Random.Range(0, possibleUpgrades[2].Count)];
			}
		}

		return chosenUpgrade != null;
	}

	public override void Fire()
	{
		rtmCar car = rtmGameData.Instance.GetUserCurrentCar();

		// Lowercasing first matters because ToTitleCase leaves all-caps words unchanged, so "TURBO
		// KIT" becomes "Turbo Kit".
		string upgrade = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(chosenUpgrade.LocalisedTitle.ToLower());

		// Set the description text
		if (possibleUpgrades[0].Contains(chosenUpgrade))
		{
			// The message key follows the list that holds chosenUpgrade, with efficiency as the
			// fallback.
			canBuyString = Localization.Get("MESSAGING_AFFORDUPGRADE_POW").Replace("[Upgrade]", upgrade);
		}
		else if (possibleUpgrades[1].Contains(chosenUpgrade))
		{
			canBuyString = Localization.Get("MESSAGING_AFFORDUPGRADE_HAN").Replace("[Upgrade]", upgrade);
		}
		else
		{
			canBuyString = Localization.Get("MESSAGING_AFFORDUPGRADE_EFF").Replace("[Upgrade]", upgrade);
		}

		// [Spec] is replaced with the car's current level for the chosen upgrade.
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("TITLE_UPGRADES", canBuyString.Replace("[Spec]", car.carUpgradesDictionary[chosenUpgrade.UpgradeID].ToString()), Localization.Get("TITLE_UPGRADES"), Localization.Get("BUTTON_CONTINUE"), popupStaffMember);

		popupData.m_Expression = expression;
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = LoadUpgrades;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 18);
	}

	void LoadUpgrades()
	{
		commonScreenUI.DismissPopupWindow();

		// The chosen upgrade's ID reaches the upgrades screen through cross data.
		gameController.AddCrossData("UpgradeID", (int)chosenUpgrade.UpgradeID);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Upgrades, true, 0.5f);
	}
}
