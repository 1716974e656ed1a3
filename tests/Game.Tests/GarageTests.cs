/*
 * Drives garage, loan, upgrade-delivery, service, achievement and purse behaviour through a fully
 * booted game, reached through the ProfileManager, rtmGameData and rcObjectMgr singletons. Each
 * test calls GameBoot.Start first, so it begins from reset static state and a new profile. Tests
 * that check persistence save, run frames and boot again from the same folder, so their later
 * asserts read values back from the profile file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GarageTests
	{
		/// <summary>
		/// Read on every access, so after a reboot it returns the new ProfileManager's purse and
		/// not the one from before.
		/// </summary>
		static rcRTMPurseManager Purse
		{
			get { return ProfileManager.Instance().purseManager; }
		}

		/// <summary>
		/// Looks the car up in the current rtmGameData on every call, so after a reboot it returns
		/// the reloaded car.
		/// </summary>
		static rtmCar Car(int zID)
		{
			return rtmGameData.Instance.cars.GetCarWithID(zID);
		}

		/// <summary>
		/// Five frames are run after Save and before the reboot so the save can finish before the
		/// same folder is read again.
		/// </summary>
		static void SaveAndReload(string zFolder)
		{
			ProfileManager.Instance().Save();
			Host.RunFrames(5);
			GameBoot.Start(zFolder);
		}

		// Queues a delivery of zUpgrade for zCar, ordered zSecondsAgo seconds ago.
		static rcScreen_Upgrades.UpgradeDeliveryInfo Order(rtmCar zCar, rcCarUpgradeButton.UpgradeID zUpgrade, double zSecondsAgo)
		{
			rcScreen_Upgrades.UpgradeDeliveryInfo info = new rcScreen_Upgrades.UpgradeDeliveryInfo();
			info.CarID = zCar.carID;
			info.UpgradeID = zUpgrade;
			// The timestamp is set zSecondsAgo in the past, in DateTime ticks. An order older than
			// its stage's delivery time is therefore due on the next UpdateManual.
			info.UpgradeTimeStamp = DateTime.Now.AddSeconds(-zSecondsAgo).Ticks;
			rcObjectMgr.playerSettings.carUpgradesDelivery.Add(info);
			return info;
		}

		[Fact]
		public void BuyingACarSpendsItsPriceAndTheCarStaysAfterReload()
		{
			string folder = GameBoot.Start();
			rtmCar car = Car(1);
			// The 500 above the price is what the assert after reload expects to be left.
			Purse.EarnSoftCurrency(car.carPriceSoft + 500, false, true);
			Assert.True(rtmGameData.Instance.IsCarAffordable(car, true));

			rtmGameData.Instance.PurchaseCar(car, true, 0);

			SaveAndReload(folder);
			Assert.Equal(500, Purse.PlayerSoftCurrency);
			Assert.True(rtmGameData.Instance.IsCarInGarage(Car(1)));
		}

		[Fact]
		public void AnUnaffordableCarIsRefusedAndAStoreCarComesBackUnpaid()
		{
			GameBoot.Start();
			rtmCar car = Car(1);
			// One below the price is refused and the exact price is accepted, so a balance equal
			// to the price is affordable.
			Purse.EarnSoftCurrency(car.carPriceSoft - 1, false, true);
			Assert.False(rtmGameData.Instance.IsCarAffordable(car, true));
			Purse.EarnSoftCurrency(1, false, true);
			Assert.True(rtmGameData.Instance.IsCarAffordable(car, true));

			// A car's premium price is checked against the premium balance only.
			rtmCar elite = Car(8);
			Purse.EarnSoftCurrency(elite.carPriceSoft, false, true);
			// With false the premium price is checked, so soft cash equal to the soft price does
			// not make the car affordable.
			Assert.False(rtmGameData.Instance.IsCarAffordable(elite, false));

			// Bought for real money, the car goes to the store, which answers unpaid.
			bool? paid = null;
			// The store's answer arrives within the two frames that follow. It reports false, and
			// the car is not added to the garage.
			rcObjectMgr.iapManager.StartPurchase("car", 1, true, zSuccess => paid = zSuccess, 1);
			Host.RunFrames(2);
			Assert.False(paid);
			Assert.False(rtmGameData.Instance.IsCarInGarage(elite));
		}

		[Fact]
		public void ALoanedCarIsDrivenThenTakenBackUnlessBought()
		{
			string folder = GameBoot.Start();
			rtmUser user = rtmGameData.Instance.user;
			user.AddCarToGarage(Car(1), 0);
			user.SetCarIdLoaned(8, 0);
			user.SetCarIdLoaned(9, 0);
			// Loaning 8 and then 9 makes the last loan, 9, the current car.
			Assert.Equal(9, user.currentCar.carID);

			SaveAndReload(folder);
			user = rtmGameData.Instance.user;
			// The loan list survives the save and reload.
			Assert.True(rcObjectMgr.playerSettings.IsCarLoaned(8));
			Assert.True(rcObjectMgr.playerSettings.IsPlayerCarLoaned());

			// Buying a loaned car keeps it when the loans end.
			rtmGameData.Instance.PurchaseCar(Car(8), true, 0);
			user.RemoveLoanedCars();
			Assert.Empty(rcObjectMgr.playerSettings.loanedCars);
			Assert.True(rtmGameData.Instance.IsCarInGarage(Car(8)));
			// Car 9 leaves both the garage and the garage list, and the current car falls back to
			// 8, the loan that was bought, rather than to car 1.
			Assert.False(rtmGameData.Instance.IsCarInGarage(Car(9)));
			Assert.DoesNotContain(9, rcObjectMgr.playerSettings.userGarage);
			Assert.Equal(8, user.currentCar.carID);

			// An owned car is not lent.
			user.SetCarIdLoaned(1, 0);
			Assert.False(rcObjectMgr.playerSettings.IsCarLoaned(1));
		}

		[Fact]
		public void TheLoanOfTheOnlyCarEndsWithAnEmptyGarage()
		{
			GameBoot.Start();
			rtmUser user = rtmGameData.Instance.user;
			Assert.Empty(rcObjectMgr.playerSettings.userGarage);
			// Nothing is owned before the loan, so ending it leaves no car in the garage.
			user.SetCarIdLoaned(8, 0);

			user.RemoveLoanedCars();
			Assert.Empty(rcObjectMgr.playerSettings.loanedCars);
			Assert.Empty(rcObjectMgr.playerSettings.userGarage);
		}

		[Fact]
		public void TheEliteCarCashOfferIsMarkedMadeForTheActiveChampionship()
		{
			GameBoot.Start();
			int stockTrucks = (int)rtmChampionships.Championship.Champ11_OvalStockTrucks;
			rtmGameData.Instance.SetActiveChampionship(stockTrucks);
			// Stock trucks is chosen because the current car is of another type, so the flag can
			// only come from the active championship.
			Assert.NotEqual(stockTrucks, (int)rtmGameData.Instance.user.currentCar.carType);
			GameObject scene = new GameObject("TheGame");
			// The object stays inactive so the controller's Start does not run. The controller is
			// then put into rcObjectMgr's private static field so the advice finds it.
			scene.SetActive(false);
			rcGameController controller = scene.AddComponent<rcGameController>();
			typeof(rcObjectMgr).GetField("s_GameController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, controller);
			rcRandomAdviceBuyEliteCarCash advice = new rcRandomAdviceBuyEliteCarCash();
			advice.Init(controller, null);
			// The car is set straight into the private field instead of being chosen by the
			// advice.
			typeof(rcRandomAdviceBuyEliteCarCash).GetField("chosenCar", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(advice, rtmGameData.Instance.user.currentCar);

			advice.Fire();
			// The flag array is indexed by championship number.
			Assert.True(rcObjectMgr.playerSettings.OfferedCashEliteCarThisChampionship[stockTrucks]);
		}

		[Fact]
		public void TheVehicleFactoryDestroysACarItTracks()
		{
			GameBoot.Start();
			rcVehicleFactory factory = new GameObject("VehicleFactory").AddComponent<rcVehicleFactory>();
			GameObject car = new GameObject("Car");
			// The tracker component makes this object one the factory tracks. The destroy takes
			// effect after a frame, and a destroyed Unity object compares equal to null.
			car.AddComponent<rcVehicleFactoryAssetTracker>();

			factory.Destroy(car);
			Host.RunFrames(1);
			Assert.True(car == null);
		}

		[Fact]
		public void ADueUpgradeIsDeliveredAndKeptAfterReload()
		{
			string folder = GameBoot.Start();
			rtmUser user = rtmGameData.Instance.user;
			user.AddCarToGarage(Car(1), 0);
			user.SetCurrentCar_NEW(Car(1));
			rcCarUpgradeButton.UpgradeID upgrade = rcCarUpgradeButton.UpgradeID.UPGRADE_POWER04;
			// Level 1 makes this order a stage 1 delivery. The reload is expected to show level 2.
			user.currentCar.carUpgradesDictionary[upgrade] = 1;
			// Delivery times are stored per car type, indexed from zero by the CarTypes value
			// minus one. The order is placed 5 seconds past the COMPACT stage 1 wait.
			int stage1 = rcObjectMgr.playerSettings.Stage1DeliveryTimes[(int)rtmCar.CarTypes.COMPACT - 1];
			Order(Car(1), upgrade, stage1 + 5);

			// The update takes the due order off the queue and marks an upgrade waiting. The new
			// level is only checked after the save and reboot.
			rtmGameData.Instance.UpdateManual(0f, 0f);
			Assert.Empty(rcObjectMgr.playerSettings.carUpgradesDelivery);
			Assert.True(rtmGameData.Instance.CarUpgradeWaitingToBeProcessed);

			Host.RunFrames(5);
			GameBoot.Start(folder);
			Assert.Equal(2, Car(1).carUpgradesDictionary[upgrade]);
		}

		[Fact]
		public void AnUpgradeNotDueStaysQueuedAndLogisticsHalvesTheWait()
		{
			GameBoot.Start();
			rtmUser user = rtmGameData.Instance.user;
			user.AddCarToGarage(Car(1), 0);
			user.AddCarToGarage(Car(2), 0);
			user.SetCurrentCar_NEW(Car(1));
			rcCarUpgradeButton.UpgradeID upgrade = rcCarUpgradeButton.UpgradeID.UPGRADE_POWER04;
			Car(1).carUpgradesDictionary[upgrade] = 2;
			Car(2).carUpgradesDictionary[upgrade] = 1;
			int stage1 = rcObjectMgr.playerSettings.Stage1DeliveryTimes[(int)rtmCar.CarTypes.COMPACT - 1];
			int stage2 = rcObjectMgr.playerSettings.Stage2DeliveryTimes[(int)rtmCar.CarTypes.COMPACT - 1];

			// The stage is that of the delivered car, not of the car being driven.
			Order(Car(2), upgrade, stage1 + 5);
			// Car 1 is at level 2, so its order waits for stage 2. It is placed 5 seconds past
			// half of that time, so it is not yet due.
			rcScreen_Upgrades.UpgradeDeliveryInfo waiting = Order(Car(1), upgrade, stage2 * 0.5 + 5);
			rtmGameData.Instance.UpdateManual(0f, 0f);
			Assert.Equal(2, Car(2).carUpgradesDictionary[upgrade]);
			// Only Car 2's order was delivered; Car 1's order stays queued as the only entry.
			Assert.Equal(new[] { waiting }, rcObjectMgr.playerSettings.carUpgradesDelivery);
			Assert.Equal(2, Car(1).carUpgradesDictionary[upgrade]);

			// With logistics unlocked the wait is halved, so stage2 × 0.5 + 5 seconds is now past
			// due, and Car 1 goes from 2 to 3.
			rtmGameData.Instance.UnlockFacility(rcFacility.FacilityType.FAC_LOGISTICS);
			rtmGameData.Instance.UpdateManual(0f, 0f);
			Assert.Empty(rcObjectMgr.playerSettings.carUpgradesDelivery);
			Assert.Equal(3, Car(1).carUpgradesDictionary[upgrade]);
		}

		[Fact]
		public void TheServiceRegeneratesAtTheTableRateAndKeepsTheStateOnReload()
		{
			string folder = GameBoot.Start();
			rtmCar car = rtmGameData.Instance.user.currentCar;
			rcObjectMgr.playerSettings.MinsToRegenStamina = 50;
			// With 50 minutes to regenerate, the rate is 1/50 = 0.02.
			float rate = rtmGameData.Instance.GetServiceRegenerationRate();
			Assert.Equal(0.02f, rate, 5);

			car.ReduceRepairState(0.75f);
			car.IncRepairState(rate * 10);
			// Taking 0.75 from a full service leaves 0.25, and ten steps of 0.02 add 0.2, giving
			// 0.45.
			Assert.Equal(0.45f, car.RepairState, 5);

			SaveAndReload(folder);
			Assert.Equal(0.45f, rtmGameData.Instance.user.currentCar.RepairState, 5);
		}

		[Fact]
		public void TheControlCentreDoublesTheRateAndTheServiceStaysWithinEmptyAndFull()
		{
			GameBoot.Start();
			rtmCar car = rtmGameData.Instance.user.currentCar;
			float rate = rtmGameData.Instance.GetServiceRegenerationRate();
			rtmGameData.Instance.UnlockFacility(rcFacility.FacilityType.FAC_CONTROL_CENTRE);
			// The control centre doubles the table rate.
			Assert.Equal(rate * 2, rtmGameData.Instance.GetServiceRegenerationRate(), 5);

			// Changes past either end are clamped, here to 0 and then to 1.
			car.ReduceRepairState(3f);
			Assert.Equal(0f, car.RepairState);
			car.IncRepairState(3f);
			Assert.Equal(1f, car.RepairState);
		}

		[Fact]
		public void OwningEveryCarOfAMakerSetsItsFlagWhichIsSavedAndReset()
		{
			string folder = GameBoot.Start();
			foreach (rtmCar car in rtmGameData.Instance.cars.GetValidCarsList())
			{
				if (car.manufacturer == rtmCar.Manufacturer.Mercedes)
				{
					rtmGameData.Instance.user.AddCarToGarage(car, 0);
				}
			}
			// Every valid Mercedes is owned, so only HasAllMercedesCars becomes 1; the BMW flag
			// and the all-cars flag stay 0.
			rcModeGarage.CheckCarAchievements();
			Assert.Equal(1, rcObjectMgr.playerSettings.HasAllMercedesCars);
			Assert.Equal(0, rcObjectMgr.playerSettings.HasAllBMWCars);
			Assert.Equal(0, rcObjectMgr.playerSettings.HasAllCars);

			SaveAndReload(folder);
			Assert.Equal(1, rcObjectMgr.playerSettings.HasAllMercedesCars);
			// ResetAchievements clears the flag that was reloaded.
			rcObjectMgr.playerSettings.ResetAchievements();
			Assert.Equal(0, rcObjectMgr.playerSettings.HasAllMercedesCars);
		}

		[Fact]
		public void TutorialAndExcludedCarsAreNotNeededForTheFlags()
		{
			GameBoot.Start();
			rtmUser user = rtmGameData.Instance.user;
			foreach (rtmCar car in rtmGameData.Instance.cars.GetValidCarsList())
			{
				// Cars with TUT in their name are left out, and the DorroTor flag is still set.
				if (car.manufacturer == rtmCar.Manufacturer.DorroTor && !car.carName.Contains("TUT"))
				{
					user.AddCarToGarage(car, 0);
				}
			}
			rcObjectMgr.playerSettings.CarsToExclude = "18";
			// Car 18 is removed as excluded before the Chevrolet cars are added without it, and
			// the Chevrolet flag is still set.
			user.RemoveExcludedCars();
			foreach (rtmCar car in rtmGameData.Instance.cars.GetValidCarsList())
			{
				if (car.manufacturer == rtmCar.Manufacturer.Chevrolet && car.carID != 18 && !car.carName.Contains("TUT"))
				{
					user.AddCarToGarage(car, 0);
				}
			}
			rcModeGarage.CheckCarAchievements();
			Assert.Equal(1, rcObjectMgr.playerSettings.HasAllDorroTorCars);
			Assert.Equal(1, rcObjectMgr.playerSettings.HasAllChevroletCars);
		}

		[Fact]
		public void EarningAndSpendingMoveTheBalancesAndSurviveAReload()
		{
			string folder = GameBoot.Start();
			Purse.EarnSoftCurrency(1000, true, true);
			Purse.EarnPremiumCurrency(50, true, true);
			Purse.SpendSoftCurrency(300, "test");
			Purse.SpendPremiumCurrency(20, "test");

			SaveAndReload(folder);
			// The balances after reload are 1000 − 300 = 700 soft and 50 − 20 = 30 premium.
			Assert.Equal(700, Purse.PlayerSoftCurrency);
			Assert.Equal(30, Purse.PlayerPremiumCurrency);
			Assert.True(Purse.HasEnoughSoftCurrency(700, false));
			// A balance equal to the amount counts as enough; one more does not.
			Assert.False(Purse.HasEnoughSoftCurrency(701, false));
		}

		[Fact]
		public void PendingEarningsCountOnlyOnceSavedAndAreDroppedByClearOrReload()
		{
			string folder = GameBoot.Start();
			Purse.EarnSoftCurrency(100, false, true);
			// Temp earnings stay outside the balance until SaveTemp moves them in, giving 100 + 40
			// = 140 soft and 5 premium.
			Purse.EarnSoftCurrencyTemp(40, false);
			Purse.EarnPremiumCurrencyTemp(5, false);
			Assert.Equal(100, Purse.PlayerSoftCurrency);
			Purse.SaveTemp();
			Assert.Equal(140, Purse.PlayerSoftCurrency);
			Assert.Equal(5, Purse.PlayerPremiumCurrency);

			Purse.EarnSoftCurrencyTemp(60, false);
			// ClearTemp drops the pending 60, so the SaveTemp that follows adds nothing.
			Purse.ClearTemp();
			Purse.SaveTemp();
			Assert.Equal(140, Purse.PlayerSoftCurrency);

			Purse.EarnSoftCurrencyTemp(60, false);
			// The pending 60 are not kept through the save and reload, so SaveTemp afterwards
			// leaves the balance at 140.
			SaveAndReload(folder);
			Purse.SaveTemp();
			Assert.Equal(140, Purse.PlayerSoftCurrency);
		}
	}
}
