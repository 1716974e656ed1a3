/*
 * Tests championship progress against a game started afresh by GameBoot.Start: unlocking, keeping
 * or losing it across saves, completing a championship, scoring a race and placing the car on the
 * qualifying grid. A reload passes the folder that GameBoot.Start returned back to it, with two
 * Host.RunFrames between the save and the restart. Each test changes state through
 * rcObjectMgr.playerSettings and rtmGameData.Instance and reads it back through them. UnderWay
 * writes a championship's cars and points into the profile lists, builds a progress from those
 * lists and hands it to the active championship; the scoring and qualifying tests start from it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ChampionshipTests
	{
		/// <summary>
		/// A championship under way as the profile keeps it: car numbers, points and looks per car.
		/// Headless there is no rcGameController, so the championship never loads its own progress
		/// (rtmChampionship.LoadProgress); the progress is loaded from the same lists and handed over
		/// with SetChampionshipProgress, as the standings screen hands back its copy on a replay.
		/// </summary>
		static rtmChampionship UnderWay(int zChampId, int[] zCars, int[] zPoints)
		{
			PlayerSettings settings = rcObjectMgr.playerSettings;
			// One zero per car, for car types, paints and sponsors; four cars give "0,0,0,0".
			string zeros = string.Join(",", new int[zCars.Length]);
			settings.ActiveChampionshipCars[zChampId] = string.Join(",", zCars);
			settings.ActiveChampionshipPoints[zChampId] = string.Join(",", zPoints);
			settings.ActiveChampionshipCarTypes[zChampId] = zeros;
			settings.ActiveChampionshipPaintIndicies[zChampId] = zeros;
			settings.ActiveChampionshipSponsorIndicies[zChampId] = zeros;

			rtmGameData.Instance.SetActiveChampionship(zChampId);
			// Fails if the championship already holds progress, so the helper never replaces
			// progress that the championship loaded itself.
			Assert.Null(rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress());
			rtmChampionshipProgress progress = new rtmChampionshipProgress();
			// Reads the lists just written for zChampId, so it has to come after them.
			progress.Load(zChampId);
			rtmGameData.Instance.ActiveChampionship.SetChampionshipProgress(progress);
			return rtmGameData.Instance.ActiveChampionship;
		}

		static void FullSaveAndReload(string zFolder)
		{
			rcObjectMgr.playerSettings.DoFullRaceSaveData();
			// The frames run between the full save and the restart; GameBoot.Start then reloads
			// from what the save wrote to zFolder.
			Host.RunFrames(2);
			GameBoot.Start(zFolder);
		}

		// Unlocking a championship.
		[Fact]
		public void UnlockedChampionshipIsKeptAcrossReload()
		{
			string folder = GameBoot.Start();
			// Championship 2 starts locked, so finding it unlocked after the reload shows that the
			// full save kept the unlock.
			Assert.False(rcObjectMgr.playerSettings.IsChampionshipUnlocked(2));

			Assert.True(rcObjectMgr.playerSettings.UnlockChampionship(2));
			FullSaveAndReload(folder);

			Assert.True(rcObjectMgr.playerSettings.IsChampionshipUnlocked(2));
			// With 2 unlocked here, it is also the highest linear championship reported after the
			// reload.
			Assert.Equal(2, rcObjectMgr.playerSettings.GetHighestLinearChampUnlocked());
		}

		[Fact]
		public void UnlockIsOnceFixesStaffLevelInUnlockModeAndLinearHighestSkipsSideEvents()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;

			// Championship 10 is a side event: it does not count as linear progress.
			Assert.True(settings.UnlockChampionship(10));
			Assert.Equal(0, settings.GetHighestLinearChampUnlocked());

			// Touring (2) fixes its rivals' staff level at unlock: team average 1 + difference 2.
			Assert.True(settings.UnlockChampionship(2));
			// Unlocking happens once: the repeat gives false and adds no duplicate entry.
			Assert.False(settings.UnlockChampionship(2));
			Assert.Single(settings.ChampionshipsUnlocked, 2);
			Assert.Equal(3, settings.ActiveChampionshipStaffXP[2]);

			// BMW (5) sets its level when played, not when unlocked.
			settings.UnlockChampionship(5);
			Assert.Equal(-1, settings.ActiveChampionshipStaffXP[5]);
			// Still 2 after unlocking 5, so 5 does not raise the linear highest either.
			Assert.Equal(2, settings.GetHighestLinearChampUnlocked());
		}

		[Fact]
		public void OrdinarySaveKeepsChampionshipStateOfTheLastFullSave()
		{
			string folder = GameBoot.Start();
			rcObjectMgr.playerSettings.UnlockChampionship(2);
			rcObjectMgr.playerSettings.DoFullRaceSaveData();
			Host.RunFrames(2);

			// Unlocked after the full save; only an ordinary Save follows, so after the reload 2
			// is unlocked and 3 is not.
			rcObjectMgr.playerSettings.UnlockChampionship(3);
			ProfileManager.Instance().Save();
			Host.RunFrames(2);
			GameBoot.Start(folder);

			Assert.True(rcObjectMgr.playerSettings.IsChampionshipUnlocked(2));
			Assert.False(rcObjectMgr.playerSettings.IsChampionshipUnlocked(3));
		}

		// Completing a championship.
		[Fact]
		public void WinningChampionshipPaysIntoTempPurseUnlocksNextAndRecordsTheWin()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;
			PlayerSettings settings = rcObjectMgr.playerSettings;
			rcRTMPurseManager purse = ProfileManager.Instance().purseManager;
			data.SetActiveChampionship(1);
			int cash = data.GetChampionshipPositionReward(1, 1);
			int gold = data.GetChampionshipFirstWinGold(1);
			Assert.Equal(5000, cash);
			Assert.Equal(15, gold);

			rcScreen_RaceStats.PlayerRewardInfo info = new rcScreen_RaceStats.PlayerRewardInfo();
			info.PlayerStartLevel = data.GetUserLevel();
			data.CompleteCurrentChampionship(cash, gold, 1, 150, ref info);

			// The reward goes into a temporary purse: soft currency reads 0 until SaveTemp moves
			// it in, and then both the 5000 cash and the 15 gold show.
			Assert.Equal(0, purse.PlayerSoftCurrency);
			purse.SaveTemp();
			Assert.Equal(5000, purse.PlayerSoftCurrency);
			Assert.Equal(15, purse.PlayerPremiumCurrency);

			// Winning championship 1 queues 2, 5, 10 and 11 as newly unlocked, in that order.
			Assert.Equal(new List<int> { 2, 5, 10, 11 }, settings.nextChampsUnlocked);
			Assert.True(settings.IsChampionshipUnlocked(11));
			Assert.Contains(1, settings.ChampionshipsWon);
			Assert.Equal(1, settings.HasWonCompactChamp);
			Assert.Equal(1, settings.lastChampPlayed);
			// The completed run raises the attempt count for championship 1 to 2.
			Assert.Equal(2, settings.carChampionships[1].ChampionshipAttempt);
			Assert.Equal(250, info.PlayerNewXP);
		}

		[Fact]
		public void FinishBelowTheUnlockPlaceOnlyRecordsTheAttempt()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			rtmGameData.Instance.SetActiveChampionship(1);
			PlayerSettings.CarChampionshipInfo before = settings.carChampionships[1];
			// RaceNumber is set to 7 so that the reset to 1 after completion can be seen; the
			// entry is copied out, changed and stored back.
			before.RaceNumber = 7;
			settings.carChampionships[1] = before;

			rcScreen_RaceStats.PlayerRewardInfo info = new rcScreen_RaceStats.PlayerRewardInfo();
			// Place 4 unlocks nothing, so only the attempt is recorded: its position goes last in
			// playerAttemptsList, the attempt count reaches 2 and the race number returns to 1.
			rtmGameData.Instance.CompleteCurrentChampionship(1500, 0, 4, 40, ref info);

			Assert.Empty(settings.nextChampsUnlocked);
			Assert.False(settings.IsChampionshipUnlocked(2));
			Assert.Empty(settings.ChampionshipsWon);
			Assert.Equal(0, settings.HasWonCompactChamp);
			Assert.Equal(-1, settings.lastChampPlayed);
			Assert.Equal(4, settings.playerAttemptsList[settings.playerAttemptsList.Count - 1].playerPosition);
			Assert.Equal(2, settings.carChampionships[1].ChampionshipAttempt);
			Assert.Equal(1, settings.carChampionships[1].RaceNumber);
		}

		[Fact]
		public void ChampionshipPrizeFollowsFinishingBand()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;

			// Championship 2's prize goes by finishing band; places 6 and 10 share the 2400 band,
			// and 11 falls to the next band, 900.
			Assert.Equal(10500, data.GetChampionshipPositionReward(2, 2));
			Assert.Equal(7500, data.GetChampionshipPositionReward(2, 3));
			Assert.Equal(4500, data.GetChampionshipPositionReward(2, 5));
			Assert.Equal(2400, data.GetChampionshipPositionReward(2, 6));
			Assert.Equal(2400, data.GetChampionshipPositionReward(2, 10));
			Assert.Equal(900, data.GetChampionshipPositionReward(2, 11));
			Assert.Equal(85, data.GetChampionshipFirstWinGold(4));
		}

		[Fact]
		public void RaceResultScoresPointsAndAdvancesTheChampionshipAcrossReload()
		{
			string folder = GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			int races = settings.numRacesCompleted;
			// Car 7 is the player, first in the lists; it starts on 10 points against 25 for car
			// 98.
			rtmChampionship champ = UnderWay(2, new[] { 7, 98, 5, 14 }, new[] { 10, 25, 0, 0 });

			// Finishing order (0-based): player 7 wins, 98 second, 5 third, 14 fourth.
			List<rcRTMRacer> racers = new List<rcRTMRacer>();
			int[] order = { 7, 98, 5, 14 };
			for (int i = 0; i < order.Length; i++)
			{
				rcRTMRacer racer = new rcRTMAIRacer(i, 1, order[i], "Team", rcVehicleFactory.eCarType.Tier1_1, 0, "Sponsor", new float[0], 3);
				// SetPosition gives each racer its 0-based finishing place, which matches its
				// index in order.
				racer.SetPosition(i);
				racers.Add(racer);
			}
			champ.CompleteRace(racers);

			// Race points 25, 20, 16, 13 added: 98 leads on 45, the player is second on 35.
			Assert.Equal("35,45,16,13", settings.ActiveChampionshipPoints[2]);
			// Standings sort by points, so 98 on 45 comes ahead of the player on 35.
			List<StandingData> standings = champ.GetStandings();
			Assert.Equal(98, standings[0].carNumber);
			Assert.Equal(7, standings[1].carNumber);
			Assert.Equal(2, settings.carChampionships[2].RaceNumber);
			Assert.Equal(1, settings.carChampionships[2].PlayerPosition);
			Assert.Equal(-1, settings.carChampionships[2].PlayerPositionLastRace);
			// A championship race also counts toward the profile's overall number of completed
			// races.
			Assert.Equal(races + 1, settings.numRacesCompleted);
			Assert.True(settings.hasPlayedChampionship[2]);

			FullSaveAndReload(folder);
			// The race number and the points string both survive the full save and reload.
			Assert.Equal(2, rcObjectMgr.playerSettings.carChampionships[2].RaceNumber);
			Assert.Equal("35,45,16,13", rcObjectMgr.playerSettings.ActiveChampionshipPoints[2]);
		}

		// Qualifying.
		[Fact]
		public void QualifyingPlacesTheCarBehindFasterOpponentsOnTheGrid()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;
			rtmChampionship champ = UnderWay(2, new[] { 7, 98, 5, 14, 18, 20, 23, 26 }, new int[8]);

			// Touring race 1 (QualifyingData3): five opponents are above the starting car's 57.
			Assert.Equal(57, data.GetPlayerPerformance());
			Assert.Equal(5, data.getCurrentQualifyPos());
			// Both forms give slot 5 here; the next test shows the false form shifting the slot by
			// driver level.
			Assert.Equal(5, data.getCurrentQualifyPos(false));

			LoadedGameData.Instance().CurrentRaceData = new rcRTMRaceData();
			// The qualifying slot becomes the starting position before PrepareRace builds the
			// grid; with slot 5, the player's car 7 sits at index 5 of the eight standings.
			LoadedGameData.Instance().CurrentRaceData.startingPos = data.getCurrentQualifyPos(false);
			data.PrepareRace(champ);
			Assert.Equal(7, LoadedGameData.Instance().CurrentRaceData.standings[5].carNumber);
			Assert.Equal(8, LoadedGameData.Instance().CurrentRaceData.standings.Count);
		}

		[Fact]
		public void QualifyingReadsTheRaceColumnAndShiftsByDriverLevelWithinTheGrid()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;
			PlayerSettings settings = rcObjectMgr.playerSettings;
			// Unlocking 2 and 4 lets the test switch between Touring and Hyper as the active
			// championship below.
			settings.UnlockChampionship(2);
			settings.UnlockChampionship(4);
			rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Complete);

			// Race 2 of Touring: six opponents above 57. The level-1 driver is two below the
			// championship's staff level 3, so the grid slot drops two places.
			data.SetActiveChampionship(2);
			PlayerSettings.CarChampionshipInfo info = settings.carChampionships[2];
			info.RaceNumber = 2;
			settings.carChampionships[2] = info;
			Assert.Equal(6, data.getCurrentQualifyPos());
			// 6 faster opponents plus the 2-place driver shift gives slot 8.
			Assert.Equal(8, data.getCurrentQualifyPos(false));

			// Hyper: every opponent is faster (slot 19) and the driver penalty is capped at 3;
			// the grid slot stays at the last place, 19.
			data.SetActiveChampionship(4);
			Assert.Equal(19, data.getCurrentQualifyPos());
			Assert.Equal(19, data.getCurrentQualifyPos(false));
		}
	}
}
