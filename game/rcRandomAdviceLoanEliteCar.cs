using System;
using System.Collections;

/// <summary>
/// Offers a loan of an elite car one race after a configured race in selected championships.
/// </summary>
[Serializable]
public class rcRandomAdviceLoanEliteCar : rcRandomAdviceBase
{
	private rcGameController gameController;

	private rtmCar chosenCar;

	public rcRandomAdviceLoanEliteCar()
	{
	}

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);
		this.gameController = zGameController;
	}

	public override bool CanFire()
	{
		// Test mode unlocks championship 2 and picks the touring elite car for the region, without
		// checking whether the player already owns it.
		if (this.doTest)
		{
			if (!rcObjectMgr.playerSettings.IsChampionshipUnlocked(2))
			{
				rcObjectMgr.playerSettings.UnlockChampionship(2);
			}
			this.chosenCar = rtmGameData.Instance.cars.GetEliteCarForTypeAndRegion(rtmCar.CarTypes.TOURING, rcObjectMgr.playerSettings.Region);
			return true;
		}
		bool flag = false;
		rtmChampionship activeChampionship = rtmGameData.Instance.ActiveChampionship;
		// Only listed championships qualify. The championship's index in this list selects its
		// entries in OfferLoanEliteAfterRaceList and OfferLoanBuyEliteCarId.
		if (rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.Contains(activeChampionship.ChampionshipID))
		{
			PlayerSettings.CarChampionshipInfo raceNumber = rcObjectMgr.playerSettings.carChampionships[activeChampionship.ChampionshipID];
			int num = rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.IndexOf(activeChampionship.ChampionshipID);
			int item = rcObjectMgr.playerSettings.OfferLoanEliteAfterRaceList[num];
			// Fires on the race after the configured one: a configured value of 2 matches
			// RaceNumber 3.
			if (raceNumber.RaceNumber == item + 1)
			{
				rtmCar carWithID = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.OfferLoanBuyEliteCarId[num]);
				// A missing car ID or a car the player already owns gives no offer.
				if (carWithID != null && !rtmGameData.Instance.user.userCars.Contains(carWithID))
				{
					this.chosenCar = carWithID;
					flag = true;
				}
			}
		}
		return flag;
	}

	public override void Fire()
	{
		// Fire only posts the tier and car ID as cross data; it shows no popup and starts no
		// transition.
		this.gameController.AddCrossData("TIER", (int)this.chosenCar.carType);
		this.gameController.AddCrossData("LOANOFFER", this.chosenCar.carID);
	}

	private IEnumerator FireWhenTransitionFinished()
	{
		while (this.gameController.CurrentMode != rcModeBase.Mode.Screen_HomeGarage)
		{
			yield return null;
		}
		this.gameController.AddCrossData("TIER", (int)this.chosenCar.carType);
		this.gameController.AddCrossData("LOANOFFER", this.chosenCar.carID);
	}
}
