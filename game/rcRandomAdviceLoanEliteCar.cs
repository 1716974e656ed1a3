/*
 * Offers a loan of an elite car at a set point in a championship. Player settings hold three lists
 * that share an index: the championships eligible for the offer, the race after which to offer it,
 * and the car ID. CanFire finds the active championship's index and stores the car in chosenCar.
 * Fire then passes the car's tier and ID on as cross data.
 */
using System;
using System.Collections;

[Serializable]
public class rcRandomAdviceLoanEliteCar : rcRandomAdviceBase
{
	private rcGameController gameController;

	/// <summary>
	/// Set by CanFire and read by Fire, so Fire needs an earlier CanFire call that returned true.
	/// </summary>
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
		if (this.doTest)
		{
			// When doTest is set, this unlocks the touring championship if needed, picks the
			// regional touring elite car, and skips the race checks.
			if (!rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)rtmChampionships.Championship.Champ2_Touring))
			{
				rcObjectMgr.playerSettings.UnlockChampionship((int)rtmChampionships.Championship.Champ2_Touring);
			}
			this.chosenCar = rtmGameData.Instance.cars.GetEliteCarForTypeAndRegion(rtmCar.CarTypes.TOURING, rcObjectMgr.playerSettings.Region);
			return true;
		}
		bool canOffer = false;
		rtmChampionship activeChampionship = rtmGameData.Instance.ActiveChampionship;
		if (rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.Contains(activeChampionship.ChampionshipID))
		{
			PlayerSettings.CarChampionshipInfo champInfo = rcObjectMgr.playerSettings.carChampionships[activeChampionship.ChampionshipID];
			// The same index reads the race number list and the car ID list, so all three lists
			// must stay aligned.
			int champIndex = rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.IndexOf(activeChampionship.ChampionshipID);
			int afterRace = rcObjectMgr.playerSettings.OfferLoanEliteAfterRaceList[champIndex];
			// Fires on the race after the set one: an after-race value of 2 offers the loan when
			// RaceNumber is 3.
			if (champInfo.RaceNumber == afterRace + 1)
			{
				rtmCar carWithID = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.OfferLoanBuyEliteCarId[champIndex]);
				// An unknown car ID or a car the player already owns gives no offer.
				if (carWithID != null && !rtmGameData.Instance.user.userCars.Contains(carWithID))
				{
					this.chosenCar = carWithID;
					canOffer = true;
				}
			}
		}
		return canOffer;
	}

	public override void Fire()
	{
		// Fire only records cross data and starts no screen transition. The car type is passed as
		// an int.
		this.gameController.AddCrossData("TIER", (int)this.chosenCar.carType);
		this.gameController.AddCrossData("LOANOFFER", this.chosenCar.carID);
	}

	private IEnumerator FireWhenTransitionFinished()
	{
		// Waits each frame for the home garage, then records the same cross data as Fire.
		while (this.gameController.CurrentMode != rcModeBase.Mode.Screen_HomeGarage)
		{
			yield return null;
		}
		this.gameController.AddCrossData("TIER", (int)this.chosenCar.carType);
		this.gameController.AddCrossData("LOANOFFER", this.chosenCar.carID);
	}
}
