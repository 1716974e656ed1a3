using System.Reflection;
using System.Runtime.CompilerServices;
using FuseMisc;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// In-app purchases: bought through the store screens' own calls, from the store stand-in.
	/// </summary>
	public class PurchaseTests
	{
		const string c_SoftPack = "CURRENCY_SOFT_BUNDLE_REGULAR";
		const string c_ThreeStigs = "uk.co.privolor.rtm.3_stigs";

		static rcRTMPurseManager Purse
		{
			get { return ProfileManager.Instance().purseManager; }
		}

		/// <summary>
		/// The remote config gives the pack its amount, as the game configuration from Fuse does.
		/// </summary>
		static void SetPackAmount(int zCash)
		{
			rcObjectMgr.playerSettings.iapAmountsInfoString = c_SoftPack + "," + zCash + ",0";
			rcObjectMgr.playerSettings.SetIAPAmountsInfo();
		}

		static void Set(object zTarget, string zField, object zValue)
		{
			zTarget.GetType().GetField(zField, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(zTarget, zValue);
		}

		/// <summary>
		/// The currency store as the player leaves it on pressing Yes to buy a pack: the pack's
		/// button pending. The game scene is not part of this build, so its controller is one
		/// with no popup showing, and the screen objects stay inactive (no Start).
		/// </summary>
		static void PressYesToBuy(string zPackName)
		{
			GameObject controllerObject = new GameObject("GameController");
			controllerObject.SetActive(false);
			rcGameController controller = controllerObject.AddComponent<rcGameController>();
			typeof(rcGameController).GetProperty("CommonScreenUI").SetValue(controller, RuntimeHelpers.GetUninitializedObject(typeof(CommonScreenUI)));

			GameObject screen = new GameObject("BuyCurrency");
			screen.SetActive(false);
			rcRTMCurrencyButton button = screen.AddComponent<rcRTMCurrencyButton>();
			typeof(rcRTMCurrencyButton).GetProperty("m_IAPProductInfo").SetValue(button, rcObjectMgr.iapManager.GetIAPByName(zPackName));
			rcRTMBuyCurrency store = screen.AddComponent<rcRTMBuyCurrency>();
			Set(store, "m_gameController", controller);
			Set(store, "m_pendingPurchaseButton", button);
			typeof(rcRTMBuyCurrency).GetMethod("spendMoney", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(store, null);
		}

		[Fact]
		public void APaidPackReachesThePurseAndPaidStigsTheCountAndBothAreSaved()
		{
			string folder = GameBoot.Start();
			Assert.True(rcObjectMgr.iapManager.ReceivedProductList);
			SetPackAmount(5000);
			int cash = Purse.PlayerSoftCurrency;
			int stigs = rcObjectMgr.playerSettings.NumStigs;
			rcIAPAndroid.Current.TestPurchasesPaid = true;

			PressYesToBuy(c_SoftPack);
			// A timed offer for stigs, accepted as the Fuse SDK reports it.
			FuseSDK.IAPOfferAcceptedWithObject(new IAPOfferInfo { ProductId = c_ThreeStigs });
			Assert.Equal(cash + 5000, Purse.PlayerSoftCurrency);
			Assert.Equal(stigs + 3, rcObjectMgr.playerSettings.NumStigs);
			Assert.False(rcObjectMgr.fuseManager.WaitingForIAP);
			Host.RunFrames(5);

			GameBoot.Start(folder);
			Assert.Equal(cash + 5000, Purse.PlayerSoftCurrency);
			Assert.Equal(stigs + 3, rcObjectMgr.playerSettings.NumStigs);
		}

		[Fact]
		public void AnUnpaidPurchaseGivesNothingAndIsReportedNotCompleted()
		{
			GameBoot.Start();
			SetPackAmount(5000);
			int cash = Purse.PlayerSoftCurrency;
			int stigs = rcObjectMgr.playerSettings.NumStigs;

			bool? packPaid = null;
			bool? stigsPaid = null;
			rcObjectMgr.iapManager.StartPurchase(c_SoftPack, 1, true, zSuccess => packPaid = zSuccess);
			rcObjectMgr.iapManager.StartPurchase(c_ThreeStigs, 1, false, zSuccess => stigsPaid = zSuccess);

			Assert.False(packPaid);
			Assert.False(stigsPaid);
			Assert.Equal(cash, Purse.PlayerSoftCurrency);
			Assert.Equal(stigs, rcObjectMgr.playerSettings.NumStigs);
		}
	}
}
