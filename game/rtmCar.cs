/*
 * Defines one car: the constructor reads its identity, type, base stats, prices, purchase ID,
 * paint data and bonnet camera offset from a data cluster. SetChampionshipsCanRaceIn must be
 * called before the championship queries and IsCarUnlocked, which read the list it builds.
 * LoadUpgrades must be called before the upgrade and effective-stat getters, which read
 * per-upgrade levels where each level above 1 adds a point. Effective stats add facility bonuses
 * when asked, and scaled stats multiply by carStatsScale, while repair state is kept in player
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class rtmCar {

	public string priorityInRegion;

	public int userPaintJob;
	public int paintSoftCost;
	public int paintGoldCost;
	public List<int> paintItemsSoft;
	public List<int> paintItemsGold;
	public List<int> paintItemsOrder;

	/// <summary>
	/// Upgrade levels keyed by upgrade ID; LoadUpgrades replaces this empty map with the player's
	/// map for the car, and a getter throws if an ID it reads is absent.
	/// </summary>
	public Dictionary<rcCarUpgradeButton.UpgradeID, int> carUpgradesDictionary = new Dictionary<rcCarUpgradeButton.UpgradeID, int>();

	//just for the display of the number of upgrades
	private int numUpgradesPerCategory = 8;


	#region Data and Properties
	public int carID { get; private set; }
	public string carName { get; private set; }
	public string originalCarName { get; private set; } //This refers to the original name, which is used for icons, regardless of the localisation
	public string localisedCarName { get; private set; }
	

	public string carConstructor { get; private set; }
	public CarTypes carType { get; private set; }
	/// <summary>
	/// Multiplier applied by the Scaled and Max methods.
	/// </summary>
	public float carStatsScale { get; private set; }

	public float carWeight { get; private set; }

	public Manufacturer manufacturer { get; private set; }

    public rcVehicleFactory.eCarType factoryCarType { get; private set; }


	private int carPower { get; set; }
	private int carHandling { get; set; }
	private int carEfficiency { get; set; }

	public int carPriceSoft { get; private set; }
	public int carPricePremium { get; private set; }


    public string carIapId { get; private set; }
    public bool isCarIap { get; private set; }


	/// <summary>
	/// Set only through SetStartStats, which stores the given array as it is.
	/// </summary>
	public int[] startUpgradeStats { get; private set; }

	/// <summary>
	/// Read from player settings on each access; changes go through AddToRepairState.
	/// </summary>
	public float RepairState
	{
		get
		{
			return rcObjectMgr.playerSettings.GetCarRepairState(this);
		}
	}

	public List<int> ChampionshipIDsCanRaceIn { get; private set; }
    
    public float bonnetCamDistFromPlayer
    {
        get;
        private set;
    }

    public bool IsExcluded
    {
        get;
        set;
    }

	public static string GetManufacturerLogoName(Manufacturer zManufacturer)
	{
		// The logo name is the enum name in lower case, so DorroTor gives "dorrotor".
		return zManufacturer.ToString().ToLower();
	}

	#endregion

	#region Save/Loading

	public enum CarProperties {
		car_id,
		car_name,
		car_constructor,
		car_type,
		car_weight,
		car_accel,
		car_speed,
		car_consumption,
		car_price_soft,
		car_price_premium,
		car_class,
		car_stats_scale
	}



	

    public rtmCar(rcGenericDataLoader.DataCluster data)
    {
		// A missing key yields "0": numbers become 0, and Enum.Parse accepts the numeric string,
		// so the enum fields get their first member, while a name that is not a member throws.
		carID = Convert.ToInt32(data.GetValueForKey("id", "0"));
		carName = Convert.ToString(data.GetValueForKey("name", "0"));
        originalCarName = carName;
        localisedCarName = Localization.Get(carName);
		carConstructor = Convert.ToString(data.GetValueForKey("constructor", "0"));
		string carTypeName = Convert.ToString(data.GetValueForKey("type", "0"));
        carType = (CarTypes)System.Enum.Parse(typeof(CarTypes), carTypeName);
		// Weight and stats scale parse with the invariant culture, so a decimal point reads the
		// same under any device locale.
		carWeight = Convert.ToSingle(data.GetValueForKey("weight", "0"), CultureInfo.InvariantCulture);
		carPower = Convert.ToInt32(data.GetValueForKey("power", "0"));
		carHandling = Convert.ToInt32(data.GetValueForKey("handling", "0"));
		carEfficiency = Convert.ToInt32(data.GetValueForKey("efficiency", "0"));
		carPriceSoft = Convert.ToInt32(data.GetValueForKey("price_soft", "0"));
        carPricePremium = Convert.ToInt32(data.GetValueForKey("price_premium", "0"));
        carIapId = data.GetValueForKey("iap_id", "0");
        isCarIap = false;
        // Any value other than exactly "None", including the "0" default for a missing key, marks
        // the car as an in-app purchase.
        if (carIapId != "None")
        {
            isCarIap = true;
        }
        carStatsScale = (float)Convert.ToDouble(data.GetValueForKey("stats_scale", "0"), CultureInfo.InvariantCulture);
        string manufacturerName = Convert.ToString(data.GetValueForKey("manufacturer", "0"));
        manufacturer = (Manufacturer)System.Enum.Parse(typeof(Manufacturer), manufacturerName);
        string factoryCarTypeName = Convert.ToString(data.GetValueForKey("factory_car_type", "0"));
        factoryCarType = (rcVehicleFactory.eCarType)System.Enum.Parse(typeof(rcVehicleFactory.eCarType), factoryCarTypeName);

		#region Paint Data
		priorityInRegion = Convert.ToString(data.GetValueForKey("priority_in_region", "0"));
		paintSoftCost = Convert.ToInt32(data.GetValueForKey("paint_soft_cost", "0"));
		paintGoldCost = Convert.ToInt32(data.GetValueForKey("paint_gold_cost", "0"));
		// Quote characters are stripped before the text is turned into a list.
		paintItemsSoft = rcUtils.ListFromStr(data.GetValueForKey("paint_items_soft", "0").Replace("\"", string.Empty));
		paintItemsGold = rcUtils.ListFromStr(data.GetValueForKey("paint_items_gold", "0").Replace("\"", string.Empty));
		paintItemsOrder = rcUtils.ListFromStr(data.GetValueForKey("paint_items_order", "0").Replace("\"", string.Empty));
		#endregion

        // Default bonnet camera offset, replaced below for three car IDs.
        bonnetCamDistFromPlayer = -0.3f;

        //Overriding position of bonnet cam for certain cars
        if (carID == 25 || carID == 26)   //GTR Past GTR Future
        {
            bonnetCamDistFromPlayer = -0.35f;
        }
        else if (carID == 41) //AM Vanquish
        {
            bonnetCamDistFromPlayer = -0.72f;
        }

    }
	#endregion


	#region Public Methods
	
	
	
    public void SetChampionshipsCanRaceIn(List<rtmChampionship> allChamps)
    {
        // Rebuilt from scratch on each call, so earlier results are dropped.
        ChampionshipIDsCanRaceIn = new List<int>();

        //Add all chamopionships in which we can race in
        foreach (rtmChampionship cChamp in allChamps)
        {
            if (cChamp.HasCar(carID))
            {
                // A championship ID seen twice is stored once: championships 4, 1, 4 that all have
                // the car leave [1, 4] after sorting.
                if (!ChampionshipIDsCanRaceIn.Contains(cChamp.ChampionshipID))
                {
                    ChampionshipIDsCanRaceIn.Add(cChamp.ChampionshipID);
                }
            }
        }

        //Sort list (so lower id championships are returned first)
        ChampionshipIDsCanRaceIn.Sort(delegate(int id1, int id2)
        {
            return id1.CompareTo(id2);
        });
    }

    public int GetHighestChampCanRaceIn()
    {
        // Walks from the highest ID down and returns the first unlocked one; for [1, 3, 11] with 1
        // and 3 unlocked it returns 3, and with none unlocked it returns -1.
        for (int i = ChampionshipIDsCanRaceIn.Count - 1; i >= 0; --i)
        {
            if (rcObjectMgr.playerSettings.IsChampionshipUnlocked(ChampionshipIDsCanRaceIn[i]))
                return ChampionshipIDsCanRaceIn[i];
        }

        return -1;
    }

    public bool CanRaceInChamp(int champID)
    {
        foreach (int id in ChampionshipIDsCanRaceIn)
        {
            if (champID == id)
            {
                return true;
            }
        }


        return false;
    }

	public int TotalScore() {
		// Sums the three unscaled stats without facility bonuses; efficiency here counts all four
		// efficiency upgrades.
		return EffectivePower(false) + EffectiveHandling(false) + EffectiveEfficiency(false);
	}

	#region Repair / Damage related
	public void SetStartStats(int[] stats) {
		startUpgradeStats = stats;
	}

	private void AddToRepairState(float amount) {
		// The sum is clamped to 0..1, so 0.8 + 0.5 stores 1 and 0.2 - 0.5 stores 0.
		float newRepairState = RepairState + amount;
		newRepairState = Mathf.Clamp01(newRepairState);
		rcObjectMgr.playerSettings.SetCarRepairState(this, newRepairState);
	}

	public void IncRepairState(float amount) {
		AddToRepairState(amount);
	}

	public void ReduceRepairState(float amount) {
		AddToRepairState(-amount);
	}
	#endregion
	#endregion


	public void LoadUpgrades() {

        // Needs an entry for carID in the player settings map, or the lookup throws.
        carUpgradesDictionary = rcObjectMgr.playerSettings.carUpgradesDictionary[carID];

		//Check if we start with any of the upgrades already done for price 0 cars
		if (carPriceSoft == 0 && carType != CarTypes.TUTORIAL) {
			autoBuySportUpgrades();
		}
	}


	public bool IsCarChampionshipUnlocked()
	{
		//Get the highest champ that this car can race in atm		
		int zHighestChampID = 0;

		// Takes the first of championships 1, 2, 3, 4, 11, 15 and 12, tried in that order, that
		// the car can race in, so a car in 2 and 11 checks only 2.
		if(CanRaceInChamp(1))
			zHighestChampID = 1;
		else if (CanRaceInChamp(2))
			zHighestChampID = 2;
		else if (CanRaceInChamp(3))
			zHighestChampID = 3;
		else if (CanRaceInChamp(4))
			zHighestChampID = 4;
		else if (CanRaceInChamp(11))	//this needs to be set specifically as Driftmania is in the stock car category
			zHighestChampID = 11;
        else if (CanRaceInChamp(15)) //needed for Zalneren france as well
            zHighestChampID = 15;
        else if (CanRaceInChamp(12)) //needed for Zalneren australia as well
            zHighestChampID = 12;


		//if base game champ then return true
		if(zHighestChampID == 0)
			return true;

		// Reached only when one of those championships matched, since a car in none of them has
		// already returned true.
		if(rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(zHighestChampID))
			return true;

		return false;
	}
	
    public int[] GetCarUpgradeStats()
    {
        // Nine stat totals over upgrade IDs 1 to 12; each upgrade adds its nine per-upgrade stats
        // times its level minus 1, clamped to 0..2, so level 1 adds nothing and level 3 or above
        // adds double. All twelve IDs must be in the map.
        int[] cCarStats = new int[9];
        int level = 1;
        for (int i = 1; i < 13; i++)
        {
            level = Mathf.Clamp(carUpgradesDictionary[(rcCarUpgradeButton.UpgradeID)i]-1,0,2);
            for (int j = 0; j < 9; j++)
            {
                cCarStats[j] += rtmGameData.Instance.carUpgradeStats.GetUpgradeStatsForUpgrade((rcCarUpgradeButton.UpgradeID)i)[j]*level;
            }
        }
        return cCarStats;
    }

	void autoBuySportUpgrades() {
        // Levels are only raised, never lowered, and the fourth upgrade of each category is left
        // unchanged.
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER01] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER01] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER02] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER02] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER03] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER03] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING01] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING01] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING02] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING02] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING03] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING03] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY01] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY01] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY02] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY02] = 2;
        if (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03] < 2)
            carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03] = 2;
	}

	/// <summary>
	/// Return the value of the power skill upgrade
	/// </summary>
	/// <returns></returns>
	public int GetUpgradedPowerValue() {
        // Each of the four power upgrades adds its level minus 1: levels 2, 2, 3, 1 give 1 + 1 + 2
        // + 0 = 4.
        int upgradedPower = 0;
        upgradedPower += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER01] - 1;
        upgradedPower += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER02] - 1;
        upgradedPower += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER03] - 1;
        upgradedPower += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_POWER04] - 1;
		return upgradedPower;
	}


	/// <summary>
	/// Return the value of the Handling skill upgrade
	/// </summary>
	/// <returns></returns>
	public int GetUpgradedHandlingValue() {
        // Same rule as power, applied to the four handling upgrades.
        return carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING01] - 1 + carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING02] - 1 + carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING03] - 1 + carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING04] - 1;
	}


    /// <summary>
    /// Return the value of the Efficiency (fuel) skill upgrade
    /// </summary>
    /// <returns></returns>
    public int GetUpgradedFuelEfficiencyValue()
    {
        int upgradedFuelEfficiency = 0;
        // The first efficiency upgrade counts twice here and the second not at all: levels 3, 5,
        // 2, 1 for upgrades one to four give 4 + 1 + 0 = 5.
        upgradedFuelEfficiency += (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY01] - 1) * 2;
        upgradedFuelEfficiency += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03] - 1;
        upgradedFuelEfficiency += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY04] - 1;
        return upgradedFuelEfficiency;
    }


    /// <summary>
    /// Return the value of the Efficiency (tyre) skill upgrade
    /// </summary>
    /// <returns></returns>
    public int GetUpgradedTyreEfficiencyValue()
    {
        int upgradedTyreEfficiency = 0;
        // Mirrors the fuel value, with the second efficiency upgrade doubled and the first left
        // out.
        upgradedTyreEfficiency += (carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY02] - 1) * 2;
        upgradedTyreEfficiency += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03] - 1;
        upgradedTyreEfficiency += carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY04] - 1;
        return upgradedTyreEfficiency;
    }

	/// <summary>
	/// Return the value of the Efficiency skill upgrade
	/// </summary>
	/// <returns></returns>
	public int GetUpgradedEfficiencyValue() {
        // Counts each of the four efficiency upgrades once.
        return carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY01] - 1 + carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY02] - 1 + carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03] - 1 + carUpgradesDictionary[rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY04] - 1;
	}

	/// <summary>
	/// Returns the base power without any upgrade given
	/// </summary>
	public int BasePower() {
		return carPower;
	}

	/// <summary>
	/// Returns the base handling without any upgrade given
	/// </summary>
	public int BaseHandling() {
		return carHandling;
	}

	/// <summary>
	/// Returns the base efficiency without any upgrade given
	/// </summary>
	public int BaseEfficiency() {
		return carEfficiency;
	}




	/// <summary>
	/// Returns the bonus efficiency attribute from unlocked facilities
	/// </summary>
	public int BonusEfficiency()
	{
		int bonus = 0;
		// The track facility adds its bonus to power, handling and efficiency alike; the wind
		// facility adds only to efficiency.
		if(rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_TRACK))
			bonus += rtmGameData.Instance.gameValues.facilityTrackBonus;

			if(rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_WIND))
				bonus += rtmGameData.Instance.gameValues.facilityWindBonus;

		return bonus;
	}


	/// <summary>
	/// Returns the bonus handling attribute from unlocked facilities
	/// </summary>
	public int BonusHandling()
	{
		int bonus = 0;
		if(rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_TRACK))
			bonus += rtmGameData.Instance.gameValues.facilityTrackBonus;
		// The FAC_RANDD bonus applies only to handling.
		if(rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_RANDD))
			bonus += rtmGameData.Instance.gameValues.facilityRandDBonus;

		return bonus;
	}

	/// <summary>
	/// Returns the bonus power attribute from unlcoked facilities
	/// </summary>
	public int BonusPower()
	{
		int bonus = 0;
		if(rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_TRACK))
			bonus += rtmGameData.Instance.gameValues.facilityTrackBonus;

		// The FAC_MANUFAC bonus applies only to power.
		if(rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_MANUFAC))
			bonus += rtmGameData.Instance.gameValues.facilityManufacBonus;

		return bonus;
	}

	/// <summary>
	/// Return the power of the car with any upgrade given
	/// </summary>
	public int EffectivePower(bool withBonus = true) {
		// Passing false leaves out the facility bonuses, as TotalScore does.
		return BasePower() + GetUpgradedPowerValue() + (withBonus ? BonusPower() : 0);
	}

	/// <summary>
	/// Return the handling of the car with any upgrade given
	/// </summary>
	public int EffectiveHandling(bool withBonus = true) {
		return BaseHandling() + GetUpgradedHandlingValue() + (withBonus ? BonusHandling() : 0);
	}

	/// <summary>
	/// Return the efficiency of the car with any upgrade given
	/// </summary>
	public int EffectiveFuelEfficiency() {
		// Fuel and tyre efficiency never include facility bonuses.
		return BaseEfficiency() + GetUpgradedFuelEfficiencyValue();
    }

    /// <summary>
    /// Return the efficiency of the car with any upgrade given
    /// </summary>
    public int EffectiveTyreEfficiency()
    {
        return BaseEfficiency() + GetUpgradedTyreEfficiencyValue();
    }

	/// <summary>
	/// Return the efficiency of the car with any upgrade given
	/// </summary>
	public int EffectiveEfficiency(bool withBonus = true) {
		return BaseEfficiency() + GetUpgradedEfficiencyValue() + (withBonus ? BonusEfficiency() : 0);
	}

	public float ScaledEfficiency(bool withBonus = true) {
		// Effective stat times carStatsScale; for example, an effective 12 at scale 1.5 gives 18.
		return EffectiveEfficiency(withBonus) * carStatsScale;
	}

	public float ScaledHandling(bool withBonus = true) {
		return EffectiveHandling(withBonus) * carStatsScale;
	}

	public float ScaledPower(bool withBonus = true) {
		return EffectivePower(withBonus) * carStatsScale;
	}

	public float MaxEfficiency() {
		// The ceiling is base plus eight upgrade points, scaled: base 10 at scale 1.5 gives (10 +
		// 8) * 1.5 = 27, as in MaxHandling and MaxPower.
		return (BaseEfficiency()) * carStatsScale + numUpgradesPerCategory * carStatsScale;
	}

	public float MaxHandling() {
		return (BaseHandling()) * carStatsScale + numUpgradesPerCategory * carStatsScale;
	}

	public float MaxPower() {
		return (BasePower() + numUpgradesPerCategory) * carStatsScale;
	}


	public bool IsCarUnlocked() {
		bool isUnlocked = false;
		// True when any listed championship is unlocked; an empty list gives false.
		for (int i = 0; i < ChampionshipIDsCanRaceIn.Count; i++) {
			if (rcObjectMgr.playerSettings.IsChampionshipUnlocked(ChampionshipIDsCanRaceIn[i])) {
				isUnlocked = true;
			}
		}

		return isUnlocked;
	}



	#region Enums
	
	public enum CarTypes
	{
        /// <summary>
        /// Tutorial cars are left out of the free upgrades in LoadUpgrades.
        /// </summary>
        TUTORIAL,
		COMPACT,
		TOURING,
		GT,
		HYPER,
        STOCK_TRUCKS,
        STOCK_CARS,
		STOCK_CLASSICS,
        CLASSICS,
        ZALNEREN,
        MAX,
	}

	/// <summary>
	/// Member names double as logo names, lower-cased by GetManufacturerLogoName, so renaming a
	/// member changes the logo it looks up.
	/// </summary>
	public enum Manufacturer
	{
		BMW,
		Mercedes,
		VW,
		Renault,
		Ford,
		Lotus,
		DorroTor,
		Honda,
		Mazda,
		Chevrolet,
		Hennessey,
		Subaru,
		Bugatti,
		Unknown
	}
	#endregion
}
