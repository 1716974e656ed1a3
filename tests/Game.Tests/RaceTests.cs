/*
 * Checks race-end rewards and ratings, how a racer out of service is placed, the daily allowances
 * for the fastest-lap and slalom events, the competition window, the cash-play match flow, and
 * daily challenges with their stat counters and payouts. Each test boots a fresh game. Racers are
 * built directly and given micro-game results as the race screen would. The private race-day state
 * is filled in through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RaceTests
	{
		/// <summary>
		/// Positions are zero-based: the Touring reward comment calls position 2 third place.
		/// </summary>
		static rcRTMPlayerRacer PlayerFinishing(int zPosition)
		{
			rcRTMPlayerRacer racer = new rcRTMPlayerRacer(zPosition, 1, 7, null, new float[0], new[] { 100f, 100f, 100f }, 3);
			racer.SetPosition(zPosition);
			return racer;
		}

		/// <summary>
		/// The racer's results from one corner-overtake micro-game, as the race screen hands them over.
		/// </summary>
		static rcRTMPlayerRacer WithCornerOvertake(rcRTMPlayerRacer zRacer, bool zSuccess, int zOvertaken, int zChances, int zCollisions)
		{
			rcMicroGameResults results = new rcMicroGameResults();
			results.minigameType = rtmRaceUtils.MiniGames.CornerOvertake;
			results.success = zSuccess;
			results.nbCarsOvertaken = zOvertaken;
			results.nbOvertakeOpportunities = zChances;
			results.nbCollisions = zCollisions;
			// Stores the results and then applies them to the racer; RaceCompleted turns them into
			// driver and mechanic XP.
			zRacer.SetMicroGameResults(results);
			zRacer.ProcessMicroGameResults();
			return zRacer;
		}

		static string Yesterday()
		{
			// Gives the date in the yyyyMMdd form used by the allowance date fields. A date before
			// today makes the next allowance check a new day.
			return DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
		}

		// Post-race rewards.
		[Fact]
		public void FinishedRaceEarnsCashForThePlaceAndRaceXpHeldUntilCommitted()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;
			// With the tutorial complete, overtakes earn race XP, unlike the tutorial case in the
			// next test.
			rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Complete);
			data.SetActiveChampionship(2);
			// 260 keeps the user at level 1, so the 53 race XP take temp XP to 313, past the 300
			// needed for level 2.
			data.user.AddExperience_NoSave(260);

			rcRTMPlayerRacer racer = WithCornerOvertake(PlayerFinishing(2), true, 2, 2, 0);
			int raceCash = data.GetRaceReward(2, racer.CurrentPosition);
			int driverXP, mechanicXP, sponsorXP, sponsorCash;
			data.RaceCompleted(racer, ref raceCash, out driverXP, out mechanicXP, out sponsorXP, out sponsorCash);

			// Third place in Touring pays 1800. Two cars passed in two chances give the driver 2 XP,
			// one crash chance dodged gives the mechanic 1; race XP is 50 + 3, held in temp XP,
			// where it reaches level 2 (300).
			Assert.Equal(1800, raceCash);
			Assert.Equal(2, driverXP);
			Assert.Equal(1, mechanicXP);
			Assert.Equal(313, data.user.userTempXP);
			Assert.Equal(2, data.GetUserLevelTemp());
			Assert.Equal(1, data.GetUserLevel());
			// Committing the temp XP is what moves the saved level to 2.
			data.user.SaveTempXp();
			Assert.Equal(2, data.GetUserLevel());
			// 650 is the first XP of level 3, so 649 is still level 2.
			Assert.Equal(3, data.GetUserLevelForXP(650));
			Assert.Equal(2, data.GetUserLevelForXP(649));
			// Halfway from level 3 (650) to level 4 (1050).
			Assert.Equal(850, data.GetXPForLevelPercent(3.5f));
		}

		[Fact]
		public void RaceXpRulesForTutorialFacilitiesServiceOutAndLoanedCar()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;
			PlayerSettings settings = rcObjectMgr.playerSettings;
			data.SetActiveChampionship(2);
			int raceCash = 0;
			int driverXP, mechanicXP, sponsorXP, sponsorCash;

			// In the tutorial the driver earns no race XP for the overtakes, but the gym and
			// workshop bonuses still count, and add to the race XP (50 + 1 + 2).
			data.UnlockFacility(rcFacility.FacilityType.FAC_GYM);
			data.UnlockFacility(rcFacility.FacilityType.FAC_WORKSHOP);
			// The tutorial is left at its starting state here, so only the facility bonuses give
			// the driver and mechanic XP.
			data.RaceCompleted(WithCornerOvertake(PlayerFinishing(0), true, 2, 2, 0), ref raceCash, out driverXP, out mechanicXP, out sponsorXP, out sponsorCash);
			Assert.Equal(1, driverXP);
			Assert.Equal(2, mechanicXP);
			Assert.Equal(53, data.user.userTempXP);

			// A car whose service runs out is out of the race and earns nothing.
			rcRTMPlayerRacer racer = PlayerFinishing(0);
			// Taking away the current repair state empties the service, and the next lap marks the
			// racer KickedOut.
			data.user.currentCar.ReduceRepairState(data.user.currentCar.RepairState);
			racer.RunNewLapLogic(1);
			Assert.True(racer.KickedOut);
			data.RaceCompleted(racer, ref raceCash, out driverXP, out mechanicXP, out sponsorXP, out sponsorCash);
			Assert.Equal(0, driverXP + mechanicXP);
			Assert.Equal(53, data.user.userTempXP);

			// A loaned car is paid from the highest linear championship unlocked (2), not Hyper.
			settings.UnlockChampionship(2);
			Assert.Equal(15000, data.GetRaceReward(4, 0));
			settings.loanedCars.Add(data.GetUserCurrentCarID());
			// Championship 4 pays 15000 for first place, but with the current car loaned it pays
			// 3000, Touring's amount.
			Assert.Equal(3000, data.GetRaceReward(4, 0));
		}

		[Fact]
		public void RaceRatingRewardsTheSponsorTargetCostsCollisionsAndStaysAtLeastZero()
		{
			GameBoot.Start();
			rtmGameData data = rtmGameData.Instance;
			float clean = data.GetRaceRating(PlayerFinishing(5), false);
			// Meeting the sponsor target adds 0.5, and a failed overtake with one collision costs
			// 0.4.
			Assert.Equal(0.5f, data.GetRaceRating(PlayerFinishing(5), true) - clean, 3);
			Assert.Equal(0.4f, clean - data.GetRaceRating(WithCornerOvertake(PlayerFinishing(5), false, 0, 1, 1), false), 3);
			Assert.True(data.GetRaceRating(PlayerFinishing(6), false) < data.GetRaceRating(PlayerFinishing(5), false));
			// Position 19 is low enough that the rating is floored at 0.
			Assert.Equal(0f, data.GetRaceRating(PlayerFinishing(19), false));
		}

		[Fact]
		public void APlayerOutOfServiceDropsToLastPlaceAtTheLapEnd()
		{
			GameBoot.Start();
			rcRaceDayManager race = new GameObject("RaceDay").AddComponent<rcRaceDayManager>();
			rcRTMPlayerRacer player = PlayerFinishing(1);
			// KickedOut is set through reflection.
			typeof(rcRTMRacer).GetProperty("KickedOut").SetValue(player, true);
			List<rcRTMRacer> racers = new List<rcRTMRacer> { new rcRTMAIRacer(0, 1, 1, "A", rcVehicleFactory.eCarType.MAX, 0, "S", new float[3], 3), player };
			for (int i = 2; i < 4; ++i)
			{
				racers.Add(new rcRTMAIRacer(i, 1, i, "B", rcVehicleFactory.eCarType.MAX, 0, "S", new float[3], 3));
			}
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			typeof(rcRaceDayManager).GetField("m_racers", flags).SetValue(race, racers);
			typeof(rcRaceDayManager).GetProperty("PlayerRacer").SetValue(race, player);
			// Four racers with the player second. The racer list, player and count that
			// updateRacerPositions reads are set directly.
			typeof(rcRaceDayManager).GetProperty("NumRacers").SetValue(race, racers.Count);

			typeof(rcRaceDayManager).GetMethod("updateRacerPositions", flags).Invoke(race, null);
			// The kicked-out player drops to position 3, the last of four when counted from zero.
			Assert.Equal(3, player.CurrentPosition);
		}

		// Fastest-lap event allowance and the competition.
		[Fact]
		public void FastestLapAllowanceIsSpentAndStaysSpentAcrossReload()
		{
			string folder = GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			for (int i = 0; i < 3; i++)
			{
				// A fresh profile allows three plays on the same day.
				Assert.True(settings.CanPlayZalneRenFastestLapEvent());
				settings.PlayedZalneRenFastestLapEvent();
			}
			// As the results screen marks it after a play, so remote config does not refill it.
			settings.hasPlayedZalneRenFastestLap = true;
			Assert.False(settings.CanPlayZalneRenFastestLapEvent());
			ProfileManager.Instance().Save();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			Assert.False(rcObjectMgr.playerSettings.CanPlayZalneRenFastestLapEvent());
		}

		[Fact]
		public void OwnedFastestLapCarPlaysWithoutAllowanceButALoanedOneDoesNot()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			settings.numZalneRenFastestLapEventsRemaining = 0;
			// No plays are left and today is already recorded, so no new-day refill applies.
			settings.dateLastZalneRenFastestLapEvent = DateTime.Now.ToString("yyyyMMdd");
			rtmCar car = rtmGameData.Instance.cars.GetCarWithID(settings.FastestLapPlayerCar);

			rtmGameData.Instance.user.AddCarToGarage(car, 0);
			settings.loanedCars.Add(car.carID);
			// A car that is owned but also on loan is refused.
			Assert.False(settings.CanPlayZalneRenFastestLapEvent());

			settings.loanedCars.Remove(car.carID);
			Assert.True(settings.CanPlayZalneRenFastestLapEvent());
			settings.PlayedZalneRenFastestLapEvent();
			// Playing in an owned car uses no allowance, and the count stays at 0.
			Assert.Equal(0, settings.numZalneRenFastestLapEventsRemaining);
		}

		[Fact]
		public void CompetitionShowsFromOpeningInListedRegionsAndIsOpenUntilClose()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			settings.ZalneRenFastestLapShowCompetition = true;
			settings.ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr = "20150101:0000";
			settings.ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr = "20150310:0000";
			// The close string is parsed by the Set call; both dates are in yyyyMMdd:HHmm form.
			settings.SetZalneRenFastestLapGloablLeaderboardCloseDateTime();

			Assert.False(settings.ShouldShowCompetition());
			settings.Region = "UK";
			// The competition shows only once the region is set, UK here.
			Assert.True(settings.ShouldShowCompetition());
			Assert.True(settings.IsCompetitionOpen(new DateTime(2015, 2, 1)));
			Assert.False(settings.IsCompetitionOpen(new DateTime(2014, 12, 1)));
			// The current date is past the 2015 close, so the competition is not open now.
			Assert.False(settings.IsCompetitionOpen(DateTime.Now));

			settings.ZalneRenFastestLapShowCompetition = false;
			Assert.False(settings.ShouldShowCompetition());
			// Turning the show flag off hides the competition and closes it even inside its dates.
			Assert.False(settings.IsCompetitionOpen(new DateTime(2015, 2, 1)));
		}

		// Slalom (gate) event allowance.
		[Fact]
		public void SlalomAllowanceIsSpentAndStaysSpentAcrossReload()
		{
			string folder = GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			for (int i = 0; i < 3; i++)
			{
				Assert.True(settings.CanPlayZalneRenGateEvent());
				settings.PlayedZalneRenGateEvent();
			}
			// As the results screen marks it after a play, so remote config does not refill it.
			settings.hasPlayedZalneRenSlalomChallenge = true;
			Assert.False(settings.CanPlayZalneRenGateEvent());
			ProfileManager.Instance().Save();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			Assert.False(rcObjectMgr.playerSettings.CanPlayZalneRenGateEvent());
		}

		[Fact]
		public void NewDayRefillsSlalomAllowanceOnlyUpToTheDailyNumber()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			settings.numZalneRenGateEventsRemaining = 0;
			settings.dateLastZalneRenGateEvent = Yesterday();
			Assert.True(settings.CanPlayZalneRenGateEvent());
			// A new day refills an empty allowance to 1, the daily number.
			Assert.Equal(1, settings.numZalneRenGateEventsRemaining);

			settings.PlayedZalneRenGateEvent();
			Assert.False(settings.CanPlayZalneRenGateEvent());

			// Events saved up above the daily number are kept on a new day.
			settings.numZalneRenGateEventsRemaining = 2;
			settings.dateLastZalneRenGateEvent = Yesterday();
			Assert.True(settings.CanPlayZalneRenGateEvent());
			// Two saved events are above the daily number, so the new day leaves them at 2.
			Assert.Equal(2, settings.numZalneRenGateEventsRemaining);
		}

		// Cash play. The stand-in client answers unpaid unless this test sets it to pay.
		[Fact]
		public void CashPlayEntryIsCancelledUnlessPaidAndAPaidMatchRunsToItsEnd()
		{
			GameBoot.Start();
			rcCashPlayManager cashPlay = rcObjectMgr.cashPlayManager;
			List<string> calls = new List<string>();
			rcCashPlayManager.CashPlayCallback started = () => calls.Add("started");
			rcCashPlayManager.CashPlayCallback finished = () => calls.Add("finished");
			rcCashPlayManager.CashPlayCallback closed = () => calls.Add("closed");
			rcCashPlayManager.CashPlayCallback error = () => calls.Add("error");

			cashPlay.StartGame(started, closed, error);
			// Without a paid entry only the closed callback runs, and no match starts.
			Assert.Equal(new[] { "closed" }, calls);
			Assert.False(cashPlay.GameInProgress);

			try
			{
				// TestEntryPaid is static, so the finally block resets it for later tests.
				Cashplay.Client.TestEntryPaid = true;
				calls.Clear();
				cashPlay.StartGame(started, closed, error);
				cashPlay.StartGame(started, closed, error);
				// A second StartGame while a match is running adds no callback.
				Assert.Equal(new[] { "started" }, calls);
				Assert.True(cashPlay.GameInProgress);

				// EndGame reports the score of 42, calls finished, and ends the match.
				cashPlay.EndGame(42, started, finished, closed, error);
				Assert.Equal(new[] { "started", "finished" }, calls);
				Assert.Equal(42, Cashplay.Client.LastReportedScore);
				Assert.False(cashPlay.GameInProgress);

				// A score sent with no match running is dropped.
				cashPlay.EndGame(50, started, finished, closed, error);
				Assert.Equal(2, calls.Count);
				Assert.Equal(42, Cashplay.Client.LastReportedScore);
			}
			finally
			{
				Cashplay.Client.TestEntryPaid = false;
			}
		}

		// Daily challenges and stat counters.
		[Fact]
		public void FirstDailyChallengeIsTheShortRacesWonOneAndItsProgressIsKept()
		{
			string folder = GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;

			// On a new profile the first challenge is Short RacesWon with target 1 and a prize of
			// 1000.
			PlayerSettings.Challenge challenge = settings.CreateDailyChallenge();
			Assert.Equal("RacesWon", challenge.Id);
			Assert.Equal("Short", challenge.ChallengeLength);
			Assert.Equal(1, challenge.TargetValue);
			Assert.Equal(1000, challenge.PrizeCash);

			settings.IncrementStat(PlayerSettings.StatType.NumRacesWon, 1);
			// One won race changes the challenge, so it is listed as changed and is complete.
			Assert.Equal(new[] { challenge }, settings.GetChangedChallenges());
			Assert.True(challenge.IsComplete());
			ProfileManager.Instance().Save();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			settings = rcObjectMgr.playerSettings;
			Assert.Equal(1, settings.GetStat(PlayerSettings.StatType.NumRacesWon));
			Assert.Single(settings.DailyChallenges);
			Assert.True(settings.DailyChallenges[0].IsComplete());
			// The challenge and the stat survive the reload, and a second creation on the same day
			// returns null.
			Assert.Null(settings.CreateDailyChallenge());
		}

		[Fact]
		public void MissedDaysAddChallengesUpToTheMaximumWithoutRepeats()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			settings.CreateDailyChallenge();
			// Three days back: one call adds two challenges to the first, reaching the maximum of
			// 3, each with a distinct Id.
			settings.lastDailyChallengeCreateTime = DateTime.Now.AddDays(-3);

			settings.CreateDailyChallenge();
			Assert.Equal(3, settings.DailyChallenges.Count);
			Assert.Equal(3, new HashSet<string>(settings.DailyChallenges.ConvertAll(c => c.Id)).Count);

			settings.lastDailyChallengeCreateTime = DateTime.Now.AddDays(-3);
			// At the maximum, even after another gap no challenge is added.
			Assert.Null(settings.CreateDailyChallenge());
			Assert.Equal(3, settings.DailyChallenges.Count);
		}

		[Fact]
		public void StatProgressIsCappedAtTheTargetAndOnlyItsOwnStatCounts()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			PlayerSettings.Challenge challenge = settings.CreateDailyChallenge();

			settings.IncrementStat(PlayerSettings.StatType.NumOvertakesWon, 5);
			settings.IncrementStat(PlayerSettings.StatType.NumRacesWon, -1);
			Assert.Empty(settings.GetChangedChallenges());
			// Another stat, and a negative step on this one, leave the progress at 0.
			Assert.Equal(0, challenge.CurrentValue);

			settings.IncrementStat(PlayerSettings.StatType.NumRacesWon, 3);
			// Progress is capped at the target of 1 while the stat counts 3.
			Assert.Equal(1, challenge.CurrentValue);
			Assert.Equal(3, settings.GetStat(PlayerSettings.StatType.NumRacesWon));
			settings.IncrementStat(PlayerSettings.StatType.NumRacesWon, 1);
			// Once the target is reached, more increments no longer mark the challenge changed.
			Assert.False(challenge.Changed);
			Assert.Empty(settings.GetChangedChallenges());
		}

		[Fact]
		public void ChallengePayoutFollowsTheHighestChampionshipAndTheSponsorLevelGap()
		{
			GameBoot.Start();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			// With Touring not yet unlocked, the minimum payout is 1000.
			Assert.Equal(1000, settings.CalculateMinChallengePayout(1));

			// Touring rewards (Short 3000, Long 15000, 300 and 1500 a level) against its staff
			// level 3: sponsor level 1 is two below, level 20 is capped at five above.
			settings.UnlockChampionship(2);
			Assert.Equal(2400, settings.CalculateMinChallengePayout(1));
			Assert.Equal(12000, settings.CalculateMaxChallengePayout(1));
			// Two levels below: 3000 − 2 × 300 = 2400 and 15000 − 2 × 1500 = 12000. Level 20 is
			// capped at five above: 3000 + 5 × 300 = 4500.
			Assert.Equal(4500, settings.CalculateMinChallengePayout(20));

			// A Low-expectation sponsor weighs 50/25/25: (2400*50 + 6000*25 + 12000*25) / 100.
			Assert.Equal(5700, settings.CalculateAvgChallengePayout(rtmGameData.Instance.GetSponsor(), 1));
		}
	}
}
