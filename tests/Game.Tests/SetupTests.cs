/*
 * Boots the game through GameBoot and checks what comes out: the loaded data tables, the tutorial
 * step and its seen flag, localisation text added at runtime, delegate clearing and device-based
 * quality settings. Some tests boot a second time from the folder the first boot returned, so the
 * asserted state must be read back from what was saved. The tests share singletons such as
 * rtmGameData and Localization, so the test that changes the language restores it before it ends.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SetupTests
	{
		[Fact]
		public void BootLoadsTheTablesUpToTheLastSheet()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;
			Assert.Equal(8000, data.cars.GetCarWithID(1).carPriceSoft);
			Assert.NotNull(data.qualificationGrids.GetRaceGrid_NEW(1, 1));
			// Eight upgrade sheets are loaded, so the next key, "CarUpgrades9", must return null,
			// just as an unknown table name does.
			int upgradeSheets = data.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary.Count;
			Assert.Equal(8, upgradeSheets);
			Assert.Null(DataManager.Instance().GetMultiTabDataForKey("CarUpgrades" + (upgradeSheets + 1)));
			Assert.Null(DataManager.Instance().GetDataForKey("NoSuchTable"));
		}

		[Fact]
		public void TutorialStepIsSavedAndReloaded()
		{
			string folder = GameBoot.Start();
			rcTutorialController tutorial = rcTutorialController.Instance();
			tutorial.ForceChangeTutorial(rcTutorialController.TutorialState.Start);
			// Two completions from Start land on SponsorTrial_Race2, and the seen flag set next
			// must survive the reboot from the same folder.
			tutorial.CompleteCurrentTutorial();
			tutorial.CompleteCurrentTutorial();
			tutorial.UserSeenCurrentTutorial();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			tutorial = rcTutorialController.Instance();
			Assert.Equal(rcTutorialController.TutorialState.SponsorTrial_Race2, tutorial.CurrentTutorialState);
			Assert.True(tutorial.HasUserSeenCurrentTutorial());
		}

		[Fact]
		public void TutorialEndsAtCompleteAndCutStepsLoadAsComplete()
		{
			string folder = GameBoot.Start();
			rcTutorialController tutorial = rcTutorialController.Instance();
			tutorial.ForceChangeTutorial(rcTutorialController.TutorialState.FacilitiesExplanation);
			tutorial.CompleteCurrentTutorial();
			Assert.True(tutorial.IsTutorialComplete());

			// A step forced after the tutorial has completed still reads as complete once the game
			// is booted again.
			tutorial.ForceChangeTutorial(rcTutorialController.TutorialState.StaffExplanation);
			Host.RunFrames(2);
			GameBoot.Start(folder);
			Assert.True(rcTutorialController.Instance().IsTutorialComplete());
		}

		[Fact]
		public void RemoteLocalisationKeyAnswersInEachLanguage()
		{
			GameBoot.Start();
			rtmSponsor sponsor = rtmGameData.Instance.sponsors.GetAllSponsors().Find(s => s.Expectation == rtmSponsor.ExpectationLevel.High);
			try
			{
				// The string is the key followed by ";language text" pairs, and each language
				// answers from its own pair.
				rcObjectMgr.playerSettings.AddLocalisationKey("LABEL_SPONSOR_EXPECTATION_HIGH ;en-GB Demanding;de-DE Anspruchsvoll");
				Assert.Equal("Demanding", sponsor.GetExpectationString());
				Localization.language = "de-DE";
				Assert.Equal("Anspruchsvoll", sponsor.GetExpectationString());
			}
			finally
			{
				Localization.language = "en-GB";
				// Setting the en-GB entry back to the key itself removes the added text, so later
				// tests on the shared singleton see the default.
				Localization.AddLocalisation("en-GB", "LABEL_SPONSOR_EXPECTATION_HIGH", "LABEL_SPONSOR_EXPECTATION_HIGH");
			}
		}

		[Fact]
		public void RemovingDelegatesEmptiesTheCallersDelegates()
		{
			System.Action plain = delegate { };
			plain += delegate { };
			System.Action<int> one = delegate { };
			System.Action<int, int> two = delegate { };
			// Each overload takes the delegate by ref and leaves it null, including the multicast
			// one that holds two handlers.
			rcLeakChecker.RemoveDelegates(ref plain);
			rcLeakChecker.RemoveDelegates(ref one);
			rcLeakChecker.RemoveDelegates(ref two);
			Assert.Null(plain);
			Assert.Null(one);
			Assert.Null(two);
		}

		[Fact]
		public void QualitySettingsFollowTheDevice()
		{
			GameBoot.Start();
			// No OpenGL ES 3 device here, so the low tier's shaders and sector count stay.
			Assert.True(rcQualityController.UseLowQualtiyInGameShaders);
			Assert.Equal(2, rcQualityController.SectorDrawAheadBehindCount);
			// SystemInfo.systemMemorySize is in megabytes: 1024 or more allows 10 full AI
			// vehicles, and anything less allows 4.
			Assert.Equal(SystemInfo.systemMemorySize >= 1024 ? 10 : 4, rcQualityController.MaxNumFullAIVehicles);
		}
	}
}
