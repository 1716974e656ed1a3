using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Screens' own handlers and the start, as the player reaches them: the slalom results' flag,
	/// remote config from the start, cash play results and game services sign-in.
	/// </summary>
	public class ScreenFlowTests
	{
		const BindingFlags c_Instance = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		/// <summary>
		/// The slalom results screen as the game scene would give it: its widgets, the scene's
		/// controller (not awake: it holds only the cross data) and the bars of the common screen
		/// UI that the screen sets. The game scene is not part of this build.
		/// </summary>
		static rcScreen_SlalomChallengeResults SlalomResults(rcGameController zController)
		{
			rcScreen_SlalomChallengeResults screen = new GameObject("Mode").AddComponent<rcScreen_SlalomChallengeResults>();
			foreach (FieldInfo field in typeof(rcScreen_SlalomChallengeResults).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.FieldType == typeof(GameObject))
				{
					field.SetValue(screen, new GameObject(field.Name));
				}
				else if (typeof(Component).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(screen, new GameObject(field.Name).AddComponent(field.FieldType));
				}
			}
			CommonScreenUI common = (CommonScreenUI)RuntimeHelpers.GetUninitializedObject(typeof(CommonScreenUI));
			common.topSection = new GameObject("Anchor Top");
			common.bottomSection = new GameObject("Anchor Bottom");
			common.pageTitle = new GameObject("Label_Screen").AddComponent<UILabel>();
			typeof(rcModeBase).GetField("gameController", c_Instance).SetValue(screen, zController);
			typeof(rcModeBase).GetField("commonScreenUI", c_Instance).SetValue(screen, common);
			return screen;
		}

		// Slalom results and remote config: a slalom challenge played to its results is not refilled.
		[Fact]
		public void SlalomResultsMarkTheChallengePlayedSoRemoteConfigLeavesItsAllowanceSpent()
		{
			string folder = GameBoot.Start();
			rcObjectMgr.playerSettings.numZalneRenGateEventsRemaining = 0;
			GameObject scene = new GameObject("TheGame");
			scene.SetActive(false);
			rcGameController controller = scene.AddComponent<rcGameController>();
			controller.AddCrossData("Success", false);
			controller.AddCrossData("FinishTimeMS", 61000L);

			typeof(rcScreen_SlalomChallengeResults).GetMethod("Initialise", c_Instance).Invoke(SlalomResults(controller), null);
			Host.RunFrames(2);

			GameBoot.Start(folder);
			Assert.True(rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomChallenge);
			Assert.Equal(0, rcObjectMgr.playerSettings.numZalneRenGateEventsRemaining);
		}

		// The start opens the Fuse session, so remote config arrives: an unplayed slalom
		// allowance is refilled to the configured initial number.
		[Fact]
		public void NormalStartReceivesRemoteConfigWhichRefillsAnUnplayedSlalomAllowance()
		{
			string folder = GameBoot.Start();
			rcObjectMgr.playerSettings.numZalneRenGateEventsRemaining = 0;
			ProfileManager.Instance().Save();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			PlayerSettings settings = rcObjectMgr.playerSettings;
			Assert.NotEqual(0, settings.initialZalneRenGateEvents);
			Assert.Equal(settings.initialZalneRenGateEvents, settings.numZalneRenGateEventsRemaining);
		}

		// The cash play results screen passes no finished callback and goes back to the
		// main menu when the results menu closes; a won match and a forfeit both get there.
		[Fact]
		public void CashPlayResultsGoBackToTheMainMenuAfterAFinishedOrForfeitedMatch()
		{
			GameBoot.Start();
			rcCashPlayManager cashPlay = rcObjectMgr.cashPlayManager;
			List<string> calls = new List<string>();
			rcCashPlayManager.CashPlayCallback newGame = () => calls.Add("new game");
			rcCashPlayManager.CashPlayCallback mainMenu = () => calls.Add("main menu");
			try
			{
				Cashplay.Client.TestEntryPaid = true;
				cashPlay.StartGame(() => calls.Add("started"), mainMenu, mainMenu);
				cashPlay.EndGame(61000, newGame, null, mainMenu, mainMenu);
				cashPlay.StartGame(() => calls.Add("started"), mainMenu, mainMenu);
				cashPlay.ForfeitGame(newGame, null, mainMenu, mainMenu);
			}
			finally
			{
				Cashplay.Client.TestEntryPaid = false;
			}
			Assert.Equal(new[] { "started", "main menu", "started", "main menu" }, calls);
			Assert.False(cashPlay.GameInProgress);
		}

		// View achievements from Settings signs in and shows them, with no sign-in error.
		[Fact]
		public void ViewAchievementsInSettingsSignsInWithoutTheSignInError()
		{
			GameBoot.Start();
			EtceteraAndroid.CancelAlert();
			rcScreen_Settings settings = new GameObject("Mode").AddComponent<rcScreen_Settings>();

			typeof(rcScreen_Settings).GetMethod("ViewAchievements", c_Instance).Invoke(settings, null);
			Host.RunFrames(2);

			Assert.True(rcObjectMgr.gameServicesManager.GameServices.IsLoggedIn);
			Assert.False(EtceteraAndroid.IsAlertShowing);
		}
	}
}
