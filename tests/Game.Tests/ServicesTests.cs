using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Facebook, adverts and remote config, analytics, local notifications and promo codes.
	/// </summary>
	public class ServicesTests
	{
		private const string c_FriendId = "200000000000002";

		/// <summary>
		/// Boots in a fresh folder as a fresh install would: the tutorial singleton and the Facebook
		/// stand-in outlive Host.Reset, so they start over here.
		/// </summary>
		private static string StartFresh()
		{
			Prime31.Facebook.Reset();
			return GameBoot.Start();
		}

		/// <summary>
		/// The condition is checked before each frame, so a condition that already holds runs no
		/// frames; after zMaxFrames frames (3000 by default) the final assert fails the test
		/// instead of letting it hang.
		/// </summary>
		private static void RunUntil(Func<bool> zDone, int zMaxFrames = 3000)
		{
			for (int frame = 0; frame < zMaxFrames && !zDone(); ++frame)
			{
				Host.RunFrames(1);
			}
			Assert.True(zDone());
		}

		/// <summary>
		/// Login completes over frames, so this steps the game until the inner manager reports
		/// logged in and then returns that manager.
		/// </summary>
		private static rcFacebookManager LogIntoFacebook()
		{
			rcFacebookController facebook = rcObjectMgr.facebookManager;
			facebook.StartLogin();
			RunUntil(() => facebook.FacebookManager.IsLoggedIn);
			return facebook.FacebookManager;
		}

		/// <summary>
		/// Compares by key only, so a notification rescheduled under an id that was already
		/// present, or one whose text changed, is not counted as new.
		/// </summary>
		private static List<int> NewNotifications(Dictionary<int, string> zBefore)
		{
			List<int> added = new List<int>();
			foreach (int id in EtceteraAndroid.ScheduledNotifications.Keys)
			{
				if (!zBefore.ContainsKey(id))
				{
					added.Add(id);
				}
			}
			return added;
		}

		#region Facebook

		[Fact]
		public void FacebookLoginReadsMeAndFriendsPostsTheBestTimeAndIsRemembered()
		{
			string folder = StartFresh();
			Prime31.Facebook.AddFriend(c_FriendId, "Ann", true);

			rcFacebookManager facebook = LogIntoFacebook();
			Assert.Equal(Prime31.Facebook.LocalUserId, facebook.Me.id);
			Assert.Equal(Prime31.Facebook.LocalUserName, facebook.Me.Name);
			Assert.Equal("Ann", facebook.GetFriend(c_FriendId).Name);

			// PostBestTime posts the best lap held in the settings; waiting for IsBusy to clear
			// lets the post finish before the score is read back from Me.
			rcObjectMgr.playerSettings.bestFastestLapTimeMS = 61234;
			rcObjectMgr.facebookManager.PostBestTime();
			RunUntil(() => !facebook.IsBusy);
			Assert.Equal(61234, facebook.Me.GetLevelHighScore("ZalneRenFastestLapFriends"));

			// Saving and then booting the same folder again shows that the login flag is kept in
			// the profile.
			ProfileManager.Instance().Save();
			Host.RunFrames(2);
			GameBoot.Start(folder);
			Assert.True(rcObjectMgr.playerSettings.loggedIntoFacebook);
		}

		[Fact]
		public void FacebookActionsQueuedWhileLoggedOutWaitForLoginAndLogoutIsRemembered()
		{
			StartFresh();
			rcFacebookManager facebook = rcObjectMgr.facebookManager.FacebookManager;

			bool? shared = null;
			// Asked for while logged out: after 120 frames the callback has not fired and nothing
			// was posted, so the share is held rather than failed.
			facebook.ShowShareDialog("http://example.invalid/race", "Race", "caption", "won", string.Empty, delegate(bool zSuccess) { shared = zSuccess; });
			Host.RunFrames(120);
			Assert.Null(shared);
			Assert.Empty(Prime31.Facebook.instance.Posts);

			// Logging in releases the held share, which then succeeds and posts the same link it
			// was given.
			LogIntoFacebook();
			RunUntil(() => shared.HasValue);
			Assert.True(shared.Value);
			Assert.Equal("http://example.invalid/race", Prime31.Facebook.instance.Posts[0]["link"]);
			RunUntil(() => !facebook.IsBusy);

			// After logout, both the live flag and the saved flag are false, and a best-time post
			// does not make the manager busy.
			rcObjectMgr.facebookManager.Logout();
			Assert.False(facebook.IsLoggedIn);
			Assert.False(rcObjectMgr.playerSettings.loggedIntoFacebook);
			rcObjectMgr.playerSettings.bestFastestLapTimeMS = 50000;
			rcObjectMgr.facebookManager.PostBestTime();
			Assert.False(facebook.IsBusy);

			// A level score kept for retry keeps its level and score.
			rcObjectMgr.playerSettings.AddFacebookAction(new rcFacebookActionPostApp42LevelScore(facebook, 5f, false, "ZalneRenFastestLapGlobal", 50000));
			// The queue key is the level name and the score joined by a space, here
			// "ZalneRenFastestLapGlobal 50000".
			Assert.True(rcObjectMgr.playerSettings.IsFacebookActionQueued("ZalneRenFastestLapGlobal 50000"));
		}

		[Fact]
		public void FacebookInviteGivesOneRequestIdPerFriendAndNoFriendIsACancel()
		{
			StartFresh();
			Prime31.Facebook.AddFriend(c_FriendId, "Ann", false);
			rcFacebookManager facebook = LogIntoFacebook();

			List<string> ids = null;
			bool success = false;
			bool cancelled = true;
			facebook.InviteFriends(new List<string> { c_FriendId }, "Join", "Race with me", delegate(bool zSuccess, bool zCancelled, List<string> zIds)
			{
				success = zSuccess;
				cancelled = zCancelled;
				// The ids are copied into the test's own list; a non-null list is also the sign
				// that the callback ran, which is why it is reset to null before the second
				// invite.
				ids = new List<string>(zIds);
			});
			RunUntil(() => ids != null);
			Assert.True(success);
			Assert.False(cancelled);
			Assert.Single(ids);
			// One friend invited gives exactly one request id, and that id ends with an underscore
			// followed by the friend's id.
			Assert.EndsWith("_" + c_FriendId, ids[0]);

			ids = null;
			// An empty friend list is reported as a cancel: no success and no ids.
			facebook.InviteFriends(new List<string>(), "Join", "Race with me", delegate(bool zSuccess, bool zCancelled, List<string> zIds)
			{
				success = zSuccess;
				cancelled = zCancelled;
				ids = new List<string>(zIds);
			});
			RunUntil(() => ids != null);
			Assert.False(success);
			Assert.True(cancelled);
			Assert.Empty(ids);
		}

		[Fact]
		public void AcceptingAFriendsChallengeFinishesAndSucceeds()
		{
			StartFresh();
			rcFacebookManager facebook = LogIntoFacebook();
			// The manager is idle before the challenge is accepted, so only the challenge's own
			// work decides when the callback fires.
			RunUntil(() => !facebook.IsBusy);

			bool? accepted = null;
			rcFacebookAction action;
			facebook.AcceptChallenge(c_FriendId, "900000000000123", delegate(bool zSuccess) { accepted = zSuccess; }, out action);
			RunUntil(() => accepted.HasValue);
			Assert.True(accepted.Value);
		}

		[Fact]
		public void ARefreshAskedForWhileAnActionRunsStillEnds()
		{
			StartFresh();
			rcFacebookManager facebook = LogIntoFacebook();
			RunUntil(() => !facebook.IsBusy);

			bool? shared = null;
			facebook.ShowShareDialog("http://example.invalid/race", "Race", "caption", "won", string.Empty, delegate(bool zSuccess) { shared = zSuccess; });
			Host.RunFrames(1);
			// One frame after the share starts, the manager is busy; the refresh is asked for
			// during that work, and the test passes only if the share still completes and busy
			// later clears.
			Assert.True(facebook.IsBusy);
			facebook.RefreshData();
			RunUntil(() => shared.HasValue);
			RunUntil(() => !facebook.IsBusy);
		}

		#endregion

		#region Adverts and remote config

		[Fact]
		public void RemoteConfigWithNoValuesKeepsTheSettingsResetsUnplayedEventsAndSaves()
		{
			string folder = StartFresh();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			settings.ZalneRenPromoCodeGoldAward = 7;
			settings.numZalneRenGateEventsRemaining = 0;
			settings.hasPlayedZalneRenFastestLap = true;
			settings.numZalneRenFastestLapEventsRemaining = 0;
			// A copy of the codes is kept to compare with the list read after the boot.
			List<string> codes = new List<string>(settings.ZalneRenPromoCodes);

			// Config with no values arrives at once, so WaitingForConfig is already false when
			// StartSession returns.
			FuseSDK.StartSession();
			Assert.False(rcObjectMgr.fuseManager.WaitingForConfig);

			// No Save is called before this boot, so the values read afterwards come from the save
			// made when the config arrived. The promo settings stay as set, the unplayed slalom
			// allowance is refilled and the played fastest-lap allowance stays at 0.
			GameBoot.Start(folder);
			settings = rcObjectMgr.playerSettings;
			Assert.Equal(7, settings.ZalneRenPromoCodeGoldAward);
			Assert.Equal(codes, settings.ZalneRenPromoCodes);
			Assert.Equal(settings.initialZalneRenGateEvents, settings.numZalneRenGateEventsRemaining);
			Assert.NotEqual(0, settings.numZalneRenGateEventsRemaining);
			Assert.Equal(0, settings.numZalneRenFastestLapEventsRemaining);
		}

		[Fact]
		public void StandardAdsWaitForAFinishedRace()
		{
			StartFresh();
			rcFuseManager fuse = rcObjectMgr.fuseManager;

			// With the tutorial complete but no race finished, the advert request does not wait;
			// after FinishedARace the same request leaves the manager waiting to show an advert.
			rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Complete);
			fuse.ShowStandardAd();
			Host.RunFrames(1);
			Assert.False(fuse.WaitingToShowAd);

			fuse.FinishedARace();
			fuse.ShowStandardAd();
			Host.RunFrames(1);
			Assert.True(fuse.WaitingToShowAd);
		}

		#endregion

		#region Analytics

		[Fact]
		public void FunnelEventIsRecordedOncePerProfile()
		{
			string folder = StartFresh();
			int index = rcObjectMgr.playerSettings.funnelIndex;

			rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Team Name");
			// A second post of the same event does not raise funnelIndex again, so the index goes
			// up by one in all.
			rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Team Name");
			Assert.Equal(index + 1, rcObjectMgr.playerSettings.funnelIndex);

			// After the boot, the event is in the saved sentGateMessages, and posting it once more
			// still leaves the index at one above where it started.
			GameBoot.Start(folder);
			Assert.Contains("Start Team Name", rcObjectMgr.playerSettings.sentGateMessages);
			rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Team Name");
			Assert.Equal(index + 1, rcObjectMgr.playerSettings.funnelIndex);
		}

		[Fact]
		public void FunnelEventsAfterTheTutorialAreRecordedOnlyWhenForced()
		{
			StartFresh();
			PlayerSettings settings = rcObjectMgr.playerSettings;
			rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Complete);

			// Once the tutorial is complete, an unforced event is not recorded, while the same
			// call with the force argument set to true is recorded.
			rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Buy Car");
			Assert.DoesNotContain("Start Buy Car", settings.sentGateMessages);
			rcObjectMgr.fuseManager.PostUserFunnelEvent("User Funnel Complete", true);
			Assert.Contains("User Funnel Complete", settings.sentGateMessages);
		}

		[Fact]
		public void PurchaseFailingVerificationMarksACheaterAndIsSaved()
		{
			string folder = StartFresh();

			// A verification result of 2 leaves the flag unset, while a result of 0 marks the
			// player. The boot after two frames shows that the mark was saved.
			FuseSDK.PurchaseVerification(2, "t-unknown", "t-unknown");
			Assert.False(rcObjectMgr.playerSettings.IsACheater);
			FuseSDK.PurchaseVerification(0, "t-forged", "t-forged");
			Assert.True(rcObjectMgr.playerSettings.IsACheater);

			Host.RunFrames(2);
			GameBoot.Start(folder);
			Assert.True(rcObjectMgr.playerSettings.IsACheater);
		}

		#endregion

		#region Local notifications

		[Fact]
		public void NotificationsScheduleTheServiceAndComeBackNotesOnceTheTutorialChampionshipIsDone()
		{
			StartFresh();
			rcObjectMgr.CreateNotificationsManager();
			Dictionary<int, string> before = EtceteraAndroid.ScheduledNotifications;
			// Creating the manager alone schedules nothing during the first two frames.
			Host.RunFrames(2);
			Assert.Empty(NewNotifications(before));

			rtmGameData.Instance.user.currentCar.ReduceRepairState(1f);
			rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.BuyCar);
			// Damaging the car and moving the tutorial to BuyCar, then running 60 * 61 = 3660
			// frames, gives exactly two new notifications. One is the service note naming the
			// mechanic and the car, and the other is the come-back note. The play timestamp also
			// falls within the last five minutes.
			Host.RunFrames(60 * 61);
			List<int> added = NewNotifications(before);
			Assert.Equal(2, added.Count);
			Dictionary<int, string> now = EtceteraAndroid.ScheduledNotifications;
			string title = Localization.Get("TITLE_RACE_TEAM_MANAGER");
			Assert.Contains(title + ": " + string.Format(Localization.Get("NOTE_SERVICE_FULL"), rtmGameData.Instance.user.userTeam.Mechanic.Name, rtmGameData.Instance.user.currentCar.localisedCarName), new[] { now[added[0]], now[added[1]] });
			Assert.Contains(title + ": " + Localization.Get("COME_BACK"), new[] { now[added[0]], now[added[1]] });
			Assert.True(rcObjectMgr.playerSettings.lastPlayTimeStamp > DateTime.Now.AddMinutes(-5).Ticks);
		}

		[Fact]
		public void NotificationForSpareCashComesOnlyWhenTheCarNeedsNoService()
		{
			StartFresh();
			rcObjectMgr.CreateNotificationsManager();
			// Earns the difference so that the soft-currency balance is exactly 5001, the number
			// the expected spare-cash text is formatted with.
			ProfileManager.Instance().purseManager.EarnSoftCurrency(5001 - ProfileManager.Instance().purseManager.PlayerSoftCurrency, false, false);
			rtmGameData.Instance.user.currentCar.ReduceRepairState(1f);
			Dictionary<int, string> before = EtceteraAndroid.ScheduledNotifications;
			string title = Localization.Get("TITLE_RACE_TEAM_MANAGER");
			string spareCash = title + ": " + string.Format(Localization.Get("NOTE_SPARE_CASH"), 5001);

			// While the car is damaged, forced scheduling adds no spare-cash note. Once the repair
			// state is raised back, the same call adds it.
			rcObjectMgr.notificationsManager.ForceScheduleNotification();
			Assert.DoesNotContain(spareCash, EtceteraAndroid.ScheduledNotifications.Values);

			rtmGameData.Instance.user.currentCar.IncRepairState(1f);
			rcObjectMgr.notificationsManager.ForceScheduleNotification();
			Assert.Contains(spareCash, EtceteraAndroid.ScheduledNotifications.Values);
		}

		[Fact]
		public void ComeBackRewardIsDueAfterFiveDaysAndSchedulingKeepsItDue()
		{
			StartFresh();
			rcObjectMgr.CreateNotificationsManager();
			rcRTMNotificationsManager notifications = rcObjectMgr.notificationsManager;
			// A fresh profile and a last play four days ago give no reward, and six days ago gives
			// one; scheduling afterwards leaves the stored timestamp unchanged.
			Assert.False(notifications.CheckForPlayerReward());

			rcObjectMgr.playerSettings.lastPlayTimeStamp = DateTime.Now.AddDays(-4).Ticks;
			Assert.False(notifications.CheckForPlayerReward());

			long sixDaysAgo = DateTime.Now.AddDays(-6).Ticks;
			rcObjectMgr.playerSettings.lastPlayTimeStamp = sixDaysAgo;
			Assert.True(notifications.CheckForPlayerReward());
			notifications.ForceScheduleNotification();
			Assert.Equal(sixDaysAgo, rcObjectMgr.playerSettings.lastPlayTimeStamp);
		}

		#endregion

		#region Promo codes

		[Fact]
		public void ValidPromoCodeAwardsGoldOnceEvenAfterARestart()
		{
			string folder = StartFresh();
			rcRTMPurseManager purse = ProfileManager.Instance().purseManager;
			int gold = purse.PlayerPremiumCurrency;
			int award = rcObjectMgr.playerSettings.ZalneRenPromoCodeGoldAward;
			// The first code of a fresh profile's list is used, so the list must hold at least one
			// code.
			string code = rcObjectMgr.playerSettings.ZalneRenPromoCodes[0];

			Assert.Equal(rcPromoCodeManager.PromoCodeResult.Correct, rcObjectMgr.promoCodeManager.CheckPromoCode(code));
			Assert.Equal(gold + award, purse.PlayerPremiumCurrency);
			Host.RunFrames(2);

			// After the boot, the same code is reported as already awarded and the balance still
			// equals the first award, so the claim was saved and is not paid twice.
			GameBoot.Start(folder);
			purse = ProfileManager.Instance().purseManager;
			Assert.Equal(rcPromoCodeManager.PromoCodeResult.AlreadyAwarded, rcObjectMgr.promoCodeManager.CheckPromoCode(code));
			Assert.Equal(gold + award, purse.PlayerPremiumCurrency);
		}

		[Fact]
		public void UnknownPromoCodeIsRefusedAndLeavesTheAwardUnclaimed()
		{
			StartFresh();
			rcRTMPurseManager purse = ProfileManager.Instance().purseManager;
			int gold = purse.PlayerPremiumCurrency;

			// A code not in the list changes neither the balance nor the award-given flag.
			Assert.Equal(rcPromoCodeManager.PromoCodeResult.Incorrect, rcObjectMgr.promoCodeManager.CheckPromoCode("not-a-code"));
			Assert.Equal(gold, purse.PlayerPremiumCurrency);
			Assert.False(rcObjectMgr.playerSettings.ZalneRenPromoAwardGiven);
		}

		#endregion
	}
}
