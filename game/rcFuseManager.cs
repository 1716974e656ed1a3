/*
 * Connects the game to FuseSDK for ads, IAP offers, purchase verification, funnel events and
 * remote game configuration. Start subscribes instance handlers to the SDK's static callbacks and
 * OnDestroy removes them. An ad request has three steps: a Show*Async coroutine sets shared state
 * (callbacks, zone, retry limits, start time) and preloads a zone; AdAvailabilityResponse retries
 * or starts DisplayAd; AdWillClose or HandleAdFailedToDisplay then reports the result. Update
 * times out requests that never get an ad and reopens the standard-ad and notification limits once
 * the configured interval has passed. GameConfigurationReceived copies remote values into
 * rcObjectMgr.playerSettings through the GetConfigValue* parsers, which keep the current value
 * when a key is missing or bad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using FuseMisc;
using UnityEngine;

public class rcFuseManager : MonoBehaviour
{
	/// <summary>
	/// Number of AdAvailabilityResponse callbacks since the last Show*Async reset it to 0. It is
	/// compared with maxCheckCalls to decide between retrying the preload and giving up.
	/// </summary>
	private int numCheckCalls;

	private bool waitingToShowAd;

	private bool waitingForIAP;

	/// <summary>
	/// True from the moment DisplayAd asks the SDK to show an ad until AdWillClose or
	/// HandleAdFailedToDisplay runs. Update never times out a request while this is set.
	/// </summary>
	private bool showingAd;

	/// <summary>
	/// Time.realtimeSinceStartup when the current request began. Update adds timeout to it to
	/// decide when to give up.
	/// </summary>
	private float startWaitingTime;

	private rcFuseManager.AdType adType;

	/// <summary>
	/// enableMusic as it was just before DisplayAd muted the game. It is written back only by the
	/// close and failure handlers, and only while showingAd is true.
	/// </summary>
	private bool savedEnableMusic;

	/// <summary>
	/// Set by SkipNextAd. It blocks only the next ShowStandardAdAsync call, which clears it whether
	/// or not an ad was requested.
	/// </summary>
	private bool skipNextAd;

	private int numRacesCompleted;

	/// <summary>
	/// Stops ShowStandardAdAsync from requesting another standard ad. Update clears it once
	/// timeBetweenAds has passed since previousAdShownTime.
	/// </summary>
	private bool shownAdThisSession;

	private bool shownNotificationThisSession;

	/// <summary>
	/// Set by the SDK's rewarded-completion callback and reset only by ShowRewardAdAsync. Its value
	/// is passed as didComplete to the finished callback when the ad closes or fails.
	/// </summary>
	private bool hasRewardAdFinished;

	private TimeSpan timeBetweenAds;

	private bool waitingForConfig;

	private rcFuseManager.AdReadyDelegate adReadyCallback;

	private rcFuseManager.AdFinishedDelegate adFinishedCallback;

	/// <summary>
	/// One shared empty parameter table, passed with every FuseSDK.RegisterEvent call.
	/// </summary>
	private Hashtable emptyHashTable = new Hashtable();

	private string currentAdZone = string.Empty;

	/// <summary>
	/// Upper bound on availability responses before a request gives up. Each Show*Async sets it
	/// again: 1 for standard and debug ads, 10 for reward ads.
	/// </summary>
	private int maxCheckCalls = 5;

	/// <summary>
	/// Seconds DisplayAd waits between a positive availability response and the actual show.
	/// </summary>
	private float displayAdDelay = 1f;

	/// <summary>
	/// Seconds of real time a request may wait for an available ad before Update reports failure
	/// through adReadyCallback.
	/// </summary>
	private float timeout = 60f;

	/// <summary>
	/// Starts at construction time and only moves forward when StandardAdFinished reports success,
	/// so the first interval check counts from when the component was created.
	/// </summary>
	private DateTime previousAdShownTime = DateTime.Now;

	public bool WaitingToShowAd
	{
		get
		{
			return this.waitingToShowAd;
		}
	}

	public bool WaitingForIAP
	{
		get
		{
			return this.waitingForIAP;
		}
	}

	public int NumRacesComplete
	{
		get
		{
			return this.numRacesCompleted;
		}
		set
		{
			this.numRacesCompleted = value;
		}
	}

	/// <summary>
	/// Start sets this true only when the network is reachable. GameConfigurationReceived clears it
	/// as its last step, after all settings are applied and saved.
	/// </summary>
	public bool WaitingForConfig
	{
		get
		{
			return this.waitingForConfig;
		}
		set
		{
			this.waitingForConfig = value;
		}
	}

	private void Start()
	{
		// Gives the GameObject a fixed name, whatever name it had when instantiated.
		base.name = "FuseManager(Clone)";
		// Handlers must be attached before the SDK can deliver a session start or configuration.
		this.RegisterActions();
		// With no network, no configuration is expected, so waitingForConfig stays false and
		// callers do not wait for it.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			this.waitingForConfig = true;
		}
		// Uses the saved or built-in HoursBetweenAds. GameConfigurationReceived recomputes it once
		// remote values arrive.
		this.timeBetweenAds = TimeSpan.FromHours((double)rcObjectMgr.playerSettings.HoursBetweenAds);
	}

	private void Update()
	{
		// Times out only a request that has not reached the show stage. For example, with timeout
		// 60 and a start at 10 s of real time, the frame after 70 s clears the request and reports
		// failure once.
		if (this.waitingToShowAd && !this.showingAd && Time.realtimeSinceStartup > this.startWaitingTime + this.timeout)
		{
			this.waitingToShowAd = false;
			if (this.adReadyCallback != null)
			{
				this.adReadyCallback(false);
			}
		}
		// Uses wall-clock DateTime, so time spent with the app closed also counts toward the
		// interval.
		TimeSpan timeSinceLastAd = DateTime.Now - this.previousAdShownTime;
		// For example, with HoursBetweenAds 2 and the last successful standard ad at 14:00, the
		// flags are cleared on every frame after 16:00 until StandardAdFinished moves
		// previousAdShownTime forward.
		if (timeSinceLastAd > this.timeBetweenAds)
		{
			this.shownAdThisSession = false;
			this.shownNotificationThisSession = false;
		}
	}

	private void OnDestroy()
	{
		// Removes the handlers from FuseSDK's static delegates so the SDK no longer calls into a
		// destroyed component.
		this.UnRegisterActions();
	}

	public void SkipNextAd()
	{
		this.skipNextAd = true;
	}

	public void FinishedARace()
	{
		this.numRacesCompleted++;
	}

	private void RegisterActions()
	{
		// Each line appends this instance's handler to a static FuseSDK delegate. Calling this
		// twice would make every handler run twice per callback, so only Start calls it.
		FuseSDK.SessionStartReceived = (Action)Delegate.Combine(FuseSDK.SessionStartReceived, new Action(this.SessionStartReceived));
		FuseSDK.AdAvailabilityResponse = (Action<bool, FuseError>)Delegate.Combine(FuseSDK.AdAvailabilityResponse, new Action<bool, FuseError>(this.AdAvailabilityResponse));
		FuseSDK.RewardedAdCompletedWithObject = (Action<RewardedInfo>)Delegate.Combine(FuseSDK.RewardedAdCompletedWithObject, new Action<RewardedInfo>(this.RewardAdCompleted));
		FuseSDK.AdFailedToDisplay = (Action)Delegate.Combine(FuseSDK.AdFailedToDisplay, new Action(this.HandleAdFailedToDisplay));
		FuseSDK.AdDidShow = (Action<int, int>)Delegate.Combine(FuseSDK.AdDidShow, new Action<int, int>(this.AdDisplayed));
		FuseSDK.AdWillClose = (Action)Delegate.Combine(FuseSDK.AdWillClose, new Action(this.AdWillClose));
		FuseSDK.IAPOfferAcceptedWithObject = (Action<IAPOfferInfo>)Delegate.Combine(FuseSDK.IAPOfferAcceptedWithObject, new Action<IAPOfferInfo>(this.HandleIAPOfferAcceptedWithObject));
		FuseSDK.VirtualGoodsOfferAcceptedWithObject = (Action<VGOfferInfo>)Delegate.Combine(FuseSDK.VirtualGoodsOfferAcceptedWithObject, new Action<VGOfferInfo>(this.HandleVirtualGoodsOfferAcceptedWithObject));
		FuseSDK.GameConfigurationReceived = (Action)Delegate.Combine(FuseSDK.GameConfigurationReceived, new Action(this.GameConfigurationReceived));
		FuseSDK.PurchaseVerification = (Action<int, string, string>)Delegate.Combine(FuseSDK.PurchaseVerification, new Action<int, string, string>(this.PurchaseVerificationReceived));
	}

	/// <summary>
	/// SDK callback for an ad that could not be shown. It ends the request, and if DisplayAd had
	/// muted the game it restores music and reports success=false to the finished callback.
	/// </summary>
	private void HandleAdFailedToDisplay()
	{
		this.waitingToShowAd = false;
		if (this.showingAd)
		{
			this.showingAd = false;
			rcObjectMgr.playerSettings.enableMusic = this.savedEnableMusic;
			if (this.adFinishedCallback != null)
			{
				this.adFinishedCallback(false, this.hasRewardAdFinished);
			}
		}
	}

	private void HandleVirtualGoodsOfferAcceptedWithObject(VGOfferInfo obj)
	{
	}

	/// <summary>
	/// Marks an IAP as in progress and starts buying the offered product. The last argument is the
	/// ratio of the offer's ItemAmount to the product's normal cash value, or its gold value when
	/// there is no cash value. For example, 150 offered against a cash value of 100 gives 1.5, and
	/// 0 cash with 50 gold gives 3. If ItemAmount is 0 or both values are 0, the ratio stays 1.
	/// </summary>
	private void HandleIAPOfferAcceptedWithObject(IAPOfferInfo obj)
	{
		this.waitingForIAP = true;
		float num = 1f;
		if (obj.ItemAmount > 0)
		{
			rcIAPManager.rcIAPProductInfo iapbyID = rcObjectMgr.iapManager.GetIAPByID(obj.ProductId);
			if (iapbyID.m_CurrencyCashValue > 0)
			{
				num = (float)obj.ItemAmount / (float)iapbyID.m_CurrencyCashValue;
			}
			else if (iapbyID.m_CurrencyGoldValue > 0)
			{
				num = (float)obj.ItemAmount / (float)iapbyID.m_CurrencyGoldValue;
			}
		}
		// Quantity 1. PurchaseIAPOfferFinished clears waitingForIAP whatever the result.
		rcObjectMgr.iapManager.StartPurchase(obj.ProductId, 1, false, new rcIAPManager.PurchaseFinishedCallback(this.PurchaseIAPOfferFinished), num);
	}

	private void PurchaseIAPOfferFinished(bool result)
	{
		this.waitingForIAP = false;
	}

	/// <summary>
	/// SDK verification callback. A verified value of 0 flags the player as a cheater, logs it and
	/// saves the profile immediately. Only a value of 1 is reported as a valid purchase, so any
	/// other value is logged as invalid without setting the cheater flag.
	/// </summary>
	private void PurchaseVerificationReceived(int verified, string transactionId, string originalTransactionId)
	{
		if (verified == 0)
		{
			rcObjectMgr.playerSettings.IsACheater = true;
			rcObjectMgr.googleAnalyticsManager.LogEvent("IsCheater", "MarkedAsCheater", rcObjectMgr.playerSettings.googleAnalyticsUserId, 0L);
			ProfileManager.Instance().Save(false);
		}
		rcObjectMgr.googleAnalyticsManager.PurchaseComplete(transactionId, (verified == 1) ? true : false);
	}

	private void AdClicked()
	{
	}

	private void AdDisplayed(int networkId, int mediaType)
	{
	}

	private void SessionStartReceived()
	{
		// Sends the app-start funnel event only on a first play.
		this.PostEventAppStart();
	}

	/// <summary>
	/// Shows SDK notifications at most once until Update clears shownNotificationThisSession, which
	/// shares the ad interval.
	/// </summary>
	public void DisplayNotifications()
	{
		if (!this.shownNotificationThisSession)
		{
			FuseSDK.DisplayNotifications();
			this.shownNotificationThisSession = true;
		}
	}

	private void RewardAdCompleted(RewardedInfo result)
	{
		this.hasRewardAdFinished = true;
	}

	/// <summary>
	/// SDK reply to a preload. The counter rises on every reply, even when no request is waiting,
	/// but each Show*Async resets it. With maxCheckCalls 10, replies 1 to 9 without an ad preload
	/// again and reply 10 gives up. With maxCheckCalls 1, the first reply without an ad gives up.
	/// </summary>
	private void AdAvailabilityResponse(bool isAdAvailable, FuseError error)
	{
		this.numCheckCalls++;
		if (this.waitingToShowAd)
		{
			if (isAdAvailable && error == FuseError.NONE)
			{
				// Both conditions are needed: an available ad reported together with an error
				// still counts as a failed check.
				base.StartCoroutine(this.DisplayAd(this.displayAdDelay));
			}
			else if (this.numCheckCalls < this.maxCheckCalls)
			{
				FuseSDK.PreloadAdForZoneID(this.currentAdZone);
			}
			else
			{
				this.waitingToShowAd = false;
				if (this.adReadyCallback != null)
				{
					this.adReadyCallback(false);
				}
			}
		}
	}

	/// <summary>
	/// SDK callback when a shown ad closes. It reports success=true plus whether the rewarded
	/// completion arrived. The showingAd guard restores music and reports only for ads that
	/// DisplayAd actually started.
	/// </summary>
	private void AdWillClose()
	{
		this.waitingToShowAd = false;
		if (this.showingAd)
		{
			this.showingAd = false;
			rcObjectMgr.playerSettings.enableMusic = this.savedEnableMusic;
			if (this.adFinishedCallback != null)
			{
				this.adFinishedCallback(true, this.hasRewardAdFinished);
			}
		}
	}

	/// <summary>
	/// Applies the remote configuration to playerSettings. Each read passes the current setting as
	/// the default, so a missing or unparseable key leaves that setting unchanged. Order matters
	/// where one value sizes or feeds another. The handler ends by preloading the reward zone,
	/// recomputing the ad interval, rebuilding IAP info, saving, and then clearing
	/// waitingForConfig.
	/// </summary>
	private void GameConfigurationReceived()
	{
		rcObjectMgr.playerSettings.LEGACY_NoAds = this.GetConfigValueBool("NoAds", rcObjectMgr.playerSettings.LEGACY_NoAds);
		// Read with no length check (-1). Its Count then becomes the required length of the next
		// three lists, which must line up with it entry by entry. For example, with 4 champs, a
		// 3-entry OfferLoanBuyEliteCarId keeps its old value.
		rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList = this.GetConfigValueIntList("OfferLoanBuyEliteChamps", new char[]
		{
			','
		}, -1, rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList);
		rcObjectMgr.playerSettings.OfferLoanEliteAfterRaceList = this.GetConfigValueIntList("OfferLoanEliteAfterRaceList", new char[]
		{
			','
		}, rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.Count, rcObjectMgr.playerSettings.OfferLoanEliteAfterRaceList);
		rcObjectMgr.playerSettings.OfferBuyEliteAfterRaceList = this.GetConfigValueIntList("OfferBuyEliteAfterRaceList", new char[]
		{
			','
		}, rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.Count, rcObjectMgr.playerSettings.OfferBuyEliteAfterRaceList);
		rcObjectMgr.playerSettings.OfferLoanBuyEliteCarId = this.GetConfigValueIntList("OfferLoanBuyEliteCarId", new char[]
		{
			','
		}, rcObjectMgr.playerSettings.ChampsToOfferLoanAndBuyEliteCarList.Count, rcObjectMgr.playerSettings.OfferLoanBuyEliteCarId);
		rcObjectMgr.playerSettings.ShouldOfferRewardVideosService = this.GetConfigValueBool("ShouldOfferRewardVideosServiceNew", rcObjectMgr.playerSettings.ShouldOfferRewardVideosService);
		rcObjectMgr.playerSettings.ShouldOfferRewardVideosDelivery = this.GetConfigValueBool("ShouldOfferRewardVideosDeliveryNew", rcObjectMgr.playerSettings.ShouldOfferRewardVideosDelivery);
		rcObjectMgr.playerSettings.ShouldOfferRewardVideosRetryRace = this.GetConfigValueBool("ShouldOfferRewardVideosRetryRaceNew", rcObjectMgr.playerSettings.ShouldOfferRewardVideosRetryRace);
		rcObjectMgr.playerSettings.ShowRewardVideoRetryRaceUptoRaceN = this.GetConfigValueInt("ShowRewardVideoRetryRaceUptoRaceN", rcObjectMgr.playerSettings.ShowRewardVideoRetryRaceUptoRaceN);
		rcObjectMgr.playerSettings.LongAwayCashAward = this.GetConfigValueInt("LongAwayCashReward", rcObjectMgr.playerSettings.LongAwayCashAward);
		rcObjectMgr.playerSettings.HoursBeforeAdsShown = this.GetConfigValueInt("HoursBeforeAdsShown", rcObjectMgr.playerSettings.HoursBeforeAdsShown);
		rcObjectMgr.playerSettings.HoursBetweenAds = this.GetConfigValueFloat("HoursBetweenAds", rcObjectMgr.playerSettings.HoursBetweenAds);
		// These use null as the default, so ApplyNewDeliveryTimes receives null for any list that
		// is missing or does not parse.
		List<int> stage1DeliveryTimes = this.GetConfigValueIntList("Stage1DeliveryTimes", new char[]
		{
			','
		}, -1, null);
		List<int> stage2DeliveryTimes = this.GetConfigValueIntList("Stage2DeliveryTimes", new char[]
		{
			','
		}, -1, null);
		rcObjectMgr.playerSettings.ApplyNewDeliveryTimes(stage1DeliveryTimes, stage2DeliveryTimes);
		rcObjectMgr.playerSettings.MinsToRegenStamina = this.GetConfigValueInt("MinsToRegenStamina", rcObjectMgr.playerSettings.MinsToRegenStamina);
		rcObjectMgr.playerSettings.RateAppReward = this.GetConfigValueInt("RateAppReward", rcObjectMgr.playerSettings.RateAppReward);
		rcObjectMgr.playerSettings.LikeOnFacebookReward = this.GetConfigValueInt("LikeOnFacebookReward", rcObjectMgr.playerSettings.LikeOnFacebookReward);
		rcObjectMgr.playerSettings.ShowLikeOnFacebookAfterRace = this.GetConfigValueInt("ShowLikeOnFacebookAfterRace", rcObjectMgr.playerSettings.ShowLikeOnFacebookAfterRace);
		rcObjectMgr.playerSettings.FollowOnTwitterReward = this.GetConfigValueInt("FollowOnTwitterReward", rcObjectMgr.playerSettings.FollowOnTwitterReward);
		rcObjectMgr.playerSettings.ShowFollowOnTwitterAfterRace = this.GetConfigValueInt("ShowFollowOnTwitterAfterRace", rcObjectMgr.playerSettings.ShowFollowOnTwitterAfterRace);
		rcObjectMgr.playerSettings.MaxNumRewardAdverts = this.GetConfigValueInt("MaxNumRewardAdverts", rcObjectMgr.playerSettings.MaxNumRewardAdverts);
		rcObjectMgr.playerSettings.serviceMaxGoldCost = this.GetConfigValueInt("ServiceMaxGoldCost", rcObjectMgr.playerSettings.serviceMaxGoldCost);
		rcObjectMgr.playerSettings.OfferLoanEliteAfterRace = this.GetConfigValueInt("OfferLoanEliteAfterRace", rcObjectMgr.playerSettings.OfferLoanEliteAfterRace);
		rcObjectMgr.playerSettings.OfferBuyEliteAfterRace = this.GetConfigValueInt("OfferBuyEliteAfterRace", rcObjectMgr.playerSettings.OfferBuyEliteAfterRace);
		rcObjectMgr.playerSettings.TutorialCarIndex = this.GetConfigValueInt("TutorialCarIndex", rcObjectMgr.playerSettings.TutorialCarIndex);
		// acceptEmpty is true here, so a missing or empty key replaces the setting with the SDK's
		// empty result instead of keeping the old one.
		rcObjectMgr.playerSettings.CarsToExclude = this.GetConfigValueString("CarsToExclude", true, rcObjectMgr.playerSettings.CarsToExclude);
		rcObjectMgr.playerSettings.Region = this.GetConfigValueString("Region", false, rcObjectMgr.playerSettings.Region);
		// Needs exactly 3 floats, such as "0.1,0.2,0.3". Any other count keeps the existing list.
		rcObjectMgr.playerSettings.PerLapRepairLoss = this.GetConfigValueFloatList("PerLapRepairLoss", new char[]
		{
			','
		}, 3, rcObjectMgr.playerSettings.PerLapRepairLoss);
		rcObjectMgr.playerSettings.EndRaceMechanicRepairBase = this.GetConfigValueFloat("EndRaceMechanicRepairBase", rcObjectMgr.playerSettings.EndRaceMechanicRepairBase);
		rcObjectMgr.playerSettings.EndRaceMechanicRepairPerLevelModifier = this.GetConfigValueFloat("EndRaceMechanicRepairPerLevelModifier", rcObjectMgr.playerSettings.EndRaceMechanicRepairPerLevelModifier);
		rcObjectMgr.playerSettings.MaxStaffLevelOffset = this.GetConfigValueInt("MaxStaffLevelOffset", rcObjectMgr.playerSettings.MaxStaffLevelOffset);
		rcObjectMgr.playerSettings.FacebookAppURL = this.GetConfigValueString("FacebookAppURL", false, rcObjectMgr.playerSettings.FacebookAppURL);
		rcObjectMgr.playerSettings.FacebookAppURLFallback = this.GetConfigValueString("FacebookAppURLFallback", false, rcObjectMgr.playerSettings.FacebookAppURLFallback);
		rcObjectMgr.playerSettings.TwitterPageUrl = this.GetConfigValueString("TwitterPageUrl", false, rcObjectMgr.playerSettings.TwitterPageUrl);
		rcObjectMgr.playerSettings.TwitterPageUrlFallback = this.GetConfigValueString("TwitterPageUrlFallback", false, rcObjectMgr.playerSettings.TwitterPageUrlFallback);
		rcObjectMgr.playerSettings.FastestLapPlayerCar = this.GetConfigValueInt("FastestLapPlayerCar", rcObjectMgr.playerSettings.FastestLapPlayerCar);
		rcObjectMgr.playerSettings.CashPlayPlayerCar = this.GetConfigValueInt("CashPlayPlayerCar", rcObjectMgr.playerSettings.CashPlayPlayerCar);
		rcObjectMgr.playerSettings.CashPlayPlayerCarPaintJob = this.GetConfigValueInt("CashPlayPlayerCarPaintJob", rcObjectMgr.playerSettings.CashPlayPlayerCarPaintJob);
		rcObjectMgr.playerSettings.SlalomQualifyingPlayerCar = this.GetConfigValueInt("SlalomQualifyingPlayerCar", rcObjectMgr.playerSettings.SlalomQualifyingPlayerCar);
		rcObjectMgr.playerSettings.SlalomQualifyingOpponentCars = this.GetConfigValueIntList("SlalomQualifyingOpponentCars", new char[]
		{
			','
		}, 3, rcObjectMgr.playerSettings.SlalomQualifyingOpponentCars);
		rcObjectMgr.playerSettings.SlalomFinalPlayerCar = this.GetConfigValueInt("SlalomFinalPlayerCar", rcObjectMgr.playerSettings.SlalomFinalPlayerCar);
		rcObjectMgr.playerSettings.ZalneRenPromoCodeGoldAward = this.GetConfigValueInt("ZalneRenPromoCodeGoldAward", rcObjectMgr.playerSettings.ZalneRenPromoCodeGoldAward);
		rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward = this.GetConfigValueInt("ZalneRenFastestLapGoldRewardNew", rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward);
		rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward = this.GetConfigValueInt("ZalneRenSlalomChallengeGoldRewardNew", rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward);
		rcObjectMgr.playerSettings.zalneRenFastestLapTargetTimeMS = this.GetConfigValueInt("ZalneRenFastestLapTargetTimeMS", rcObjectMgr.playerSettings.zalneRenFastestLapTargetTimeMS);
		rcObjectMgr.playerSettings.ZalneRenPromoCodeGoldAward = this.GetConfigValueInt("ZalneRenPromoCodeGoldAward", rcObjectMgr.playerSettings.ZalneRenPromoCodeGoldAward);
		rcObjectMgr.playerSettings.ZalneRenPromoCodes = this.GetConfigValueStringList("ZalneRenPromoCodes", new char[]
		{
			','
		}, -1, rcObjectMgr.playerSettings.ZalneRenPromoCodes);
		rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardRegions = this.GetConfigValueStringList("ZalneRenFastestLapGloablLeaderboardRegions", new char[]
		{
			','
		}, -1, rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardRegions);
		rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardName = this.GetConfigValueString("ZalneRenFastestLapGloablLeaderboardName", false, rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardName);
		// Registers the leaderboard name just read, which is the remote one or the kept default.
		rcObjectMgr.facebookManager.FacebookManager.AddApp42Leaderboard(rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardName);
		rcObjectMgr.playerSettings.ZalneRenFastestLapShowCompetition = this.GetConfigValueBool("ZalneRenFastestLapShowCompetition", rcObjectMgr.playerSettings.ZalneRenFastestLapShowCompetition);
		rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr = this.GetConfigValueString("ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr", false, rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr);
		rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr = this.GetConfigValueString("ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr", false, rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr);
		rcObjectMgr.playerSettings.ZalneRenFastestLapCompetitionPrize = this.GetConfigValueString("ZalneRenFastestLapCompetitionPrize", false, rcObjectMgr.playerSettings.ZalneRenFastestLapCompetitionPrize);
		// Runs after the open, close and prize strings above are stored.
		rcObjectMgr.playerSettings.SetZalneRenFastestLapGloablLeaderboardCloseDateTime();
		rcObjectMgr.playerSettings.ClearFastestLapCompetitionTime();
		rcObjectMgr.playerSettings.ZalneRenFastestLapCompetitionTCs = this.GetConfigValueString("ZalneRenFastestLapCompetitionTCs", false, rcObjectMgr.playerSettings.ZalneRenFastestLapCompetitionTCs);
		rcObjectMgr.playerSettings.initialZalneRenGateEvents = this.GetConfigValueInt("ZalneRenInitialSlalomChallengeEvents", rcObjectMgr.playerSettings.initialZalneRenGateEvents);
		rcObjectMgr.playerSettings.newZalneRenGateEventsPerDay = this.GetConfigValueInt("ZalneRenNewSlalomChallengeEventsPerDay", rcObjectMgr.playerSettings.newZalneRenGateEventsPerDay);
		// A new initial count replaces the remaining count only for players who have never played
		// this mode. Existing players keep their remaining events.
		if (!rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomChallenge)
		{
			rcObjectMgr.playerSettings.numZalneRenGateEventsRemaining = rcObjectMgr.playerSettings.initialZalneRenGateEvents;
		}
		rcObjectMgr.playerSettings.initialZalneRenFastestLapEvents = this.GetConfigValueInt("ZalneRenInitialFastestLapEvents", rcObjectMgr.playerSettings.initialZalneRenFastestLapEvents);
		rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay = this.GetConfigValueInt("ZalneRenNewFastestLapEventsPerDay", rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay);
		if (!rcObjectMgr.playerSettings.hasPlayedZalneRenFastestLap)
		{
			rcObjectMgr.playerSettings.numZalneRenFastestLapEventsRemaining = rcObjectMgr.playerSettings.initialZalneRenFastestLapEvents;
		}
		rcObjectMgr.playerSettings.IsPitStopFuelGameEnabled = this.GetConfigValueBool("IsPitStopFuelGameEnabled", rcObjectMgr.playerSettings.IsPitStopFuelGameEnabled);
		rcObjectMgr.playerSettings.inviteFriendFacebookReward = this.GetConfigValueInt("InviteFriendFacebookReward", rcObjectMgr.playerSettings.inviteFriendFacebookReward);
		rcObjectMgr.playerSettings.facebookRaceBonus = this.GetConfigValueInt("FacebookRaceBonus", rcObjectMgr.playerSettings.facebookRaceBonus);
		rcObjectMgr.playerSettings.replayRaceGoldCost = this.GetConfigValueInt("ReplayRaceGoldCost", rcObjectMgr.playerSettings.replayRaceGoldCost);
		rcObjectMgr.playerSettings.replayRaceGoldCostMedium = this.GetConfigValueInt("ReplayRaceGoldCostMedium", rcObjectMgr.playerSettings.replayRaceGoldCostMedium);
		rcObjectMgr.playerSettings.replayRaceGoldCostHigh = this.GetConfigValueInt("ReplayRaceGoldCostHigh", rcObjectMgr.playerSettings.replayRaceGoldCostHigh);
		rcObjectMgr.playerSettings.maxRewardVideoGoldValue = this.GetConfigValueInt("MaxRewardVideoGoldValue", rcObjectMgr.playerSettings.maxRewardVideoGoldValue);
		rcObjectMgr.playerSettings.rewardVideoCashValue = this.GetConfigValueIntList("RewardVideoCashValue", new char[]
		{
			','
		}, -1, rcObjectMgr.playerSettings.rewardVideoCashValue);
		// Unlike most reads, the default is "NONE" rather than the current setting, so a missing
		// key resets the bundle offer.
		string manufacturerBundleOffer = this.GetConfigValueString("ManufacturerBundleOffer", false, "NONE");
		rcObjectMgr.playerSettings.SetManufacturerBundleOffer(manufacturerBundleOffer);
		// Reads NEW_LOCALISATION_1, NEW_LOCALISATION_2 and so on, and stops at the first missing
		// or empty key. For example, keys 1, 2 and 4 add only the first two, because 3 ends the
		// scan.
		int localisationIndex = 1;
		for (;;)
		{
			string localisationKey = this.GetConfigValueString("NEW_LOCALISATION_" + localisationIndex, true, string.Empty);
			if (string.IsNullOrEmpty(localisationKey))
			{
				break;
			}
			rcObjectMgr.playerSettings.AddLocalisationKey(localisationKey);
			localisationIndex++;
		}
		// Preloads the same zone that ShowRewardAdAsync uses, so an ad may already be cached
		// before the first reward request. The availability reply to this preload is ignored
		// unless a request is waiting.
		this.currentAdZone = "65ae7fce";
		FuseSDK.PreloadAdForZoneID(this.currentAdZone);
		rcObjectMgr.playerSettings.showTutorialAdvert = this.GetConfigValueBool("ShowTutorialAdvert", rcObjectMgr.playerSettings.showTutorialAdvert);
		rcObjectMgr.playerSettings.whatsHotFrequency = this.GetConfigValueInt("WhatsHotFrequency", rcObjectMgr.playerSettings.whatsHotFrequency);
		rcObjectMgr.playerSettings.iapOfferInfoString = this.GetConfigValueString("IapOfferInfoString", true, rcObjectMgr.playerSettings.iapOfferInfoString);
		rcObjectMgr.playerSettings.iapAmountsInfoString = this.GetConfigValueString("IapAmountsInfoString", true, rcObjectMgr.playerSettings.iapAmountsInfoString);
		rcObjectMgr.playerSettings.iapSaleInfoString = this.GetConfigValueString("IapSaleInfoString", true, rcObjectMgr.playerSettings.iapSaleInfoString);
		rcObjectMgr.playerSettings.iapSaleStartDateTimeStr = this.GetConfigValueString("IapSaleStartDateTimeStr", true, rcObjectMgr.playerSettings.iapSaleStartDateTimeStr);
		rcObjectMgr.playerSettings.iapSaleEndDateTimeStr = this.GetConfigValueString("iapSaleEndDateTimeStr", true, rcObjectMgr.playerSettings.iapSaleEndDateTimeStr);
		rcObjectMgr.playerSettings.isCashPlayActive = this.GetConfigValueBool("isCashPlayActive", rcObjectMgr.playerSettings.isCashPlayActive);
		// HoursBetweenAds may have been changed by the config above, so the interval used by
		// Update is rebuilt here.
		this.timeBetweenAds = TimeSpan.FromHours((double)rcObjectMgr.playerSettings.HoursBetweenAds);
		rcObjectMgr.playerSettings.SetIAPOfferInfo();
		rcObjectMgr.playerSettings.SetIAPAmountsInfo();
		rcObjectMgr.playerSettings.SetIAPSaleInfo();
		// Saves before clearing waitingForConfig, so anything waiting on the flag sees settings
		// that are already stored.
		ProfileManager.Instance().Save(false);
		this.waitingForConfig = false;
	}

	/// <summary>
	/// Splits a config string into parts. A null or empty value, or a part count that differs from
	/// numExpectedValues (unless that is -1), returns defaultValue. Parts are kept exactly as
	/// written, so "a,,b" gives three entries, one of them empty.
	/// </summary>
	private List<string> GetConfigValueStringList(string valueKey, char[] listSeperator, int numExpectedValues, List<string> defaultValue)
	{
		string gameConfigurationValue = FuseSDK.GetGameConfigurationValue(valueKey);
		if (string.IsNullOrEmpty(gameConfigurationValue))
		{
			return defaultValue;
		}
		List<string> values = new List<string>();
		string[] entries = gameConfigurationValue.Split(listSeperator);
		if (entries.Length != numExpectedValues && numExpectedValues != -1)
		{
			return defaultValue;
		}
		for (int i = 0; i < entries.Length; i++)
		{
			string item = entries[i];
			values.Add(item);
		}
		return values;
	}

	/// <summary>
	/// Same split and count rule as the string version, except that a single entry failing
	/// int.TryParse returns the whole default. For example, "3,x,5" keeps the default rather than
	/// giving [3,5].
	/// </summary>
	private List<int> GetConfigValueIntList(string valueKey, char[] listSeperator, int numExpectedValues, List<int> defaultValue)
	{
		string gameConfigurationValue = FuseSDK.GetGameConfigurationValue(valueKey);
		if (string.IsNullOrEmpty(gameConfigurationValue))
		{
			return defaultValue;
		}
		List<int> values = new List<int>();
		string[] entries = gameConfigurationValue.Split(listSeperator);
		if (entries.Length != numExpectedValues && numExpectedValues != -1)
		{
			return defaultValue;
		}
		for (int i = 0; i < entries.Length; i++)
		{
			string s = entries[i];
			int item;
			// int.TryParse with its default style accepts surrounding spaces, so "1, 2" parses,
			// but it rejects decimals and values that overflow an int.
			if (!int.TryParse(s, out item))
			{
				return defaultValue;
			}
			values.Add(item);
		}
		return values;
	}

	/// <summary>
	/// Same rules as GetConfigValueIntList. Values use a dot as the decimal separator, whatever
	/// the device's culture.
	/// </summary>
	private List<float> GetConfigValueFloatList(string valueKey, char[] listSeperator, int numExpectedValues, List<float> defaultValue)
	{
		string gameConfigurationValue = FuseSDK.GetGameConfigurationValue(valueKey);
		if (string.IsNullOrEmpty(gameConfigurationValue))
		{
			return defaultValue;
		}
		List<float> values = new List<float>();
		string[] entries = gameConfigurationValue.Split(listSeperator);
		if (entries.Length != numExpectedValues && numExpectedValues != -1)
		{
			return defaultValue;
		}
		for (int i = 0; i < entries.Length; i++)
		{
			string s = entries[i];
			float item;
			// AllowThousands is allowed, but commas are already used as the list separator, so in
			// practice each entry is a plain number such as "0.25".
			if (!float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out item))
			{
				return defaultValue;
			}
			values.Add(item);
		}
		return values;
	}

	/// <summary>
	/// bool.TryParse accepts "true" or "false" in any letter case. Anything else, including a
	/// missing key, returns defaultValue.
	/// </summary>
	private bool GetConfigValueBool(string valueKey, bool defaultValue)
	{
		string gameConfigurationValue = FuseSDK.GetGameConfigurationValue(valueKey);
		bool result;
		if (!bool.TryParse(gameConfigurationValue, out result))
		{
			return defaultValue;
		}
		return result;
	}

	/// <summary>
	/// A missing key, a non-integer or an out-of-range value all return defaultValue.
	/// </summary>
	private int GetConfigValueInt(string valueKey, int defaultValue)
	{
		string gameConfigurationValue = FuseSDK.GetGameConfigurationValue(valueKey);
		int result;
		if (!int.TryParse(gameConfigurationValue, out result))
		{
			return defaultValue;
		}
		return result;
	}

	/// <summary>
	/// Parses with the invariant culture, so "1.5" reads as 1.5 on every device and "1,000.5" reads
	/// as 1000.5.
	/// </summary>
	private float GetConfigValueFloat(string valueKey, float defaultValue)
	{
		string gameConfigurationValue = FuseSDK.GetGameConfigurationValue(valueKey);
		float result;
		if (!float.TryParse(gameConfigurationValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
		{
			return defaultValue;
		}
		return result;
	}

	/// <summary>
	/// When acceptEmpty is false, a null or empty value returns defaultValue. When it is true, the
	/// SDK value is returned as is, even if null or empty, and defaultValue is never used.
	/// </summary>
	private string GetConfigValueString(string valueKey, bool acceptEmpty, string defaultValue)
	{
		string gameConfigurationValue = FuseSDK.GetGameConfigurationValue(valueKey);
		if (string.IsNullOrEmpty(gameConfigurationValue) && !acceptEmpty)
		{
			return defaultValue;
		}
		return gameConfigurationValue;
	}

	private void UnRegisterActions()
	{
		// Delegate.Remove matches on target and method, so a new delegate wrapping the same
		// instance method removes the one added in RegisterActions.
		FuseSDK.SessionStartReceived = (Action)Delegate.Remove(FuseSDK.SessionStartReceived, new Action(this.SessionStartReceived));
		FuseSDK.AdAvailabilityResponse = (Action<bool, FuseError>)Delegate.Remove(FuseSDK.AdAvailabilityResponse, new Action<bool, FuseError>(this.AdAvailabilityResponse));
		FuseSDK.RewardedAdCompletedWithObject = (Action<RewardedInfo>)Delegate.Remove(FuseSDK.RewardedAdCompletedWithObject, new Action<RewardedInfo>(this.RewardAdCompleted));
		FuseSDK.AdFailedToDisplay = (Action)Delegate.Remove(FuseSDK.AdFailedToDisplay, new Action(this.HandleAdFailedToDisplay));
		FuseSDK.AdDidShow = (Action<int, int>)Delegate.Remove(FuseSDK.AdDidShow, new Action<int, int>(this.AdDisplayed));
		FuseSDK.AdWillClose = (Action)Delegate.Remove(FuseSDK.AdWillClose, new Action(this.AdWillClose));
		FuseSDK.IAPOfferAcceptedWithObject = (Action<IAPOfferInfo>)Delegate.Remove(FuseSDK.IAPOfferAcceptedWithObject, new Action<IAPOfferInfo>(this.HandleIAPOfferAcceptedWithObject));
		FuseSDK.VirtualGoodsOfferAcceptedWithObject = (Action<VGOfferInfo>)Delegate.Remove(FuseSDK.VirtualGoodsOfferAcceptedWithObject, new Action<VGOfferInfo>(this.HandleVirtualGoodsOfferAcceptedWithObject));
		FuseSDK.GameConfigurationReceived = (Action)Delegate.Remove(FuseSDK.GameConfigurationReceived, new Action(this.GameConfigurationReceived));
		FuseSDK.PurchaseVerification = (Action<int, string, string>)Delegate.Remove(FuseSDK.PurchaseVerification, new Action<int, string, string>(this.PurchaseVerificationReceived));
	}

	/// <summary>
	/// Shows the ad in currentAdZone after a delay. It reports ready(true) first, then mutes music
	/// and marks the ad as showing. The saved music flag and showingAd must be set before the SDK
	/// can close the ad, because the close and failure handlers rely on them.
	/// </summary>
	private IEnumerator DisplayAd(float delay)
	{
		yield return base.StartCoroutine(rcUtils.WaitForSecondsFrozen(delay));
		if (this.adReadyCallback != null)
		{
			this.adReadyCallback(true);
		}
		this.savedEnableMusic = rcObjectMgr.playerSettings.enableMusic;
		rcObjectMgr.playerSettings.enableMusic = false;
		this.showingAd = true;
		FuseSDK.ShowAdForZoneID(this.currentAdZone, null);
		// Set as soon as the ad is shown, whether or not it closes successfully. Only
		// StandardAdFinished moves the interval start.
		this.shownAdThisSession = true;
		if (this.adType == rcFuseManager.AdType.STANDARD)
		{
			// Only standard ads reset the loading-tip index to 0.
			rcObjectMgr.playerSettings.nextLoadingTipToDisplay = 0;
		}
		yield break;
	}

	private void DebugAdFinished(bool success, bool didFinish)
	{
	}

	private void TestZoneFinished(bool success, bool didFinish)
	{
	}

	public void ShowTestZone()
	{
		base.StartCoroutine(this.ShowTestZoneAsync());
	}

	/// <summary>
	/// Debug path that uses a separate zone with a single availability check. No ready callback is
	/// set, and the finished callback does nothing.
	/// </summary>
	public IEnumerator ShowTestZoneAsync()
	{
		this.adReadyCallback = null;
		this.adFinishedCallback = new rcFuseManager.AdFinishedDelegate(this.DebugAdFinished);
		this.waitingToShowAd = true;
		this.adType = rcFuseManager.AdType.STANDARD;
		this.currentAdZone = "684304fc";
		this.startWaitingTime = Time.realtimeSinceStartup;
		this.numCheckCalls = 0;
		this.maxCheckCalls = 1;
		// Every request path waits 0.5 s before preloading. The 60-second timeout already counts
		// from startWaitingTime during this wait.
		yield return base.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		FuseSDK.PreloadAdForZoneID(this.currentAdZone);
		yield return null;
	}

	public void ShowDebugAd()
	{
		base.StartCoroutine(this.ShowDebugAdAsync());
	}

	public IEnumerator ShowDebugAdAsync()
	{
		this.adReadyCallback = null;
		this.adFinishedCallback = new rcFuseManager.AdFinishedDelegate(this.DebugAdFinished);
		this.waitingToShowAd = true;
		this.adType = rcFuseManager.AdType.STANDARD;
		this.currentAdZone = "67720237";
		this.startWaitingTime = Time.realtimeSinceStartup;
		this.numCheckCalls = 0;
		this.maxCheckCalls = 1;
		yield return base.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		FuseSDK.PreloadAdForZoneID(this.currentAdZone);
		yield return null;
	}

	/// <summary>
	/// Finished callback for standard ads. Only a successful close restarts the interval that
	/// Update uses to allow the next standard ad.
	/// </summary>
	private void StandardAdFinished(bool success, bool didFinish)
	{
		if (success)
		{
			this.previousAdShownTime = DateTime.Now;
			this.shownAdThisSession = true;
		}
	}

	public void ShowStandardAd(bool forceplay = false)
	{
		base.StartCoroutine(this.ShowStandardAdAsync(forceplay));
	}

	private IEnumerator ShowStandardAdAsync(bool forceplay)
	{
		// forceplay skips every check. Otherwise all four must hold: no standard ad shown since
		// the interval reset, at least one race finished, no pending skip, and the tutorial
		// complete.
		if (forceplay || (!this.shownAdThisSession && this.numRacesCompleted > 0 && !this.skipNextAd && rcTutorialController.Instance().IsTutorialComplete()))
		{
			this.adReadyCallback = null;
			this.adFinishedCallback = new rcFuseManager.AdFinishedDelegate(this.StandardAdFinished);
			this.waitingToShowAd = true;
			this.adType = rcFuseManager.AdType.STANDARD;
			this.currentAdZone = "67720237";
			this.startWaitingTime = Time.realtimeSinceStartup;
			this.numCheckCalls = 0;
			this.maxCheckCalls = 1;
			yield return base.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
			FuseSDK.PreloadAdForZoneID(this.currentAdZone);
			yield return null;
		}
		// Runs on both branches, so SkipNextAd suppresses exactly one call, and a forced play also
		// uses up a pending skip.
		this.skipNextAd = false;
	}

	public void ShowRewardAd(rcFuseManager.AdReadyDelegate readyCallback, rcFuseManager.AdFinishedDelegate finishedCallback)
	{
		base.StartCoroutine(this.ShowRewardAdAsync(readyCallback, finishedCallback));
	}

	/// <summary>
	/// Reward request: stores the caller's callbacks, clears the completion flag from any earlier
	/// reward ad, and allows up to 10 availability checks before reporting failure.
	/// </summary>
	private IEnumerator ShowRewardAdAsync(rcFuseManager.AdReadyDelegate readyCallback, rcFuseManager.AdFinishedDelegate finishedCallback)
	{
		this.adReadyCallback = readyCallback;
		this.adFinishedCallback = finishedCallback;
		this.waitingToShowAd = true;
		this.startWaitingTime = Time.realtimeSinceStartup;
		this.hasRewardAdFinished = false;
		this.adType = rcFuseManager.AdType.REWARD;
		this.currentAdZone = "65ae7fce";
		this.numCheckCalls = 0;
		this.maxCheckCalls = 10;
		yield return base.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
		FuseSDK.PreloadAdForZoneID(this.currentAdZone);
		yield return null;
	}

	/// <summary>
	/// Ends the request only on failure, and forwards the result to the ready callback in either
	/// case.
	/// </summary>
	private void AmazonAdReady(bool success)
	{
		if (!success)
		{
			this.waitingToShowAd = false;
		}
		if (this.adReadyCallback != null)
		{
			this.adReadyCallback(success);
		}
	}

	/// <summary>
	/// Ends the request, blocks further standard ads until the interval resets, and always reports
	/// didComplete=true.
	/// </summary>
	private void AmazonAdDismissed(bool success)
	{
		this.waitingToShowAd = false;
		this.shownAdThisSession = true;
		if (this.adFinishedCallback != null)
		{
			this.adFinishedCallback(success, true);
		}
	}

	private void TestCallAdReady()
	{
		if (this.adReadyCallback != null)
		{
			this.adReadyCallback(true);
		}
	}

	/// <summary>
	/// Ends the request and reports success with didComplete=true, without going through the SDK.
	/// </summary>
	private void TestCallAdFinished()
	{
		this.waitingToShowAd = false;
		if (this.adFinishedCallback != null)
		{
			this.adFinishedCallback(true, true);
		}
	}

	public void PostEventAppStart()
	{
		if (rcObjectMgr.playerSettings.firstPlay)
		{
			FuseSDK.RegisterEvent("new user flow", "gate", "AppStart", this.emptyHashTable);
		}
	}

	public void PostEventLevelLoad()
	{
		if (rcObjectMgr.playerSettings.firstPlay)
		{
			this.PostUserFunnelEvent("First Start", false);
		}
	}

	public bool FinishedUserFunnel()
	{
		return rcTutorialController.Instance().IsTutorialComplete();
	}

	/// <summary>
	/// Sends each funnel event name at most once per profile, and only for players who have not
	/// upgraded. force bypasses only the tutorial-complete check. Each new event is recorded in
	/// sentGateMessages, increments funnelIndex, and saves the profile straight away, so the event
	/// is not resent after a restart.
	/// </summary>
	public void PostUserFunnelEvent(string funnelEvent, bool force = false)
	{
		// Checks through the global rcObjectMgr.fuseManager rather than this instance.
		if (force || !rcObjectMgr.fuseManager.FinishedUserFunnel())
		{
			if (!rcObjectMgr.playerSettings.HasUpgraded() && !rcObjectMgr.playerSettings.sentGateMessages.Contains(funnelEvent))
			{
				FuseSDK.RegisterEvent("new user flow", "gate211", funnelEvent, this.emptyHashTable);
				rcObjectMgr.googleAnalyticsManager.LogEvent("UserFunnel", funnelEvent, "Dummy", 0L);
				rcObjectMgr.playerSettings.sentGateMessages.Add(funnelEvent);
				rcObjectMgr.playerSettings.funnelIndex++;
				ProfileManager.Instance().Save(false);
			}
		}
	}

	/// <summary>
	/// Called with true just before an ad is shown, and with false on timeout or once the
	/// availability checks run out.
	/// </summary>
	public delegate void AdReadyDelegate(bool success);

	/// <summary>
	/// success is true when the ad closed normally and false when it failed to display. didComplete
	/// carries hasRewardAdFinished.
	/// </summary>
	public delegate void AdFinishedDelegate(bool success, bool didComplete);

	/// <summary>
	/// Decides whether DisplayAd resets the loading-tip index. Only STANDARD does.
	/// </summary>
	private enum AdType
	{
		STANDARD,
		REWARD
	}
}
