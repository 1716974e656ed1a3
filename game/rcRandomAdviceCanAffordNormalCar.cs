/*
 * Suggests buying the most expensive car the player can afford with soft currency. CanFire scans
 * the car list for unlocked, unowned cars priced within the balance and keeps the highest price.
 * Fire sets the championship's cash-offer flag, then waits for the home garage before routing
 * through the black screen to the tier garage with the car preselected.
 */
using System;

[Serializable]
public class rcRandomAdviceCanAffordNormalCar : rcRandomAdviceBase
{
    private rcGameController gameController;
    private rtmCar chosenCar;

    public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
    {
        base.Init(zGameController, zCommonScreenUI);
        gameController = zGameController;
    }

    public override bool CanFire()
    {
        int carValue = 0;
        chosenCar = null;
        
        System.Collections.Generic.List<rtmCar> carList = rtmGameData.Instance.cars.GetCarList();
        
        foreach (rtmCar candidate in carList)
        {
            // Strict greater-than keeps the first car at a given price: with prices 500, 800 and
            // 800 and 900 cash, the first 800 car wins, and a car priced 0 is never chosen.
            if (candidate.IsCarUnlocked() && candidate.carPriceSoft > carValue)
            {
                if (ProfileManager.Instance().purseManager.PlayerSoftCurrency >= candidate.carPriceSoft)
                {
                    if (!rtmGameData.Instance.user.userCars.Contains(candidate))
                    {
                        chosenCar = candidate;
                        carValue = candidate.carPriceSoft;
                    }
                }
            }
        }

        return (chosenCar != null);
    }

    public override void Fire()
    {
        // This is the same flag that BuyEliteCarCash checks, so this also stops that offer for the
        // rest of the championship.
        rcObjectMgr.playerSettings.OfferedCashEliteCarThisChampionship[rtmGameData.Instance.ActiveChampionship.ChampionshipID] = true;

        rcObjectMgr.randomAdviceManager.StartCoroutine(FireWhenTransitionFinished());
    }

    System.Collections.IEnumerator FireWhenTransitionFinished()
    {
        // Polled once per frame; the cross data and the transition wait until the home garage is
        // the current mode.
        while(gameController.CurrentMode != rcModeBase.Mode.Screen_HomeGarage)
        {
            yield return null;
        }

        gameController.AddCrossData("TIER", chosenCar.carType);
        gameController.AddCrossData("BUYCAR", chosenCar.carID);
        // Tells the black screen which mode to open next, so it must be added before the
        // transition starts.
        gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_TierGarage);
        gameController.AddCrossData("Garbage_Collect", true);
        gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
    }
}
