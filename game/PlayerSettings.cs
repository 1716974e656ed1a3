/*
 * Holds the player's saved profile state and moves it to and from a flat key/value profile. That
 * state covers championship progress, achievement flags, server-tunable values, challenges and
 * stats, social records, and garage and upgrade data. OnSaveProfileData and OnLoadProfileData run
 * a fixed sequence of save_* and load_* section methods over SaveProfileUtil and LoadProfileUtil,
 * and initialise runs the matching initialise_* methods to set defaults. The constructor creates
 * every collection before calling initialise, because those methods append to the collections and
 * read values the constructor sets. Championship-slot data goes through a cache, so ordinary saves
 * repeat the values captured by the last DoFullRaceSaveData. Challenges are nested Challenge
 * objects advanced by IncrementStat, and version migration steps a loaded profile up one version
 * at a time through migrator classes found by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PlayerSettings
{
    /// <summary>
    /// Stored in the profile as its integer value under selectedGameSpeed, so these numbers must
    /// stay fixed. NUM is a count of the real speeds, not a selectable speed.
    /// </summary>
    public enum GameSpeed
    {
        NORMAL  = 0,
        FAST    = 1,
        VFAST   = 2,
        NUM     = 3
    }

    /// <summary>
    /// Type of the dbgQuickRace field. QUICK_RACE_NUM is a count marker after the three real
    /// states, not a state of its own.
    /// </summary>
    public enum QuickRace
    {
        QUICK_RACE_OFF,
        QUICK_RACE_ON,
        QUICK_RACE_WIN,
        QUICK_RACE_NUM
    }

    // NOTE: Any enums used here need to be consistent on the server.
    public enum StatType
    {
        /// <summary>
        /// Values run from 0 upward without gaps. initialise_stats, GetStat and IncrementStat use
        /// them directly as list indices. save_stats also writes each stat under its member name,
        /// so renaming a member makes an older profile's count for it load as 0.
        /// </summary>
        NumSlipstreamsWon = 0,
        NumSlipstreamsLost,
        NumBlocksWon,
        NumBlocksLost,
        NumPileupsAvoided,
        NumPileupsLost,
        NumTyrePitstops,
        NumFuelPitstops,
        NumCrashes,
        NumChampsWon,
        NumBlockOppCrashes,
        NumOvertakesWon,
        NumOvertakesLost,
        NumRacesWon,
        NumRivalsOvertaken,
        NumBackmarkersOvertaken,
        NumRivalsOvertakenInSlipstream,
        NumRivalsOvertakenInCornerOvertake,
        NumRivalsOvertakenInPileUpAvoid,
        NumPerfectPitstops,
        NumNudges,
        NumRacesNoCrash,
        /// <summary>
        /// Count marker (22) that sizes the stats list. A new stat must go before it so that every
        /// real stat gets a slot.
        /// </summary>
        NumStats
    }

    /// <summary>
    /// Written by save_upgrade and the target that MigratePlayerSettings steps toward. Raising it
    /// needs a migrator class named for the step from the previous number, because
    /// doProfileMigration looks the class up by name.
    /// </summary>
    private const int c_SaveProfileVersionNumber = 6;
    /// <summary>
    /// Fallback that load_upgrade uses when a profile has no version key. Such a profile is treated
    /// as version 0 and migrated through every step up to c_SaveProfileVersionNumber.
    /// </summary>
    private const int c_LowestSupportedProfileVersion = 0;

    /// <summary>
    /// Optional object that gets each profile hook before this class's own sections run. When it is
    /// null, the save and load hooks skip it, and OnResetProfileData does nothing at all.
    /// </summary>
    public BaseGameData gameData;

    /// <summary>
    /// Static, so a single flag is shared by every PlayerSettings instance. It changes only through
    /// EnterSafeMode and ExitSafeMode and is not saved in the profile.
    /// </summary>
    private static bool s_isInSafeMode;

    #region Profile Data
    
    /// <summary>
    /// Creates every collection and sets the default tuning values, then calls initialise(true)
    /// last. The order matters because the initialise_* methods append to these lists (delivery
    /// times, championship slots, stats) and read values set here, such as NUM_LOADING_TIPS and the
    /// initial event counts. Most load_* methods pass the current field value as the fallback, so
    /// values set here also survive loading a profile that lacks their key.
    /// </summary>
    public PlayerSettings()
    {
        ActiveChampionshipCars = new List<string>();
        ActiveChampionshipPoints = new List<string>();
        ActiveChampionshipCarTypes = new List<string>();
        ActiveChampionshipPaintIndicies = new List<string>();
        ActiveChampionshipSponsorIndicies = new List<string>();
        ActiveChampionshipStaffXP = new List<int>();

        OfferedCashEliteCarThisChampionship = new List<bool>();

        ChampionshipsWon = new List<int>();

        playerAttemptsList = new List<PlayerAttempts>();

        ChampionshipsUnlocked = new List<int>();

        cachedSavedIntValues = new Dictionary<string, int>();
        cachedSavedBoolValues = new Dictionary<string, bool>();
        cachedSavedStringValues = new Dictionary<string, string>();

        ShouldOfferRewardVideosRetryRace = true;
        ShowRewardVideoRetryRaceUptoRaceN = 7;
        NormalGoldCostRetryRaceUptoRaceN = 7;
        MediumGoldCostRetryRaceUptoRaceN = 9;

        LongAwayCashAward = 5000;
        HoursBeforeAdsShown = 1;

        HoursBetweenAds = 0.25f;

        Stage1DeliveryTimes = new List<int>();
        Stage2DeliveryTimes = new List<int>();

        MinsToRegenStamina = 100;
        RateAppReward = 1000;
        LikeOnFacebookReward = 1000;
        FollowOnTwitterReward = 1000;
        ShowFollowOnTwitterAfterRace = 4;
        MaxNumRewardAdverts = -1;

        serviceMaxGoldCost = 10;

        // These four lists are parallel: entry i of each belongs to the championship at
        // ChampsToOfferLoanAndBuyEliteCarList[i]. For championship 10 (index 3), the loan race is
        // -1, the buy race is 1 and the car id is 40. Keep all four the same length when editing,
        // because save_core and load_core store each one with its own count.
        OfferLoanEliteAfterRace = 2;
        OfferBuyEliteAfterRace = 3;
        ChampsToOfferLoanAndBuyEliteCarList = new List<int>() {2, 3, 4, 10, 17, 18, 19};
        OfferLoanEliteAfterRaceList = new List<int>() {2, 2, 2, -1, -1, -1, -1};
        OfferBuyEliteAfterRaceList = new List<int>() {3, 3, 3, 1, 1, 1, 1};
        OfferLoanBuyEliteCarId = new List<int>() { 8, 44, 16, 40, 8, 12, 45 };

        ActiveChampionshipOfferedLoan = new List<bool>();

        CarsToExclude = string.Empty;

        // Compared with ZalneRenFastestLapGloablLeaderboardRegions by ShouldShowCompetition and
        // IsCompetitionOpen. With these two defaults the region is not in the list, so the
        // competition stays hidden until a loaded profile changes one of them.
        Region = "REST_OF_WORLD";

        // Three entries. load_core replaces the list with the saved one when a count key exists,
        // and fills any missing saved element with 0.015.
        PerLapRepairLoss = new List<float>() { 0.01f, 0.015f, 0.02f};
        EndRaceMechanicRepairBase = 0.1f;
        EndRaceMechanicRepairPerLevelModifier = 0.03f;

        MaxStaffLevelOffset = 3;

        // Each of the two app links has a web fallback next to it. save_core stores all four
        // strings, so a profile can replace any of them.
        FacebookAppURL = "fb://profile/000000000000000";
        FacebookAppURLFallback = "https://www.facebook.com/examplegame";
        TwitterPageUrl = "twitter:///user?screen_name=examplegame";
        TwitterPageUrlFallback = "https://twitter.com/examplegame";

        SlalomQualifyingPlayerCar = 45;
        SlalomQualifyingOpponentCars = new List<int>(){ 40, 8, 12 };
        SlalomFinalPlayerCar = 8;

        FastestLapPlayerCar = 40;

        CashPlayPlayerCar = 43;
        CashPlayPlayerCarPaintJob = 2;

        ZalneRenPromoCodeGoldAward = 1;
        ZalneRenPromoCodes = new List<string>() { "1234567890" };
        ZalneRenFastestLapGloablLeaderboardRegions = new List<string>() { "UK" };
        ZalneRenFastestLapGloablLeaderboardName = "ZalneRenFastestLapGlobal";
        // The date strings use the yyyyMMdd:HHmm layout that
        // SetZalneRenFastestLapGloablLeaderboardCloseDateTime parses. The DateTime fields hold
        // MinValue until that method runs, which happens in initialise_core and again in
        // load_core.
        ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr = "20150101:0000";
        ZalneRenFastestLapGloablLeaderboardOpenDateTime = DateTime.MinValue;
        ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr = "20150310:0000";
        ZalneRenFastestLapGloablLeaderboardCloseDateTime = DateTime.MinValue;
        ZalneRenFastestLapCompetitionPrize = "Win a real life Driving Experience on the legendary ZalneRen Test Track!";
        ZalneRenFastestLapCompetitionTCs = "www.terms.example";

        IsPitStopFuelGameEnabled = true;

        // -1 means no manufacturer bundle offer. It is the same value SetManufacturerBundleOffer
        // stores when a name fails to parse.
        CurrentManufacturerBundleOfferID = -1;

        maxRewardVideoGoldValue = 3;
        rewardVideoCashValue = new List<int>() {500, 1000, 1500};
        showTutorialAdvert = true;

        whatsHotFrequency = 1;

        // Parsed by SetIAPOfferInfo as name,hours pairs separated by ';'. This default gives two
        // named offers a 2-hour limit each, if IAPOfferManager returns a timed offer for those
        // names.
        iapOfferInfoString = "First Time IAP Offer, 2;Starter Multipack IAP Offer, 2";
        iapAmountsInfoString = string.Empty;
        iapSaleInfoString = string.Empty;

        isCashPlayActive = true;

        sentGateMessages = new List<string>();
        // Default funnel/gate index is 1, due to a game analytics bug
        funnelIndex = 1;

        firstPlay = true;
        // New profiles start on FAST. load_misc, however, falls back to 0 (NORMAL) when the
        // selectedGameSpeed key is absent.
        selectedGameSpeed = GameSpeed.FAST;
        enableMusic = true;
        enableRumble = true;

        recentCurrencyIAP = string.Empty;

        newZalneRenGateEventsPerDay = 1;
        initialZalneRenGateEvents = 3;
        // Compared as a yyyyMMdd text string by CanPlayZalneRenGateEvent. This default sorts
        // before any current date, so the first check on a new profile counts as a new day.
        dateLastZalneRenGateEvent = "19700101";

        newZalneRenFastestLapEventsPerDay = 1;
        initialZalneRenFastestLapEvents = 3;
        dateLastZalneRenFastestLapEvent = "19700101";

        zalneRenFastestLapTargetTimeMS = 90000; // 1:30
        zalneRenFastestLapGoldReward = 10;
        zalneRenSlalomChallengeGoldReward = 10;

        inviteFriendFacebookReward = 5;
        facebookRaceBonus = 100;

        replayRaceGoldCost = 3;
        replayRaceGoldCostMedium = 4;
        replayRaceGoldCostHigh = 5;

        // Fixed length of 11. save_misc and load_misc loop over its Length, so changing the size
        // changes which PurchaseFacilityPrompted keys are written and read.
        PurchaseFacilityPrompted = new bool[11];

        // Must be set before initialise runs, because initialise_misc draws
        // nextLoadingTipToDisplay from the range 0 to 31 using this value.
        NUM_LOADING_TIPS = 32;

        nextChampsUnlocked = new List<int>();

        staffEventManager = new StaffEventManager();

        lastChampPlayed = -1;

        baseChampionshipEfficiencyRequirement = 9;
        togGearSlalomMaxEvents = 3;
        // Cap on the raceHistory length. FinishedARace removes the oldest entry once the list
        // grows past it.
        NUM_RACES_TO_TRACK = 5;
        raceHistory = new List<RaceHistory>();
    
        winLoseFacebookID = string.Empty;
        // Five slots. initialise_social fills them with blank entries, and save_social writes all
        // five.
        ChampionshipWinDetails = new  TournamentHighScore[5];
        bestFastestCornerTimesMS = new List<long>();
        bestTotalLapTimeAtCornerMS = new List<long>();

        friendIdsInvited = new List<string>();

        beatFriendsIDs = new List<string>();
        beatFriendsRequestIDs = new List<string>();
        facebookPermissionsRefused = new List<string>();
        facebookActionsInProgress = new List<string>();
        stats = new List<int>();

        possibleDailyChallenges = new List<Challenge>();
        otherChallenges = new List<Challenge>();
        dailyChallenges = new List<Challenge>();
        dailyChallengeHistory = new List<string>();
        // Upper limit on dailyChallenges that CreateDailyChallenge respects, except when called
        // with force.
        maxDailyChallenges = 3;

        challengeRewards = new Dictionary<string, Dictionary<string, int>>();
        challengePerLevelOffset = new Dictionary<string, Dictionary<string, int>>();
        challengeSponsorXPRewards = new Dictionary<string, Dictionary<string, int>>();

        // -1 means no profile has been loaded yet. MigratePlayerSettings treats any negative value
        // as a fresh start rather than as a version to migrate.
        m_loadedProfileVersion = -1;
        // A new install records the current version. HasUpgraded therefore stays false unless
        // load_upgrade brings in a different stored value.
        m_initialInstalledVersion = c_SaveProfileVersionNumber;

        activeChampionshipId = 1;
        hasPlayedChampionship = new List<bool>();

        carUpgradesDictionary = new Dictionary<int, Dictionary<rcCarUpgradeButton.UpgradeID, int>>();

        // Runs only after every collection above exists, since the initialise_* methods add to
        // them rather than creating them.
        initialise(true);
    }

    public static bool IsInSafeMode
    {
        get
        {
            return s_isInSafeMode;
        }
    }

    /// <summary>
    /// Flips the shared static flag. No instance field is touched.
    /// </summary>
    public static void EnterSafeMode()
    {
        s_isInSafeMode = true;
    }

    public static void ExitSafeMode()
    {
        s_isInSafeMode = false;
    }

    /// <summary>
    /// The order of these calls matters. initialise_userData replaces carChampionships with an
    /// empty list before initialise_bigSave fills it with one entry per championship slot.
    /// initialise_stats reads challenge tables from DataManager, so that data must already be
    /// available. Passing false skips initialise_core, which leaves the localisation strings,
    /// delivery times and per-championship offer flags as they are.
    /// </summary>
    private void initialise(bool zInitCore = true)
    {
        if (zInitCore)
        {
            initialise_core();
        }

        initialise_userData();
        initialise_social();
        initialise_misc();
        initialise_bigSave();

        initialise_raceHistory();
        initialise_stats();
    }

    /// <summary>
    /// Lets gameData write first, then writes each section. OnLoadProfileData reads the sections in
    /// the same order. Some load steps rely on that order, such as load_social restoring win
    /// details that load_userData may have blanked.
    /// </summary>
    virtual public void OnSaveProfileData(SaveProfileUtil profile)
    {
        if (gameData != null)
            gameData.OnSaveProfileData(profile);

        save_core(profile);

        save_userData(profile);
        save_social(profile);
        save_misc(profile);
        save_bigSave(profile);

        save_raceHistory(profile);
        // Stamps the current build's version, so a profile written here does not need migrating
        // the next time it is loaded.
        save_upgrade(profile);

        save_stats(profile);
    }

    /// <summary>
    /// Mirrors OnSaveProfileData. load_upgrade runs near the end, so m_loadedProfileVersion only
    /// reflects the stored version after this returns. MigratePlayerSettings has to be called after
    /// loading, not before.
    /// </summary>
    virtual public void OnLoadProfileData(LoadProfileUtil profile)
    {
        if (gameData != null)
            gameData.OnLoadProfileData(profile);

        load_core(profile);

        load_userData(profile);
        // Runs after load_userData, whose addExistingCarUpgrades can reset ChampionshipWinDetails
        // to blank entries. load_social then puts back any saved win details.
        load_social(profile);
        load_misc(profile);
        load_bigSave(profile);

        load_raceHistory(profile);
        load_upgrade(profile);

        load_stats(profile);
    }

    /// <summary>
    /// Only forwards to gameData. This class has no fixups of its own.
    /// </summary>
    virtual public void OnFixupProfileData(LoadProfileUtil profile)
    {
        if (gameData != null)
            gameData.OnFixupProfileData(profile);
    }

    /// <summary>
    /// Both the gameData reset and the re-initialise depend on gameData being set. With no
    /// gameData, this call leaves every field of this object unchanged.
    /// </summary>
    virtual public void OnResetProfileData()
    {
        if (gameData != null)
        {
            this.gameData.OnResetProfileData();
            initialise(true);
        }
    }

    /// <summary>
    /// Re-runs initialise without the core section. The localisation strings, delivery times and
    /// per-championship offer flags keep their current values, while the other sections are
    /// rebuilt.
    /// </summary>
    public void ForceResetAllNoneseentilData()
    {
        initialise(false);
    }
    
    #endregion

    #region BigSave (Tournament & other core values)

    /// <summary>
    /// Progress for one championship slot. Because this is a struct, an entry in carChampionships
    /// can only be changed by copying it out, editing the copy and assigning the copy back to the
    /// list.
    /// </summary>
    public struct CarChampionshipInfo
    {
        public int ChampionshipAttempt;
        public int RaceNumber;
        public int PlayerPosition;
        public int PlayerPositionLastRace;
    }

    /// <summary>
    /// Indexed by championship id from 0 to NUM_CHAMPIONSHIPS. initialise_userData replaces it with
    /// an empty list, initialise_bigSave fills it, and load_bigSave clears and rebuilds it.
    /// </summary>
    public List<CarChampionshipInfo> carChampionships = new List<CarChampionshipInfo>();

    //Current Championship save data
    public List<string> ActiveChampionshipCars;
    /// <summary>
    /// Each Active* list holds one value per championship slot. load_bigSave overwrites these lists
    /// by index, which only works if initialise_bigSave has already sized them to NUM_CHAMPIONSHIPS
    /// + 1.
    /// </summary>
    public List<string> ActiveChampionshipPoints;
    public List<string> ActiveChampionshipCarTypes;
    public List<string> ActiveChampionshipPaintIndicies;
    public List<string> ActiveChampionshipSponsorIndicies;
    public List<int> ActiveChampionshipStaffXP;

    /// <summary>
    /// Saved with its count under NumChampionshipsWon. It is read back through LoadList, which
    /// keeps the current contents when the count key is missing.
    /// </summary>
    public List<int> ChampionshipsWon;

    /// <summary>
    /// One entry per attempt, each holding a championship id and a position.
    /// GetNumberChampionshipAttempts counts the entries for a given id.
    /// </summary>
    public List<PlayerAttempts> playerAttemptsList;
    
    /// <summary>
    /// Unordered ids of unlocked championships, starting with only 0. UnlockChampionship never adds
    /// an id twice.
    /// </summary>
    public List<int> ChampionshipsUnlocked;

    /// <summary>
    /// Set to 1 by initialise_bigSave. load_bigSave reads it from the HighestChampionshipUnlocked
    /// key, with 1 as the fallback.
    /// </summary>
    public int LEGACY_HighestChampionshipTierUnlocked
    {
        get;
        private set;
    }

    public bool IsChampionshipUnlocked(int champId)
    {
        return ChampionshipsUnlocked.Contains(champId);
    }

    /// <summary>
    /// Checks ids from 4 down to 0 and returns the first one present. An unlocked list of [0, 2]
    /// returns 2, and ids above 4 are never returned. The result is also 0 when none of 0–4 is
    /// present.
    /// </summary>
    public int GetHighestLinearChampUnlocked()
    {
        // Buggy: This function is kind of broken. ChampionshipsUnlocked only has the first unlocked and then in recent updates it has a single championship
        // that jumps up. ChapmionshipsUnlocked is commonly just [0, 2]... So as long as you've unlocked some higher champions, this will be the highest champion
        int[] champsToCheck = new int[] { 4, 3, 2, 1, 0 };
        
        for (int i = 0; i < champsToCheck.Length; i++)
        {
            if (ChampionshipsUnlocked.Contains(champsToCheck[i]))
            {
                return champsToCheck[i];
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns true only when the id is newly added. A repeat call returns false and does not touch
    /// the championship object. The id is recorded even when GetChampionship finds no championship
    /// to notify.
    /// </summary>
    public bool UnlockChampionship(int champId)
    {
        if (!ChampionshipsUnlocked.Contains(champId))
        {
            ChampionshipsUnlocked.Add(champId);
            rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(champId, true);
            if (champ != null)
                champ.UnlockChampionship();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds one default slot per championship id from 0 to NUM_CHAMPIONSHIPS, hence the + 1. Each
    /// slot gets attempt 1, race 1, positions -1, empty active-championship strings and staff XP of
    /// -1.
    /// </summary>
    void initialise_bigSave()
    {
        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            CarChampionshipInfo result = new CarChampionshipInfo();
            result.ChampionshipAttempt = 1;
            result.RaceNumber = 1;
            result.PlayerPosition = -1;
            result.PlayerPositionLastRace = -1;
            this.carChampionships.Add(result);

            ActiveChampionshipCars.Add(string.Empty);
            ActiveChampionshipPoints.Add(string.Empty);
            ActiveChampionshipCarTypes.Add(string.Empty);
            ActiveChampionshipPaintIndicies.Add(string.Empty);
            ActiveChampionshipSponsorIndicies.Add(string.Empty);
            ActiveChampionshipStaffXP.Add(-1);
        }

        // Only championships that game data can supply are visited. Each struct entry is copied
        // out and assigned back, which is the pattern needed to change a struct held in a list.
        if (rtmGameData.Instance != null && rtmGameData.Instance.championships != null)
        {
            for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
            {
                rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i, true);
                if (champ != null)
                {
                    CarChampionshipInfo info = this.carChampionships[i];
                    this.carChampionships[i] = info;
                }
            }
        }

        // Championship 0 is unlocked from the start. The same id is the fallback returned by
        // GetHighestLinearChampUnlocked.
        ChampionshipsUnlocked.Add(0);

        LEGACY_HighestChampionshipTierUnlocked = 1;
    }

    /// <summary>
    /// Writes slot data through the addOrRetrieve* helpers, which behave differently depending on
    /// doFullRaceSaveData. On a full save, every current value is written and cached. On an
    /// ordinary save, only the values cached at the last full save are written again. Between full
    /// saves the profile therefore keeps the slot state from the last full save, and before the
    /// first full save none of these keys are written at all.
    /// </summary>
    void save_bigSave(SaveProfileUtil profile)
    {
        // A full save starts from empty caches, so afterwards each cache holds exactly the keys
        // this save wrote.
        if(doFullRaceSaveData)
        {
            this.cachedSavedIntValues = new Dictionary<string, int>();
            this.cachedSavedBoolValues = new Dictionary<string, bool>();
            this.cachedSavedStringValues = new Dictionary<string, string>();
        }


        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            addOrRetrieveInt(profile, "Car" + i + "ChampionshipAttempt", this.carChampionships[i].ChampionshipAttempt);
            addOrRetrieveInt(profile, "Car" + i + "RaceNumber", this.carChampionships[i].RaceNumber);
            addOrRetrieveInt(profile, "Car" + i + "PlayerPosition", this.carChampionships[i].PlayerPosition);
            addOrRetrieveInt(profile, "Car" + i + "PlayerPositionLastRace", this.carChampionships[i].PlayerPositionLastRace);

            addOrRetrieveString(profile, "Car" + i + "ActiveChampionshipCars", ActiveChampionshipCars[i]);
            addOrRetrieveString(profile, "Car" + i + "ActiveChampionshipPoints", ActiveChampionshipPoints[i]);
            addOrRetrieveString(profile, "Car" + i + "ActiveChampionshipCarTypes", ActiveChampionshipCarTypes[i]);
            addOrRetrieveString(profile, "Car" + i + "ActiveChampionshipPaintIndex", ActiveChampionshipPaintIndicies[i]);
            addOrRetrieveString(profile, "Car" + i + "ActiveChampionshipSponsorNames", ActiveChampionshipSponsorIndicies[i]);
            addOrRetrieveInt(profile, "Car" + i + "ActiveChampionshipStaffXP", ActiveChampionshipStaffXP[i]);
        }

        // The count goes through the same cache as the indexed entries. An ordinary save therefore
        // repeats the count from the last full save, not the current list size.
        addOrRetrieveInt(profile, "NumChampionshipsWon", ChampionshipsWon.Count);
        for (int i = 0; i < ChampionshipsWon.Count; i++)
        {
            addOrRetrieveInt(profile, "ChampionshipsWon" + i, ChampionshipsWon[i]);
        }

        addOrRetrieveInt(profile, "PA_NumPlayerAttempts", playerAttemptsList.Count);
        for (int i = 0; i < playerAttemptsList.Count; i++)
        {
            addOrRetrieveInt(profile, "PA_ChampionshipID"+i.ToString(), playerAttemptsList[i].championshipID);
            addOrRetrieveInt(profile, "PA_PlayerPosition"+i.ToString(), playerAttemptsList[i].playerPosition);
        }

        addOrRetrieveInt(profile, "NumChampionshipsUnlocked", ChampionshipsUnlocked.Count);
        for (int i = 0; i < ChampionshipsUnlocked.Count; i++)
        {
            addOrRetrieveInt(profile, "ChampionshipsUnlocked" + i, ChampionshipsUnlocked[i]);
        }
        // Clears the flag, so the next save is an ordinary one. DoFullRaceSaveData has to be
        // called again to refresh the cached values.
        doFullRaceSaveData = false;
    }

    /// <summary>
    /// Rebuilds carChampionships from scratch but overwrites the Active* lists by index, so those
    /// lists must already hold NUM_CHAMPIONSHIPS + 1 entries. Missing keys fall back to the same
    /// defaults initialise_bigSave uses, so a profile without slot data loads as all slots at
    /// attempt 1, race 1.
    /// </summary>
    void load_bigSave(LoadProfileUtil profile)
    {
        carChampionships.Clear();
        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            CarChampionshipInfo result = new CarChampionshipInfo();
            result.ChampionshipAttempt = profile.GetValue<int>("Car" + i + "ChampionshipAttempt", 1);
            result.RaceNumber = profile.GetValue<int>("Car" + i + "RaceNumber", 1);
            result.PlayerPosition = profile.GetValue<int>("Car" + i + "PlayerPosition", -1);
            result.PlayerPositionLastRace = profile.GetValue<int>("Car" + i + "PlayerPositionLastRace", -1);
            this.carChampionships.Add(result);

            ActiveChampionshipCars[i] = profile.GetValue<string>("Car" + i + "ActiveChampionshipCars", string.Empty);
            ActiveChampionshipPoints[i] = profile.GetValue<string>("Car" + i + "ActiveChampionshipPoints", string.Empty);
            ActiveChampionshipCarTypes[i] = profile.GetValue<string>("Car" + i + "ActiveChampionshipCarTypes", string.Empty);
            ActiveChampionshipPaintIndicies[i] = profile.GetValue<string>("Car" + i + "ActiveChampionshipPaintIndex", string.Empty);
            ActiveChampionshipSponsorIndicies[i] = profile.GetValue<string>("Car" + i + "ActiveChampionshipSponsorNames", string.Empty);
            ActiveChampionshipStaffXP[i] = profile.GetValue<int>("Car" + i + "ActiveChampionshipStaffXP", -1);
        }

        // -1 fills only the entries whose indexed key is missing. A missing count leaves the list
        // exactly as it was.
        LoadList<int>(profile, "ChampionshipsWon", ChampionshipsWon, -1);

        // Attempts are rebuilt from the PA_ count. A missing count gives an empty list, and
        // missing ids or positions load as 0.
        playerAttemptsList.Clear();
        int numPlayerAttempts = profile.GetValue<int>("PA_NumPlayerAttempts", 0);
        for (int i = 0; i < numPlayerAttempts; i++)
        {
            PlayerAttempts newPlayerAttempts = new PlayerAttempts();
            newPlayerAttempts.championshipID = profile.GetValue<int>("PA_ChampionshipID" + i.ToString(), 0);
            newPlayerAttempts.playerPosition = profile.GetValue<int>("PA_PlayerPosition" + i.ToString(), 0);
            playerAttemptsList.Add(newPlayerAttempts);
        }

        LoadList<int>(profile, "ChampionshipsUnlocked", ChampionshipsUnlocked, -1);

        LEGACY_HighestChampionshipTierUnlocked = profile.GetValue<int>("HighestChampionshipUnlocked", 1);
    }

    /// <summary>
    /// Sets the full-save flag before asking ProfileManager to save, so save_bigSave writes and
    /// caches the current slot values. save_bigSave clears the flag when it finishes.
    /// </summary>
    public void DoFullRaceSaveData()
    {
        doFullRaceSaveData = true;
        ProfileManager.Instance().Save(false);
    }
    /// <summary>
    /// False by default, so every save is an ordinary cached save until DoFullRaceSaveData is
    /// called.
    /// </summary>
    bool doFullRaceSaveData = false;

    /// <summary>
    /// On a full save, writes the value and remembers it under the key. Otherwise it ignores the
    /// passed value and writes the remembered one, or nothing if the key was never cached. Example:
    /// slot 3's RaceNumber was cached as 2 and is now 4 in memory; an ordinary save still writes 2.
    /// </summary>
    void addOrRetrieveInt(SaveProfileUtil profile, string key, int value)
    {
        if(doFullRaceSaveData)
        {
            profile.AddValue<int>(key, value);
            cachedSavedIntValues[key] = value;
        }
        else
        {
            if(this.cachedSavedIntValues.ContainsKey(key))
                profile.AddValue<int>(key, cachedSavedIntValues[key]);
        }
    }
    /// <summary>
    /// Same cache rule as addOrRetrieveInt, applied to bool values and the bool cache.
    /// </summary>
    void addOrRetrieveBool(SaveProfileUtil profile, string key, bool value)
    {
        if(this.doFullRaceSaveData)
        {
            profile.AddValue<bool>(key, value);
            cachedSavedBoolValues[key] = value;
        }
        else
        {
            if(this.cachedSavedBoolValues.ContainsKey(key))
                profile.AddValue<bool>(key, cachedSavedBoolValues[key]);
        }
    }
    /// <summary>
    /// Same cache rule as addOrRetrieveInt, applied to string values and the string cache.
    /// </summary>
    void addOrRetrieveString(SaveProfileUtil profile, string key, string value)
    {
        if(this.doFullRaceSaveData)
        {
            profile.AddValue<string>(key, value);
            cachedSavedStringValues[key] = value;
        }
        else
        {
            if(this.cachedSavedStringValues.ContainsKey(key))
                profile.AddValue<string>(key, cachedSavedStringValues[key]);
        }
    }


    /// <summary>
    /// Key-to-value snapshots from the last full save, one dictionary per value type. save_bigSave
    /// replaces them with empty dictionaries at the start of each full save, and they are not
    /// stored in the profile themselves.
    /// </summary>
    Dictionary<string, int> cachedSavedIntValues;
    Dictionary<string, bool> cachedSavedBoolValues;
    Dictionary<string, string> cachedSavedStringValues;

    /// <summary>
    /// Linear count over playerAttemptsList. An id with no attempts gives 0.
    /// </summary>
    public int GetNumberChampionshipAttempts(int championshipId)
    {
        int count = 0;
        for (int i = 0; i < playerAttemptsList.Count; i++)
        {
            if (playerAttemptsList[i].championshipID == championshipId )
            {
                count += 1;
            }
        }

        return count;
    }

    /// <summary>
    /// Writes the count under "Num" + name, then one key per element as name + index. For example,
    /// name PerLapRepairLoss with three items gives NumPerLapRepairLoss = 3 plus the keys
    /// PerLapRepairLoss0, PerLapRepairLoss1 and PerLapRepairLoss2.
    /// </summary>
    void SaveList<T>(SaveProfileUtil profile, string name, List<T> theList)
    {
        profile.AddValue<int>("Num" + name, theList.Count);
        for (int i = 0; i < theList.Count; i++)
        {
            profile.AddValue<T>(name + i, theList[i]);
        }
    }

    /// <summary>
    /// Reads the count written by SaveList. A count of -1 means the count key is absent; the list
    /// is then left untouched and keeps its constructor or initialise defaults. Otherwise the list
    /// is cleared and refilled, using defaultValue for any missing element key. A stored count of 0
    /// empties the list.
    /// </summary>
    void LoadList<T>(LoadProfileUtil profile, string name, List<T> theList, T defaultValue)
    {
        int count = profile.GetValue<int>("Num" + name, -1);
        if (count != -1)
        {
            theList.Clear();
            for (int i = 0; i < count; i++)
            {
                theList.Add(profile.GetValue<T>(name + i, defaultValue));
            }
        }
    }

    /// <summary>
    /// Overwrites only indices that already exist, using each current element as its own fallback.
    /// Stored entries past the list's length are ignored, so the list never grows or shrinks.
    /// Example: with a 4-element list and a stored count of 6, elements 0–3 are replaced and stored
    /// elements 4–5 are dropped.
    /// </summary>
    void LoadListExisting<T>(LoadProfileUtil profile, string name, List<T> theList)
    {
        int count = profile.GetValue<int>("Num" + name, -1);
        if (count != -1)
        {
            // Don't remove the list contents first, otherwise the defaults are replaced. e.g. the base EfficiencyRequirements are overriden by the championships
            for (int i = 0; i < count; i++)
            {
                if (i < theList.Count)
                    theList[i] = profile.GetValue<T>(name + i, theList[i]);
            }
        }
    }

    /// <summary>
    /// Picks the largest unit of which more than one remains: days, then hours, minutes, seconds.
    /// The singular format is used when the truncated count is exactly 1. Exactly one day falls
    /// through to the hours branch and shows 24 hours; 1.5 days uses the single-day format with 1;
    /// 90 seconds uses the single-minute format. One second or less returns noTimeLeftString. The
    /// formats come from rcObjectMgr.playerSettings rather than from this instance.
    /// </summary>
    public string GetTimeRemaining(TimeSpan timeLeft, string noTimeLeftString)
    {
        if (timeLeft.TotalDays > 1.0f)
        {
            return (int)timeLeft.TotalDays == 1
                ? string.Format(rcObjectMgr.playerSettings.m_dayRemainingLocalisation, ( int )timeLeft.TotalDays )
                : string.Format(rcObjectMgr.playerSettings.m_daysRemainingLocalisation, ( int )timeLeft.TotalDays );
        }
        else if (timeLeft.TotalHours > 1.0f)
        {
            return (int)timeLeft.TotalHours == 1
                ? string.Format(rcObjectMgr.playerSettings.m_hourRemainingLocalisation, ( int )timeLeft.TotalHours )
                : string.Format(rcObjectMgr.playerSettings.m_hoursRemainingLocalisation, ( int )timeLeft.TotalHours );
        }
        else if (timeLeft.TotalMinutes > 1.0f)
        {
            return (int)timeLeft.TotalMinutes == 1
                ? string.Format(rcObjectMgr.playerSettings.m_minuteRemainingLocalisation, ( int )timeLeft.TotalMinutes )
                : string.Format(rcObjectMgr.playerSettings.m_minutesRemainingLocalisation, ( int )timeLeft.TotalMinutes );
        }
        else if (timeLeft.TotalSeconds > 1.0f)
        {
            return (int)timeLeft.TotalSeconds == 1
                ? string.Format(rcObjectMgr.playerSettings.m_secondRemainingLocalisation, ( int )timeLeft.TotalSeconds )
                : string.Format(rcObjectMgr.playerSettings.m_secondsRemainingLocalisation, ( int )timeLeft.TotalSeconds );
        }

        return noTimeLeftString;
    }

    /// <summary>
    /// Turns an enum member name into its integer id. Enum.Parse is case-sensitive and throws on
    /// null, empty or unknown names, and the catch turns every such failure into -1, the no-offer
    /// value.
    /// </summary>
    public void SetManufacturerBundleOffer(string offerStr)
    {
        rcManufacBundleDisplay.DisplayInfoManufacturer info;
        try
        {
            info = (rcManufacBundleDisplay.DisplayInfoManufacturer)Enum.Parse(typeof(rcManufacBundleDisplay.DisplayInfoManufacturer), offerStr);
            this.CurrentManufacturerBundleOfferID = (int)info;
        }
        catch (Exception)
        {
            this.CurrentManufacturerBundleOfferID = -1;
        }
    }

    /// <summary>
    /// Despite the name, this refreshes both the open time and the close time. Each string must
    /// match yyyyMMdd:HHmm; AssumeUniversal reads it as UTC and returns the result in local time. A
    /// non-empty string that fails to parse sets its field to DateTime.MinValue, while a null or
    /// empty string leaves the previous value in place.
    /// </summary>
    public void SetZalneRenFastestLapGloablLeaderboardCloseDateTime()
    {
        if (!string.IsNullOrEmpty(this.ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr))
            System.DateTime.TryParseExact(this.ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr, "yyyyMMdd:HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out this.ZalneRenFastestLapGloablLeaderboardOpenDateTime);
        if (!string.IsNullOrEmpty(this.ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr))
            System.DateTime.TryParseExact(this.ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr, "yyyyMMdd:HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out this.ZalneRenFastestLapGloablLeaderboardCloseDateTime);
    }

    /// <summary>
    /// Drops the stored competition lap when the competition is switched off, or when the lap was
    /// set before the current open time. This keeps a lap from an earlier window out of a new
    /// competition.
    /// </summary>
    public void ClearFastestLapCompetitionTime()
    {
        if (!this.ZalneRenFastestLapShowCompetition || this.bestFastestLapCompetitionTimeDateTime < this.ZalneRenFastestLapGloablLeaderboardOpenDateTime)
        {
            this.bestFastestLapCompetitionTimeDateTime = DateTime.MinValue;
            this.bestFastestLapCompetitionTimeMS = 0;
        }
    }

    /// <summary>
    /// Checks the switch, the open time and the region, but not the close time, so it stays true
    /// after the competition has closed; IsCompetitionOpen adds the close bound. The time is
    /// compared against local DateTime.Now.
    /// </summary>
    public bool ShouldShowCompetition()
    {
        // Need to be after the OpenDateTime and we're playing with a region that is
        // in the Zalneren list
        bool show =
            this.ZalneRenFastestLapShowCompetition &&
            System.DateTime.Now > this.ZalneRenFastestLapGloablLeaderboardOpenDateTime &&
            rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardRegions.Contains(rcObjectMgr.playerSettings.Region);

        return show;
    }

    /// <summary>
    /// The open time is exclusive and the close time inclusive: a dateTime equal to the close time
    /// counts as open, while one equal to the open time does not. The region and region list are
    /// read from rcObjectMgr.playerSettings.
    /// </summary>
    public bool IsCompetitionOpen(System.DateTime dateTime)
    {
        bool open =
            this.ZalneRenFastestLapShowCompetition &&
            dateTime > this.ZalneRenFastestLapGloablLeaderboardOpenDateTime &&
            dateTime <= this.ZalneRenFastestLapGloablLeaderboardCloseDateTime &&
            rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardRegions.Contains(rcObjectMgr.playerSettings.Region);

        return open;
    }

    /// <summary>
    /// Sets every achievement int flag in this class to 0. save_core and load_core store each flag
    /// under its own field name.
    /// </summary>
    public void ResetAchievements()
    {
        this.HasPassedSponsorTrial = 0;
        this.HasPurchasedFirstUpgrade = 0;
        this.HasPurchaseFirstFacility = 0;
        this.HasChangedTeamMember = 0;
        this.HasQualifiedFirst = 0;
        this.HasWonFirstRace = 0;

        this.HasWonCompactChamp = 0;
        this.HasWonTouringChamp = 0;
        this.HasWonGTChamp = 0;
        this.HasWonEnduranceChamp = 0;
        this.HasWonBMWChamp = 0;
        this.HasWonMercedesChamp = 0;
        this.HasWonFordChamp = 0;
        this.HasWonLotusChamp = 0;
        this.HasWonDorroTorChamp = 0;
        this.HasWonChevroletChamp = 0;

        this.HasAllBMWCars = 0;
        this.HasAllMercedesCars = 0;
        this.HasAllFordCars = 0;
        this.HasAllLotusCars = 0;
        this.HasAllDorroTorCars = 0;
        this.HasAllChevroletCars = 0;

        this.HasAllCars = 0;
    }

    /// <summary>
    /// Overwrites the existing delivery-time slots without changing their count. A shorter incoming
    /// list repeats its last value into the remaining slots: with 9 slots and {300, 600}, slot 0
    /// gets 300 and slots 1–8 get 600. A null list leaves that stage untouched. The writes go to
    /// rcObjectMgr.playerSettings, which is not necessarily this instance.
    /// </summary>
    public void ApplyNewDeliveryTimes(List<int> stage1DeliveryTimes, List<int> stage2DeliveryTimes)
    {
        if (stage1DeliveryTimes != null)
        {
            for (int i = 0; i < rcObjectMgr.playerSettings.Stage1DeliveryTimes.Count; i++)
            {
                if (i < stage1DeliveryTimes.Count)
                    rcObjectMgr.playerSettings.Stage1DeliveryTimes[i] = stage1DeliveryTimes[i];
                else
                    rcObjectMgr.playerSettings.Stage1DeliveryTimes[i] = stage1DeliveryTimes[stage1DeliveryTimes.Count - 1];
            }
        }
        if (stage2DeliveryTimes != null)
        {
            for (int i = 0; i < rcObjectMgr.playerSettings.Stage2DeliveryTimes.Count; i++)
            {
                if (i < stage2DeliveryTimes.Count)
                    rcObjectMgr.playerSettings.Stage2DeliveryTimes[i] = stage2DeliveryTimes[i];
                else
                    rcObjectMgr.playerSettings.Stage2DeliveryTimes[i] = stage2DeliveryTimes[stage2DeliveryTimes.Count - 1];
            }
        }
    }

    #endregion

    #region CoreFunctions

    /// <summary>
    /// Achievement markers stored as ints. save_core and load_core use each field's own name as its
    /// key, and ResetAchievements sets them back to 0.
    /// </summary>
    public int HasPassedSponsorTrial;
    public int HasPurchasedFirstUpgrade;
    public int HasPurchaseFirstFacility;
    public int HasChangedTeamMember;
    public int HasQualifiedFirst;
    public int HasWonFirstRace;

    public int HasWonCompactChamp;
    public int HasWonTouringChamp;
    public int HasWonGTChamp;
    public int HasWonEnduranceChamp;
    public int HasWonBMWChamp;
    public int HasWonMercedesChamp;
    public int HasWonFordChamp;
    public int HasWonLotusChamp;
    public int HasWonDorroTorChamp;
    public int HasWonChevroletChamp;

    public int HasAllBMWCars;
    public int HasAllMercedesCars;
    public int HasAllFordCars;
    public int HasAllLotusCars;
    public int HasAllDorroTorCars;
    public int HasAllChevroletCars;

    public int HasAllCars;

    public int NumChicanesSeen;
    public int NumStigs;
    public bool UsingStigThisRace;
    public bool SeenStigTutorial;

    public bool ZalneRenPromoAwardGiven;

    /// <summary>
    /// Reward-video and advert tuning. The fields that save_core writes can be replaced by values
    /// stored in a profile; load_core keeps the current value whenever a key is absent.
    /// </summary>
    public bool ShouldOfferRewardVideosService;
    public bool ShouldOfferRewardVideosDelivery;
    public bool ShouldOfferRewardVideosRetryRace;
    public int ShowRewardVideoRetryRaceUptoRaceN;
    public int NormalGoldCostRetryRaceUptoRaceN;
    public int MediumGoldCostRetryRaceUptoRaceN;
    public int LongAwayCashAward;
    public int HoursBeforeAdsShown;
    public float HoursBetweenAds;

    /// <summary>
    /// Nine entries, one per car type 1..9, built by initialise_core from minute counts times 60 (5
    /// * 60 = 300). save_core writes both lists together in one indexed loop.
    /// </summary>
    public List<int> Stage1DeliveryTimes;
    public List<int> Stage2DeliveryTimes;

    public int MinsToRegenStamina;
    public int RateAppReward;
    public int LikeOnFacebookReward;
    public int ShowLikeOnFacebookAfterRace;
    public int FollowOnTwitterReward;
    public int ShowFollowOnTwitterAfterRace;
    public int MaxNumRewardAdverts;

    public int serviceMaxGoldCost;

    public int OfferLoanEliteAfterRace;
    public int OfferBuyEliteAfterRace;
    public List<int> ChampsToOfferLoanAndBuyEliteCarList;
    public List<int> OfferLoanEliteAfterRaceList;
    public List<int> OfferBuyEliteAfterRaceList;
    public List<int> OfferLoanBuyEliteCarId;
    public List<bool> ActiveChampionshipOfferedLoan;

    public string CarsToExclude;
    public int TutorialCarIndex;
    public string Region;

    public List<float> PerLapRepairLoss;
    public float EndRaceMechanicRepairBase;
    public float EndRaceMechanicRepairPerLevelModifier;

    public int MaxStaffLevelOffset;

    public string FacebookAppURL;
    public string FacebookAppURLFallback;
    public string TwitterPageUrl;
    public string TwitterPageUrlFallback;

    public int SlalomQualifyingPlayerCar;
    public List<int> SlalomQualifyingOpponentCars;
    public int SlalomFinalPlayerCar;

    public int FastestLapPlayerCar;

    public int CashPlayPlayerCar;
    public int CashPlayPlayerCarPaintJob;

    public int ZalneRenPromoCodeGoldAward;
    public List<string> ZalneRenPromoCodes;
    public List<string> ZalneRenFastestLapGloablLeaderboardRegions;
    public string ZalneRenFastestLapGloablLeaderboardName;
    /// <summary>
    /// Master switch, checked first by ShouldShowCompetition, IsCompetitionOpen and
    /// ClearFastestLapCompetitionTime. It stays false until a profile or other caller sets it.
    /// </summary>
    public bool ZalneRenFastestLapShowCompetition;
    public string ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr;
    /// <summary>
    /// Derived from the matching Str field by SetZalneRenFastestLapGloablLeaderboardCloseDateTime.
    /// It is not saved itself, so load_core derives it again after reading the strings.
    /// </summary>
    public DateTime ZalneRenFastestLapGloablLeaderboardOpenDateTime;
    public string ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr;
    public DateTime ZalneRenFastestLapGloablLeaderboardCloseDateTime;
    public string ZalneRenFastestLapCompetitionPrize;
    public bool SeenFastestLapCompetitionText;
    public string ZalneRenFastestLapCompetitionTCs;

    public bool IsPitStopFuelGameEnabled;

    public int CurrentManufacturerBundleOfferID;

    public int maxRewardVideoGoldValue;
    public List<int> rewardVideoCashValue;
    public string googleAnalyticsUserId;
    public bool showTutorialAdvert;

    public int whatsHotFrequency;

    /// <summary>
    /// The three info strings are parsed by SetIAPOfferInfo, SetIAPAmountsInfo and SetIAPSaleInfo.
    /// The sale DateTime fields and isIAPSaleActive are derived by SetIAPSaleInfo and are not
    /// saved.
    /// </summary>
    public string iapOfferInfoString;
    public string iapAmountsInfoString;
    public string iapSaleInfoString;
    public string iapSaleStartDateTimeStr;
    public string iapSaleEndDateTimeStr;
    public DateTime iapSaleStartDateTime;
    public DateTime iapSaleEndDateTime;
    public bool isIAPSaleActive;

    public bool isCashPlayActive;

    /// <summary>
    /// One flag per championship slot, sized by initialise_core. load_core overwrites each flag by
    /// index, with false as the fallback rather than the current value.
    /// </summary>
    public List<bool> OfferedCashEliteCarThisChampionship;

    public bool AskedToFacebookLike;
    public bool AskedToTwitterFollow;

    public int numRacesCompleted;

    public List<string> sentGateMessages;

    public int funnelIndex;

    public bool LEGACY_NoAds;

    /// <summary>
    /// Format strings used by GetTimeRemaining, with the truncated count as their only argument.
    /// initialise_core fills them from Localization, and they are not saved.
    /// </summary>
    public string m_daysRemainingLocalisation;
    public string m_hoursRemainingLocalisation;
    public string m_minutesRemainingLocalisation;
    public string m_secondsRemainingLocalisation;
    public string m_dayRemainingLocalisation;
    public string m_hourRemainingLocalisation;
    public string m_minuteRemainingLocalisation;
    public string m_secondRemainingLocalisation;
    public string m_lastChanceLocalisation;

    /// <summary>
    /// Fetches the localisation strings, sizes the per-championship offer flags, builds the nine
    /// delivery-time pairs, and derives the competition dates and timed-offer hours from their
    /// default strings. It appends to lists rather than creating them, so it relies on the
    /// constructor having already created them.
    /// </summary>
    void initialise_core()
    {
        this.m_daysRemainingLocalisation = Localization.Get("CHALLENGE_DAYS_LEFT");
        this.m_hoursRemainingLocalisation = Localization.Get("CHALLENGE_HOURS_LEFT");
        this.m_minutesRemainingLocalisation = Localization.Get("CHALLENGE_MINUTES_LEFT");
        this.m_secondsRemainingLocalisation = Localization.Get("CHALLENGE_SECONDS_LEFT");
        this.m_dayRemainingLocalisation = Localization.Get("CHALLENGE_DAY_LEFT");
        this.m_hourRemainingLocalisation = Localization.Get("CHALLENGE_HOUR_LEFT");
        this.m_minuteRemainingLocalisation = Localization.Get("CHALLENGE_MINUTE_LEFT");
        this.m_secondRemainingLocalisation = Localization.Get("CHALLENGE_SECOND_LEFT");
        this.m_lastChanceLocalisation = Localization.Get("LAST_CHANCE");

        // Adds NUM_CHAMPIONSHIPS + 1 entries to each list, so every championship id from 0 to
        // NUM_CHAMPIONSHIPS has a slot.
        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            this.OfferedCashEliteCarThisChampionship.Add(false);
            ActiveChampionshipOfferedLoan.Add(false);
        }

        Stage1DeliveryTimes.Clear();

        // Loop index i from 0 to 8 maps to car types 1 to 9. Any type without a case below keeps
        // the pair set at the top of the loop body, 2400 and 7200.
        for (int i = 0; i < 9; i++)
        {
            int stage1Delivery = 40 * 60;
            int stage2Delivery = 2 * 60 * 60;

            // Because of the + 1 offset, slot i always holds the times for type value i + 1, and
            // type value 0 never gets a slot.
            rtmCar.CarTypes carType = (rtmCar.CarTypes)(i + 1);
            switch (carType)
            {
                // Had to change the times as last Beta time was the sum of the stage 1 and stage 2 times
                case rtmCar.CarTypes.COMPACT:
                    stage1Delivery = 5 * 60;
                    stage2Delivery = 15 * 60;
                    break;
                case rtmCar.CarTypes.TOURING:
                    stage1Delivery = 10 * 60;
                    stage2Delivery = 30 * 60;
                    break;
                case rtmCar.CarTypes.GT:
                    stage1Delivery = 20 * 60;
                    stage2Delivery = 1 * 60 * 60;
                    break;
                case rtmCar.CarTypes.HYPER:
                    stage1Delivery = 40 * 60;
                    stage2Delivery = 2 * 60 * 60;
                    break;
                case rtmCar.CarTypes.STOCK_TRUCKS:
                    stage1Delivery = 10 * 60;
                    stage2Delivery = 30 * 60;
                    break;
                case rtmCar.CarTypes.STOCK_CARS:
                    stage1Delivery = 10 * 60;
                    stage2Delivery = 30 * 60;
                    break;
                case rtmCar.CarTypes.STOCK_CLASSICS:
                    stage1Delivery = 10 * 60;
                    stage2Delivery = 30 * 60;
                    break;
                case rtmCar.CarTypes.CLASSICS:
                    stage1Delivery = 20 * 60;
                    stage2Delivery = 1 * 60 * 60;
                    break;
            }

            Stage1DeliveryTimes.Add(stage1Delivery);
            Stage2DeliveryTimes.Add(stage2Delivery);
        }

        // Parses the constructor's default date strings and offer string. Both must be set before
        // this point, which holds because the constructor calls initialise(true) last.
        SetZalneRenFastestLapGloablLeaderboardCloseDateTime();
        SetIAPOfferInfo();
    }

    /// <summary>
    /// Lets the purse, tutorial, advice and IAP offer managers write first, then writes
    /// achievements, counters and server-tunable values. Several keys differ from their field
    /// names, such as NoAds, ServiceMaxGoldCost, EnablePitStopFuelGame and NumRacesCompleted.
    /// load_core reads the same keys, so a key must change in both places or existing profiles lose
    /// that value.
    /// </summary>
    void save_core(SaveProfileUtil profile)
    {
        ProfileManager.Instance().purseManager.Save(profile);

        rcTutorialController.Instance().Save(profile);

        rcObjectMgr.randomAdviceManager.Save(profile);
        rcObjectMgr.IAPOfferManager.Save(profile);

        profile.AddValue<int>("HasPassedSponsorTrial", this.HasPassedSponsorTrial);
        profile.AddValue<int>("HasPurchasedFirstUpgrade", this.HasPurchasedFirstUpgrade);
        profile.AddValue<int>("HasPurchaseFirstFacility", this.HasPurchaseFirstFacility);
        profile.AddValue<int>("HasChangedTeamMember", this.HasChangedTeamMember);
        profile.AddValue<int>("HasQualifiedFirst", this.HasQualifiedFirst);
        profile.AddValue<int>("HasWonFirstRace", this.HasWonFirstRace);

        profile.AddValue<int>("HasWonCompactChamp", this.HasWonCompactChamp);
        profile.AddValue<int>("HasWonTouringChamp", this.HasWonTouringChamp);
        profile.AddValue<int>("HasWonGTChamp", this.HasWonGTChamp);
        profile.AddValue<int>("HasWonEnduranceChamp", this.HasWonEnduranceChamp);
        profile.AddValue<int>("HasWonBMWChamp", this.HasWonBMWChamp);
        profile.AddValue<int>("HasWonMercedesChamp", this.HasWonMercedesChamp);
        profile.AddValue<int>("HasWonFordChamp", this.HasWonFordChamp);
        profile.AddValue<int>("HasWonLotusChamp", this.HasWonLotusChamp);
        profile.AddValue<int>("HasWonDorroTorChamp", this.HasWonDorroTorChamp);
        profile.AddValue<int>("HasWonChevroletChamp", this.HasWonChevroletChamp);

        profile.AddValue<int>("HasAllBMWCars", this.HasAllBMWCars);
        profile.AddValue<int>("HasAllMercedesCars", this.HasAllMercedesCars);
        profile.AddValue<int>("HasAllFordCars", this.HasAllFordCars);
        profile.AddValue<int>("HasAllLotusCars", this.HasAllLotusCars);
        profile.AddValue<int>("HasAllDorroTorCars", this.HasAllDorroTorCars);
        profile.AddValue<int>("HasAllChevroletCars", this.HasAllChevroletCars);

        profile.AddValue<int>("HasAllCars", this.HasAllCars);

        profile.AddValue<int>("NumStigs", this.NumStigs);
        profile.AddValue<int>("NumChicanesSeen", this.NumChicanesSeen);

        profile.AddValue<bool>("UsingStigThisRace", this.UsingStigThisRace);
        profile.AddValue<bool>("SeenStigTutorial", this.SeenStigTutorial);

        profile.AddValue<bool>("ZalneRenPromoAwardGiven", this.ZalneRenPromoAwardGiven);

        // Per-championship flag keys are built as "Champ" + id + a suffix, one key for each slot
        // from 0 to NUM_CHAMPIONSHIPS.
        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            profile.AddValue<bool>("Champ" + i + "OfferedCashEliteCarThisChampionship", OfferedCashEliteCarThisChampionship[i]);
        }

        // Legacy
        profile.AddValue<bool>("NoAds", LEGACY_NoAds);
        // Each reward-video value is stored under its own field name. load_core reads these with
        // the current value as fallback, so a profile written before a key existed keeps the
        // constructor default.
        profile.AddValue<bool>("ShouldOfferRewardVideosService", ShouldOfferRewardVideosService);
        profile.AddValue<bool>("ShouldOfferRewardVideosDelivery", ShouldOfferRewardVideosDelivery);
        profile.AddValue<bool>("ShouldOfferRewardVideosRetryRace", ShouldOfferRewardVideosRetryRace);
        profile.AddValue<int>("ShowRewardVideoRetryRaceUptoRaceN", ShowRewardVideoRetryRaceUptoRaceN);
        profile.AddValue<int>("LongAwayCashAward", LongAwayCashAward);
        profile.AddValue<int>("HoursBeforeAdsShown", HoursBeforeAdsShown);

        // Both stages are written in one loop over Stage1DeliveryTimes.Count, so
        // Stage2DeliveryTimes must have at least as many entries.
        for (int i = 0; i < Stage1DeliveryTimes.Count; i++)
        {
            profile.AddValue<int>("Stage1DeliveryTime" + i, Stage1DeliveryTimes[i]);
            profile.AddValue<int>("Stage2DeliveryTime" + i, Stage2DeliveryTimes[i]);
        }

        profile.AddValue<int>("MinsToRegenStamina", MinsToRegenStamina);

        profile.AddValue<int>("RateAppReward", RateAppReward);

        profile.AddValue<int>("LikeOnFacebookReward", LikeOnFacebookReward);
        profile.AddValue<int>("ShowLikeOnFacebookAfterRace", ShowLikeOnFacebookAfterRace);

        profile.AddValue<int>("FollowOnTwitterReward", FollowOnTwitterReward);
        profile.AddValue<int>("ShowFollowOnTwitterAfterRace", ShowFollowOnTwitterAfterRace);

        profile.AddValue<int>("MaxNumRewardAdverts", MaxNumRewardAdverts);

        profile.AddValue<int>("ServiceMaxGoldCost", serviceMaxGoldCost);

        profile.AddValue<int>("OfferLoanEliteAfterRace", OfferLoanEliteAfterRace);
        profile.AddValue<int>("OfferBuyEliteAfterRace", OfferBuyEliteAfterRace);
        // Each elite-offer list goes through SaveList and therefore carries its own count. The
        // lists are not checked against each other for equal length.
        SaveList<int>(profile, "ChampsToOfferLoanAndBuyEliteCarList", ChampsToOfferLoanAndBuyEliteCarList);
        SaveList<int>(profile, "OfferLoanEliteAfterRaceList", OfferLoanEliteAfterRaceList);
        SaveList<int>(profile, "OfferBuyEliteAfterRaceList", OfferBuyEliteAfterRaceList);
        SaveList<int>(profile, "OfferLoanBuyEliteCarId", OfferLoanBuyEliteCarId);

        SaveList<bool>(profile, "ActiveChampionshipOfferedLoan", ActiveChampionshipOfferedLoan);

        profile.AddValue<int>("TutorialCarIndex", TutorialCarIndex);

        profile.AddValue<string>("CarsToExclude", CarsToExclude);

        profile.AddValue<string>("Region", Region);

        SaveList<float>(profile, "PerLapRepairLoss", PerLapRepairLoss);

        profile.AddValue<float>("EndRaceMechanicRepairBase", EndRaceMechanicRepairBase);
        profile.AddValue<float>("EndRaceMechanicRepairPerLevelModifier", EndRaceMechanicRepairPerLevelModifier);

        profile.AddValue<int>("MaxStaffLevelOffset", MaxStaffLevelOffset);

        profile.AddValue<string>("FacebookAppURL", FacebookAppURL);
        profile.AddValue<string>("FacebookAppURLFallback", FacebookAppURLFallback);
        profile.AddValue<string>("TwitterPageUrl", TwitterPageUrl);
        profile.AddValue<string>("TwitterPageUrlFallback", TwitterPageUrlFallback);

        profile.AddValue<int>("SlalomQualifyingPlayerCar", SlalomQualifyingPlayerCar);
        SaveList<int>(profile, "SlalomQualifyingOpponentCars", SlalomQualifyingOpponentCars);
        profile.AddValue<int>("SlalomFinalPlayerCar", SlalomFinalPlayerCar);

        profile.AddValue<int>("FastestLapPlayerCar", FastestLapPlayerCar);

        profile.AddValue<int>("CashPlayPlayerCar", CashPlayPlayerCar);
        profile.AddValue<int>("CashPlayPlayerCarPaintJob", CashPlayPlayerCarPaintJob);

        profile.AddValue<int>("ZalneRenPromoCodeGoldAward", ZalneRenPromoCodeGoldAward);
        SaveList<string>(profile, "ZalneRenPromoCodes", ZalneRenPromoCodes);
        SaveList<string>(profile, "ZalneRenFastestLapGloablLeaderboardRegions", ZalneRenFastestLapGloablLeaderboardRegions);
        profile.AddValue<string>("ZalneRenFastestLapGloablLeaderboardName", ZalneRenFastestLapGloablLeaderboardName);
        profile.AddValue<bool>("ZalneRenFastestLapShowCompetition", ZalneRenFastestLapShowCompetition);
        profile.AddValue<string>("ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr", ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr);
        profile.AddValue<string>("ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr", ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr);
        profile.AddValue<string>("ZalneRenFastestLapCompetitionPrize", ZalneRenFastestLapCompetitionPrize);
        profile.AddValue<bool>("SeenFastestLapCompetitionText", SeenFastestLapCompetitionText);
        profile.AddValue<string>("ZalneRenFastestLapCompetitionTCs", ZalneRenFastestLapCompetitionTCs);

        profile.AddValue<bool>("EnablePitStopFuelGame", IsPitStopFuelGameEnabled);
        profile.AddValue<int>("CurrentManufacturerBundleOfferID", this.CurrentManufacturerBundleOfferID);

        profile.AddValue<int>("maxRewardVideoGoldValue", this.maxRewardVideoGoldValue);
        SaveList<int>(profile, "rewardVideoCashValue", this.rewardVideoCashValue);
        profile.AddValue<string>("googleAnalyticsUserId", this.googleAnalyticsUserId);
        profile.AddValue<bool>("showTutorialAdvert", this.showTutorialAdvert);

        profile.AddValue<int>("whatsHotFrequency", this.whatsHotFrequency);

        profile.AddValue<string>("iapOfferInfoString", this.iapOfferInfoString);
        profile.AddValue<string>("iapAmountsInfoString", this.iapAmountsInfoString);
        profile.AddValue<string>("iapSaleInfoString", this.iapSaleInfoString);
        profile.AddValue<string>("iapSaleStartDateTimeStr", this.iapSaleStartDateTimeStr);
        profile.AddValue<string>("iapSaleEndDateTimeStr", this.iapSaleEndDateTimeStr);

        profile.AddValue<bool>("isCashPlayActive", this.isCashPlayActive);

        profile.AddValue<bool>("AskedToFacebookLike", this.AskedToFacebookLike);
        profile.AddValue<bool>("AskedToTwitterFollow", this.AskedToTwitterFollow);

        profile.AddValue<int>("NumRacesCompleted", this.numRacesCompleted);

        SaveList<string>(profile, "SentGateMessages", sentGateMessages);

        profile.AddValue<int>("funnelIndex", this.funnelIndex);
    }

    /// <summary>
    /// Mirrors save_core key for key. Most fields use their current value as the fallback, so a key
    /// missing from an older profile keeps the constructor default. Lists go through LoadList and
    /// are replaced only when their count key exists. Each derived value is recomputed right after
    /// its source strings have been read.
    /// </summary>
    void load_core(LoadProfileUtil profile)
    {
        ProfileManager.Instance().purseManager.Load(profile);

        rcTutorialController.Instance().Load(profile);

        rcObjectMgr.randomAdviceManager.Load(profile);
        rcObjectMgr.IAPOfferManager.Load(profile);

        this.HasPassedSponsorTrial = profile.GetValue<int>("HasPassedSponsorTrial", this.HasPassedSponsorTrial);
        this.HasPurchasedFirstUpgrade = profile.GetValue<int>("HasPurchasedFirstUpgrade", this.HasPurchasedFirstUpgrade);
        this.HasPurchaseFirstFacility = profile.GetValue<int>("HasPurchaseFirstFacility", this.HasPurchaseFirstFacility);
        this.HasChangedTeamMember = profile.GetValue<int>("HasChangedTeamMember", this.HasChangedTeamMember);
        this.HasQualifiedFirst = profile.GetValue<int>("HasQualifiedFirst", this.HasQualifiedFirst);
        this.HasWonFirstRace = profile.GetValue<int>("HasWonFirstRace", this.HasWonFirstRace);

        this.HasWonCompactChamp = profile.GetValue<int>("HasWonCompactChamp", this.HasWonCompactChamp);
        this.HasWonTouringChamp = profile.GetValue<int>("HasWonTouringChamp", this.HasWonTouringChamp);
        this.HasWonGTChamp = profile.GetValue<int>("HasWonGTChamp", this.HasWonGTChamp);
        this.HasWonEnduranceChamp = profile.GetValue<int>("HasWonEnduranceChamp", this.HasWonEnduranceChamp);
        this.HasWonBMWChamp = profile.GetValue<int>("HasWonBMWChamp", this.HasWonBMWChamp);
        this.HasWonMercedesChamp = profile.GetValue<int>("HasWonMercedesChamp", this.HasWonMercedesChamp);
        this.HasWonFordChamp = profile.GetValue<int>("HasWonFordChamp", this.HasWonFordChamp);
        this.HasWonLotusChamp = profile.GetValue<int>("HasWonLotusChamp", this.HasWonLotusChamp);
        this.HasWonDorroTorChamp = profile.GetValue<int>("HasWonDorroTorChamp", this.HasWonDorroTorChamp);
        this.HasWonChevroletChamp = profile.GetValue<int>("HasWonChevroletChamp", this.HasWonChevroletChamp);

        this.HasAllBMWCars = profile.GetValue<int>("HasAllBMWCars", this.HasAllBMWCars);
        this.HasAllMercedesCars = profile.GetValue<int>("HasAllMercedesCars", this.HasAllMercedesCars);
        this.HasAllFordCars = profile.GetValue<int>("HasAllFordCars", this.HasAllFordCars);
        this.HasAllLotusCars = profile.GetValue<int>("HasAllLotusCars", this.HasAllLotusCars);
        this.HasAllDorroTorCars = profile.GetValue<int>("HasAllDorroTorCars", this.HasAllDorroTorCars);
        this.HasAllChevroletCars = profile.GetValue<int>("HasAllChevroletCars", this.HasAllChevroletCars);

        this.HasAllCars = profile.GetValue<int>("HasAllCars", this.HasAllCars);

        this.NumStigs = profile.GetValue<int>("NumStigs", this.NumStigs);
        this.NumChicanesSeen = profile.GetValue<int>("NumChicanesSeen", this.NumChicanesSeen);

        this.UsingStigThisRace = profile.GetValue<bool>("UsingStigThisRace", this.UsingStigThisRace);
        this.SeenStigTutorial = profile.GetValue<bool>("SeenStigTutorial", this.SeenStigTutorial);

        this.ZalneRenPromoAwardGiven = profile.GetValue<bool>("ZalneRenPromoAwardGiven", this.ZalneRenPromoAwardGiven);

        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            // Unlike most fields here, a missing key resets the flag to false instead of keeping
            // the current value.
            this.OfferedCashEliteCarThisChampionship[i] = profile.GetValue<bool>("Champ" + i + "OfferedCashEliteCarThisChampionship", false);
        }

        // Legacy
        LEGACY_NoAds = profile.GetValue<bool>("NoAds", LEGACY_NoAds);
        ShouldOfferRewardVideosService = profile.GetValue<bool>("ShouldOfferRewardVideosService", ShouldOfferRewardVideosService);
        ShouldOfferRewardVideosDelivery = profile.GetValue<bool>("ShouldOfferRewardVideosDelivery", ShouldOfferRewardVideosDelivery);
        ShouldOfferRewardVideosRetryRace = profile.GetValue<bool>("ShouldOfferRewardVideosRetryRace", ShouldOfferRewardVideosRetryRace);
        ShowRewardVideoRetryRaceUptoRaceN = profile.GetValue<int>("ShowRewardVideoRetryRaceUptoRaceN", ShowRewardVideoRetryRaceUptoRaceN);
        LongAwayCashAward = profile.GetValue<int>("LongAwayCashAward", LongAwayCashAward);
        HoursBeforeAdsShown = profile.GetValue<int>("HoursBeforeAdsShown", HoursBeforeAdsShown);

        // Reads only indices that initialise_core already built. Stored entries beyond those slots
        // are ignored.
        for (int i = 0; i < Stage1DeliveryTimes.Count; i++)
        {
            Stage1DeliveryTimes[i] = profile.GetValue<int>("Stage1DeliveryTime" + i, Stage1DeliveryTimes[i]);
            Stage2DeliveryTimes[i] = profile.GetValue<int>("Stage2DeliveryTime" + i, Stage2DeliveryTimes[i]);
        }

        MinsToRegenStamina = profile.GetValue<int>("MinsToRegenStamina", MinsToRegenStamina);
        RateAppReward = profile.GetValue<int>("RateAppReward", RateAppReward);
        LikeOnFacebookReward = profile.GetValue<int>("LikeOnFacebookReward", LikeOnFacebookReward);
        ShowLikeOnFacebookAfterRace = profile.GetValue<int>("ShowLikeOnFacebookAfterRace", ShowLikeOnFacebookAfterRace);
        FollowOnTwitterReward = profile.GetValue<int>("FollowOnTwitterReward", FollowOnTwitterReward);
        ShowFollowOnTwitterAfterRace = profile.GetValue<int>("ShowFollowOnTwitterAfterRace", ShowFollowOnTwitterAfterRace);

        MaxNumRewardAdverts = profile.GetValue<int>("MaxNumRewardAdverts", MaxNumRewardAdverts);

        serviceMaxGoldCost = profile.GetValue<int>("ServiceMaxGoldCost", serviceMaxGoldCost);

        OfferLoanEliteAfterRace = profile.GetValue<int>("OfferLoanEliteAfterRace", OfferLoanEliteAfterRace);
        OfferBuyEliteAfterRace = profile.GetValue<int>("OfferBuyEliteAfterRace", OfferBuyEliteAfterRace);
        // The constructor's parallel elite-offer lists survive when their count keys are absent.
        // When present, each list is replaced on its own, with -1 filling any missing element.
        LoadList<int>(profile, "ChampsToOfferLoanAndBuyEliteCarList", ChampsToOfferLoanAndBuyEliteCarList, -1);
        LoadList<int>(profile, "OfferLoanEliteAfterRaceList", OfferLoanEliteAfterRaceList, -1);
        LoadList<int>(profile, "OfferBuyEliteAfterRaceList", OfferBuyEliteAfterRaceList, -1);
        LoadList<int>(profile, "OfferLoanBuyEliteCarId", OfferLoanBuyEliteCarId, -1);

        LoadList<bool>(profile, "ActiveChampionshipOfferedLoan", ActiveChampionshipOfferedLoan, false);

        TutorialCarIndex = profile.GetValue<int>("TutorialCarIndex", this.TutorialCarIndex);

        this.CarsToExclude = profile.GetValue<string>("CarsToExclude", this.CarsToExclude);

        this.Region = profile.GetValue<string>("Region", this.Region);

        // 0.015 fills a missing element only when the count key exists; otherwise the
        // constructor's three values stay.
        LoadList<float>(profile, "PerLapRepairLoss", this.PerLapRepairLoss, 0.015f);
        this.EndRaceMechanicRepairBase = profile.GetValue<float>("EndRaceMechanicRepairBase", this.EndRaceMechanicRepairBase);
        this.EndRaceMechanicRepairPerLevelModifier = profile.GetValue<float>("EndRaceMechanicRepairPerLevelModifier", this.EndRaceMechanicRepairPerLevelModifier);
        this.MaxStaffLevelOffset = profile.GetValue<int>("MaxStaffLevelOffset", this.MaxStaffLevelOffset);

        FacebookAppURL = profile.GetValue<string>("FacebookAppURL", FacebookAppURL);
        FacebookAppURLFallback = profile.GetValue<string>("FacebookAppURLFallback", FacebookAppURLFallback);
        TwitterPageUrl = profile.GetValue<string>("TwitterPageUrl", TwitterPageUrl);
        TwitterPageUrlFallback = profile.GetValue<string>("TwitterPageUrlFallback", TwitterPageUrlFallback);

        this.SlalomQualifyingPlayerCar = profile.GetValue<int>("SlalomQualifyingPlayerCar", SlalomQualifyingPlayerCar);
        LoadList<int>(profile, "SlalomQualifyingOpponentCars", this.SlalomQualifyingOpponentCars, -1);
        this.SlalomFinalPlayerCar = profile.GetValue<int>("SlalomFinalPlayerCar", SlalomFinalPlayerCar);

        this.FastestLapPlayerCar = profile.GetValue<int>("FastestLapPlayerCar", this.FastestLapPlayerCar);

        this.CashPlayPlayerCar = profile.GetValue<int>("CashPlayPlayerCar", this.CashPlayPlayerCar);
        this.CashPlayPlayerCarPaintJob = profile.GetValue<int>("CashPlayPlayerCarPaintJob", this.CashPlayPlayerCarPaintJob);

        this.ZalneRenPromoCodeGoldAward = profile.GetValue<int>("ZalneRenPromoCodeGoldAward", this.ZalneRenPromoCodeGoldAward);
        // The placeholder fallback fills only missing elements of a saved code list. An absent
        // count keeps the constructor's codes.
        LoadList<string>(profile, "ZalneRenPromoCodes", this.ZalneRenPromoCodes, "Foo");
        LoadList<string>(profile, "ZalneRenFastestLapGloablLeaderboardRegions", this.ZalneRenFastestLapGloablLeaderboardRegions, string.Empty);
        this.ZalneRenFastestLapGloablLeaderboardName = profile.GetValue<string>("ZalneRenFastestLapGloablLeaderboardName", this.ZalneRenFastestLapGloablLeaderboardName);
        // Registers the loaded leaderboard name with rcObjectMgr.facebookManager on every load,
        // after the name has been read.
        rcObjectMgr.facebookManager.FacebookManager.AddApp42Leaderboard(this.ZalneRenFastestLapGloablLeaderboardName);
        this.ZalneRenFastestLapShowCompetition = profile.GetValue<bool>("ZalneRenFastestLapShowCompetition", this.ZalneRenFastestLapShowCompetition);
        this.ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr = profile.GetValue<string>("ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr", this.ZalneRenFastestLapGloablLeaderboardOpenDateTimeStr);
        this.ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr = profile.GetValue<string>("ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr", this.ZalneRenFastestLapGloablLeaderboardCloseDateTimeStr);
        // Runs only after both date strings have been read, because it parses them both.
        this.SetZalneRenFastestLapGloablLeaderboardCloseDateTime();
        this.ZalneRenFastestLapCompetitionPrize = profile.GetValue<string>("ZalneRenFastestLapCompetitionPrize", this.ZalneRenFastestLapCompetitionPrize);
        this.SeenFastestLapCompetitionText = profile.GetValue<bool>("SeenFastestLapCompetitionText", this.SeenFastestLapCompetitionText);
        this.ZalneRenFastestLapCompetitionTCs = profile.GetValue<string>("ZalneRenFastestLapCompetitionTCs", this.ZalneRenFastestLapCompetitionTCs);

        this.IsPitStopFuelGameEnabled = profile.GetValue<bool>("EnablePitStopFuelGame", this.IsPitStopFuelGameEnabled);

        this.CurrentManufacturerBundleOfferID = profile.GetValue<int>("CurrentManufacturerBundleOfferID", this.CurrentManufacturerBundleOfferID);

        this.maxRewardVideoGoldValue = profile.GetValue<int>("maxRewardVideoGoldValue", this.maxRewardVideoGoldValue);
        LoadList<int>(profile, "rewardVideoCashValue", this.rewardVideoCashValue, 0);
        this.googleAnalyticsUserId = profile.GetValue<string>("googleAnalyticsUserId", this.googleAnalyticsUserId);
        this.showTutorialAdvert = profile.GetValue<bool>("showTutorialAdvert", this.showTutorialAdvert);

        this.whatsHotFrequency = profile.GetValue<int>("whatsHotFrequency", this.whatsHotFrequency);

        this.iapOfferInfoString = profile.GetValue<string>("iapOfferInfoString", this.iapOfferInfoString);
        // Applies the freshly loaded hours to the offer objects, which the IAP offer manager
        // loaded at the top of this method.
        this.SetIAPOfferInfo();
        this.iapAmountsInfoString = profile.GetValue<string>("iapAmountsInfoString", this.iapAmountsInfoString);
        // Applies cash and gold amounts to products before the sale step below. The sale step can
        // then overwrite the gold value of any product on sale.
        this.SetIAPAmountsInfo();
        this.iapSaleInfoString = profile.GetValue<string>("iapSaleInfoString", this.iapSaleInfoString);
        this.iapSaleStartDateTimeStr = profile.GetValue<string>("iapSaleStartDateTimeStr", this.iapSaleStartDateTimeStr);
        this.iapSaleEndDateTimeStr = profile.GetValue<string>("iapSaleEndDateTimeStr", this.iapSaleEndDateTimeStr);
        // Runs once all three sale values have been read, because it needs the info string and
        // both date strings together.
        this.SetIAPSaleInfo();

        this.isCashPlayActive = profile.GetValue<bool>("isCashPlayActive", this.isCashPlayActive);

        this.AskedToFacebookLike = profile.GetValue<bool>("AskedToFacebookLike", this.AskedToFacebookLike);
        this.AskedToTwitterFollow = profile.GetValue<bool>("AskedToTwitterFollow", this.AskedToTwitterFollow);

        this.numRacesCompleted = profile.GetValue<int>("NumRacesCompleted", this.numRacesCompleted);

        LoadList<string>(profile, "SentGateMessages", sentGateMessages, string.Empty);

        this.funnelIndex = profile.GetValue<int>("funnelIndex", this.funnelIndex);
    }

    /// <summary>
    /// Parses name,hours pairs separated by ';'. The default string gives the name "First Time IAP
    /// Offer" with hours " 2", which parses as 2 because leading spaces are allowed. Entries
    /// without exactly one comma, or whose hours are not a float, are skipped. Names are not
    /// trimmed, so a space after ';' stays part of the name. Only offers of the timed type get
    /// TimeLimitHours; the as-cast skips others.
    /// </summary>
    public void SetIAPOfferInfo()
    {
        if (!string.IsNullOrEmpty(this.iapOfferInfoString))
        {
            string[] offers = this.iapOfferInfoString.Split(';');
            for (int i = 0; i < offers.Length; i++)
            {
                string[] offerInfo = offers[i].Split(',');
                if (offerInfo.Length == 2)
                {
                    string offerIapName = offerInfo[0];
                    float offerHours = 0f;
                    
                    if (!float.TryParse(offerInfo[1], out offerHours))
                    {
                        continue;
                    }

                    rcIAPOfferManager.WhatsHotOfferIAPTimed iapOffer = rcObjectMgr.IAPOfferManager.GetOffer(offerIapName) as rcIAPOfferManager.WhatsHotOfferIAPTimed;
                    if (iapOffer != null)
                    {
                        iapOffer.TimeLimitHours = offerHours;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses name,cash,gold triples separated by ';', trimming the name. An entry with a different
    /// field count or a non-integer value is skipped. For example, "Pack A,1000,5" sets that
    /// product's cash value to 1000 and gold value to 5 if GetIAPByName finds it. An empty string
    /// changes nothing.
    /// </summary>
    public void SetIAPAmountsInfo()
    {
        if (!string.IsNullOrEmpty(this.iapAmountsInfoString))
        {
            string[] iapAmounts = this.iapAmountsInfoString.Split(';');
            for (int i = 0; i < iapAmounts.Length; i++)
            {
                string[] iapInfo = iapAmounts[i].Split(',');
                if (iapInfo.Length == 3)
                {
                    string iapName = iapInfo[0].Trim();
                    int cash = 0;
                    
                    if (!int.TryParse(iapInfo[1], out cash))
                    {
                        continue;
                    }

                    int gold = 0;
                    if (!int.TryParse(iapInfo[2], out gold))
                    {
                        continue;
                    }

                    rcIAPManager.rcIAPProductInfo iapData = rcObjectMgr.iapManager.GetIAPByName(iapName);
                    if (iapData != null)
                    {
                        iapData.m_CurrencyCashValue = cash;
                        iapData.m_CurrencyGoldValue = gold;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Always starts by clearing sale amounts and marking no sale, so a sale ends as soon as this
    /// runs outside its window. The window is exclusive at both ends and compares local Now with
    /// times read as UTC and returned as local. If either date string is empty, both times stay at
    /// tick 0 and the window test fails. Inside the window, each name,cash,gold triple sets the
    /// sale cash value and overwrites the normal gold value.
    /// </summary>
    public void SetIAPSaleInfo()
    {
        rcObjectMgr.iapManager.ClearIAPSaleAmounts();

        this.isIAPSaleActive = false;
        this.iapSaleStartDateTime = new DateTime(0);
        this.iapSaleEndDateTime = new DateTime(0);
        if (!string.IsNullOrEmpty(this.iapSaleStartDateTimeStr) && !string.IsNullOrEmpty(this.iapSaleEndDateTimeStr))
        {
            System.DateTime.TryParseExact(this.iapSaleStartDateTimeStr, "yyyyMMdd:HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out this.iapSaleStartDateTime);
            System.DateTime.TryParseExact(this.iapSaleEndDateTimeStr, "yyyyMMdd:HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out this.iapSaleEndDateTime);
        }

        if (System.DateTime.Now > this.iapSaleStartDateTime && System.DateTime.Now < this.iapSaleEndDateTime)
        {
            string[] iapSales = this.iapSaleInfoString.Split(';');
            for (int i = 0; i < iapSales.Length; i++)
            {
                string[] iapInfo = iapSales[i].Split(',');
                if (iapInfo.Length == 3)
                {
                    string iapName = iapInfo[0].Trim();
                    int cash = 0;

                    if (!int.TryParse(iapInfo[1], out cash))
                    {
                        continue;
                    }

                    int gold = 0;
                    if (!int.TryParse(iapInfo[2], out gold))
                    {
                        continue;
                    }

                    rcIAPManager.rcIAPProductInfo iapData = rcObjectMgr.iapManager.GetIAPByName(iapName);
                    if (iapData != null)
                    {
                        iapData.m_CurrencyCashSaleValue = cash;
                        iapData.m_CurrencyGoldValue = gold;
                        // Set only when at least one listed product exists, so a window whose
                        // names all miss still reports no sale.
                        this.isIAPSaleActive = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Expects KEY;xx_XX text;xx_XX text. The first part is the key. Each later part gives a
    /// 5-character language code, one separator character, then the text. For example, "HELLO;xx_XX
    /// Hi there" adds "Hi there" for xx_XX under the key HELLO. A string without ';' adds nothing.
    /// </summary>
    public void AddLocalisationKey(string keyInfo)
    {
        string[] parts = keyInfo.Split(';');
        if (parts.Length > 1)
        {
            string key = parts[0].Trim();
            for (int i = 1; i < parts.Length; i++)
            {
                string language = parts[i].Substring(0, 5);
                string localisedText = parts[i].Substring(6);
                Localization.AddLocalisation(language, key, localisedText);
            }
        }
    }
    #endregion

    #region RaceHistory

    /// <summary>
    /// Summary of one finished race. FinishedARace creates it from the per-race counters, and
    /// save_raceHistory stores it.
    /// </summary>
    public class RaceHistory
    {
        public int playerPos;

        public int numTimesDrivingStyleChanged;
        public int numPitstops;
        public int numManualPitstops;
        public int numMissedOvertakes;

        /// <summary>
        /// Each par is a staff member's active level minus the championship staff XP, as computed
        /// in StartedARace.
        /// </summary>
        public int driverPar;
        public int mechanicPar;
        public int sponsorPar;

        public int driverXPGain;
        public int mechanicXPGain;
        public int sponsorXPGain;

        public bool didFinishRace;
    }

    /// <summary>
    /// Set to 5 by the constructor. FinishedARace drops the oldest entry once the list grows past
    /// it.
    /// </summary>
    private int NUM_RACES_TO_TRACK;

    public List<RaceHistory> raceHistory;

    /// <summary>
    /// Per-race counters. StartedARace resets them (raceFinishingPos to -1) and FinishedARace
    /// copies them into a RaceHistory entry.
    /// </summary>
    public int raceFinishingPos;
    public int numTimesDrivingStyleChangedThisRace;
    public int numTimesPittedThisRace;
    public int numTimesManualPittedThisRace;
    public int numTimesMissedOvertakeThisRace;

    public int driverParThisRace;
    public int mechanicParThisRace;
    public int sponsorParThisRace;

    public int driverXPGainThisRace;
    public int mechanicXPGainThisRace;
    public int sponsorXPGainThisRace;

    public bool didFinishThisRace = false;

    public bool PremiumCarsExplained = false;

    public bool loggedIntoFacebook = false;
    public int numFacebookLogins = 0;
    public int specialEventProgress = 0;

    public int challengeWins = 0;
    public int challengeLoses = 0;
    public string winLoseFacebookID = string.Empty;

    /// <summary>
    /// Saved as text produced by TournamentHighScore.FacebookString. load_social rebuilds each slot
    /// from its stored string.
    /// </summary>
    public TournamentHighScore[] ChampionshipWinDetails;

    public bool hasSeenRandomVideo = false;
    public int numRewardAdvertsSeen = 0;

    public long bestPitstopTime = 0;
    public long bestGatesTimeMS = 0; //Currently unused, for a speed gates event
    public List<long> bestFastestCornerTimesMS;
    public List<long> bestTotalLapTimeAtCornerMS;
    public long bestFastestLapTotalTimeMS; // Best lap times as recorded in the FastestLaps championships
    public long bestFastestLapTimeMS; // Best lap time as recorded on the server
    public long bestFastestLapCompetitionTimeMS; // Fastest lap as recorded over a limited competition period
    public DateTime bestFastestLapCompetitionTimeDateTime; // Fastest lap as recorded over a limited competition period
    public long bestFuelTime = 0; //Currently unused

    /// <summary>
    /// Saved as its own counter, separate from friendIdsInvited. AddInvitedFriendId does not change
    /// it.
    /// </summary>
    public int numFriendsInvited = 0;
    public List<string> friendIdsInvited;

    #endregion

    #region Challenges

    /// <summary>
    /// One challenge: the stat it tracks, progress, reward, and an optional time window. Daily
    /// challenges are copies of data-driven templates reset to a length; other challenges come from
    /// CreateOtherChallenge. Progress is stored raw but read capped at targetValue. The Changed
    /// flag marks progress gained since the last ResetChallengesChangedFlag.
    /// </summary>
    public class Challenge
    {
        /// <summary>
        /// Back-reference to the owning settings. It is assigned by the full constructor and by
        /// load_stats, and is null after the parameterless constructor alone.
        /// </summary>
        public PlayerSettings settings;
        public GameObject theGameObject;

        private string id;
        private string title;
        private string description;
        private string incrementText;

        private bool hasStartDateTime = false;
        private DateTime startDateTime;

        private bool hasEndDateTime = false;
        private DateTime endDateTime;

        private int shownValue = 0;
        private int currentValue = 0;
        private int targetValue = 0;
        private StatType targetStat;
        private bool prizeClaimed = false;
        private bool hasExpired = false;
        private int prizeCash = 0;
        private int prizeGold = 0;
        private bool isNew = false;
        private int sponsorXP = 0;

        /// <summary>
        /// Holds "Short", "Medium", "Long", or "None" as passed to Reset. Only the first three pick
        /// a target.
        /// </summary>
        private string challengeLength;
        /// <summary>
        /// The value of numRacesCompleted at the moment Reset ran.
        /// </summary>
        private int numRacesStart;

        /// <summary>
        /// Per-length targets that Reset copies into targetValue. Other challenges set all three to
        /// the same value.
        /// </summary>
        private int shortTarget = 0;
        private int mediumTarget = 0;
        private int longTarget = 0;

        // created on the fly and not saved
        public bool Changed = false;

        /// <summary>
        /// Leaves every field at its default. load_stats uses it and then fills the fields through
        /// Load.
        /// </summary>
        public Challenge()
        {

        }

        /// <summary>
        /// Passes the two date strings through SetStartDateTime and SetEndDateTime, so an empty
        /// string means no limit on that side. Progress values start at 0.
        /// </summary>
        public Challenge(PlayerSettings zSettings, string zId, string zTitle, string zDescription, string zIncrementText, string zStartDateTime, string zEndDateTime, int zShortTarget, int zMediumTarget, int zLongTarget, int zTargetValue, StatType zTargetStat, int zPrizeCash, int zPrizeGold)
        {
            this.id = zId;
            this.title = zTitle;
            this.description = zDescription;
            this.incrementText = zIncrementText;
            this.SetStartDateTime(zStartDateTime);
            this.SetEndDateTime(zEndDateTime);
            this.shortTarget = zShortTarget;
            this.mediumTarget = zMediumTarget;
            this.longTarget = zLongTarget;
            this.targetValue = zTargetValue;
            this.targetStat = zTargetStat;
            this.prizeCash = zPrizeCash;
            this.prizeGold = zPrizeGold;

            this.settings = zSettings;

            this.Changed = false;

            // Repeats the expiry rule SetEndDateTime applies: expired when an end time exists and
            // Now has reached it.
            this.hasExpired = this.hasEndDateTime && System.DateTime.Now >= this.endDateTime;
        }

        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public string IncrementText
        {
            get
            {
                return this.incrementText;
            }
            set
            {
                this.incrementText = value;
            }
        }

        public bool HasStartDateTime
        {
            get
            {
                return this.hasStartDateTime;
            }
            set
            {
                this.hasStartDateTime = value;
            }
        }

        public DateTime StartDateTime
        {
            get
            {
                return this.startDateTime;
            }
            set
            {
                this.startDateTime = value;
            }
        }

        public bool HasEndDateTime
        {
            get
            {
                return this.hasEndDateTime;
            }
            set
            {
                this.hasEndDateTime = value;
            }
        }

        public DateTime EndDateTime
        {
            get
            {
                return this.endDateTime;
            }
            set
            {
                this.endDateTime = value;
            }
        }

        /// <summary>
        /// The getter caps the value at targetValue, while the stored value can exceed it. With a
        /// target of 5 and a stored 7, the getter returns 5.
        /// </summary>
        public int ShownValue
        {
            get
            {
                return Mathf.Min(this.targetValue, this.shownValue);
            }
            set
            {
                this.shownValue = value;
            }
        }

        /// <summary>
        /// Capped the same way as ShownValue. IncrementStat reads this capped value before and
        /// after adding, so progress past the target is still stored but no longer counts as a
        /// change.
        /// </summary>
        public int CurrentValue
        {
            get
            {
                return Mathf.Min(this.targetValue, this.currentValue);
            }
            set
            {
                this.currentValue = value;
            }
        }

        public int TargetValue
        {
            get
            {
                return this.targetValue;
            }
            set
            {
                this.targetValue = value;
            }
        }

        public StatType TargetStat
        {
            get
            {
                return this.targetStat;
            }
            set
            {
                this.targetStat = value;
            }
        }

        public bool PrizeClaimed
        {
            get
            {
                return this.prizeClaimed;
            }
            set
            {
                this.prizeClaimed = value;
            }
        }

        public bool HasExpired
        {
            get
            {
                return this.hasExpired;
            }
            set
            {
                this.hasExpired = value;
            }
        }

        public int PrizeCash
        {
            get
            {
                return this.prizeCash;
            }
            set
            {
                this.prizeCash = value;
            }
        }

        public int PrizeGold
        {
            get
            {
                return this.prizeGold;
            }
            set
            {
                this.prizeGold = value;
            }
        }

        public bool IsNew
        {
            get
            {
                return this.isNew;
            }
            set
            {
                this.isNew = value;
            }
        }

        public int SponsorXP
        {
            get
            {
                return this.sponsorXP;
            }
            set
            {
                this.sponsorXP = value;
            }
        }

        public string ChallengeLength
        {
            get
            {
                return this.challengeLength;
            }
            set
            {
                this.challengeLength = value;
            }
        }

        public int NumRacesStart
        {
            get
            {
                return this.numRacesStart;
            }
            set
            {
                this.numRacesStart = value;
            }
        }

        /// <summary>
        /// Any non-empty string sets hasStartDateTime, even one that fails the yyyyMMdd:HHmm parse.
        /// In that case startDateTime becomes MinValue, and the start check in IsChallengeActive
        /// always passes.
        /// </summary>
        public void SetStartDateTime(string zStartDateTime)
        {
            if (!string.IsNullOrEmpty(zStartDateTime))
            {
                System.DateTime.TryParseExact(zStartDateTime, "yyyyMMdd:HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out this.startDateTime);
                this.hasStartDateTime = true;
            }
            else
            {
                this.hasStartDateTime = false;
            }
        }

        /// <summary>
        /// A non-empty string that fails to parse gives endDateTime MinValue with hasEndDateTime
        /// set, which marks the challenge expired at once. Expiry is recomputed on every call, so
        /// moving the end date later clears an earlier expiry.
        /// </summary>
        public void SetEndDateTime(string zEndDateTime)
        {
            if (!string.IsNullOrEmpty(zEndDateTime))
            {
                System.DateTime.TryParseExact(zEndDateTime, "yyyyMMdd:HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out this.endDateTime);
                this.hasEndDateTime = true;
            }
            else
            {
                this.hasEndDateTime = false;
            }

            this.hasExpired = this.hasEndDateTime && System.DateTime.Now >= this.endDateTime;
        }

        /// <summary>
        /// Keeps the id, texts, targets, stat and prizes. The empty date strings leave both
        /// has-date flags false; the initializer then copies the raw start and end times, which
        /// IsChallengeActive ignores while the flags are false. Progress, claim state, isNew,
        /// sponsorXP, length and race count are not copied.
        /// </summary>
        public Challenge Copy()
        {
            return new Challenge(this.settings, this.id, this.title, this.description, this.incrementText, string.Empty, string.Empty, this.shortTarget, this.mediumTarget, this.longTarget, this.targetValue, this.targetStat, this.prizeCash, this.prizeGold) { startDateTime = this.startDateTime, endDateTime = this.endDateTime };
        }
        
        /// <summary>
        /// Starts the challenge over: progress is zeroed, it is marked new and unexpired, and
        /// prizes are replaced. Only "Short", "Medium" and "Long" change targetValue; any other
        /// length, such as "None" from CreateOtherChallenge, keeps the current target. The race
        /// counter is read from rcObjectMgr.playerSettings.
        /// </summary>
        public void Reset(string length, int cashReward, int goldReward, int zSponsorXP)
        {
            this.shownValue = 0;
            this.currentValue = 0;

            this.prizeClaimed = false;
            this.hasExpired = false;
            this.isNew = true;

            if (length == "Short")
            {
                this.targetValue = this.shortTarget;
            }
            else if (length == "Medium")
            {
                this.targetValue = this.mediumTarget;
            }
            else if (length == "Long")
            {
                this.targetValue = this.longTarget;
            }

            this.prizeCash = cashReward;
            this.prizeGold = goldReward;
            this.sponsorXP = zSponsorXP;

            this.challengeLength = length;
            this.numRacesStart = rcObjectMgr.playerSettings.numRacesCompleted;
        }

        /// <summary>
        /// Refreshes expiry before writing, so a challenge whose end passed while the game ran is
        /// stored as expired. This refresh can only turn expiry on. Keys have the form prefix +
        /// "Challenge" + index + field name, for example DailyChallenge0TargetValue.
        /// </summary>
        public void Save(SaveProfileUtil profile, int index, string prefix)
        {
            if (this.hasEndDateTime && !this.hasExpired)
            {
                this.hasExpired = System.DateTime.Now >= this.endDateTime;
            }

            profile.AddValue<string>(prefix + "Challenge" + index + "ID", this.id);
            profile.AddValue<string>(prefix + "Challenge" + index + "Title", this.title);
            profile.AddValue<string>(prefix + "Challenge" + index + "Description", this.description);
            profile.AddValue<string>(prefix + "Challenge" + index + "IncrementText", this.incrementText);
            profile.AddValue<bool>(prefix + "Challenge" + index + "HasStartDateTime", this.hasStartDateTime);
            profile.AddValue<DateTime>(prefix + "Challenge" + index + "StartDateTime", this.startDateTime);
            profile.AddValue<bool>(prefix + "Challenge" + index + "HasEndDateTime", this.hasEndDateTime);
            profile.AddValue<DateTime>(prefix + "Challenge" + index + "EndDateTime", this.endDateTime);
            profile.AddValue<int>(prefix + "Challenge" + index + "ShownValue", this.shownValue);
            profile.AddValue<int>(prefix + "Challenge" + index + "CurrentValue", this.currentValue);
            profile.AddValue<int>(prefix + "Challenge" + index + "TargetValue", this.targetValue);
            profile.AddValue<int>(prefix + "Challenge" + index + "TargetStat", (int)this.targetStat);
            profile.AddValue<bool>(prefix + "Challenge" + index + "PrizeClaimed", this.prizeClaimed);
            profile.AddValue<bool>(prefix + "Challenge" + index + "HasExpired", this.hasExpired);
            profile.AddValue<int>(prefix + "Challenge" + index + "PrizeCash", this.prizeCash);
            profile.AddValue<int>(prefix + "Challenge" + index + "PrizeGold", this.prizeGold);
            profile.AddValue<bool>(prefix + "Challenge" + index + "IsNew", this.isNew);
            profile.AddValue<int>(prefix + "Challenge" + index + "SponsorXP", this.sponsorXP);
            profile.AddValue<string>(prefix + "Challenge" + index + "ChallengeLength", this.challengeLength);
            profile.AddValue<int>(prefix + "Challenge" + index + "NumRacesStart", this.numRacesStart);
        }

        /// <summary>
        /// Reads the keys Save writes, falling back to the current field values, which are plain
        /// defaults for a challenge made in load_stats. The target stat is stored as its int, so
        /// StatType values must not be renumbered.
        /// </summary>
        public void Load(LoadProfileUtil profile, int index, string prefix)
        {
            this.id = profile.GetValue<string>(prefix + "Challenge" + index + "ID", this.id);
            this.title = profile.GetValue<string>(prefix + "Challenge" + index + "Title", this.title);
            this.description = profile.GetValue<string>(prefix + "Challenge" + index + "Description", this.description);
            this.incrementText = profile.GetValue<string>(prefix + "Challenge" + index + "IncrementText", this.incrementText);
            this.hasStartDateTime = profile.GetValue<bool>(prefix + "Challenge" + index + "HasStartDateTime", this.hasStartDateTime);
            this.startDateTime = profile.GetValue<DateTime>(prefix + "Challenge" + index + "StartDateTime", this.startDateTime);
            this.hasEndDateTime = profile.GetValue<bool>(prefix + "Challenge" + index + "HasEndDateTime", this.hasEndDateTime);
            this.endDateTime = profile.GetValue<DateTime>(prefix + "Challenge" + index + "EndDateTime", this.endDateTime);
            this.shownValue = profile.GetValue<int>(prefix + "Challenge" + index + "ShownValue", this.shownValue);
            this.currentValue = profile.GetValue<int>(prefix + "Challenge" + index + "CurrentValue", this.currentValue);
            this.targetValue = profile.GetValue<int>(prefix + "Challenge" + index + "TargetValue", this.targetValue);
            this.targetStat = (StatType)profile.GetValue<int>(prefix + "Challenge" + index + "TargetStat", (int)this.targetStat);
            this.prizeClaimed = profile.GetValue<bool>(prefix + "Challenge" + index + "PrizeClaimed", this.prizeClaimed);
            this.hasExpired = profile.GetValue<bool>(prefix + "Challenge" + index + "HasExpired", this.hasExpired);
            this.prizeCash = profile.GetValue<int>(prefix + "Challenge" + index + "PrizeCash", this.prizeCash);
            this.prizeGold = profile.GetValue<int>(prefix + "Challenge" + index + "PrizeGold", this.prizeGold);
            this.isNew = profile.GetValue<bool>(prefix + "Challenge" + index + "IsNew", this.isNew);
            this.sponsorXP = profile.GetValue<int>(prefix + "Challenge" + index + "SponsorXP", this.sponsorXP);
            this.challengeLength = profile.GetValue<string>(prefix + "Challenge" + index + "ChallengeLength", this.challengeLength);
            this.numRacesStart = profile.GetValue<int>(prefix + "Challenge" + index + "NumRacesStart", this.numRacesStart);
        }

        /// <summary>
        /// The start bound is inclusive and the end bound exclusive. A stored expired flag blocks
        /// the challenge whatever the dates say.
        /// </summary>
        public bool IsChallengeActive()
        {
            return (!this.hasStartDateTime || System.DateTime.Now >= this.startDateTime) && (!this.hasEndDateTime || System.DateTime.Now < this.endDateTime) && !this.hasExpired;
        }

        /// <summary>
        /// Uses the capped CurrentValue, so reaching the target is enough. A target of 0 counts as
        /// complete straight away.
        /// </summary>
        public bool IsComplete()
        {
            return this.CurrentValue >= this.TargetValue;
        }
    }

    // member data
    List<string> facebookPermissionsRefused;
    List<string> facebookActionsInProgress;

    /// <summary>
    /// One int per StatType, sized by initialise_stats and indexed by the enum value.
    /// </summary>
    List<int> stats;

    /// <summary>
    /// Ids that CreateDailyChallenge will not pick again. save_stats stores the list through
    /// SaveList.
    /// </summary>
    public List<string> dailyChallengeHistory;
    /// <summary>
    /// Zero means no daily challenge has ever been created. CreateDailyChallenge then creates
    /// exactly one, taken from template 0.
    /// </summary>
    public int numDailyChallengesIssued = 0;
    /// <summary>
    /// Starts at DateTime's default, so the first date comparison in CreateDailyChallenge always
    /// sees a new day, and numDays comes out large enough to be capped by free slots.
    /// </summary>
    public DateTime lastDailyChallengeCreateTime = new DateTime();
    /// <summary>
    /// CreateDailyChallenge compares the date part of this value against today, read through
    /// rcObjectMgr.playerSettings.
    /// </summary>
    public DateTime lastDailyChallengeCheckTime = new DateTime();
    public int maxDailyChallenges = 3;

    /// <summary>
    /// Keyed first by length ("Short", "Medium" or "Long" from the ChallengeRewards rows) and then
    /// by vehicle class. initialise_stats fills them, and a lookup of a missing length or class
    /// throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, Dictionary<string, int>> challengeRewards;
    Dictionary<string, Dictionary<string, int>> challengePerLevelOffset;
    Dictionary<string, Dictionary<string, int>> challengeSponsorXPRewards;
    public bool SeenChallenge = false; // Used to make sure they see a 'Long' challenge

    List<Challenge> possibleDailyChallenges;
    List<Challenge> otherChallenges;
    List<Challenge> dailyChallenges;

    /// <summary>
    /// Sets all stats to zero, then rebuilds the challenge templates and reward tables from the
    /// "Challenges" and "ChallengeRewards" data in DataManager. Daily and other challenges already
    /// held are left alone.
    /// </summary>
    void initialise_stats()
    {
        // Add all stats
        stats.Clear();
        for (int i = 0; i < (int)StatType.NumStats; i++)
        {
            stats.Add(0);
        }

        possibleDailyChallenges.Clear();

        challengeRewards.Clear();
        challengePerLevelOffset.Clear();
        challengeSponsorXPRewards.Clear();

        // Create list of possible challenges
        DataManager DM = DataManager.Instance();
        rcGenericDataLoader challengesDataLoader = DM.GetDataForKey("Challenges");
        foreach (rcGenericDataLoader.DataCluster dataCluster in challengesDataLoader.DataLoaded)
        {
            // A missing field falls back to "0". For Stat Type, "0" parses as enum value 0
            // (NumSlipstreamsWon), because Enum.Parse accepts numeric strings. Convert.ToInt32
            // throws on a target that is not numeric.
            string name = dataCluster.GetValueForKey("Name", "0");
            string title = dataCluster.GetValueForKey("Localised Title", "0");
            string desc = dataCluster.GetValueForKey("Localised Desc", "0");
            string increment = dataCluster.GetValueForKey("Localised Increment", "0");
            int shortTarget = System.Convert.ToInt32(dataCluster.GetValueForKey("Short Target", "0"));
            int mediumTarget = System.Convert.ToInt32(dataCluster.GetValueForKey("Medium Target", "0"));
            int longTarget = System.Convert.ToInt32(dataCluster.GetValueForKey("Long Target", "0"));
            StatType statType = (StatType)System.Enum.Parse(typeof(StatType), dataCluster.GetValueForKey("Stat Type", "0"));

            // Templates keep a target of -1 and zero prizes. CreateDailyChallenge only uses them
            // through Copy followed by Reset.
            Challenge challenge = new Challenge(
                this, // settings
                name, //id
                Localization.Get(title), 
                Localization.Get(desc), 
                Localization.Get(increment),
                string.Empty, // start datetime
                string.Empty, // end datetime
                shortTarget,
                mediumTarget,
                longTarget,
                -1, // target value set from Reset
                statType, // target stat
                0, // prize cash set in Reset
                0 // prize gold set in Reset
            );

            possibleDailyChallenges.Add(challenge);
        }

        // Create challenges and their rewards
        rcGenericDataLoader challengesRewardsLoader = DM.GetDataForKey("ChallengeRewards");
        foreach (rcGenericDataLoader.DataCluster dataCluster in challengesRewardsLoader.DataLoaded)
        {
            // Each class column holds cash/offset/xp separated by '/'. For example, "1500/100/20"
            // gives base cash 1500, a per-level offset of 100 and sponsor XP of 20. Every column
            // needs all three parts, and each Length may appear only once, because Dictionary.Add
            // throws on a repeated key.
            string zLength = dataCluster.GetValueForKey("Length", "0");

            Dictionary<string, int> cashRewards = new Dictionary<string, int>();
            cashRewards.Add("Compact", Convert.ToInt32(dataCluster.GetValueForKey("Compact", "0").Split('/')[0]));
            cashRewards.Add("Touring", Convert.ToInt32(dataCluster.GetValueForKey("Touring", "0").Split('/')[0]));
            cashRewards.Add("GT", Convert.ToInt32(dataCluster.GetValueForKey("GT", "0").Split('/')[0]));
            cashRewards.Add("Hyper", Convert.ToInt32(dataCluster.GetValueForKey("Hyper", "0").Split('/')[0]));

            challengeRewards.Add(zLength, cashRewards);

            Dictionary<string, int> cashRewardOffsetsPerLevel = new Dictionary<string, int>();
            cashRewardOffsetsPerLevel.Add("Compact", Convert.ToInt32(dataCluster.GetValueForKey("Compact", "0").Split('/')[1]));
            cashRewardOffsetsPerLevel.Add("Touring", Convert.ToInt32(dataCluster.GetValueForKey("Touring", "0").Split('/')[1]));
            cashRewardOffsetsPerLevel.Add("GT", Convert.ToInt32(dataCluster.GetValueForKey("GT", "0").Split('/')[1]));
            cashRewardOffsetsPerLevel.Add("Hyper", Convert.ToInt32(dataCluster.GetValueForKey("Hyper", "0").Split('/')[1]));

            challengePerLevelOffset.Add(zLength, cashRewardOffsetsPerLevel);

            Dictionary<string, int> sponsorXPRewards = new Dictionary<string, int>();
            sponsorXPRewards.Add("Compact", Convert.ToInt32(dataCluster.GetValueForKey("Compact", "0").Split('/')[2]));
            sponsorXPRewards.Add("Touring", Convert.ToInt32(dataCluster.GetValueForKey("Touring", "0").Split('/')[2]));
            sponsorXPRewards.Add("GT", Convert.ToInt32(dataCluster.GetValueForKey("GT", "0").Split('/')[2]));
            sponsorXPRewards.Add("Hyper", Convert.ToInt32(dataCluster.GetValueForKey("Hyper", "0").Split('/')[2]));

            challengeSponsorXPRewards.Add(zLength, sponsorXPRewards);
        }
    }

    /// <summary>
    /// Indexes directly by the enum value. NumStats itself is outside the list.
    /// </summary>
    public int GetStat(StatType statType)
    {
        return stats[(int)statType];
    }

    /// <summary>
    /// Ignores zero and negative amounts. Adds to the stat and to every active daily or other
    /// challenge that tracks it. Changed is overwritten each time by whether the capped progress
    /// rose. Example: target 5, progress 4, +3 stores 7 and caps at 5, so Changed is true. A later
    /// +1 leaves the capped value at 5, so Changed becomes false.
    /// </summary>
    public void IncrementStat(StatType statType, int amount)
    {
        if (amount > 0)
        {
            stats[(int)statType] += amount;

            // Mark any challenges with appropriate stat to be shown
            for (int i = 0; i < dailyChallenges.Count; i++)
            {
                Challenge challenge = dailyChallenges[i];
                if (challenge.TargetStat == statType && challenge.IsChallengeActive())
                {
                    int oldVal = challenge.CurrentValue;
                    challenge.CurrentValue += amount;
                    challenge.Changed = oldVal < challenge.CurrentValue;
                }
            }

            for (int i = 0; i < otherChallenges.Count; i++)
            {
                Challenge challenge = otherChallenges[i];
                if (challenge.TargetStat == statType && challenge.IsChallengeActive())
                {
                    int oldVal = challenge.CurrentValue;
                    challenge.CurrentValue += amount;
                    challenge.Changed = oldVal < challenge.CurrentValue;
                }
            }
        }
    }

    /// <summary>
    /// Uses the highest of championships 4, 3, 2 and 1 that is unlocked to choose the class, and
    /// compares the given sponsor level with that championship's ChampStaffXP, clamped to −5..5.
    /// Example: level 12 against ChampStaffXP 5 gives 7, clamped to 5. With none of 1–4 unlocked,
    /// the result is "Compact" with a difference of 0.
    /// </summary>
    private void GetRaceTypeAndSponsorLevelDiff(int sponsorLevel, out string raceType, out int sponsorLevelDiff)
    {
        raceType = "Compact";
        sponsorLevelDiff = 0;
        if (rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(4))
        {
            raceType = "Hyper";
            sponsorLevelDiff = Mathf.Clamp(sponsorLevel - rtmGameData.Instance.championships.GetChampionship(4, true).ChampStaffXP, -5, 5);
        }   
        else if (rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(3))
        {
            raceType = "GT";
            sponsorLevelDiff = Mathf.Clamp(sponsorLevel - rtmGameData.Instance.championships.GetChampionship(3, true).ChampStaffXP, -5, 5);
        }
        else if (rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(2))
        {
            raceType = "Touring";
            sponsorLevelDiff = Mathf.Clamp(sponsorLevel - rtmGameData.Instance.championships.GetChampionship(2, true).ChampStaffXP, -5, 5);
        }
        else if (rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(1))
        {
            raceType = "Compact";
            sponsorLevelDiff = Mathf.Clamp(sponsorLevel - rtmGameData.Instance.championships.GetChampionship(1, true).ChampStaffXP, -5, 5);
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by callers show up in the next save.
    /// </summary>
    public List<PlayerSettings.Challenge> OtherChallenges
    {
        get
        {
            return otherChallenges;
        }
    }

    public List<PlayerSettings.Challenge> DailyChallenges
    {
        get
        {
            return dailyChallenges;
        }
    }

    /// <summary>
    /// Takes the gold cost from a fixed five-entry list for the current class, indexed by the
    /// sponsor's expectation level as an int. If that int is 5 or more, the default of 30 is kept.
    /// Example: class GT with expectation value 1 costs 42.
    /// </summary>
    public int GetNewChallengeGoldCost()
    {
        int cost = 30; // Default to medium corresponding to Rocket Gems

        rtmSponsor.ExpectationLevel expectationLevel = rtmGameData.Instance.GetSponsor().Expectation;

        string raceType;
        int sponsorLevelDiff;
        GetRaceTypeAndSponsorLevelDiff(rtmGameData.Instance.GetSponsor().GetActiveLevel(), out raceType, out sponsorLevelDiff);

        Dictionary<string, List<int>> goldRocketPerRaceType = new Dictionary<string, List<int>>();
        goldRocketPerRaceType.Add("Compact", new List<int>() { 4, 5, 6, 7, 8 }); // Green, Red, Blue, Purple, Orange
        goldRocketPerRaceType.Add("Touring", new List<int>() { 22, 26, 30, 34, 38 }); // Green, Red, Blue, Purple, Orange
        goldRocketPerRaceType.Add("GT", new List<int>() { 36, 42, 48, 54, 60 }); // Green, Red, Blue, Purple, Orange
        goldRocketPerRaceType.Add("Hyper", new List<int>() { 54, 64, 72, 81, 90 }); // Green, Red, Blue, Purple, Orange

        List<int> expectationPerRaceType;
        if (goldRocketPerRaceType.TryGetValue(raceType, out expectationPerRaceType))
        {
            if ((int)expectationLevel < expectationPerRaceType.Count)
            {
                cost = expectationPerRaceType[(int)expectationLevel];
            }
        }

        return cost;
    }

    /// <summary>
    /// Returns percentages that add up to 100 for each listed level. A level not matched below
    /// keeps the 75/25/0 defaults, the same split as VeryLow.
    /// </summary>
    public void GetChallengeChances(rtmSponsor sponsor, out int smallChallengeChance, out int mediumChallengeChance, out int longChallengeChance)
    {
        rtmSponsor.ExpectationLevel expectationLevel = sponsor.Expectation;

        smallChallengeChance = 75;
        mediumChallengeChance = 25;
        longChallengeChance = 0;

        if (expectationLevel == rtmSponsor.ExpectationLevel.Medium)
        {
            smallChallengeChance = 25;
            mediumChallengeChance = 50;
            longChallengeChance = 25;
        }
        else if (expectationLevel == rtmSponsor.ExpectationLevel.High)
        {
            smallChallengeChance = 25;
            mediumChallengeChance = 25;
            longChallengeChance = 50;
        }
        else if (expectationLevel == rtmSponsor.ExpectationLevel.VeryHigh)
        {
            smallChallengeChance = 0;
            mediumChallengeChance = 25;
            longChallengeChance = 75;
        }
        else if (expectationLevel == rtmSponsor.ExpectationLevel.Low)
        {
            smallChallengeChance = 50;
            mediumChallengeChance = 25;
            longChallengeChance = 25;
        }
        else if (expectationLevel == rtmSponsor.ExpectationLevel.VeryLow)
        {
            smallChallengeChance = 75;
            mediumChallengeChance = 25;
            longChallengeChance = 0;
        }
    }

    // Add a new daily challenge if challenges can be generated and there aren't too many already
    public Challenge CreateDailyChallenge(bool force = false)
    {
        // Stays null, and is returned as null, when the date and slot checks fail. When several
        // challenges are made in one call, the last one is returned.
        Challenge challenge = null;
 
        // Make sure we're not past midnight (i.e. we haven't already requested a challenge to check so don't spam the server) and it's a new day
        if ((System.DateTime.Now.Date > rcObjectMgr.playerSettings.lastDailyChallengeCheckTime.Date
            && System.DateTime.Now.Date > this.lastDailyChallengeCreateTime.Date && this.dailyChallenges.Count < this.maxDailyChallenges) || force)
        {
            // We can have up to maxDailyChallenges, so only add new ones up to that
            int numDays = (int)(System.DateTime.Now.Date - this.lastDailyChallengeCreateTime.Date).TotalDays;
            
            // Whole days since the last creation, capped by the free slots. Example: last creation
            // three days ago, one challenge held, maximum 3 gives min(3, 2) = 2 new challenges.
            int numChallenges = Mathf.Min(numDays, this.maxDailyChallenges - this.dailyChallenges.Count);
            // On the very first creation, exactly one challenge is made, even when days and free
            // slots would allow more.
            if (this.numDailyChallengesIssued == 0)
            {
                numChallenges = 1; // Always show first daily challenge
            }
            // force bypasses both date checks and the slot cap and always makes one challenge, so
            // it can push dailyChallenges past maxDailyChallenges.
            if (force)
            {
                // debug
                numChallenges = 1;
            }

            for (int challengeIdx = 0; challengeIdx < numChallenges; challengeIdx++)
            {
                // Picks again until the id is neither held now nor listed in
                // dailyChallengeHistory. The first-ever pick is fixed to template 0 and is tested
                // against the same rule.
                do
                {
                    if (this.numDailyChallengesIssued == 0)
                    {
                        // Always pick the first challenge, which is the simple one
                        challenge = this.possibleDailyChallenges[0].Copy();
                    }
                    else
                    {
                        // Get random challenge
                        int randomChallengeIdx = UnityEngine.Random.Range(0, this.possibleDailyChallenges.Count);
                        challenge = this.possibleDailyChallenges[randomChallengeIdx].Copy();
                    }
                }
                while (this.dailyChallenges.Find(c => c.Id == challenge.Id) != null || this.dailyChallengeHistory.Contains(challenge.Id));
                    // Keep picking challenges which are not already assigned or in our history

                rtmSponsor sponsor = rtmGameData.Instance.GetSponsor();

                // Challenges are based on sponsor expecations
                string length = "Short";

                int smallChallengeChance;
                int mediumChallengeChance;
                int longChallengeChance;
                this.GetChallengeChances(rtmGameData.Instance.GetSponsor(), out smallChallengeChance, out mediumChallengeChance, out longChallengeChance);
                // Until SeenChallenge is set, the roll below can only produce Short.
                if (!rcObjectMgr.playerSettings.SeenChallenge)
                {
                    smallChallengeChance = 100; // Guarantee that they see a short challenge first
                    mediumChallengeChance = 0;
                    longChallengeChance = 0;
                }

                // Work out length
                int r = UnityEngine.Random.Range(0, 100);
                // r runs from 0 to 99. Long takes the lowest band, Medium the next, and Short the
                // rest. With High chances (25/25/50), r = 60 fails r < 50, passes r < 75, and
                // gives Medium. Because the three chances add to 100, the final branch catches
                // every remaining r.
                if (r < longChallengeChance)
                {
                    length = "Long";
                }
                else if (r < longChallengeChance + mediumChallengeChance)
                {
                    length = "Medium";
                }
                else if (r < longChallengeChance + mediumChallengeChance + smallChallengeChance)
                {
                    length = "Short";
                }

                // Work out prize awards based on expectations + no. of championships won
                string raceType = "Compact";
                int sponsorLevelDiff = 0;
                this.GetRaceTypeAndSponsorLevelDiff(sponsor.GetActiveLevel(), out raceType, out sponsorLevelDiff);

                // The cash reward is the base plus the level difference times the per-level
                // offset. For example, base 1500 with offset 100 and difference −2 gives 1300.
                // Gold is always 0 for daily challenges.
                int baseCashReward = this.challengeRewards[length][raceType];
                int cashRewardOffset = sponsorLevelDiff * this.challengePerLevelOffset[length][raceType];

                int sponsorXPReward = this.challengeSponsorXPRewards[length][raceType];

                // Final reward
                this.dailyChallenges.Add(challenge);
                // Set for each challenge made. After this loop, the next creation has to wait for
                // a later calendar day.
                this.lastDailyChallengeCreateTime = System.DateTime.Now;
                // Reset runs after the challenge is added. It zeroes progress, picks the target
                // for the rolled length, and records the current race count.
                challenge.Reset(length, baseCashReward + cashRewardOffset, 0, sponsorXPReward);

                this.numDailyChallengesIssued++;
            }
        }

        return challenge;
    }

    /// <summary>
    /// True when any other challenge is new, or expired with an unclaimed prize, or when any daily
    /// challenge is new.
    /// </summary>
    public bool ShouldShowNewChallengesScreen()
    {
        for (int i = 0; i < this.otherChallenges.Count; i++)
        {
            if (this.otherChallenges[i].IsNew || ((this.otherChallenges[i].HasExpired) && !this.otherChallenges[i].PrizeClaimed))
            {
                return true;
            }
        }

        for (int i = 0; i < this.dailyChallenges.Count; i++)
        {
            if (this.dailyChallenges[i].IsNew)
            {
                return true;
            }
        }

        return false;
    }

    // Only one 'other' challenge at any one time. When they're finished, read in any newly read ones
    // When they're finished they get a marker for being new until another other challenge is found
    public void CreateOtherChallenge(string id, string title, string description, string incrementText, string startDateTimeStr, string endDateTimeStr, int targetValue, StatType targetStat, int prizeCash, int prizeGold, int sponsorXP)
    {
        // A matching id only gets its dates refreshed, which also recomputes its expiry. No new
        // challenge is created in that case.
        Challenge actualChallenge = this.otherChallenges.Find(c => c.Id == id);

        if (actualChallenge == null)
        {
            // Only create a new one if there's no current until that has expired and is complete (if it's complete it's gone to the end and
            // had a new challenge created since)

            // Allow new challenges to be tested
            int numValidChallenges = 0;
            // A held challenge blocks new ones while it is unexpired, or while it is expired but
            // complete with the prize still unclaimed. An expired challenge that is incomplete or
            // already claimed does not block.
            for (int i = 0; i < this.otherChallenges.Count; i++)
            {
                Challenge challenge = this.otherChallenges[i];
                if (!challenge.HasExpired || (challenge.HasExpired && challenge.IsComplete() && !challenge.PrizeClaimed))
                {
                    numValidChallenges++;
                }
            }

            if (numValidChallenges == 0)
            {
                // All three length targets equal targetValue, and Reset("None") below keeps that
                // target.
                actualChallenge = new Challenge(this, id, title, description, incrementText, startDateTimeStr, endDateTimeStr, targetValue, targetValue, targetValue, targetValue, targetStat, prizeCash, prizeGold);
                // A challenge whose end time has already passed when it arrives is discarded
                // rather than stored.
                if (!actualChallenge.HasExpired)
                {
                    // NumRacesCompleted refers to main races. Timed event, cup & speed gate races have their own individual stats.
                    actualChallenge.Reset("None", prizeCash, prizeGold, sponsorXP);
                    this.otherChallenges.Add(actualChallenge);
                }
            }
        }
        else
        {
            // We found an existing challenge with the correct Id. Update the dates in case they've changed
            actualChallenge.SetStartDateTime(startDateTimeStr);
            actualChallenge.SetEndDateTime(endDateTimeStr);
        }
    }

    /// <summary>
    /// Each stat is keyed by its enum member name. The two challenge lists use the prefixes Other
    /// and Daily, each with its own count key.
    /// </summary>
    void save_stats(SaveProfileUtil profile)
    {
        for (int i = 0; i < (int)StatType.NumStats; i++)
        {
            profile.AddValue<int>(((StatType)i).ToString(), stats[i]);
        }

        profile.AddValue<int>("NumOtherChallenges", otherChallenges.Count);
        for (int i = 0; i < otherChallenges.Count; i++)
        {
            otherChallenges[i].Save(profile, i, "Other");
        }

        profile.AddValue<int>("NumDailyChallenges", dailyChallenges.Count);
        for (int i = 0; i < dailyChallenges.Count; i++)
        {
            dailyChallenges[i].Save(profile, i, "Daily");
        }

        SaveList<string>(profile, "dailyChallengeHistory", dailyChallengeHistory);
        profile.AddValue<int>("numDailyChallengesIssued", numDailyChallengesIssued);
        profile.AddValue<DateTime>("LastDailyChallengeCreateTime", this.lastDailyChallengeCreateTime);
        profile.AddValue<DateTime>("LastDailyChallengeCheckTime", this.lastDailyChallengeCheckTime);
        profile.AddValue<bool>("SeenChallenge", this.SeenChallenge);
    }

    /// <summary>
    /// Rebuilds both challenge lists from their counts; a missing count gives an empty list.
    /// Missing stats load as 0. Templates and reward tables are not stored and come only from
    /// initialise_stats.
    /// </summary>
    void load_stats(LoadProfileUtil profile)
    {
        for (int i = 0; i < (int)StatType.NumStats; i++)
        {
            stats[i] = profile.GetValue<int>(((StatType)i).ToString(), 0);
        }

        this.otherChallenges.Clear();
        int numOtherChallenges = profile.GetValue<int>("NumOtherChallenges", 0);
        for (int i = 0; i < numOtherChallenges; i++)
        {
            Challenge newChallenge = new Challenge();
            this.otherChallenges.Add(newChallenge);
            newChallenge.settings = this;
            newChallenge.Load(profile, i, "Other");
        }

        this.dailyChallenges.Clear();
        int numDailyChallenges = profile.GetValue<int>("NumDailyChallenges", 0);
        for (int i = 0; i < numDailyChallenges; i++)
        {
            Challenge newChallenge = new Challenge();
            this.dailyChallenges.Add(newChallenge);
            newChallenge.settings = this;
            newChallenge.Load(profile, i, "Daily");
        }

        LoadList<string>(profile, "dailyChallengeHistory", dailyChallengeHistory, string.Empty);

        this.numDailyChallengesIssued = profile.GetValue<int>("numDailyChallengesIssued", this.numDailyChallengesIssued);

        this.lastDailyChallengeCreateTime = profile.GetValue<DateTime>("LastDailyChallengeCreateTime", this.lastDailyChallengeCreateTime);
        this.lastDailyChallengeCheckTime = profile.GetValue<DateTime>("LastDailyChallengeCheckTime", this.lastDailyChallengeCheckTime);

        this.SeenChallenge = profile.GetValue<bool>("SeenChallenge", this.SeenChallenge);
    }

    /// <summary>
    /// Clears Changed on every held challenge, so GetChangedChallenges returns nothing until
    /// IncrementStat records new progress.
    /// </summary>
    public void ResetChallengesChangedFlag()
    {
        for (int i = 0; i < dailyChallenges.Count; i++)
        {
            Challenge challenge = dailyChallenges[i];
            challenge.Changed = false;
        }

        for (int i = 0; i < otherChallenges.Count; i++)
        {
            Challenge challenge = otherChallenges[i];
            challenge.Changed = false;
        }
    }

    /// <summary>
    /// Collects challenges whose progress rose since the last ResetChallengesChangedFlag, for the
    /// caller to show.
    /// </summary>
    public List<Challenge> GetChangedChallenges()
    {
        List<Challenge> changedChallenges = new List<Challenge>();

        // Only the last other challenge is considered, and only while it is active. Every changed
        // daily challenge is included whether it is active or not.
        if (this.otherChallenges.Count > 0 && this.otherChallenges[this.otherChallenges.Count - 1].IsChallengeActive() && this.otherChallenges[this.otherChallenges.Count - 1].Changed)
        {
            changedChallenges.Add(this.otherChallenges[this.otherChallenges.Count - 1]);
        }

        for (int i = 0; i < dailyChallenges.Count; i++)
        {
            if (dailyChallenges[i].Changed)
            {
                changedChallenges.Add(dailyChallenges[i]);
            }
        }

        return changedChallenges;
    }

    /// <summary>
    /// Sets raw progress to zero through the setter. Shown values and the Changed flags are left as
    /// they were.
    /// </summary>
    public void ResetChallengeProgress()
    {
        for (int i = 0; i < this.otherChallenges.Count; i++)
        {
            this.otherChallenges[i].CurrentValue = 0;
        }

        for (int i = 0; i < this.dailyChallenges.Count; i++)
        {
            this.dailyChallenges[i].CurrentValue = 0;
        }
    }

    // Prize magnitude for the challenge, based on sponsor level and typical completion chances
    public int CalculateAvgChallengePayout(rtmSponsor sponsor, int sponsorLevel)
    {
        // Weights the three cash rewards by their percentage chances, truncates with integer
        // division, then rounds to the nearest 100 using Mathf.Round, which sends exact halves to
        // the even neighbour. Example: chances 25/50/25 with rewards 1000, 1500 and 3100 give
        // (25000 + 75000 + 77500) / 100 = 1775, then 17.75 rounds to 18, giving 1800.
        int shortChance;
        int mediumChance;
        int longChance;
        this.GetChallengeChances(sponsor, out shortChance, out mediumChance, out longChance);

        string raceType = "Compact";
        int sponsorLevelDiff = 0;
        this.GetRaceTypeAndSponsorLevelDiff(sponsorLevel, out raceType, out sponsorLevelDiff);

        int shortCashReward = this.challengeRewards["Short"][raceType] + (sponsorLevelDiff * this.challengePerLevelOffset["Short"][raceType]);
        int mediumCashReward = this.challengeRewards["Medium"][raceType] + (sponsorLevelDiff * this.challengePerLevelOffset["Medium"][raceType]);
        int longCashReward = this.challengeRewards["Long"][raceType] + (sponsorLevelDiff * this.challengePerLevelOffset["Long"][raceType]);

        int rewardBase = (shortChance * shortCashReward + mediumChance * mediumCashReward + longChance * longCashReward) / 100;
        int reward = (int)Mathf.Round((float)rewardBase / 100.0f) * 100;

        return reward;
    }

    /// <summary>
    /// The Short reward for the given level, without the weighting or rounding that
    /// CalculateAvgChallengePayout applies.
    /// </summary>
    public int CalculateMinChallengePayout(int sponsorLevel)
    {
        return CalculateChallengePayout(sponsorLevel, "Short");
    }

    /// <summary>
    /// The Long reward for the given level, worked out the same way as CalculateMinChallengePayout.
    /// </summary>
    public int CalculateMaxChallengePayout(int sponsorLevel)
    {
        return CalculateChallengePayout(sponsorLevel, "Long");
    }
    
    /// <summary>
    /// raceLength is a length key for the reward tables ("Short", "Medium" or "Long"), not a race
    /// distance. Any other value throws KeyNotFoundException.
    /// </summary>
    private int CalculateChallengePayout(int sponsorLevel, string raceLength)
    {
        string raceType = "Compact";
        int sponsorLevelDiff = 0;
        GetRaceTypeAndSponsorLevelDiff(sponsorLevel, out raceType, out sponsorLevelDiff);

        var cashReward = challengeRewards[raceLength][raceType];
        var cashRewardOffset = (sponsorLevelDiff * challengePerLevelOffset[raceLength][raceType]);

        return cashReward + cashRewardOffset;
    }

    // Used for UI
    public int GetNumberActiveChallenges()
    {
        // Counts the last other challenge only when it is not new, not expired and not claimed.
        // Every daily challenge is added regardless of its state.
        int numChallenges = 0;

        if (rcObjectMgr.playerSettings.OtherChallenges.Count > 0)
        {
            PlayerSettings.Challenge c = rcObjectMgr.playerSettings.OtherChallenges[rcObjectMgr.playerSettings.OtherChallenges.Count - 1];
            if (!c.IsNew && !c.HasExpired && !c.PrizeClaimed)
            {
                numChallenges++;
            }
        }

        numChallenges += this.dailyChallenges.Count;

        return numChallenges;
    }

    #endregion

    #region VersionUpgrade

    private int m_loadedProfileVersion;
    public int m_initialInstalledVersion;

    public int LoadedProfileVersion
    {
        get
        {
            return this.m_loadedProfileVersion;
        }
    }

    public int CurrentBuildProfileVersion
    {
        get
        {
            return c_SaveProfileVersionNumber;
        }
    }

    /// <summary>
    /// True for any mismatch, including an object that has loaded nothing and still holds -1.
    /// </summary>
    public bool NeedToMigrateProfile()
    {
        return this.m_loadedProfileVersion != c_SaveProfileVersionNumber;
    }

    /// <summary>
    /// True when the profile was first created under a different version, or when the stored value
    /// was missing and load_upgrade set -1.
    /// </summary>
    public bool HasUpgraded()
    {
        return this.m_initialInstalledVersion != c_SaveProfileVersionNumber;
    }

    /// <summary>
    /// Always writes the current build's version, so saving marks the profile as migrated.
    /// InitialInstalledVersion is carried forward unchanged.
    /// </summary>
    void save_upgrade(SaveProfileUtil profile)
    {
        profile.AddValue<int>("SaveProfileVersionNumber", c_SaveProfileVersionNumber);
        profile.AddValue<int>("InitialInstalledVersion", this.m_initialInstalledVersion);
    }

    /// <summary>
    /// A missing version reads as 0, so unversioned profiles migrate from the start. A missing
    /// initial version reads as -1, which makes HasUpgraded true.
    /// </summary>
    void load_upgrade(LoadProfileUtil profile)
    {
        this.m_loadedProfileVersion = profile.GetValue<int>("SaveProfileVersionNumber", c_LowestSupportedProfileVersion);
        this.m_initialInstalledVersion = profile.GetValue<int>("InitialInstalledVersion", -1);
    }

    /// <summary>
    /// Does nothing when the versions match. A loaded version of 0 or more is stepped up through
    /// doProfileMigration. A negative one, meaning nothing was loaded, re-initialises all non-core
    /// data and restarts the tutorial.
    /// </summary>
    public void MigratePlayerSettings()
    {
        if (this.m_loadedProfileVersion != c_SaveProfileVersionNumber)
        {
            if (this.m_loadedProfileVersion >= 0)
            {
                doProfileMigration(this.m_loadedProfileVersion);
            }
            else
            {
                // init everything first
                this.initialise(false);

                // we init to beginning
                rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Start);
            }
        }
    }

    // Each migration will only migrate one version, so the migration code needs to be able to call this to upgrade all the way through
    void doProfileMigration(int zOldVersion)
    {
        // A backup is made before each step, named after the version it holds, so going from version
        // 3 to 6 makes three backups (Migration_Profile3, 4 and 5).
        ProfileManager.Instance().MakeBackUp(true);

        // Instantiate migration version and call it
        int newVersion = zOldVersion + 1;
        // The class name is built as "rcMigrateFromV" + old + "ToV" + new, so version 4 becomes
        // rcMigrateFromV4ToV5. Type.GetType with a name that has no assembly qualifier searches
        // only the calling assembly and the core library, so each migrator must live there and
        // implement rcIPlayerSettingsVersionMigrator.
        string fqn = "rcMigrateFromV" + zOldVersion + "ToV" + newVersion;

        Type type = Type.GetType(fqn);
        rcIPlayerSettingsVersionMigrator migrator = (rcIPlayerSettingsVersionMigrator)Activator.CreateInstance(type);
        migrator.MigrateVersion();
        // Recorded before the full save and before the next step, so each recursive call starts
        // from the version just reached.
        this.m_loadedProfileVersion = newVersion;

        // We can do a full save now to update the local profile with the new values
        rcObjectMgr.playerSettings.DoFullRaceSaveData();

        // Recursion stops once the current build's version is reached. Going from version 3 to 6
        // runs three steps.
        if (newVersion != c_SaveProfileVersionNumber)
        {
            doProfileMigration(newVersion);
        }
    }

    #endregion

    #region SaveMisc

    public bool firstPlay;
    public GameSpeed selectedGameSpeed;
    public bool seenStage2UpgradeMessage;
    public bool seenTutorialPileup;
    public bool displayHUD;
    public bool enableMusic;
    public bool enableRumble;
    public bool hasHadFreeService;
    public string lastStaffEventKey;
    public bool IsACheater;
    public bool hasMadeIAP;
    public string recentCurrencyIAP;
    public bool IsZalneRenUser;

    public int newZalneRenGateEventsPerDay;
    public int initialZalneRenGateEvents;
    public int numZalneRenGateEventsRemaining;
    public string dateLastZalneRenGateEvent;

    public int newZalneRenFastestLapEventsPerDay;
    public int initialZalneRenFastestLapEvents;
    public int numZalneRenFastestLapEventsRemaining;
    public string dateLastZalneRenFastestLapEvent;

    public int zalneRenFastestLapTargetTimeMS;
    public int zalneRenFastestLapGoldReward;
    public bool hasGotZalneRenFastestLapReward;
    public int zalneRenSlalomChallengeGoldReward;
    public bool hasGotZalneRenSlalomChallengeLapReward;
    public bool hasPlayedZalneRenFastestLap;
    public bool hasPlayedZalneRenSlalomDragRace;
    public bool hasPlayedZalneRenSlalomChallenge;
    public bool hasPlayedSpeedway;

    public int inviteFriendFacebookReward;
    public int facebookRaceBonus;

    public int replayRaceGoldCost;
    public int replayRaceGoldCostMedium;
    public int replayRaceGoldCostHigh;
    public bool zalneRenSlalomChallengeUnlocked;

    public bool BeenToBuyCars;
    public bool BeenToCupEvent;
    public bool BeenToSponserEvent;
    public bool BeenToTimedEvent;
    public bool SeenATimedEvent;
    public bool FinishedAChampionship;

    /// <summary>
    /// Sized to NUM_CHAMPIONSHIPS + 1 by initialise_misc and filled in place by load_misc, one key
    /// per index.
    /// </summary>
    public bool[] ChampionshipsStarted;
    public bool[] PurchaseFacilityPrompted;

    public bool HasCompletedAChampionship;

    public bool DriverRatingDipped;
    public bool MechanicRatingDipped;
    public bool SponserRatingPeaked;

    public bool HasRatedApp;

    public int whatsHotNumberChecked;

    /// <summary>
    /// Set to the current time by initialise_misc. load_misc uses the current time again when the
    /// profile has no stored value.
    /// </summary>
    private DateTime firstPlayTime;
    private TimeSpan totalPlayTime;

    public bool seenPitstopTutorial;

    public int purchaseNumber;

    public int nextLoadingTipToDisplay;
    public int NUM_LOADING_TIPS;

    public List<int> nextChampsUnlocked;

    public rcFogSetter currentFogSettings;
    public bool enableDebugRun;
    public QuickRace dbgQuickRace;
    public StaffEventManager staffEventManager;
    public int lastChampPlayed;
    public bool useSurfaceShadows;
    public int backmarkerPos;
    public float mechanicRepair;
    public int userRivalNumber;
    public int baseChampionshipEfficiencyRequirement;
    public int togGearSlalomSelected;
    public int togGearSlalomMaxEvents;
    public bool doGoRaceUnlockAnimations;

    public DateTime FirstPlayTime
    {
        get
        {
            return this.firstPlayTime;
        }
        set
        {
            this.firstPlayTime = value;
        }
    }

    public TimeSpan TotalPlayTime
    {
        get
        {
            return this.totalPlayTime;
        }
        set
        {
            this.totalPlayTime = value;
        }
    }

    /// <summary>
    /// Compares yyyyMMdd strings as text, which orders fixed-width dates by date. On a later day,
    /// the remaining count is topped up to the per-day amount only if below it, so unused plays do
    /// not pile up: per-day 1 with 0 remaining becomes 1, while 2 remaining stays 2. This check
    /// changes state. Owning SlalomFinalPlayerCar allows play even with no plays left.
    /// </summary>
    public bool CanPlayZalneRenGateEvent()
    {
        string dateNow = System.DateTime.Now.ToString("yyyyMMdd");
        if (dateNow.CompareTo(rcObjectMgr.playerSettings.dateLastZalneRenGateEvent) > 0 && numZalneRenGateEventsRemaining < newZalneRenGateEventsPerDay)
        {
            numZalneRenGateEventsRemaining = newZalneRenGateEventsPerDay;
        }

        return numZalneRenGateEventsRemaining > 0 || this.DoesOwnCar(SlalomFinalPlayerCar);
    }

    /// <summary>
    /// Uses up one play without going below 0, and stamps today's date so that
    /// CanPlayZalneRenGateEvent does not top up again until a later day.
    /// </summary>
    public void PlayedZalneRenGateEvent()
    {
        string dateNow = System.DateTime.Now.ToString("yyyyMMdd");

        numZalneRenGateEventsRemaining--;
        if (numZalneRenGateEventsRemaining < 0)
        {
            numZalneRenGateEventsRemaining = 0;
        }

        rcObjectMgr.playerSettings.dateLastZalneRenGateEvent = dateNow;
    }

    /// <summary>
    /// Same top-up rule as CanPlayZalneRenGateEvent, using the fastest-lap counters. Owning
    /// FastestLapPlayerCar allows play with none left.
    /// </summary>
    public bool CanPlayZalneRenFastestLapEvent()
    {
        string dateNow = System.DateTime.Now.ToString("yyyyMMdd");
        if (dateNow.CompareTo(rcObjectMgr.playerSettings.dateLastZalneRenFastestLapEvent) > 0 && numZalneRenFastestLapEventsRemaining < newZalneRenFastestLapEventsPerDay)
        {
            numZalneRenFastestLapEventsRemaining = newZalneRenFastestLapEventsPerDay;
        }

        return numZalneRenFastestLapEventsRemaining > 0 || this.DoesOwnCar(FastestLapPlayerCar);
    }

    /// <summary>
    /// Uses up one fastest-lap play, never below 0, and stamps today's date to block a top-up until
    /// a later day.
    /// </summary>
    public void PlayedZalneRenFastestLapEvent()
    {
        string dateNow = System.DateTime.Now.ToString("yyyyMMdd");

        numZalneRenFastestLapEventsRemaining--;
        if (numZalneRenFastestLapEventsRemaining < 0)
        {
            numZalneRenFastestLapEventsRemaining = 0;
        }

        rcObjectMgr.playerSettings.dateLastZalneRenFastestLapEvent = dateNow;
    }

    /// <summary>
    /// Reads indices 10, 17, 18 and 19 of hasPlayedChampionship, which has 21 entries, plus three
    /// dedicated flags. All of them are read through rcObjectMgr.playerSettings.
    /// </summary>
    public bool HasPlayedAZalneRenEvent()
    {
        return rcObjectMgr.playerSettings.hasPlayedChampionship[10]
            || rcObjectMgr.playerSettings.hasPlayedChampionship[17]
            || rcObjectMgr.playerSettings.hasPlayedChampionship[18]
            || rcObjectMgr.playerSettings.hasPlayedChampionship[19]
            || rcObjectMgr.playerSettings.hasPlayedZalneRenFastestLap
            || rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomChallenge
            || rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomDragRace;
    }

    /// <summary>
    /// A car counts as owned when it is in the user's car collection and not listed in loanedCars,
    /// so a loaned car is not owned.
    /// </summary>
    public bool DoesOwnCar(int id)
    {
        rtmCar car = rtmGameData.Instance.cars.GetCarWithID(id);
        return (rtmGameData.Instance.user.userCars.Contains(car) && !rcObjectMgr.playerSettings.loanedCars.Contains(car.carID));
    }

    public bool HasChampBeenCompleted(rtmChampionship zChamp)
    {
        return HasChampBeenCompleted(zChamp.ChampionshipID);
    }

    /// <summary>
    /// Attempts start at 1, both in initialise_bigSave and in load_bigSave's fallbacks, so any
    /// count above 1 is treated as completed.
    /// </summary>
    public bool HasChampBeenCompleted(int zChampID)
    {
        return ( this.carChampionships[zChampID].ChampionshipAttempt > 1 );
    }

    public bool HasStartedChamp(rtmChampionship zChamp)
    {
        return HasStartedChamp(zChamp.ChampionshipID);
    }

    /// <summary>
    /// Reads the array sized in initialise_misc. Ids above NUM_CHAMPIONSHIPS fall outside it.
    /// </summary>
    public bool HasStartedChamp(int zChampID)
    {
        return ChampionshipsStarted[zChampID];
    }

    /// <summary>
    /// Sets start-of-profile values. The remaining event counts are copied from the initial counts,
    /// which the constructor must set before it calls initialise.
    /// </summary>
    void initialise_misc()
    {
        lastStaffEventKey = string.Empty;

        userRivalNumber = 98;

        firstPlayTime = System.DateTime.Now;
        ChampionshipsStarted = new bool[rtmChampionships.NUM_CHAMPIONSHIPS + 1];
        // Random.Range with int arguments excludes the upper bound, so the tip index lies from 0
        // to NUM_LOADING_TIPS - 1, which is 0 to 31 by default.
        nextLoadingTipToDisplay = UnityEngine.Random.Range(0, NUM_LOADING_TIPS);
        numZalneRenFastestLapEventsRemaining = initialZalneRenFastestLapEvents;
        numZalneRenGateEventsRemaining = initialZalneRenGateEvents;
    }

    /// <summary>
    /// Staff events write first, then each flag and counter. The number of keys for the two bool
    /// arrays follows their lengths.
    /// </summary>
    void save_misc(SaveProfileUtil profile)
    {
        rtmGameData.Instance.staffEvents.OnSaveProfileData(profile);

        profile.AddValue<bool>("firstPlay", this.firstPlay);

        profile.AddValue<int>("selectedGameSpeed", (int)this.selectedGameSpeed);

        profile.AddValue<bool>("seenStage2UpgradeMessage", this.seenStage2UpgradeMessage);

        profile.AddValue<bool>("seenTutorialPileup", this.seenTutorialPileup);

        profile.AddValue<bool>("DisplayHUD", this.displayHUD);

        profile.AddValue<bool>("enableMusic", this.enableMusic);

        profile.AddValue<bool>("enableRumble", this.enableRumble);

        profile.AddValue<bool>("hasHadFreeService", this.hasHadFreeService);

        profile.AddValue<string>("lastStaffEventKey", this.lastStaffEventKey);

        profile.AddValue<bool>("IsACheater", this.IsACheater);

        profile.AddValue<bool>("hasMadeIAP", this.hasMadeIAP);

        profile.AddValue<string>("recentCurrencyIAP", this.recentCurrencyIAP);

        profile.AddValue<bool>("IsZalneRenUser", this.IsZalneRenUser);

        profile.AddValue<int>("NewZalneRenGateEventsPerDay", this.newZalneRenGateEventsPerDay);

        profile.AddValue<int>("InitialZalneRenGateEvents", this.initialZalneRenGateEvents);

        profile.AddValue<int>("NumZalneRenGateEventsRemaining", this.numZalneRenGateEventsRemaining);

        // The gate event date is stored under "dateLastZalneRenEvent", which load_misc reads back
        // under the same key.
        profile.AddValue<string>("dateLastZalneRenEvent", this.dateLastZalneRenGateEvent);

        profile.AddValue<int>("NewZalneRenFastestLapEventsPerDay", this.newZalneRenFastestLapEventsPerDay);

        profile.AddValue<int>("InitialZalneRenFastestLapEvents", this.initialZalneRenFastestLapEvents);

        profile.AddValue<int>("NumZalneRenFastestLapEventsRemaining", this.numZalneRenFastestLapEventsRemaining);

        profile.AddValue<string>("dateLastZalneRenFastestLapEvent", this.dateLastZalneRenFastestLapEvent);

        profile.AddValue<int>("zalneRenFastestLapTargetTimeMS", this.zalneRenFastestLapTargetTimeMS);

        profile.AddValue<int>("zalneRenFastestLapGoldReward", this.zalneRenFastestLapGoldReward);

        profile.AddValue<bool>("hasGotZalneRenFastestLapReward", this.hasGotZalneRenFastestLapReward);

        profile.AddValue<int>("zalneRenSlalomChallengeGoldReward", this.zalneRenSlalomChallengeGoldReward);

        profile.AddValue<bool>("hasGotZalneRenSlalomChallengeLapReward", this.hasGotZalneRenSlalomChallengeLapReward);

        profile.AddValue<bool>("hasPlayedZalneRenFastestLap", this.hasPlayedZalneRenFastestLap);

        profile.AddValue<bool>("hasPlayedZalneRenSlalomDragRace", this.hasPlayedZalneRenSlalomDragRace);

        profile.AddValue<bool>("hasPlayedZalneRenSlalomChallenge", this.hasPlayedZalneRenSlalomChallenge);

        profile.AddValue<bool>("hasPlayedSpeedway", this.hasPlayedSpeedway);

        profile.AddValue<int>("inviteFriendFacebookReward", this.inviteFriendFacebookReward);

        profile.AddValue<int>("facebookRaceBonus", this.facebookRaceBonus);

        profile.AddValue<int>("replayRaceGoldCost", this.replayRaceGoldCost);
        profile.AddValue<int>("replayRaceGoldCostMedium", this.replayRaceGoldCostMedium);
        profile.AddValue<int>("replayRaceGoldCostHigh", this.replayRaceGoldCostHigh);
        profile.AddValue<bool>("zalneRenSlalomChallengeUnlocked", this.zalneRenSlalomChallengeUnlocked);

        profile.AddValue<bool>("BeenToBuyCars", this.BeenToBuyCars);
        profile.AddValue<bool>("BeenToCupEvent", this.BeenToCupEvent);
        profile.AddValue<bool>("BeenToSponserEvent", this.BeenToSponserEvent);
        profile.AddValue<bool>("BeenToTimedEvent", this.BeenToTimedEvent);
        profile.AddValue<bool>("SeenATimedEvent", this.SeenATimedEvent);
        profile.AddValue<bool>("FinishedAChampionship", this.FinishedAChampionship);

        // The key count follows the array length, which initialise_misc sets to NUM_CHAMPIONSHIPS
        // + 1.
        for (int i = 0; i < ChampionshipsStarted.Length; i++)
        {
            profile.AddValue<bool>("ChampionshipsStarted" + i, ChampionshipsStarted[i]);
        }

        for (int i = 0; i < PurchaseFacilityPrompted.Length; i++)
        {
            profile.AddValue<bool>("PurchaseFacilityPrompted" + i, PurchaseFacilityPrompted[i]);
        }

        profile.AddValue<bool>("HasCompletedAChampionship", this.HasCompletedAChampionship);

        profile.AddValue<bool>("DriverRatingDipped", this.DriverRatingDipped);
        profile.AddValue<bool>("MechanicRatingDipped", this.MechanicRatingDipped);
        // SponserRatingPeaked is stored under the key PlayerRatingDipped, and load_misc reads it
        // back from that same key.
        profile.AddValue<bool>("PlayerRatingDipped", this.SponserRatingPeaked);

        profile.AddValue<bool>("HasRatedApp", this.HasRatedApp);

        profile.AddValue<int>("whatsHotNumberChecked", this.whatsHotNumberChecked);

        profile.AddValue<DateTime>("firstPlayTime", this.firstPlayTime);
        profile.AddValue<TimeSpan>("totalPlayTime", this.totalPlayTime);

        profile.AddValue<bool>("seenPitstopTutorial", this.seenPitstopTutorial);

        profile.AddValue<int>("purchaseNumber", this.purchaseNumber);

        profile.AddValue<int>("nextLoadingTipToDisplay", this.nextLoadingTipToDisplay);

        SaveList<int>(profile, "nextChampsUnlocked", this.nextChampsUnlocked);
    }

    /// <summary>
    /// Mirrors save_misc. Several fallbacks are fixed literals rather than current values, so a
    /// missing key resets the field; for example, selectedGameSpeed becomes NORMAL and displayHUD
    /// becomes false.
    /// </summary>
    void load_misc(LoadProfileUtil profile)
    {
        rtmGameData.Instance.staffEvents.OnLoadProfileData(profile);

        this.firstPlay = profile.GetValue<bool>("firstPlay", true);

        this.selectedGameSpeed = (GameSpeed)profile.GetValue<int>("selectedGameSpeed", 0);

        this.seenStage2UpgradeMessage = profile.GetValue<bool>("seenStage2UpgradeMessage", false);

        this.seenTutorialPileup = profile.GetValue<bool>("seenTutorialPileup", false);

        this.displayHUD = profile.GetValue<bool>("DisplayHUD", false);

        this.enableMusic = profile.GetValue<bool>("enableMusic", true);

        this.enableRumble = profile.GetValue<bool>("enableRumble", true);

        hasHadFreeService = profile.GetValue<bool>("hasHadFreeService", false);

        this.lastStaffEventKey = profile.GetValue<string>("lastStaffEventKey", string.Empty);

        this.IsACheater = profile.GetValue<bool>("IsACheater", this.IsACheater);

        this.hasMadeIAP = profile.GetValue<bool>("hasMadeIAP", this.hasMadeIAP);

        this.recentCurrencyIAP = profile.GetValue<string>("recentCurrencyIAP", this.recentCurrencyIAP);

        this.IsZalneRenUser = profile.GetValue<bool>("IsZalneRenUser", this.IsZalneRenUser);

        this.newZalneRenGateEventsPerDay = profile.GetValue<int>("NewZalneRenGateEventsPerDay", this.newZalneRenGateEventsPerDay);
        this.initialZalneRenGateEvents = profile.GetValue<int>("InitialZalneRenGateEvents", this.initialZalneRenGateEvents);
        this.numZalneRenGateEventsRemaining = profile.GetValue<int>("NumZalneRenGateEventsRemaining", this.numZalneRenGateEventsRemaining);
        this.dateLastZalneRenGateEvent = profile.GetValue<string>("dateLastZalneRenEvent", this.dateLastZalneRenGateEvent);

        this.newZalneRenFastestLapEventsPerDay = profile.GetValue<int>("NewZalneRenFastestLapEventsPerDay", this.newZalneRenFastestLapEventsPerDay);
        this.initialZalneRenFastestLapEvents = profile.GetValue<int>("InitialZalneRenFastestLapEvents", this.initialZalneRenFastestLapEvents);
        this.numZalneRenFastestLapEventsRemaining = profile.GetValue<int>("NumZalneRenFastestLapEventsRemaining", this.numZalneRenFastestLapEventsRemaining);
        this.dateLastZalneRenFastestLapEvent = profile.GetValue<string>("dateLastZalneRenFastestLapEvent", this.dateLastZalneRenFastestLapEvent);

        this.zalneRenFastestLapTargetTimeMS = profile.GetValue<int>("zalneRenFastestLapTargetTimeMS", this.zalneRenFastestLapTargetTimeMS);

        this.zalneRenFastestLapGoldReward = profile.GetValue<int>("zalneRenFastestLapGoldReward", this.zalneRenFastestLapGoldReward);

        this.hasGotZalneRenFastestLapReward = profile.GetValue<bool>("hasGotZalneRenFastestLapReward", this.hasGotZalneRenFastestLapReward);

        this.zalneRenSlalomChallengeGoldReward = profile.GetValue<int>("zalneRenSlalomChallengeGoldReward", this.zalneRenSlalomChallengeGoldReward);

        this.hasGotZalneRenSlalomChallengeLapReward = profile.GetValue<bool>("hasGotZalneRenSlalomChallengeLapReward", this.hasGotZalneRenSlalomChallengeLapReward);

        this.hasPlayedZalneRenFastestLap = profile.GetValue<bool>("hasPlayedZalneRenFastestLap", this.hasPlayedZalneRenFastestLap);

        this.hasPlayedZalneRenSlalomDragRace = profile.GetValue<bool>("hasPlayedZalneRenSlalomDragRace", this.hasPlayedZalneRenSlalomDragRace);

        this.hasPlayedZalneRenSlalomChallenge = profile.GetValue<bool>("hasPlayedZalneRenSlalomChallenge", this.hasPlayedZalneRenSlalomChallenge);

        this.hasPlayedSpeedway = profile.GetValue<bool>("hasPlayedSpeedway", this.hasPlayedSpeedway);

        this.inviteFriendFacebookReward = profile.GetValue<int>("inviteFriendFacebookReward", this.inviteFriendFacebookReward);

        this.facebookRaceBonus = profile.GetValue<int>("facebookRaceBonus", this.facebookRaceBonus);

        this.replayRaceGoldCost = profile.GetValue<int>("replayRaceGoldCost", this.replayRaceGoldCost);
        this.replayRaceGoldCostMedium = profile.GetValue<int>("replayRaceGoldCostMedium", this.replayRaceGoldCostMedium);
        this.replayRaceGoldCostHigh = profile.GetValue<int>("replayRaceGoldCostHigh", this.replayRaceGoldCostHigh);
        this.zalneRenSlalomChallengeUnlocked = profile.GetValue<bool>("zalneRenSlalomChallengeUnlocked", this.zalneRenSlalomChallengeUnlocked);

        this.BeenToBuyCars = profile.GetValue<bool>("BeenToBuyCars", false);
        this.BeenToCupEvent = profile.GetValue<bool>("BeenToCupEvent", false);
        this.BeenToSponserEvent = profile.GetValue<bool>("BeenToSponserEvent", false);
        this.BeenToTimedEvent = profile.GetValue<bool>("BeenToTimedEvent", false);
        this.SeenATimedEvent = profile.GetValue<bool>("SeenATimedEvent", false);
        this.FinishedAChampionship = profile.GetValue<bool>("FinishedAChampionship", false);

        // Both arrays are filled in place, so their current lengths decide which indexed keys are
        // read.
        for (int i = 0; i < ChampionshipsStarted.Length; i++)
        {
            ChampionshipsStarted[i] = profile.GetValue<bool>("ChampionshipsStarted" + i, false);
        }

        for (int i = 0; i < PurchaseFacilityPrompted.Length; i++)
        {
            PurchaseFacilityPrompted[i] = profile.GetValue<bool>("PurchaseFacilityPrompted" + i, false);
        }

        this.HasCompletedAChampionship = profile.GetValue<bool>("HasCompletedAChampionship", false);

        this.DriverRatingDipped = profile.GetValue<bool>("DriverRatingDipped", false);
        this.MechanicRatingDipped = profile.GetValue<bool>("MechanicRatingDipped", false);
        this.SponserRatingPeaked = profile.GetValue<bool>("PlayerRatingDipped", false);

        this.HasRatedApp = profile.GetValue<bool>("HasRatedApp", false);

        this.whatsHotNumberChecked = profile.GetValue<int>("whatsHotNumberChecked", this.whatsHotNumberChecked);

        this.firstPlayTime = profile.GetValue<DateTime>("firstPlayTime", System.DateTime.Now);
        this.totalPlayTime = profile.GetValue<TimeSpan>("totalPlayTime", System.TimeSpan.FromTicks(0));

        this.seenPitstopTutorial = profile.GetValue<bool>("seenPitstopTutorial", this.seenPitstopTutorial);

        this.purchaseNumber = profile.GetValue<int>("purchaseNumber", 0);

        this.nextLoadingTipToDisplay = profile.GetValue<int>("nextLoadingTipToDisplay", 0);

        LoadList<int>(profile, "nextChampsUnlocked", this.nextChampsUnlocked, -1);
    }
    #endregion
        
    #region RaceHistory
    void initialise_raceHistory()
    {
    }

    /// <summary>
    /// Writes the entry count, then each entry's fields under "NumRaceHistoryEntry" + index + field
    /// name.
    /// </summary>
    void save_raceHistory(SaveProfileUtil profile)
    {
        profile.AddValue<int>("NumRaceHistoryEntries", raceHistory.Count);
        for (int i = 0; i < raceHistory.Count; i++)
        {
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "numTimesDrivingStyleChanged", raceHistory[i].numTimesDrivingStyleChanged);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "numPitstops", raceHistory[i].numPitstops);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "numManualPitstops", raceHistory[i].numManualPitstops);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "numMissedOvertakes", raceHistory[i].numMissedOvertakes);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "driverPar", raceHistory[i].driverPar);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "mechanicPar", raceHistory[i].mechanicPar);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "sponsorPar", raceHistory[i].sponsorPar);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "driverXPGain", raceHistory[i].driverXPGain);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "mechanicXPGain", raceHistory[i].mechanicXPGain);
            profile.AddValue<int>("NumRaceHistoryEntry" + i + "sponsorXPGain", raceHistory[i].sponsorXPGain);
            profile.AddValue<bool>("NumRaceHistoryEntry" + i + "didFinishRace", raceHistory[i].didFinishRace);
        }
    }

    /// <summary>
    /// A missing entry count gives an empty history. Missing fields load as 0, except
    /// didFinishRace, which loads as true.
    /// </summary>
    void load_raceHistory(LoadProfileUtil profile)
    {
        raceHistory.Clear();
        int numEntries = profile.GetValue<int>("NumRaceHistoryEntries", 0);
        for (int i = 0; i < numEntries; i++)
        {
            RaceHistory temp = new RaceHistory();
            temp.numTimesDrivingStyleChanged = profile.GetValue<int>("NumRaceHistoryEntry" + i + "numTimesDrivingStyleChanged", 0);
            temp.numPitstops = profile.GetValue<int>("NumRaceHistoryEntry" + i + "numPitstops", 0);
            temp.numManualPitstops = profile.GetValue<int>("NumRaceHistoryEntry" + i + "numManualPitstops", 0);
            temp.numMissedOvertakes = profile.GetValue<int>("NumRaceHistoryEntry" + i + "numMissedOvertakes", 0);
            temp.driverPar = profile.GetValue<int>("NumRaceHistoryEntry" + i + "driverPar", 0);
            temp.mechanicPar = profile.GetValue<int>("NumRaceHistoryEntry" + i + "mechanicPar", 0);
            temp.sponsorPar = profile.GetValue<int>("NumRaceHistoryEntry" + i + "sponsorPar", 0);
            temp.driverXPGain = profile.GetValue<int>("NumRaceHistoryEntry" + i + "driverXPGain", 0);
            temp.mechanicXPGain = profile.GetValue<int>("NumRaceHistoryEntry" + i + "mechanicXPGain", 0);
            temp.sponsorXPGain = profile.GetValue<int>("NumRaceHistoryEntry" + i + "sponsorXPGain", 0);
            temp.didFinishRace = profile.GetValue<bool>("NumRaceHistoryEntry" + i + "didFinishRace", true);
            raceHistory.Add(temp);
        }
    }

    /// <summary>
    /// Resets the per-race counters and sets each staff par to that staff member's active level
    /// minus the active championship's staff XP. Before the tutorial championship is complete, the
    /// subtraction is 0, so the par equals the level. Example: driver level 8 against ChampStaffXP
    /// 5 gives a driver par of 3.
    /// </summary>
    public void StartedARace()
    {
        raceFinishingPos = -1;
        numTimesDrivingStyleChangedThisRace = 0;
        numTimesPittedThisRace = 0;
        numTimesManualPittedThisRace = 0;
        numTimesMissedOvertakeThisRace = 0;

        int activeChampionshipStaffXP = rcTutorialController.Instance().IsTutorialChampionshipComplete() ? rtmGameData.Instance.ActiveChampionship.ChampStaffXP : 0;

        this.driverParThisRace = rtmGameData.Instance.GetCurrentDriver().GetActiveLevel() - activeChampionshipStaffXP;
        this.mechanicParThisRace = rtmGameData.Instance.GetCurrentMechanic().GetActiveLevel() - activeChampionshipStaffXP;
        this.sponsorParThisRace = rtmGameData.Instance.GetSponsor().GetActiveLevel() - activeChampionshipStaffXP;

        this.driverXPGainThisRace = 0;
        this.mechanicXPGainThisRace = 0;
        this.sponsorXPGainThisRace = 0;

        this.didFinishThisRace = false;
    }

    /// <summary>
    /// Copies the per-race counters into a new entry and keeps only the newest NUM_RACES_TO_TRACK
    /// entries, so adding a sixth drops the oldest. It does not reset the counters; StartedARace
    /// does that.
    /// </summary>
    public void FinishedARace()
    {
        RaceHistory entry = new RaceHistory();

        entry.playerPos = this.raceFinishingPos;
        entry.numTimesDrivingStyleChanged = numTimesDrivingStyleChangedThisRace;
        entry.numPitstops = numTimesPittedThisRace;
        entry.numManualPitstops = numTimesManualPittedThisRace;
        entry.numMissedOvertakes = numTimesMissedOvertakeThisRace;
        entry.driverPar = driverParThisRace;
        entry.mechanicPar = mechanicParThisRace;
        entry.sponsorPar = sponsorParThisRace;
        entry.driverXPGain = driverXPGainThisRace;
        entry.mechanicXPGain = mechanicXPGainThisRace;
        entry.sponsorXPGain = sponsorXPGainThisRace;
        entry.didFinishRace = didFinishThisRace;

        raceHistory.Add(entry);
        if (raceHistory.Count > NUM_RACES_TO_TRACK)
        {
            raceHistory.RemoveAt(0);
        }
    }

    #endregion

    #region Social

    /// <summary>
    /// Separate from the lower-case loggedIntoFacebook, which is the field save_social stores.
    /// </summary>
    public bool LoggedIntoFacebook;
    public bool likesRTMFacebook;
    public rcSponsorshipEvents.SpecialEvent specialEvent;
    public List<string> beatFriendsIDs;
    public List<string> beatFriendsRequestIDs;

    /// <summary>
    /// Ignores an id that is already listed. numFriendsInvited is not changed here.
    /// </summary>
    public void AddInvitedFriendId(string id)
    {
        if (!this.friendIdsInvited.Contains(id))
        {
            this.friendIdsInvited.Add(id);
        }
    }

    /// <summary>
    /// Set to false by initialise_social and not written by save_social.
    /// </summary>
    public bool isLoggedInToGameServices = false;

    /// <summary>
    /// Fills the five win-detail slots with blank entries, which save_social writes as text.
    /// </summary>
    void initialise_social()
    {
        isLoggedInToGameServices = false;

        for (int i = 0; i < 5; i++)
        {
            ChampionshipWinDetails[i] = new TournamentHighScore();
        }
    }

    /// <summary>
    /// Win details are written as FacebookString text for all five slots. Corner times are stored
    /// under the key BestFastestLapTimesMS even though the field is bestFastestCornerTimesMS;
    /// load_social reads the same key.
    /// </summary>
    void save_social(SaveProfileUtil profile)
    {
        profile.AddValue<bool>("PremiumCarsExplained", this.PremiumCarsExplained);

        profile.AddValue<bool>("HasLoggedIntoFacebook", loggedIntoFacebook);
        profile.AddValue<int>("NumFacebookLogins", numFacebookLogins);

        profile.AddValue<int>("specialEventProgress", specialEventProgress);

        profile.AddValue<int>("challengeWins", challengeWins);
        profile.AddValue<int>("challengeLoses", challengeLoses);
        profile.AddValue<string>("winLoseFacebookID", winLoseFacebookID);

        for (int i = 0; i < 5; i++)
        {
            profile.AddValue<string>("ChampionshipWinDetails" + i, ChampionshipWinDetails[i].FacebookString());
        }

        profile.AddValue<bool>("hasSeenRandomVideo", hasSeenRandomVideo);
        profile.AddValue<int>("numRewardAdvertsSeen", numRewardAdvertsSeen);

        profile.AddValue<long>("BestPitstopTime", bestPitstopTime);
        profile.AddValue<long>("BestGatesTimeMS", bestGatesTimeMS);
        SaveList<long>(profile, "BestFastestLapTimesMS", bestFastestCornerTimesMS);
        SaveList<long>(profile, "BestTotalLapTimeAtCornerMS", bestTotalLapTimeAtCornerMS);
        profile.AddValue<long>("BestFastestLapTotalTimeMS", bestFastestLapTotalTimeMS);
        profile.AddValue<long>("BestFastestLapTimeMS", bestFastestLapTimeMS);
        profile.AddValue<long>("bestFastestLapCompetitionTimeMS", bestFastestLapCompetitionTimeMS);
        profile.AddValue<DateTime>("bestFastestLapCompetitionTimeDateTime", bestFastestLapCompetitionTimeDateTime);
        profile.AddValue<long>("BestFuelTime", bestFuelTime);

        profile.AddValue<int>("numFriendsInvited", numFriendsInvited);
        SaveList<string>(profile, "friendIdsInvited", friendIdsInvited);
    }

    /// <summary>
    /// Win details are replaced only where the stored string is non-empty, so a blank slot keeps
    /// whatever is in memory.
    /// </summary>
    void load_social(LoadProfileUtil profile)
    {
        PremiumCarsExplained = profile.GetValue<bool>("PremiumCarsExplained", false);

        loggedIntoFacebook = profile.GetValue<bool>("HasLoggedIntoFacebook", false);
        numFacebookLogins = profile.GetValue<int>("NumFacebookLogins", 0);
        specialEventProgress = profile.GetValue<int>("specialEventProgress", 0);

        challengeWins = profile.GetValue<int>("challengeWins", challengeWins);
        challengeLoses = profile.GetValue<int>("challengeLoses", challengeLoses);

        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS + 1; i++)
        {
            string details = profile.GetValue<string>("ChampionshipWinDetails" + i, string.Empty);
            if (!string.IsNullOrEmpty(details))
            {
                ChampionshipWinDetails[i] = new TournamentHighScore(details);
            }
        }

        hasSeenRandomVideo = profile.GetValue<bool>("hasSeenRandomVideo", hasSeenRandomVideo);
        numRewardAdvertsSeen = profile.GetValue<int>("numRewardAdvertsSeen", 0);

        bestPitstopTime = profile.GetValue<long>("BestPitstopTime", 0);
        bestGatesTimeMS = profile.GetValue<long>("BestGatesTimeMS", 0);
        LoadList<long>(profile, "BestFastestLapTimesMS", this.bestFastestCornerTimesMS, 0);
        LoadList<long>(profile, "BestTotalLapTimeAtCornerMS", this.bestTotalLapTimeAtCornerMS, 0);
        bestFastestLapTotalTimeMS = profile.GetValue<long>("BestFastestLapTotalTimeMS", 0);
        bestFastestLapTimeMS = profile.GetValue<long>("BestFastestLapTimeMS", 0);
        bestFastestLapCompetitionTimeMS = profile.GetValue<long>("bestFastestLapCompetitionTimeMS", 0);
        bestFastestLapCompetitionTimeDateTime = profile.GetValue<DateTime>("bestFastestLapCompetitionTimeDateTime", bestFastestLapCompetitionTimeDateTime);
        bestFuelTime = profile.GetValue<long>("BestFuelTime", 0);

        numFriendsInvited = profile.GetValue<int>("numFriendsInvited", numFriendsInvited);
        LoadList<string>(profile, "friendIdsInvited", friendIdsInvited, string.Empty);
    }

    #endregion
        
    #region FacebookMethodGetters

    /// <summary>
    /// Returns the live list, so callers see and can change the stored entries directly.
    /// </summary>
    public List<string> FacebookPermissionsRefused
    {
        get
        {
            return this.facebookPermissionsRefused;
        }
    }

    /// <summary>
    /// Adds the permission only if it is not already listed, so the list holds each permission at
    /// most once.
    /// </summary>
    public void AddRefusedFacebookPermission(string permission)
    {
        if (!this.facebookPermissionsRefused.Contains(permission))
        {
            this.facebookPermissionsRefused.Add(permission);
        }
    }

    /// <summary>
    /// Removes one occurrence. A permission that is not listed is ignored by List.Remove.
    /// </summary>
    public void RemoveRefusedFacebookPermission(string permission)
    {
        this.facebookPermissionsRefused.Remove(permission);
    }

    public void ClearRefusedFacebookPermissions()
    {
        this.facebookPermissionsRefused.Clear();
    }

    public List<string> FacebookActionsInProgress
    {
        get
        {
            return this.facebookActionsInProgress;
        }
    }

    /// <summary>
    /// Stores the action's save string rather than the action object. Adding the same action twice
    /// keeps both strings.
    /// </summary>
    public void AddFacebookAction(rcFacebookAction newAction)
    {
        this.facebookActionsInProgress.Add(newAction.GetSaveString());
    }

    /// <summary>
    /// Matches by save string and removes only the first match. Other identical strings stay
    /// queued.
    /// </summary>
    public void RemoveFacebookAction(rcFacebookAction oldAction)
    {
        string savedStr = oldAction.GetSaveString();

        if (this.facebookActionsInProgress != null)
        {
            for (int i = 0; i < this.facebookActionsInProgress.Count; i++)
            {
                if (this.facebookActionsInProgress[i] == savedStr)
                {
                    this.facebookActionsInProgress.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Matches a substring against each stored save string, so a short argument can match several
    /// different actions.
    /// </summary>
    public bool IsFacebookActionQueued(string containingString)
    {
        foreach (var action in this.facebookActionsInProgress)
        {
            if (action.Contains(containingString))
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region UserData

    #region Save/Load

    // Replacements for playerSettings.userData
    public int userID;
    public string userName;
    public string userFbuid;

    public DateTime userStaminaLastRegen;

    public int userXP;
    public int userSelectedCarID;
    public int userCarNumber;

    public int activeChampionshipId;

    /// <summary>
    /// Fixed at 21 entries, matching the 21-key loops in save_userData and load_userData and the
    /// indices read by HasPlayedAZalneRenEvent.
    /// </summary>
    public List<bool> hasPlayedChampionship;

    public string teamName;
    public string starDriver;
    public string starMechanic;
    public int driverID;
    public int mechanicID;
    public int sponsorID;
    public bool sponsorActive;

    public int activeDriverXP;
    public int activeMechanicXP;
    public int activeSponsorXP;

    private int numFacilitiesUnlocked;

    /// <summary>
    /// -1 means no last-play timestamp, both as the initial value and as load_userData's fallback.
    /// </summary>
    public long lastPlayTimeStamp;

    /// <summary>
    /// The temporary XP fields start as copies of the loaded values in load_userData.
    /// </summary>
    public float preRaceRepairState;
    public int tempDriverXp;
    public int tempMechanicXp;
    public int tempSponsorXp;
    public int userTempXP;

    /// <summary>
    /// Sets default staff and car ids and replaces the car, garage, facility and delivery
    /// collections with new empty ones. It also replaces carChampionships, so it must run before
    /// initialise_bigSave, which fills that list.
    /// </summary>
    void initialise_userData()
    {
        userStaminaLastRegen = System.DateTime.Now;

        teamName = Localization.Get("TEAM_NAME_DEFAULT");

        userSelectedCarID = 0;
        driverID = 9;
        mechanicID = 1;

        sponsorID = 12;
        sponsorActive = true;

        activeDriverXP = 0;
        activeMechanicXP = 0;
        activeSponsorXP = 0;

        userCarNumber = 7;

        loanedCars = new List<int>();
        userGarage = new List<int>();
        userGaragePaintJobs = new List<int>();
        userGarageBoughtPaintJobs = new List<List<int>>();

        userCarsUpgrades = new rtmUserCarsUpgrades();
        carDictionarySetup = false;

        carRepairStateDictionary = new Dictionary<rtmCar, float>();

        FacilitiesUnlocked = new List<rcFacilitiesUnlocked>();
        carUpgradesDelivery = new List<rcScreen_Upgrades.UpgradeDeliveryInfo>();

        carChampionships = new List<PlayerSettings.CarChampionshipInfo>();

        lastPlayTimeStamp = -1;

        // Appends 21 slots, matching the fixed 21-key loops in save_userData and load_userData.
        for (int i = 0; i < 21; i++)
        {
            hasPlayedChampionship.Add(false);
        }
    }

    /// <summary>
    /// Writes ids, staff, the garage and its paint jobs, per-car upgrades and repair states,
    /// pending deliveries, facilities and the last-play stamp. load_userData reads the same keys in
    /// the same groups.
    /// </summary>
    void save_userData(SaveProfileUtil profile)
    {
        profile.AddValue<int>("userID", userID);
        profile.AddValue<string>("userName", userName);
        profile.AddValue<string>("userFbuid", userFbuid);

        profile.AddValue<System.DateTime>("userStaminaLastRegen", userStaminaLastRegen);

        profile.AddValue<float>("userXP", userXP);
        profile.AddValue<int>("userSelectedCarID", userSelectedCarID);
        profile.AddValue<int>("userCarNumber", userCarNumber);

        profile.AddValue<int>("activeChampionshipId", activeChampionshipId);

        for (int i = 0; i < 21; i++)
        {
            profile.AddValue<bool>("hasPlayedChampionship" + i, hasPlayedChampionship[i]);
        }

        profile.AddValue<string>("TeamName", teamName);

        profile.AddValue<string>("starDriver", starDriver);
        profile.AddValue<string>("starMechanic", starMechanic);

        profile.AddValue<int>("driverID", driverID);
        profile.AddValue<int>("mechanicID", mechanicID);
        profile.AddValue<int>("sponsorID", sponsorID);
        profile.AddValue<bool>("sponsorActive", sponsorActive);

        profile.AddValue<int>("activeDriverLevel", activeDriverXP);
        profile.AddValue<int>("activeMechanicLevel", activeMechanicXP);
        profile.AddValue<int>("activeSponsorLevel", activeSponsorXP);

        profile.AddValue<int>("NumberLoanedItems", loanedCars.Count);
        for (int i = 0; i < loanedCars.Count; i++)
        {
            profile.AddValue<int>("LoanedItem" + i, loanedCars[i]);
        }

        // NumberGarageItems is written after the per-item keys. The paint-job lists have no outer
        // count of their own, because load_userData reads them using the garage count, so the
        // three garage lists must line up index for index.
        int numGarageItems = 0;

        numGarageItems = userGarage.Count;

        for (int i = 0; i < numGarageItems; i++)
        {
            profile.AddValue<int>("GarageItem" + i, userGarage[i]);
        }

        for (int i = 0; i < userGaragePaintJobs.Count; i++)
        {
            profile.AddValue<int>("GarageItemPaintJobs" + i, userGaragePaintJobs[i]);
        }

        for (int i = 0; i < userGarageBoughtPaintJobs.Count; i++)
        {
            profile.AddValue<int>("NumberBoughtPaintJobs_" + i, userGarageBoughtPaintJobs[i].Count);
            for (int j = 0; j < userGarageBoughtPaintJobs[i].Count; j++)
            {
                profile.AddValue<int>("GarageItemBoughtPaintJobs_" + i + "_" + j, userGarageBoughtPaintJobs[i][j]);
            }
        }

        // Set before writing, so any profile saved from here on is loaded through
        // addExistingCarUpgrades rather than the default-upgrade path.
        carDictionarySetup = true;
        profile.AddValue<int>("NumberGarageItems", numGarageItems);

        saveExistingCarUpgrades(profile, numGarageItems);
        userCarsUpgrades.Save(profile);
        profile.AddValue<bool>("CarDictionarySetup", carDictionarySetup);

        // Delivery keys combine the car's position in GetCarList with the upgrade name, so that
        // list must be in the same order when the profile is loaded. A 0 is written for upgrades
        // that are not awaiting delivery.
        List<rtmCar> carList = rtmGameData.Instance.cars.GetCarList();
        for (int numCars = 0; numCars < carList.Count; numCars++)
        {
            foreach (var upgrade in carList[numCars].carUpgradesDictionary)
            {
                profile.AddValue<long>("UpgradeDelivery" + numCars + upgrade.Key, CarUpgradeWaitingDelivery(upgrade.Key, carList[numCars].carID));
            }
        }

        int numFacilities = FacilitiesUnlocked.Count;
        profile.AddValue<int>("NumberFacilitiesUnlocked", numFacilities);
        for (int i = 0; i < numFacilities; i++)
        {
            // Refreshes each facility's bonus from current game data before saving it, whenever
            // game data supplies one.
            rcUserBonus facilityBonus = rtmGameData.Instance.GetUserFacilityBonus(FacilitiesUnlocked[i].FacilityType);
            if (facilityBonus != null)
            {
                FacilitiesUnlocked[i].FacilityBonus = facilityBonus;
            }
            FacilitiesUnlocked[i].Save(profile, i);
        }

        profile.AddValue<long>("LastPlayTimeStamp", lastPlayTimeStamp);
    }

    /// <summary>
    /// Rebuilds the user's ids, staff, garage, upgrades, deliveries and facilities. Some
    /// missing-key fallbacks differ from initialise_userData's values: driver 1 rather than 9, and
    /// sponsor 14 rather than 12. userCarNumber is always set to 7 whatever was saved.
    /// </summary>
    void load_userData(LoadProfileUtil profile)
    {
        userID = profile.GetValue<int>("userID", 0);
        userName = profile.GetValue<string>("userName", string.Empty);
        userFbuid = profile.GetValue<string>("userFbuid", string.Empty);

        userStaminaLastRegen = profile.GetValue<System.DateTime>("userStaminaLastRegen", System.DateTime.Now);

        userXP = profile.GetValue<int>("userXP", 0);
        userTempXP = userXP;

        userSelectedCarID = profile.GetValue<int>("userSelectedCarID", 0);
        userCarNumber = 7;

        activeChampionshipId = profile.GetValue<int>("activeChampionshipId", activeChampionshipId);

        // A list with fewer than 21 entries is padded with the loaded values instead of being
        // indexed past its end.
        for (int i = 0; i < 21; i++)
        {
            bool hasPlayed = profile.GetValue<bool>("hasPlayedChampionship" + i, false);
            if (i < hasPlayedChampionship.Count)
                hasPlayedChampionship[i] = hasPlayed;
            else
                hasPlayedChampionship.Add(hasPlayed);
        }

        teamName = profile.GetValue<string>("TeamName", string.Empty);

        driverID = profile.GetValue<int>("driverID", 1);
        // Id 99 marks a star driver whose name is stored separately. The drivers are reloaded
        // after that name is read.
        if (driverID == 99)
        {
            starDriver = profile.GetValue<string>("starDriver", string.Empty);
            rtmGameData.Instance.ReloadDrivers();
        }

        mechanicID = profile.GetValue<int>("mechanicID", 1);
        // Same star-staff rule for mechanics: id 99 reads the stored name and reloads the
        // mechanics.
        if (mechanicID == 99)
        {
            starMechanic = profile.GetValue<string>("starMechanic", string.Empty);
            rtmGameData.Instance.ReloadMechanics();
        }

        sponsorID = profile.GetValue<int>("sponsorID", 14);
        sponsorActive = profile.GetValue<bool>("sponsorActive", true);

        activeDriverXP = profile.GetValue<int>("activeDriverLevel", 0);
        tempDriverXp = activeDriverXP;

        activeMechanicXP = profile.GetValue<int>("activeMechanicLevel", 0);
        tempMechanicXp = activeMechanicXP;

        activeSponsorXP = profile.GetValue<int>("activeSponsorLevel", 0);
        tempSponsorXp = activeSponsorXP;

        loanedCars.Clear();
        int numLoanedItems = profile.GetValue<int>("NumberLoanedItems", 0);
        for (int i = 0; i < numLoanedItems; i++)
        {
            // Uses the GetValue overload without a fallback, once for each loaned item counted.
            loanedCars.Add(profile.GetValue<int>("LoanedItem" + i));
        }

        userGarage.Clear();
        int numGarageItems = profile.GetValue<int>("NumberGarageItems", 0);

        for (int i = 0; i < numGarageItems; i++)
        {
            userGarage.Add(profile.GetValue<int>("GarageItem" + i));
        }

        userGaragePaintJobs.Clear();

        // Paint-job lists are read using the garage count, matching how save_userData writes them.
        for (int i = 0; i < numGarageItems; i++)
        {
            userGaragePaintJobs.Add(profile.GetValue<int>("GarageItemPaintJobs" + i, 0));
        }

        userGarageBoughtPaintJobs.Clear();

        for (int i = 0; i < numGarageItems; i++)
        {
            userGarageBoughtPaintJobs.Add(new List<int>());
            int tempCount = profile.GetValue<int>("NumberBoughtPaintJobs_" + i, 0);
            for (int j = 0; j < tempCount; j++)
            {
                userGarageBoughtPaintJobs[i].Add(profile.GetValue<int>("GarageItemBoughtPaintJobs_" + i + "_" + j, 0));
            }
        }

        carDictionarySetup = profile.GetValue<bool>("CarDictionarySetup", carDictionarySetup);
        //load car state
        int checkRun;
        checkRun = rtmGameData.Instance.cars.GetCarList().Count;
        // When carDictionarySetup is set, each pass calls addExistingCarUpgrades, which itself
        // walks every car; since entries are added only for ids not yet present, later passes
        // leave the upgrade dictionary as the first pass filled it. Otherwise index a gets default
        // upgrades stored under the id a.
        for (int a = 0; a < checkRun; a++)
        {
            if (carDictionarySetup == true)
            {
                addExistingCarUpgrades(profile, userGarage.Count);
            }
            else
            {
                addDefaultCarUpgrades(a); // new dictionary item on the fly using the default table name
            }
        }

        rtmGameData.Instance.cars.LoadUpgrades();

        userCarsUpgrades.Load(profile);

        List<rtmCar> carList;
        carList = rtmGameData.Instance.cars.GetCarList();

        // Only nonzero stored timestamps become pending deliveries, because 0 means nothing was
        // waiting.
        for (int numCars = 0; numCars < carList.Count; numCars++)
        {
            foreach (var upgrade in carList[numCars].carUpgradesDictionary)
            {
                long upgradeTimeStamp = profile.GetValue<long>("UpgradeDelivery" + numCars + upgrade.Key, 0);
                if (upgradeTimeStamp != 0)
                {
                    rcScreen_Upgrades.UpgradeDeliveryInfo newInfo = new rcScreen_Upgrades.UpgradeDeliveryInfo();
                    newInfo.CarID = carList[numCars].carID;
                    newInfo.UpgradeID = upgrade.Key;
                    newInfo.UpgradeTimeStamp = upgradeTimeStamp;
                    newInfo.isFreeSkip = false;
                    carUpgradesDelivery.Add(newInfo);
                }
            }
        }

        int numFacilities = profile.GetValue<int>("NumberFacilitiesUnlocked", 0);

        for (int i = 0; i < numFacilities; i++)
        {
            // Each facility starts as type NONE and takes its real data from Load.
            rcFacilitiesUnlocked loadedFacility = new rcFacilitiesUnlocked(rcFacility.FacilityType.NONE);
            loadedFacility.Load(profile, i);

            if (!this.FacilitiesUnlocked.Contains(loadedFacility))
            {
                this.FacilitiesUnlocked.Add(loadedFacility);
            }

            // Apply any bonuses here, must be done based on actual facility data rather than per champ
            // this ensures that active manufacturer doesn't mess things up
            if (loadedFacility.FacilityBonus.BonusCategory != rcUserBonus.Category.NONE)
            {
                rtmGameData.Instance.AddUserBonus(loadedFacility.FacilityBonus);
            }
        }

        // -1 is the fallback when no last-play stamp was stored.
        lastPlayTimeStamp = profile.GetValue<long>("LastPlayTimeStamp", -1);
    }

    #endregion Save/Load
    #endregion
    
    #region PlayerCars
    #region Conveniance Methods
    public bool IsPlayerCarLoaned()
    {
        return (loanedCars.Contains(rtmGameData.Instance.GetUserCurrentCarID()));
    }

    public bool IsCarLoaned(int id)
    {
        return (loanedCars.Contains(id));
    }
    #endregion

    // Replacements for playerSettings.UserCars and UserGarage
    public List<int> loanedCars;//normal collection{} would do...
    public List<int> userGarage; //IDs of the cars bought
    public List<int> userGaragePaintJobs; //Currently used paintjobs for these cars
    public List<List<int>> userGarageBoughtPaintJobs; //Paint jobs already bought for these cars
    /// <summary>
    /// Maps a car id to its level for each upgrade. The methods below add entries only and never
    /// replace an existing car's entry.
    /// </summary>
    public Dictionary<int, Dictionary<rcCarUpgradeButton.UpgradeID, int>> carUpgradesDictionary;
    public rtmUserCarsUpgrades userCarsUpgrades; //used for appwarp

    /// <summary>
    /// Keyed by car object. A car without an entry counts as fully repaired (1.0) in
    /// GetCarRepairState.
    /// </summary>
    Dictionary<rtmCar, float> carRepairStateDictionary;
    #endregion PlayerCars

    #region Facilities

    public List<rcFacilitiesUnlocked> FacilitiesUnlocked;
    public List<rcScreen_Upgrades.UpgradeDeliveryInfo> carUpgradesDelivery;
    /// <summary>
    /// False until the first save_userData sets and stores it. load_userData uses it to choose
    /// between stored upgrades and defaults.
    /// </summary>
    bool carDictionarySetup = false;
    #endregion

    #region CarStateMethods
    public float GetCarRepairState(rtmCar car)
    {
        float state = 1.0f;
        if (this.carRepairStateDictionary.ContainsKey(car))
        {
            state = this.carRepairStateDictionary[car];
        }

        return state;
    }

    /// <summary>
    /// Adds the entry or replaces an existing one for the same car.
    /// </summary>
    public void SetCarRepairState(rtmCar car, float newState)
    {
        this.carRepairStateDictionary[car] = newState;
    }

    /// <summary>
    /// Returns the first matching delivery's timestamp, or 0 when none is pending. save_userData
    /// relies on 0 meaning no delivery.
    /// </summary>
    public long CarUpgradeWaitingDelivery(rcCarUpgradeButton.UpgradeID upgrade, int carID)
    {
        foreach (rcScreen_Upgrades.UpgradeDeliveryInfo info in carUpgradesDelivery)
        {
            if (info.UpgradeID == upgrade && info.CarID == carID)
                return info.UpgradeTimeStamp;
        }
        return 0;
    }

    #endregion

    #region CarDictionaryMethods
    /// <summary>
    /// Gives the id level 1 in all twelve upgrades. Dictionary.Add throws if the id already has an
    /// entry, so it is only safe to call for ids not yet present.
    /// </summary>
    void addDefaultCarUpgrades(int carID)
    {
        Dictionary<rcCarUpgradeButton.UpgradeID, int> carUDefaults = new Dictionary<rcCarUpgradeButton.UpgradeID, int>();

        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER01, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER02, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER03, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER04, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING01, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING02, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING03, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING04, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY01, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY02, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03, 1);
        carUDefaults.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY04, 1);

        this.carUpgradesDictionary.Add(carID, carUDefaults);
    }

    /// <summary>
    /// For each car in GetCarList, writes a level for each upgrade value 1 to 12 under the car's
    /// list index plus the upgrade name, using level 1 for upgrades the car lacks. Those defaults
    /// are also recorded for cars with no entry in carUpgradesDictionary, and any default triggers
    /// LoadUpgrades afterwards. Repair state is saved only for cars that have an entry.
    /// </summary>
    void saveExistingCarUpgrades(SaveProfileUtil profile, int numToSave)
    {
        bool addedMissingUpgrade = false;
        int carIndex = 0;

        foreach (rtmCar car in rtmGameData.Instance.cars.GetCarList())
        {
            Dictionary<rcCarUpgradeButton.UpgradeID, int> tempDict = new Dictionary<rcCarUpgradeButton.UpgradeID, int>();

            for (int upgradeIndex = 1; upgradeIndex <= 12; upgradeIndex++)
            {
                rcCarUpgradeButton.UpgradeID upgrade = (rcCarUpgradeButton.UpgradeID)upgradeIndex;

                if (car.carUpgradesDictionary.ContainsKey(upgrade))
                {
                    // Concatenating the enum produces its name, so the key for the first car is
                    // "0" followed by the upgrade's name.
                    profile.AddValue<int>(carIndex.ToString() + upgrade, car.carUpgradesDictionary[upgrade]);
                }
                else
                {
                    // the key didnt exist, so add it, push to default container
                    addedMissingUpgrade = true;
                    profile.AddValue<int>(carIndex.ToString() + upgrade, 1);
                    tempDict.Add(upgrade, 1);
                }
            }

            // An existing entry for the car is never replaced, even when defaults were added for
            // it above.
            if (!this.carUpgradesDictionary.ContainsKey(car.carID))
            {
                this.carUpgradesDictionary.Add(car.carID, tempDict);
            }

            if (carRepairStateDictionary.ContainsKey(car))
            {
                profile.AddValue<float>("Carstate" + car.carID, carRepairStateDictionary[car]);
            }

            carIndex += 1;
        }

        if (addedMissingUpgrade)
        {
            rtmGameData.Instance.cars.LoadUpgrades();
        }
    }

    /// <summary>
    /// Reads twelve levels per car with 1 as the fallback, adding them only for car ids not yet in
    /// carUpgradesDictionary. Each car's repair state is set from the profile, or 1.0 when absent.
    /// It ends by blanking the five ChampionshipWinDetails slots, which load_social refills later
    /// in OnLoadProfileData.
    /// </summary>
    void addExistingCarUpgrades(LoadProfileUtil profile, int numToLoad)
    {
        int carIndex = 0;

        foreach (rtmCar car in rtmGameData.Instance.cars.GetCarList())
        {
            Dictionary<rcCarUpgradeButton.UpgradeID, int> tempDict = new Dictionary<rcCarUpgradeButton.UpgradeID, int>();
            for (int j = 1; j <= 12; j++)
            {
                // LOAD OR SET DEFAULTS FROM ENUMERABLES
                rcCarUpgradeButton.UpgradeID upgrade = (rcCarUpgradeButton.UpgradeID)j;
                int level = profile.GetValue<int>(carIndex.ToString() + upgrade, 1);
                tempDict.Add(upgrade, level);
            }

            if (!this.carUpgradesDictionary.ContainsKey(car.carID))
            {
                this.carUpgradesDictionary.Add(car.carID, tempDict);
            }
            carIndex += 1;

            float myState = profile.GetValue<float>("Carstate" + car.carID, 1.0f);
            if (carRepairStateDictionary.ContainsKey(car))
            {
                carRepairStateDictionary[car] = myState;
            }
            else
            {
                carRepairStateDictionary.Add(car, myState);
            }
        }

        for (int i = 0; i < 5; i++)
        {
            this.ChampionshipWinDetails[i] = new TournamentHighScore();
        }
    }

    #endregion
}
