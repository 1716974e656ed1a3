/*
 * Offers the player an elite car for premium currency when they can afford one that is better than
 * their current car. CanFire chooses the elite car for the current car's type and region and
 * stores it in chosenCar. Fire records the offer for the active championship and starts a
 * coroutine. The coroutine waits for the home garage, then passes the car's tier and ID on as
 * cross data. Fire therefore relies on CanFire having just set chosenCar.
 */
using System;
using System.Collections;

[Serializable]
public class rcRandomAdviceCanAffordPremiumCar : rcRandomAdviceBase
{
	private rcGameController gameController;

	/// <summary>
	/// Set by CanFire and read later by the coroutine, so nothing may clear it between the two
	/// calls.
	/// </summary>
	private rtmCar chosenCar;

	public rcRandomAdviceCanAffordPremiumCar()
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
			// When doTest is set, this grants 100 premium currency before the affordability check
			// runs.
			ProfileManager.Instance().purseManager.EarnPremiumCurrency(100, false, false);
		}
		// Cleared first so that a non-standard championship or a failed check leaves it null, and
		// CanFire then returns false.
		this.chosenCar = null;
		if (rtmGameData.Instance.ActiveChampionship.EventType == rtmChampionship.ChampionshipEventType.Standard)
		{
			rtmCar eliteCarForTypeAndRegion = rtmGameData.Instance.cars.GetEliteCarForTypeAndRegion(rtmGameData.Instance.user.currentCar.carType, rcObjectMgr.playerSettings.Region);
			// All three conditions must hold: enough premium currency (an exact match counts), the
			// car is not already owned, and its TotalScore is strictly higher than the current
			// car's.
			if (ProfileManager.Instance().purseManager.PlayerPremiumCurrency >= eliteCarForTypeAndRegion.carPricePremium && !rtmGameData.Instance.user.userCars.Contains(eliteCarForTypeAndRegion) && eliteCarForTypeAndRegion.TotalScore() > rtmGameData.Instance.user.currentCar.TotalScore())
			{
				this.chosenCar = eliteCarForTypeAndRegion;
			}
		}
		return this.chosenCar != null;
	}

	public override void Fire()
	{
		// Marks the offer as made for the active championship before the delayed transition starts.
		rcObjectMgr.playerSettings.OfferedCashEliteCarThisChampionship[rtmGameData.Instance.ActiveChampionship.ChampionshipID] = true;
		rcObjectMgr.randomAdviceManager.StartCoroutine(this.FireWhenTransitionFinished());
	}

	private IEnumerator FireWhenTransitionFinished()
	{
		// Polls once per frame, so no cross data is set until the home garage is the current mode.
		while (this.gameController.CurrentMode != rcModeBase.Mode.Screen_HomeGarage)
		{
			yield return null;
		}
		this.gameController.AddCrossData("TIER", this.chosenCar.carType);
		this.gameController.AddCrossData("BUYCAR", this.chosenCar.carID);
		this.gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_TierGarage);
		this.gameController.AddCrossData("Garbage_Collect", true);
		// Fades to the black screen, with Screen_After_Black naming the tier garage as the screen
		// that follows.
		this.gameController.GetMode(this.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
	}
}
