/*
 * Fires at most once per championship, on a set race, when the player's car is worn and the car
 * offered for that championship is not yet owned. The offer settings are parallel lists, looked up
 * by the position of the championship ID. Fire records that the offer was made and hands the car
 * type, car ID and track flag to the next screen through cross data.
 */
using System;


/// <summary>
/// Offers buying an elite car for cash. CanFire stores chosenCar and isZalneRen, and Fire passes
/// them on as cross data.
/// </summary>
[Serializable]
public class rcRandomAdviceBuyEliteCarCash : rcRandomAdviceBase
{
    public float maxServiceLevel = 0.4f;
    private rcGameController gameController;
    private rtmCar chosenCar;

    private bool isZalneRen;

    public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
    {
        base.Init(zGameController, zCommonScreenUI);
        gameController = zGameController;
    }

    public override bool CanFire()
    {
        if (doTest)
        {
            if (!rcObjectMgr.playerSettings.IsChampionshipUnlocked(2))
            {
                rcObjectMgr.playerSettings.UnlockChampionship(2);
            }

            chosenCar = rtmGameData.Instance.cars.GetEliteCarForTypeAndRegion(rtmCar.CarTypes.TOURING, rcObjectMgr.playerSettings.Region);

            return true;
        }

        rtmChampionship champ = rtmGameData.Instance.ActiveChampionship;

        // Requires a Standard event, no earlier cash offer in this championship, network
        // reachability and a received IAP product list.
        if ((champ.EventType == rtmChampionship.ChampionshipEventType.Standard) && (!rcObjectMgr.playerSettings.OfferedCashEliteCarThisChampionship[champ.ChampionshipID]) &&
            (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable) && rcObjectMgr.iapManager.ReceivedProductList)
        {

            if (rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.Contains(champ.ChampionshipID))
            {
                // The same index picks the race number and the car ID from
                // OfferBuyEliteAfterRaceList and OfferLoanBuyEliteCarId, so all three lists must
                // stay aligned.
                int index = rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.IndexOf(champ.ChampionshipID);

                int afterRace = rcObjectMgr.playerSettings.OfferBuyEliteAfterRaceList[index];

                PlayerSettings.CarChampionshipInfo info = rcObjectMgr.playerSettings.carChampionships[champ.ChampionshipID];

                // Fires on the race after the configured one: with afterRace 2, it fires only when
                // RaceNumber is 3.
                if (info.RaceNumber == afterRace + 1)
                {
                    // With maxServiceLevel 0.4, a RepairState of 0.4 qualifies and 0.41 does not.
                    if (rtmGameData.Instance.user.currentCar.RepairState <= maxServiceLevel)
                    {
                        rtmCar car = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.OfferLoanBuyEliteCarId[index]);

                        if (car != null && !rtmGameData.Instance.user.userCars.Contains(car))
                        {
                            isZalneRen = champ.ChampionshipTrack == rcTrackFactory.eTrackType.Test1ZalneRen;


                            chosenCar = car;
                            return true;
                        }
                    }
                }

            }
        }

        return false;

    }

    public override void Fire()
    {
        // Setting this flag makes the check in CanFire fail for the rest of this championship.
        rcObjectMgr.playerSettings.OfferedCashEliteCarThisChampionship[rtmGameData.Instance.ActiveChampionship.ChampionshipID] = true;
        gameController.AddCrossData("TIER", (int)chosenCar.carType);
        gameController.AddCrossData("BUYCARFORCASH", chosenCar.carID);
        rcObjectMgr.gameController.AddCrossData("ISZALNERENCAR", isZalneRen);
        
    }
}
