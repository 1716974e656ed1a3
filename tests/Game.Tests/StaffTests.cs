/*
 * Drives team staff through the shared rtmGameData and PlayerSettings singletons: hiring with both
 * currencies, the sponsor pick level and payout measured against a championship's staff par,
 * random staff events and their XP effects, facility unlocks and user bonuses that run out.
 * SaveAndReload saves the profile, runs five frames and then boots again from the folder the first
 * GameBoot.Start returned. Any state asserted after it therefore has to come back from the saved
 * profile.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StaffTests
	{
		static rtmGameData Data
		{
			get { return rtmGameData.Instance; }
		}

		static PlayerSettings Settings
		{
			get { return rcObjectMgr.playerSettings; }
		}

		static void SaveAndReload(string zFolder)
		{
			ProfileManager.Instance().Save();
			Host.RunFrames(5);
			GameBoot.Start(zFolder);
		}

		/// <summary>
		/// Maps an event target name to the matching active XP, and any name other than "driver" or
		/// "mechanic" reads the sponsor's XP.
		/// </summary>
		static int XP(string zTarget)
		{
			return zTarget == "driver" ? Settings.activeDriverXP : zTarget == "mechanic" ? Settings.activeMechanicXP : Settings.activeSponsorXP;
		}

		// Staff at level 3 (30 XP) each, the sponsor zSponsorID at zSponsorXP, and championship 1
		// unlocked, which fixes its staff par at the team's average level.
		static void TeamForChampionship1(int zSponsorID, int zSponsorXP)
		{
			Data.user.userTeam.Driver.SetActiveXP(30);
			Data.user.userTeam.Mechanic.SetActiveXP(30);
			Data.HireSponsor(Data.sponsors.GetSponsor(zSponsorID), 30);
			Data.ActiveChampionship.UnlockChampionship();
			// The sponsor's XP is set only after the unlock, so the par stays at level 3 while the
			// sponsor can sit above or below it.
			Data.user.userTeam.Sponsor.SetActiveXP(zSponsorXP);
		}

		[Fact]
		public void HiredStaffArePaidForAndStayAfterReload()
		{
			string folder = GameBoot.Start();
			rcRTMPurseManager purse = ProfileManager.Instance().purseManager;
			purse.EarnSoftCurrency(15000, false, true);
			purse.EarnPremiumCurrency(10, false, true);

			Data.HireDriver(Data.drivers.GetDriver(2), 10000, 0, 30);
			Data.HireMechanic(Data.mechanics.GetMechanic(2), 1250, 4, 14);
			Data.HireSponsor(Data.sponsors.GetSponsor(6), 48);

			SaveAndReload(folder);
			// Soft currency is 15000 - 10000 for the driver - 1250 for the mechanic = 3750.
			// Premium currency is 10 - 4 = 6, where the 4 is the mechanic's and the only premium
			// charge among the three hires.
			Assert.Equal(3750, purse.PlayerSoftCurrency);
			Assert.Equal(6, purse.PlayerPremiumCurrency);
			rtmTeam team = Data.user.userTeam;
			Assert.Equal(new[] { 2, 2, 6 }, new[] { team.Driver.ID, team.Mechanic.ID, team.Sponsor.ID });
			// The hires were given 30, 14 and 48 XP, which read back as levels 3, 2 and 4.
			Assert.Equal(new[] { 3, 2, 4 }, new[] { team.Driver.GetActiveLevel(), team.Mechanic.GetActiveLevel(), team.Sponsor.GetActiveLevel() });
			Assert.True(team.sponsorActive);

			// The level-3 driver takes 0.3 of the way from the slowest pit entry to the fastest.
			rcPitStopData pitStop = new GameObject("PitStop").AddComponent<rcPitStopData>();
			pitStop.m_MinCarEnterTime = 1f;
			pitStop.m_MaxCarEnterTime = 2f;
			// 2 - 0.3 × (2 - 1) = 1.7, compared to three decimal places.
			Assert.Equal(1.7f, pitStop.GetCarEnterTime(), 3);

			// A star mechanic beside the ordinary driver is back after a reload.
			Settings.starMechanic = "5\tStar\tExpert\t9\t0\t0\tportrait\tred\tUK\tCalm\tHigh";
			// mechanicID 99 is set together with the tab-separated star record. After the reload
			// the mechanic's name comes from that record, while the driver keeps ID 2.
			Settings.mechanicID = 99;
			SaveAndReload(folder);
			Assert.Equal("Star", Data.user.userTeam.Mechanic.Name);
			Assert.Equal(2, Data.user.userTeam.Driver.ID);
		}

		[Fact]
		public void TheSponsorTargetIsSetByQualifyingAndPaysFromThePayoutTable()
		{
			GameBoot.Start();
			TeamForChampionship1(12, 30);
			Assert.Equal(rtmTeamMember.ExperienceLevel.Rookie, Data.GetSponsorPickLevel());

			// Qualified 8th, a rookie sponsor wants 10th or better.
			rcRTMSponsorTarget target = Data.sponsorTargets.GetSponsorTargetForPos(7);
			Assert.True(target.HasPassedTarget(10));
			Assert.False(target.HasPassedTarget(11));
			target.CalculateSponsorReward();
			// Passing means 10th or better, so 10 passes and 11 fails, and the rookie reward for
			// the 8th-place target is 600.
			Assert.Equal(600, target.SponsorReward);
		}

		[Fact]
		public void ASponsorAboveOrBelowTheChampionshipShiftsThePickAndThePayoutRow()
		{
			GameBoot.Start();
			TeamForChampionship1(12, 90);
			Assert.Equal(rtmTeamMember.ExperienceLevel.Intermediate, Data.GetSponsorPickLevel());
			// Three levels above par reads the row three places up (8th reads 5th), clamped at 1st.
			Assert.Equal(300, Data.sponsorTargets.GetSponsorTargetForPos(7).GetSponsorReward(12));
			// Index 7 (8th) reads 5th and index 0 stays at 1st, and both pay 300 for sponsor 12.
			Assert.Equal(300, Data.sponsorTargets.GetSponsorTargetForPos(0).GetSponsorReward(12));

			// The pick level depends on both the sponsor and its XP: sponsor 6 at 90 XP gives
			// Expert, sponsor 1 at 0 XP gives Intermediate, and sponsor 6 at 0 XP gives Rookie.
			Data.HireSponsor(Data.sponsors.GetSponsor(6), 90);
			Assert.Equal(rtmTeamMember.ExperienceLevel.Expert, Data.GetSponsorPickLevel());
			Data.HireSponsor(Data.sponsors.GetSponsor(1), 0);
			Assert.Equal(rtmTeamMember.ExperienceLevel.Intermediate, Data.GetSponsorPickLevel());
			Data.HireSponsor(Data.sponsors.GetSponsor(6), 0);
			Assert.Equal(rtmTeamMember.ExperienceLevel.Rookie, Data.GetSponsorPickLevel());
			// Below par reads a row further back, clamped at the last; an intermediate sponsor pays the
			// medium column.
			Assert.Equal(2400, Data.sponsorTargets.GetSponsorTargetForPos(19).GetSponsorReward(6));
		}

		[Fact]
		public void AStaffEventIsDrawnRememberedAndAppliedToItsTargets()
		{
			GameBoot.Start();
			Data.user.userTeam.Driver.SetActiveXP(50);
			Data.user.userTeam.Mechanic.SetActiveXP(50);
			Data.user.userTeam.Sponsor.SetActiveXP(50);
			rtmStaffEvents.StaffAccident accident = null;
			rtmStaffEvents.StaffDilemna dilemma = null;
			// Draws up to 50 events and stops once at least one accident and one dilemma have been
			// seen, and each draw must record its key in lastStaffEventKey.
			for (int i = 0; i < 50 && (accident == null || dilemma == null); i++)
			{
				rtmStaffEvents.StaffEvent ev = Data.GetNextStaffEvent();
				Assert.Equal(ev.eventKey, Settings.lastStaffEventKey);
				accident = accident ?? ev as rtmStaffEvents.StaffAccident;
				dilemma = dilemma ?? ev as rtmStaffEvents.StaffDilemna;
			}

			Data.ApplyEventResult(accident);
			// All three staff start at 50 XP, so the accident's target ends at 50 plus its rating.
			Assert.Equal(50 + accident.rating, XP(accident.target));

			int left = XP(dilemma.leftTarget);
			int right = XP(dilemma.rightTarget);
			// Choosing right gives the left target the negative rating and the right target the
			// positive one, each measured from the XP read just before.
			Data.ApplyEventResult(dilemma, rtmStaffEvents.StaffEventChoise.right);
			Assert.Equal(left + dilemma.negativeRating, XP(dilemma.leftTarget));
			Assert.Equal(right + dilemma.positiveRating, XP(dilemma.rightTarget));
		}

		[Fact]
		public void NoBadNewsBeforeChampionship3AndLostXPStopsAtZero()
		{
			GameBoot.Start();
			Assert.False(Settings.IsChampionshipUnlocked(3));
			// Draws until 20 accidents have come (dilemmas come in between), so the check always runs.
			int accidents = 0;
			for (int i = 0; i < 500 && accidents < 20; i++)
			{
				rtmStaffEvents.StaffAccident accident = Data.GetNextStaffEvent() as rtmStaffEvents.StaffAccident;
				if (accident != null)
				{
					Assert.True(accident.rating > 0, "negative accident drawn");
					accidents++;
				}
			}
			Assert.Equal(20, accidents);

			rtmStaffEvents.StaffAccident fall = new rtmStaffEvents.StaffAccident();
			fall.target = "mechanic";
			fall.rating = -500;
			// A -500 accident on the mechanic stops at 0 XP rather than going negative.
			Data.ApplyEventResult(fall);
			Assert.Equal(0, Settings.activeMechanicXP);
		}

		[Fact]
		public void ABuiltFacilityRaisesItsStaffAndStaysBuiltAfterReload()
		{
			string folder = GameBoot.Start();
			float before = Data.GetDriverRelationship();
			// Before the gym is built the maximum relationship is 100 less the gym bonus, and the
			// unlock lifts it to exactly 100.
			Assert.Equal(100 - Data.gameValues.facilityGymBonus, Data.GetDriverMaxRelationship());

			Data.UnlockFacility(rcFacility.FacilityType.FAC_GYM);
			// Unlocking the same facility a second time adds nothing: the bonus counts once and
			// only one facility is saved.
			Data.UnlockFacility(rcFacility.FacilityType.FAC_GYM);
			Assert.Equal(before + Data.gameValues.facilityGymBonus, Data.GetDriverRelationship());
			Assert.Equal(100f, Data.GetDriverMaxRelationship());

			SaveAndReload(folder);
			Assert.Single(Settings.FacilitiesUnlocked);
			Assert.True(Data.IsFacilityUnlocked(rcFacility.FacilityType.FAC_GYM));
			Assert.False(Data.IsFacilityUnlocked(rcFacility.FacilityType.FAC_WORKSHOP));
		}

		[Fact]
		public void OneBonusACategoryIsUsedUpRaceByRaceAndKeptAcrossReload()
		{
			string folder = GameBoot.Start();
			Data.UnlockFacility(rcFacility.FacilityType.FAC_GYM);
			Data.AddUserBonus(new rcUserBonus(3, 5, rcUserBonus.Category.Driver, rcFacility.FacilityType.FAC_GYM));
			// Both bonuses are in the Driver category, and the rating reads 5, not 9 or 14.
			Data.AddUserBonus(new rcUserBonus(3, 9, rcUserBonus.Category.Driver, rcFacility.FacilityType.FAC_TRACK));
			Assert.Equal(5, Data.user.userTeam.BonusDriverRating());
			Data.DecrementUserBonuses();

			SaveAndReload(folder);
			Assert.Equal(5, Data.user.userTeam.BonusDriverRating());
			Data.DecrementUserBonuses();
			Assert.True(Data.UserHasFacilityBonus(rcFacility.FacilityType.FAC_GYM));
			// The gym bonus is still held after two decrements, one before the reload and one
			// after, and the third removes it, which brings the driver rating to 0.
			Data.DecrementUserBonuses();
			Assert.False(Data.UserHasFacilityBonus(rcFacility.FacilityType.FAC_GYM));
			Assert.Equal(0, Data.user.userTeam.BonusDriverRating());
		}
	}
}
