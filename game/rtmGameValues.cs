/*
 * Holds game-wide tuning numbers, some read from the DataManager's generic data sets and the rest
 * set as constants in code. LoadValues, LoadXpRewards, LoadRacePoints and LoadSponsorTargetRewards
 * each fetch one keyed data set and walk its clusters. LoadValues must run before LoadRacePoints,
 * because the race points table is sized from numberOfRacersInRace. Both tables are filled from
 * 1-based position or level numbers in the data, but GetRacePoints and GetSponsorTargetReward read
 * them back by zero-based index. Values are parsed with Convert, so a non-numeric entry throws
 * FormatException.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

public class rtmGameValues
{
    /// <summary>
    /// Read from the nbRacers key; it also sets the length of the race points table.
    /// </summary>
    public int numberOfRacersInRace { get; private set; }
    public int driverRaceRating { get; private set; }
    public int driverSuccessRating { get; private set; }
    public int mechanicRaceRating { get; private set; }
    public int mechanicCrashRating { get; private set; }
    public int sponsorSuccessRating { get; private set; }
    public int sponsorFailRating { get; private set; }
    public int relationshipFailRating { get; private set; }
    public int relationshipWinLowRating { get; private set; }
    public int relationshipWinMediumRating { get; private set; }
    public int relationshipWinHighRating { get; private set; }
    public int sponsorLowThreshold { get; private set; }
    public int sponsorForceLowThreshold { get; private set; }
    public int sponsorMediumThreshold { get; private set; }
    public int sponsorForceMediumThreshold { get; private set; }
    public int facilityCateringBonus { get; private set; }
    public int facilityGymBonus { get; private set; }
    public int facilityWorkshopBonus { get; private set; }
    public float facilityVipBonus { get; private set; }
    public int facilityTrackBonus { get; private set; }
    public int facilityManufacBonus { get; private set; }
    public int facilityRandDBonus { get; private set; }
    public int facilityWindBonus { get; private set; }
    public int raceExperienceReward;
    public int champExperienceReward;
    public float raceExperienceRewardMod;
    public int levelPremiumCashReward;
    public int tutorialRaceExperienceReward;
    public int tutorialCompleteCash;
    public int tutorialRaceCash;
    public int tutorialSponsorCash;
    public int sponsorRaceExperienceReward;
    public int timedEventExprienceReward;
    public int superCupExperienceReward;
    public int buyCarExperienceReward;
    public int buyUpgradeExperienceReward;
    public int staminaRegenerationRate { get; private set; }
    public int trainingCost { get; private set; }
    public int staffEventFrequency { get; private set; }
    public int numberCarTypes { get; private set; }
    public int numberOfCarUpgrades { get; private set; }
    public int[] TutorialStaffPrices { get; private set; }
    public int[] TutorialStaffRatings { get; private set; }
    public int TrainingGamePrize { get; private set; }

    int[] racePoints;
    int[] sponsorTargetRewards;

    /// <summary>
    /// Every cluster in the GameValues set overwrites the same properties, so with several clusters
    /// the last one wins. With no clusters, the numeric properties stay 0 and the two tutorial
    /// arrays stay null. Most values are constants assigned inside the loop rather than read from
    /// the data, so changing them means editing this method.
    /// </summary>
    public void LoadValues()
    {
        DataManager dataInstance = DataManager.Instance();
        rcGenericDataLoader loader = dataInstance.GetDataForKey("GameValues");
        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            // Each key is looked up with "0" as its fallback text before Convert.ToInt32 parses
            // it.
            numberOfRacersInRace = Convert.ToInt32(cluster.GetValueForKey("nbRacers", "0"));
            driverRaceRating = Convert.ToInt32(cluster.GetValueForKey("driverRaceRating", "0"));
            driverSuccessRating = Convert.ToInt32(cluster.GetValueForKey("driverSuccessRating", "0"));
            mechanicRaceRating = Convert.ToInt32(cluster.GetValueForKey("mechanicRaceRating", "0"));
            mechanicCrashRating = Convert.ToInt32(cluster.GetValueForKey("mechanicCrashRating", "0"));
            sponsorSuccessRating = Convert.ToInt32(cluster.GetValueForKey("sponsorSuccessRating", "0"));
            sponsorFailRating = Convert.ToInt32(cluster.GetValueForKey("sponsorFailRating", "0"));
            numberCarTypes = Convert.ToInt32(cluster.GetValueForKey("nbCarTypes", "0"));
            TrainingGamePrize = 5;
            numberOfCarUpgrades = 12;

            relationshipFailRating = -10;
            relationshipWinLowRating = 5;
            relationshipWinMediumRating = 10;
            relationshipWinHighRating = 20;

            sponsorLowThreshold = 25;
            sponsorForceLowThreshold = 10;
            sponsorMediumThreshold = 75;
            sponsorForceMediumThreshold = 50;

            facilityCateringBonus = 2;
            facilityGymBonus = 1;
            facilityWorkshopBonus = 1;
            // The VIP bonus is the only facility value held as a float.
            facilityVipBonus = 1.25f;
            facilityTrackBonus = 1;
            facilityManufacBonus = 1;
            facilityRandDBonus = 1;
            facilityWindBonus = 1;

            staffEventFrequency = 3;

            TutorialStaffPrices = new[] { 0, 0, 0 };
            TutorialStaffRatings = new[] { 12, 12, 12 };

            trainingCost = Convert.ToInt32(cluster.GetValueForKey("trainingCost", "0"));
        }
    }

    /// <summary>
    /// Reads the XPRewards set the same way, so the last cluster wins. These are public fields
    /// rather than private-setter properties, so other code can change them after loading.
    /// </summary>
    public void LoadXpRewards()
    {
        DataManager dataInstance = DataManager.Instance();
        rcGenericDataLoader loader = dataInstance.GetDataForKey("XPRewards");
        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            raceExperienceReward = Convert.ToInt32(cluster.GetValueForKey("race", "0"));
            champExperienceReward = Convert.ToInt32(cluster.GetValueForKey("champ", "0"));
            // Parsed with the invariant culture, so a value such as "1.5" reads the same on
            // devices whose locale uses a comma as the decimal separator.
            raceExperienceRewardMod = Convert.ToSingle(cluster.GetValueForKey("race_xp_mod", "0"), CultureInfo.InvariantCulture);
            levelPremiumCashReward = Convert.ToInt32(cluster.GetValueForKey("premium_reward", "0"));
            tutorialRaceExperienceReward = Convert.ToInt32(cluster.GetValueForKey("tutorial_race", "0"));
            tutorialCompleteCash = Convert.ToInt32(cluster.GetValueForKey("tutorial_complete_cash", "0"));
            tutorialRaceCash = Convert.ToInt32(cluster.GetValueForKey("tutorial_race_cash", "0"));
            tutorialSponsorCash = Convert.ToInt32(cluster.GetValueForKey("tutorial_sponsor_cash", "0"));
            sponsorRaceExperienceReward = Convert.ToInt32(cluster.GetValueForKey("sponsor_event", "0"));
            timedEventExprienceReward = Convert.ToInt32(cluster.GetValueForKey("timed_event", "0"));
            superCupExperienceReward = Convert.ToInt32(cluster.GetValueForKey("super_cup", "0"));
            buyCarExperienceReward = Convert.ToInt32(cluster.GetValueForKey("buy_car", "0"));
            buyUpgradeExperienceReward = Convert.ToInt32(cluster.GetValueForKey("buy_upgrade", "0"));
            
        }
    }

    /// <summary>
    /// Call after LoadValues: the table has numberOfRacersInRace slots, so if that is still 0 the
    /// first row throws IndexOutOfRangeException.
    /// </summary>
    public void LoadRacePoints()
    {
        DataManager dataInstance = DataManager.Instance();
        rcGenericDataLoader loader = dataInstance.GetDataForKey("RacePoints");
        racePoints = new int[numberOfRacersInRace];
        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            int pos = Convert.ToInt32(cluster.GetValueForKey("position", "0"));
            int points = Convert.ToInt32(cluster.GetValueForKey("points", "0"));
            // Data positions are 1-based, so position 1 lands in slot 0. A position of 0 or above
            // the racer count throws. A position missing from the data keeps 0 points, and a
            // repeated position keeps the later row.
            racePoints[pos - 1] = points;
        }
    }
    /// <summary>
    /// Takes a zero-based index: if the data gives position 1 a value of 25 points,
    /// GetRacePoints(0) returns 25. An index outside the table throws.
    /// </summary>
    public int GetRacePoints(int position)
    {
        int racePoints = this.racePoints[position];
        return racePoints;
    }
    /// <summary>
    /// Fills a fixed table of ten rewards, one per expectationLevel 1 to 10 in the data. A level
    /// outside that range throws, and a missing level keeps 0.
    /// </summary>
    public void LoadSponsorTargetRewards()
    {
        DataManager dataInstance = DataManager.Instance();
        rcGenericDataLoader loader = dataInstance.GetDataForKey("SponsorRewards");
        sponsorTargetRewards = new int[10];

        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            int lvl = Convert.ToInt32(cluster.GetValueForKey("expectationLevel", "0"));
            int reward = Convert.ToInt32(cluster.GetValueForKey("reward", "0"));
            sponsorTargetRewards[lvl - 1] = reward;
        }
    }
    /// <summary>
    /// Zero-based like GetRacePoints: index 2 returns the reward stored for expectationLevel 3.
    /// </summary>
    public int GetSponsorTargetReward(int level)
    {
        int reward = sponsorTargetRewards[level];
        return reward;
    }
}
