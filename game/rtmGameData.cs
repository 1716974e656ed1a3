/*
 * Holds the game's data tables and the player's progress rules behind one static instance that
 * AwakeManual sets, so Instance stays null until that hook runs. LoadData builds every table
 * (cars, championships, staff, sponsors, rewards, facilities) and must run before LoadProfileData,
 * which reloads the user and activates the saved championship. UpdateManual runs each frame to
 * finish timed car-upgrade deliveries. The other methods turn saved player settings into levels,
 * relationships, rewards, hires, grid placements and championship results. Many of them write into
 * rcObjectMgr.playerSettings and then save the profile through
 * ProfileManager.Instance().Save(false).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class rtmGameData : rcMonoBehaviourManual
{
	private const int dbVersion = 113;
    /// <summary>
    /// Set only by AwakeManual, so any read of Instance before that hook has run gets null.
    /// </summary>
    private static rtmGameData instance = null;

    /// <summary>
    /// Created or emptied by LoadFuseGameConfiguration, and null until that method runs.
    /// </summary>
    public Dictionary<string, string> gameConfiguration;

    /// <summary>
    /// Scratch list rebuilt in each UpdateManual. Due deliveries are gathered here first and
    /// applied in a second pass, so carUpgradesDelivery is not changed while it is being indexed.
    /// </summary>
    private List<rcScreen_Upgrades.UpgradeDeliveryInfo> completedUpgrades = new List<rcScreen_Upgrades.UpgradeDeliveryInfo>();

    private rtmGameData() {

    }


    #region Direct Accesses

	public rtmCars cars { get; private set; }

    public rtmCarUpgrades carUpgrades { get; private set; }
    public rtmCarsUpgradesPrices carsUpgradesPrices { get; private set; }
    public rcRTMSponsorTargets sponsorTargets { get; private set; }
    public rcRTMSponsorPayouts sponsorPayouts { get; private set; }

	public rtmDrivers drivers { get; private set; }

	public rtmGameValues gameValues { get; private set; }

	public rtmMechanics mechanics { get; private set; }

	public rtmQualifyingGrids qualificationGrids { get; private set; }

	public rtmRaceEvents raceEvents { get; private set; }

	public rtmRacesRewards racesRewards { get; private set; }

	public rtmSponsors sponsors { get; private set; }

	public rtmStaffEvents staffEvents { get; private set; }

	public rtmUser user { get; private set; }

    /// <summary>
    /// Reset to false by AwakeManual; nothing in this class sets it to true.
    /// </summary>
    public bool profileLoaded { get; set; }
    #endregion

    #region Indirect Accesses
    public rcCarTypeUpgradeInformation carTypeUpgradeInformation { get; private set; }
    public rcFacilities facilities { get; private set; }
    public rcRTMStaffTextureManager staffTextureManagerRef { get; private set; }
    public rcCarUpgradeStats carUpgradeStats { get; private set; }
    public rtmChampionships championships { get; private set; }
    /// <summary>
    /// Chosen through SetActiveChampionship, which also loads its progress. Many methods below read
    /// it without a null check, so they need a championship to be active.
    /// </summary>
    public rtmChampionship ActiveChampionship { get; set; }

    /// <summary>
    /// Null until LoadObjectData creates a fresh empty list, so every bonus method needs LoadData
    /// to have run. Each LoadData call also drops all bonuses held so far.
    /// </summary>
    public List<rcUserBonus> UserBonuses { get; private set; }

    /// <summary>
    /// Raised by UpdateManual whenever a delivery completes and lowered only by ProcessCarUpgrades,
    /// so other code can poll it and then acknowledge it.
    /// </summary>
    public bool CarUpgradeWaitingToBeProcessed { get; private set; }

    #endregion

    #region User bonuses

    /// <summary>
    /// Keeps at most one bonus per BonusCategory. If any held bonus shares the new one's category,
    /// the call does nothing even when the new bonus is different. The Contains check only guards
    /// against adding an equal bonus twice.
    /// </summary>
    public void AddUserBonus(rcUserBonus bonus)
    {
        foreach (rcUserBonus ub in this.UserBonuses)
        {
            if (ub.BonusCategory == bonus.BonusCategory)
            {
                // user already has this category bonus. Do not add more bonuses in this category
                return;
            }
        }

        if (!this.UserBonuses.Contains(bonus))
        {
            this.UserBonuses.Add(bonus);
        }
    }

    /// <summary>
    /// Spends one use of each bonus, and UseBonus returning true marks it for removal. Removal
    /// waits until after the loop because changing UserBonuses inside its own foreach would throw.
    /// </summary>
    public void DecrementUserBonuses()
    {
        List<rcUserBonus> removedBonuses = new List<rcUserBonus>();
        foreach (rcUserBonus bonus in this.UserBonuses)
        {
            if (bonus.UseBonus())
            {
                removedBonuses.Add(bonus);
            }
        }
        // Each removal goes through RemoveUserBonus, which saves the profile, so expiring two
        // bonuses saves twice.
        foreach (rcUserBonus rb in removedBonuses)
        {
            this.RemoveUserBonus(rb);
        }
    }

    /// <summary>
    /// True if any held bonus is tied to the given facility type.
    /// </summary>
    public bool UserHasFacilityBonus(rcFacility.FacilityType facility)
    {
        foreach (rcUserBonus ub in this.UserBonuses)
        {
            if (ub.FacilityType == facility)
            {
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Returns the first held bonus for the facility, or null when none matches.
    /// </summary>
    public rcUserBonus GetUserFacilityBonus(rcFacility.FacilityType facility)
    {
        foreach (rcUserBonus ub in this.UserBonuses)
        {
            if (ub.FacilityType == facility)
            {
                return ub;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the passed bonus only if some held bonus shares its category, and then saves. The
    /// return right after Remove keeps the foreach from stepping on the changed list, which would
    /// throw.
    /// </summary>
    public void RemoveUserBonus(rcUserBonus bonus)
    {
        foreach (rcUserBonus ub in this.UserBonuses)
        {
            if (ub.BonusCategory == bonus.BonusCategory)
            {
                this.UserBonuses.Remove(bonus);
                ProfileManager.Instance().Save(false);
                return;
            }
        }
    }

    #endregion

    public static rtmGameData Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Publishes the singleton before loading, and starts with the upgrade flag lowered and the
	/// profile marked as not loaded.
	/// </summary>
	public override void AwakeManual() {
		rtmGameData.instance = this;
        profileLoaded = false;

		this.LoadGameData();
        this.CarUpgradeWaitingToBeProcessed = false;
	}

    /// <summary>
    /// Runs every frame and completes timed upgrade deliveries in two passes: the first finds every
    /// queued delivery whose wait has passed, and the second applies them. A delivery is due once
    /// the time since its stamp exceeds the stage delivery time for the car's class.
    /// </summary>
    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        // Check for car upgrades... always
        this.completedUpgrades.Clear();

        // A factor of 0.5 halves every delivery time once the logistics facility is unlocked.
        float logisticsFactor = this.IsFacilityUnlocked(rcFacility.FacilityType.FAC_LOGISTICS) ? 0.5f : 1.0f;

        for (int i = 0; i < rcObjectMgr.playerSettings.carUpgradesDelivery.Count; ++i)
        {
            rcScreen_Upgrades.UpgradeDeliveryInfo deliveryInfo = rcObjectMgr.playerSettings.carUpgradesDelivery[i];
            // DateTime ticks are 100 nanoseconds, so multiplying by 1e-7 converts to seconds:
            // 30,000,000 ticks gives 3 seconds.
            long ticks = DateTime.Now.Ticks - deliveryInfo.UpgradeTimeStamp;
            float secondsPast = ticks * 0.0000001f;

            rtmCar car = Instance.cars.GetCarWithID(deliveryInfo.CarID);
            rtmCar.CarTypes carType = car.carType;
			Dictionary<rtmCar.CarTypes, rcCarUpgradeInformation> typeUpgradeInfo = this.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary;
            // Deliveries whose car type or upgrade id has no upgrade information are skipped and
            // stay queued.
            if (typeUpgradeInfo.ContainsKey(carType) && typeUpgradeInfo[carType].CarUpgradeInformationDictionary.ContainsKey(deliveryInfo.UpgradeID))
            {
                rcCarUpgradeData upgradeInformation = typeUpgradeInfo[carType].CarUpgradeInformationDictionary[deliveryInfo.UpgradeID];
				// The car's current level of this upgrade picks the timing table: level 1 waits on
				// Stage1DeliveryTimes and level 2 on Stage2DeliveryTimes, and any other level
				// never completes here. Both tables are indexed by CarType minus one.
				if( car.carUpgradesDictionary[deliveryInfo.UpgradeID] == 1 ) {
					// Example: a stage time of 45 with logistics gives 22.5, which the cast to
					// long truncates to 22, so the upgrade lands once more than 22 seconds have
					// passed.
					if (secondsPast > (long)(rcObjectMgr.playerSettings.Stage1DeliveryTimes[(int)upgradeInformation.CarType - 1] * logisticsFactor))
					{
						completedUpgrades.Add(deliveryInfo);
					}
				} else if( car.carUpgradesDictionary[deliveryInfo.UpgradeID] == 2 ) {
					if (secondsPast > (long)(rcObjectMgr.playerSettings.Stage2DeliveryTimes[(int)upgradeInformation.CarType - 1] * logisticsFactor))
                    {
                        completedUpgrades.Add(deliveryInfo);
                    }
                }
            }
        }

        bool upgradeHasBeenDelivered = false;
        // Applying a delivery raises that upgrade's level by one and removes it from the saved
        // queue. The profile is saved once after the loop if anything landed.
        for (int i = 0; i < completedUpgrades.Count; ++i)
        {
            rcScreen_Upgrades.UpgradeDeliveryInfo deliveryInfo = completedUpgrades[i];
            rtmCar thisCar = this.cars.GetCarWithID(deliveryInfo.CarID);
            thisCar.carUpgradesDictionary[deliveryInfo.UpgradeID]++;
            this.CarUpgradeWaitingToBeProcessed = true;
            rcObjectMgr.playerSettings.carUpgradesDelivery.Remove(deliveryInfo);
            upgradeHasBeenDelivered = true;
        }
        if (upgradeHasBeenDelivered)
        {
            ProfileManager.Instance().Save(false);
        }
    }

    /// <summary>
    /// Acknowledges the flag raised by UpdateManual and changes nothing else.
    /// </summary>
    public void ProcessCarUpgrades()
    {
        this.CarUpgradeWaitingToBeProcessed = false;
    }

	private void LoadGameData()
    {
		
	}

    /// <summary>
    /// General data loads first, then LoadObjectData replaces every collection with a fresh load.
    /// Must run before LoadProfileData, whose championship lookup needs championships to exist.
    /// </summary>
    public void LoadData()
    {
        this.LoadGeneralData();
        this.LoadObjectData();
    }

    /// <summary>
    /// SetActiveChampionship writes the same saved id back to player settings.
    /// </summary>
    public void LoadProfileData()
    {
		user.Load ();
        this.SetActiveChampionship(rcObjectMgr.playerSettings.activeChampionshipId);
    }
	
	/// <summary>
	/// Each collection is created new and then loaded, so references held elsewhere to an earlier
	/// collection keep the old data. The user is loaded here and again in LoadProfileData.
	/// </summary>
	private void LoadObjectData() {
        this.cars = new rtmCars();
        this.cars.Load();

        this.championships = new rtmChampionships();
        this.championships.Load();

		this.carUpgrades = new rtmCarUpgrades ();
		this.carUpgrades.Load ();

		this.carsUpgradesPrices = new rtmCarsUpgradesPrices ();
		this.carsUpgradesPrices.Load ();

        this.carTypeUpgradeInformation = new rcCarTypeUpgradeInformation();
        this.carTypeUpgradeInformation.Load();

		this.drivers = new rtmDrivers();
		this.drivers.Load();

		this.gameValues = new rtmGameValues();
		this.gameValues.LoadValues();
		this.gameValues.LoadXpRewards();
		this.gameValues.LoadRacePoints();
		this.gameValues.LoadSponsorTargetRewards();

        this.mechanics = new rtmMechanics();
        this.mechanics.Load();

		this.qualificationGrids = new rtmQualifyingGrids();
		this.qualificationGrids.Load();

        this.raceEvents = new rtmRaceEvents();
        this.raceEvents.Load();

		this.racesRewards = new rtmRacesRewards();
		this.racesRewards.Load();

        this.sponsors = new rtmSponsors();
        this.sponsors.Load();

        this.staffEvents = new rtmStaffEvents();
        this.staffEvents.Load();

        this.user = new rtmUser();
        this.user.Load();

        this.sponsorTargets = new rcRTMSponsorTargets();
        this.sponsorTargets.Load();

        this.sponsorPayouts = new rcRTMSponsorPayouts();
        this.sponsorPayouts.Load();

        this.facilities = new rcFacilities();
        this.facilities.Load();

        this.carUpgradeStats = new rcCarUpgradeStats();
        this.carUpgradeStats.Load();

        // A new empty list, so any bonuses held before a reload are dropped.
        this.UserBonuses = new List<rcUserBonus>();

    }

    /// <summary>
    /// Swaps in a freshly loaded driver table; HireDriver calls this after clearing the star
    /// driver.
    /// </summary>
    public void ReloadDrivers() {
        this.drivers = new rtmDrivers();
        this.drivers.Load();
    }

    /// <summary>
    /// Same as ReloadDrivers but for mechanics; HireMechanic calls it after clearing the star
    /// mechanic.
    /// </summary>
    public void ReloadMechanics() {
        this.mechanics = new rtmMechanics();
        this.mechanics.Load();
    }

    public int GetUserID()
    {
        return this.user.userID;
    }

    /// <summary>
    /// Sum of the current car's effective power, handling and efficiency, each asked for with true;
    /// GetCarPerformance returns the same sum.
    /// </summary>
    public int GetPlayerPerformance() {
        return Instance.user.currentCar.EffectivePower(true) + Instance.user.currentCar.EffectiveHandling(true) + Instance.user.currentCar.EffectiveEfficiency(true);
    }
    public int GetCarPerformance() {
        return Instance.user.currentCar.EffectivePower(true) + Instance.user.currentCar.EffectiveHandling(true) + Instance.user.currentCar.EffectiveEfficiency(true);
    }
    public int GetUserCurrentCarID() {
        return user.userSelectedCarID;
    }

    public rtmCar GetUserCurrentCar() {
        return this.user.currentCar;
    }
    public int GetUserMechanicLevel() {
		return this.user.userTeam.Mechanic.GetActiveLevel();
    }
    public int GetUserDriverLevel() {
		return this.user.userTeam.Driver.GetActiveLevel();
    }
    /// <summary>
    /// Finds the highest level whose threshold, as GetBaseXPForLevel computes it, is at or below
    /// xp, by trying levels from 1 upward. Thresholds run 0, 300, 650 and 1050 for levels 1 to 4,
    /// so 700 XP gives level 3 and 0 XP gives level 1. Negative xp returns 0.
    /// </summary>
    public int GetUserLevelForXP( float xp ) {
		bool found = false;
		int count = 1;

		while (!found) {
			// Threshold for level count: 300 for each level past the first, plus 50·(i−2) for each
			// i from 3 to count.
			int cost = 300 + ((count - 2) * 300);

			for(int i = count; i >= 3; i--)
			{
				cost += ((i - 2) * 50);
			}

			if(xp < cost)
				found = true;
			else
				count++;
		}

		return count - 1;
    }

	/// <summary>
	/// Same threshold formula as GetUserLevelForXP: 300 + 300·(level−2) + 50·(1+2+…+(level−2)).
	/// Level 4 gives 300 + 600 + 150 = 1050, level 1 gives 0, and level 0 would give −300.
	/// </summary>
	public int GetBaseXPForLevel(int level) {
		int cost = 300 + ((level - 2) * 300);

		for(int i = level; i >= 3; i--)
		{
			cost += ((i - 2) * 50);
		}

		return cost;
	}

	public int GetUserLevel() {
		float xp = user.userXP;
		int level = this.GetUserLevelForXP(xp);
		return level;
    }

	/// <summary>
	/// Level from userTempXP, the value CompleteCurrentChampionship reads after granting temporary
	/// XP.
	/// </summary>
	public int GetUserLevelTemp() {
		float xp = this.user.userTempXP;
		int level = this.GetUserLevelForXP(xp);
		return level;
	}

	public float GetUserXP() {
		return user.userXP;
    }

    /// <summary>
    /// Fraction of the way from the current level's threshold to the next one, clamped to 0..1.
    /// Example: 700 XP is level 3 (threshold 650, next 1050), so progress is 50 / 400 = 0.125.
    /// </summary>
    public float GetUserXPProgress(float exp)
    {
        int currentLevel = GetUserLevelForXP( exp );
        float currentLevelBaseXP = GetBaseXPForLevel( currentLevel );
        float nextLevelBaseXP = GetBaseXPForLevel( currentLevel + 1 );

        return Mathf.Clamp01( ( exp - currentLevelBaseXP ) / ( nextLevelBaseXP - currentLevelBaseXP ) );
    }
	
	/// <summary>
	/// Interpolates XP for a fractional level: the integer part picks a threshold and the fraction
	/// scales the gap to the next one. For 3.5, cost is 650 and nextLevelCost is 1050, so the
	/// result is 650 + 200 = 850. The casts truncate toward zero.
	/// </summary>
	public int GetXPForLevelPercent(float level)
	{
		int cost = 300 + ((int)(level) - 2) * 300;
		int nextLevelCost = 300 + ((int)(level + 1f) - 2) * 300;
		
		for(int i = (int)level + 1; i >= 3; i--)
		{
			nextLevelCost += ((i - 2) * 50);
			
			// The top index, level + 1, belongs only to the next level's sum, so it is left out of
			// cost.
			if(i != (int)level + 1)
			{
				cost += ((i - 2) * 50);
			}
		}
		int levelCostDiff = nextLevelCost - cost;
		float levelsPercent = level - (int)level;
		
		return cost + (int)(levelCostDiff * levelsPercent);
	}
	
	public void ResetDB() {
	}




	/// <summary>
	/// The float is truncated to int before it is added, so 12.9 adds 12.
	/// </summary>
	public void AddUserXP( float bonusXP ) {
		user.AddExperience_Save( (int)bonusXP );
    }
    
    /// <summary>
    /// Fixed at 60, whatever the car or facilities.
    /// </summary>
    public float GetCarRepairDelay() {
		return 60f;
	}

	/// <summary>
	/// Reciprocal of MinsToRegenStamina, doubled when the control centre is unlocked: 20 minutes
	/// gives 0.05, or 0.1 with the facility. A value of zero makes the float division return
	/// infinity.
	/// </summary>
	public float GetServiceRegenerationRate() {
		float value = 1f / rcObjectMgr.playerSettings.MinsToRegenStamina;
		if( this.IsFacilityUnlocked( rcFacility.FacilityType.FAC_CONTROL_CENTRE ) ) {
			value *= 2f;
		}
		return  value;
	}

	/// <summary>
	/// Resolves the driver id stored in player settings; the next two methods do the same for the
	/// mechanic and the sponsor.
	/// </summary>
	public rtmDriver GetCurrentDriver() {
        return drivers.GetDriver(rcObjectMgr.playerSettings.driverID);
    }

    public rtmMechanic GetCurrentMechanic()
    {
        return mechanics.GetMechanic(rcObjectMgr.playerSettings.mechanicID);
    }

    public rtmSponsor GetSponsor()
    {
        return sponsors.GetSponsor(rcObjectMgr.playerSettings.sponsorID);
    }

    /// <summary>
    /// Adds the gym bonus only while the gym is unlocked. The max below is 100 minus the same bonus
    /// while the gym is locked and a full 100 once it is unlocked. With a bonus of 10, a locked gym
    /// shows the level out of 90, and an unlocked one shows the level plus 10 out of 100.
    /// </summary>
    public float GetDriverRelationship() {
		float bonus = 0;
		if( this.IsFacilityUnlocked( rcFacility.FacilityType.FAC_GYM ) ) {
			bonus = rtmGameData.Instance.gameValues.facilityGymBonus;
		}
		return this.user.userTeam.Driver.GetActiveLevel () + bonus;
    }

	public float GetDriverMaxRelationship() {
		float bonus = rtmGameData.Instance.gameValues.facilityGymBonus;
		if( this.IsFacilityUnlocked( rcFacility.FacilityType.FAC_GYM ) ) {
			bonus = 0;
		}
		return 100 - bonus;
	}

	/// <summary>
	/// Same pattern as the driver pair, using the workshop facility and its bonus.
	/// </summary>
	public float GetMechanicRelationship() {
		float bonus = 0;
		if( this.IsFacilityUnlocked( rcFacility.FacilityType.FAC_WORKSHOP ) ) {
			bonus = rtmGameData.Instance.gameValues.facilityWorkshopBonus;
		}
		return this.user.userTeam.Mechanic.GetActiveLevel () + bonus;
	}

	public float GetMechanicMaxRelationship() {
		float bonus = rtmGameData.Instance.gameValues.facilityWorkshopBonus;
		if( this.IsFacilityUnlocked( rcFacility.FacilityType.FAC_WORKSHOP ) ) {
			bonus = 0;
		}
		return 100 - bonus;
	}

	/// <summary>
	/// Same pattern as the driver pair, using the VIP facility and its bonus.
	/// </summary>
	public float GetSponsorRelationship() {
		float bonus = 0;
		if( this.IsFacilityUnlocked( rcFacility.FacilityType.FAC_VIP ) ) {
			bonus = rtmGameData.Instance.gameValues.facilityVipBonus;
		}
		return this.user.userTeam.Sponsor.GetActiveLevel () + bonus;
    }

	public float GetSponsorMaxRelationship() {
		float bonus = rtmGameData.Instance.gameValues.facilityVipBonus;
		if( this.IsFacilityUnlocked( rcFacility.FacilityType.FAC_VIP ) ) {
			bonus = 0;
		}
		return 100 - bonus;
	}

    /// <summary>
    /// With affectMood, a positive change calls BottomStaffMember for the driver, and zero or a
    /// negative change calls TopStaffMember. The relationship is then always updated with true,
    /// whatever affectMood is.
    /// </summary>
    public void AddDriverRelationship(int value, bool affectMood)
    {
        if (affectMood)
        {
            if (value > 0)
            {
                rcObjectMgr.playerSettings.staffEventManager.BottomStaffMember(rcRTMStaffTextureManager.StaffMember.Driver);
            }
            else
            {
                rcObjectMgr.playerSettings.staffEventManager.TopStaffMember(rcRTMStaffTextureManager.StaffMember.Driver);
            }
        }

        this.user.userTeam.AddDriverRelationship(value, true);
    }

    /// <summary>
    /// Same mood and relationship handling as AddDriverRelationship, applied to the mechanic.
    /// </summary>
    public void AddMechanicRelationship(int value, bool affectMood)
    {
        if (affectMood)
        {
            if (value > 0)
            {
                rcObjectMgr.playerSettings.staffEventManager.BottomStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic);
            }
            else
            {
                rcObjectMgr.playerSettings.staffEventManager.TopStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic);
            }
        }

        this.user.userTeam.AddMechanicRelationship(value, true);
    }

    /// <summary>
    /// Same mood and relationship handling as AddDriverRelationship, applied to the sponsor.
    /// </summary>
    public void AddSponsorRelationship(int value, bool affectMood)
    {
        if (affectMood)
        {
            if (value > 0)
            {
                rcObjectMgr.playerSettings.staffEventManager.BottomStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor);
            }
            else
            {
                rcObjectMgr.playerSettings.staffEventManager.TopStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor);
            }
        }

        this.user.userTeam.AddSponsorRelationship(value, true);
    }

    /// <summary>
    /// A driverID of 99 marks the star driver: its name is cleared and the driver table reloaded
    /// before the new id is stored. Then the new driver's XP is set, both currency costs are spent
    /// under a "driver:" label, and the team refreshes its driver.
    /// </summary>
    public void HireDriver(rtmDriver driver, int cash, int premium, int newXP, bool reload = true)
    {
        if (rcObjectMgr.playerSettings.driverID == 99)
        {
            rcObjectMgr.playerSettings.starDriver = string.Empty;
            this.ReloadDrivers();
        }
        rcObjectMgr.playerSettings.driverID = driver.ID;
		user.userTeam.Driver.SetActiveXP(newXP);
        ProfileManager.Instance().purseManager.SpendSoftCurrency(cash, "driver: " + driver.Name, true);
        ProfileManager.Instance().purseManager.SpendPremiumCurrency(premium, "driver: " + driver.Name, true);
        user.userTeam.UpdateDriver();
    }
    /// <summary>
    /// Mirror of HireDriver for mechanics, with 99 marking the star mechanic.
    /// </summary>
    public void HireMechanic(rtmMechanic mechanic, int cash, int premium, int newXP, bool reload = true)
    {
        if (rcObjectMgr.playerSettings.mechanicID == 99)
        {
            rcObjectMgr.playerSettings.starMechanic = string.Empty;
            this.ReloadMechanics();
        }
        rcObjectMgr.playerSettings.mechanicID = mechanic.ID;
		user.userTeam.Mechanic.SetActiveXP(newXP);
        ProfileManager.Instance().purseManager.SpendSoftCurrency(cash, "mechanic: " + mechanic.Name, true);
        ProfileManager.Instance().purseManager.SpendPremiumCurrency(premium, "mechanic: " + mechanic.Name, true);
        user.userTeam.UpdateMechanic();
    }

    /// <summary>
    /// Unlike the other hires, no currency is spent here, and the team refreshes its sponsor before
    /// the XP is set.
    /// </summary>
    public void HireSponsor(rtmSponsor sponsor, int newXP)
    {
		rcObjectMgr.playerSettings.sponsorID = sponsor.ID;
		user.userTeam.UpdateSponsor();
		user.userTeam.Sponsor.SetActiveXP(newXP);
	}

	/// <summary>
	/// Compares the sponsor's level with the active championship's ChampStaffXP and moves the pick
	/// one tier toward it. Below it, Expert drops to Intermediate and anything else to Rookie;
	/// above it, Rookie rises to Intermediate and anything else to Expert. When they are equal the
	/// current tier is kept. Needs an active championship.
	/// </summary>
	public rtmTeamMember.ExperienceLevel GetSponsorPickLevel()
	{
		int currentLevel = user.userTeam.Sponsor.GetActiveLevel ();
		int championshipLevel = Instance.ActiveChampionship.ChampStaffXP;
		if (currentLevel < championshipLevel)
		{
			if (user.userTeam.Sponsor.Experience == rtmTeamMember.ExperienceLevel.Expert)
			{
				return rtmTeamMember.ExperienceLevel.Intermediate;
			}
			else
			{
				return rtmTeamMember.ExperienceLevel.Rookie;
			}
		} else if (currentLevel > championshipLevel)
		{
			if (user.userTeam.Sponsor.Experience == rtmTeamMember.ExperienceLevel.Rookie)
			{
				return rtmTeamMember.ExperienceLevel.Intermediate;
			}
			else
			{
				return rtmTeamMember.ExperienceLevel.Expert;
			}
		} else
		{
			return user.userTeam.Sponsor.Experience;
		}
	}

    /// <summary>
    /// Records the event key in player settings so the last event shown is remembered.
    /// </summary>
    public rtmStaffEvents.StaffEvent GetNextStaffEvent()
    {
        rtmStaffEvents.StaffEvent staffEvent = staffEvents.GetNextEvent();

        rcObjectMgr.playerSettings.lastStaffEventKey = staffEvent.eventKey;

        return staffEvent;
    }

	/// <summary>
	/// With choice none, the event is read as a StaffAccident and its rating goes to one target.
	/// Otherwise it is read as a StaffDilemna: the chosen side gets positiveRating and the other
	/// side negativeRating, so choosing left with ratings 5 and −3 gives the left target +5 and the
	/// right −3. Targets must be exactly "driver", "mechanic" or "sponsor"; any other string
	/// changes nothing.
	/// </summary>
	public void ApplyEventResult( rtmStaffEvents.StaffEvent staffEvent, rtmStaffEvents.StaffEventChoise choice = rtmStaffEvents.StaffEventChoise.none ) {
		if (choice == rtmStaffEvents.StaffEventChoise.none) {
			//Normal Event
			rtmStaffEvents.StaffAccident staffAccident = staffEvent as rtmStaffEvents.StaffAccident;

			if(staffAccident.target.Equals("driver")) {
				Instance.AddDriverRelationship(staffAccident.rating, true);
			} else if(staffAccident.target.Equals("mechanic")) {
				Instance.AddMechanicRelationship(staffAccident.rating, true);
			} else if(staffAccident.target.Equals("sponsor")) {
				Instance.AddSponsorRelationship(staffAccident.rating, true);
			}
		} else {
			//Dilemma
			rtmStaffEvents.StaffDilemna staffDilemma = staffEvent as rtmStaffEvents.StaffDilemna;

			int leftRating = (choice == rtmStaffEvents.StaffEventChoise.left ? staffDilemma.positiveRating : staffDilemma.negativeRating);
			int rightRating = (choice == rtmStaffEvents.StaffEventChoise.right ? staffDilemma.positiveRating : staffDilemma.negativeRating);

			if(staffDilemma.leftTarget.Equals("driver")) {
				Instance.AddDriverRelationship(leftRating, true);
			} else if(staffDilemma.leftTarget.Equals("mechanic")) {
				Instance.AddMechanicRelationship(leftRating, true);
			} else if(staffDilemma.leftTarget.Equals("sponsor")) {
				Instance.AddSponsorRelationship(leftRating, true);
			}

			if(staffDilemma.rightTarget.Equals("driver")) {
				Instance.AddDriverRelationship(rightRating, true);
			} else if(staffDilemma.rightTarget.Equals("mechanic")) {
				Instance.AddMechanicRelationship(rightRating, true);
			} else if(staffDilemma.rightTarget.Equals("sponsor")) {
				Instance.AddSponsorRelationship(rightRating, true);
			}
		}
	}

	/// <summary>
	/// The index returned is the count of upgrades installed on the current car, read through a new
	/// rtmUserCarUpgrades built from its id.
	/// </summary>
	public int GetCurrentCarPI() {
		int thePI = 0;

        rtmUserCarUpgrades carUpgrades = new rtmUserCarUpgrades(GetUserCurrentCar().carID);

		thePI = carUpgrades.GetNbUpgradesInstalled();

        return thePI;
    }

    /// <summary>
    /// Sponsor race reward for the series, always read with argument 1.
    /// </summary>
    public int GetSponsorReward(int series)
    {
        return this.racesRewards.GetRewards(series).GetSponsorRaceReward(1);
    }
    
    /// <summary>
    /// Reloads the championship and its progress only when none is active or the id differs, so
    /// passing the current id keeps the loaded object. The id is saved to player settings in every
    /// case.
    /// </summary>
    public void SetActiveChampionship( int id ) {
		if ( this.ActiveChampionship != null ) {
			if ( this.ActiveChampionship.ChampionshipID != id ) {
				this.ActiveChampionship = this.championships.GetChampionship( id, true );
				this.ActiveChampionship.LoadProgress();
			}
		} else {
			this.ActiveChampionship = this.championships.GetChampionship( id, true );
			this.ActiveChampionship.LoadProgress();
		}

		rcObjectMgr.playerSettings.activeChampionshipId = id;
	}

	public void CompleteCurrentRace() {
		// The info is copied out, edited and written back under the same id, which is the pattern
		// needed when the entry is a value type.
		PlayerSettings.CarChampionshipInfo carChampInfo = rcObjectMgr.playerSettings.carChampionships[ this.ActiveChampionship.ChampionshipID ];
		carChampInfo.RaceNumber++;
		// The old position is kept before the new one is read from the championship standings.
		carChampInfo.PlayerPositionLastRace = carChampInfo.PlayerPosition;
		carChampInfo.PlayerPosition = this.ActiveChampionship.GetChampionshipPosition( this.user.userCarNumber );
		rcObjectMgr.playerSettings.carChampionships[ this.ActiveChampionship.ChampionshipID ] = carChampInfo;
		// The list of newly unlocked championships is cleared here, and only
		// CompleteCurrentChampionship fills it again.
		rcObjectMgr.playerSettings.nextChampsUnlocked.Clear();

        rcObjectMgr.playerSettings.hasPlayedChampionship[ this.ActiveChampionship.ChampionshipID ] = true;

        rcObjectMgr.playerSettings.numRacesCompleted++;
	}

	/// <summary>
	/// Pays the prizes, records the attempt and, on a qualifying finish, grants wins and unlocks,
	/// then adds temporary XP and fills playerRewardInfo. The caller must set PlayerStartLevel.
	/// Championship 0 pays cash and gold at once, and any other championship holds them as
	/// temporary currency.
	/// </summary>
	public void CompleteCurrentChampionship( int cashPrize, int goldPrize, int position, int points, ref rcScreen_RaceStats.PlayerRewardInfo playerRewardInfo ) {

		if ( instance.ActiveChampionship.ChampionshipID == 0 ) {
			ProfileManager.Instance().purseManager.EarnSoftCurrencyImmediate(cashPrize, false);
			ProfileManager.Instance().purseManager.EarnPremiumCurrencyImmediate(goldPrize, false);
		} else {
			//store these in temp until we quit the championship or lose
			ProfileManager.Instance().purseManager.EarnSoftCurrencyTemp(cashPrize, true);
			ProfileManager.Instance().purseManager.EarnPremiumCurrencyTemp(goldPrize, true);
		}

		PlayerSettings.CarChampionshipInfo carChampInfo = rcObjectMgr.playerSettings.carChampionships[ this.ActiveChampionship.ChampionshipID ];
		// Another attempt is counted, and the race number restarts at 1 for the next run.
		carChampInfo.ChampionshipAttempt++;
		carChampInfo.RaceNumber = 1;
		rcObjectMgr.playerSettings.carChampionships[ this.ActiveChampionship.ChampionshipID ] = carChampInfo;

		bool hasUnlockedChampionship = false;
        PlayerAttempts newAttempt = new PlayerAttempts();
        newAttempt.championshipID = instance.ActiveChampionship.ChampionshipID;
        newAttempt.playerPosition = position;

        rcObjectMgr.playerSettings.playerAttemptsList.Add(newAttempt);
        // A finish qualifies when position is at most UnlockNextPos, or always when UnlockNextPos
        // is −1. With UnlockNextPos 3, second place qualifies and fourth does not. lastChampPlayed
        // is also set only on a qualifying finish.
        if (position <= this.ActiveChampionship.UnlockNextPos || this.ActiveChampionship.UnlockNextPos == -1) {
            if (position == 1)
            {
                // ChampionshipsWon makes the first-win analytics fire once per championship;
                // newAttempt is already in playerAttemptsList by this point.
                if (!rcObjectMgr.playerSettings.ChampionshipsWon.Contains(instance.ActiveChampionship.ChampionshipID))
                {
                    System.Collections.Hashtable data = new System.Collections.Hashtable();
                    data.Add("NumAttempts", (double)rcObjectMgr.playerSettings.GetNumberChampionshipAttempts(instance.ActiveChampionship.ChampionshipID));
                    data.Add("NumRaces", (double)rcObjectMgr.playerSettings.numRacesCompleted);
                    FuseSDK.RegisterEvent("game", "ChampFirstWin", instance.ActiveChampionship.GetChampEnum().ToString(), data);

                    rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChampFirstWin", instance.ActiveChampionship.GetChampEnum().ToString(), rcObjectMgr.playerSettings.GetNumberChampionshipAttempts(instance.ActiveChampionship.ChampionshipID));

                    rcObjectMgr.playerSettings.ChampionshipsWon.Add(instance.ActiveChampionship.ChampionshipID);
                }
                // Sets the win flag for championship ids 1 to 9 and 20; any other id sets none.
                switch (instance.ActiveChampionship.ChampionshipID)
                {
                    case 1:
                        if (rcObjectMgr.playerSettings.HasWonCompactChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonCompactChamp = 1;
                        }
                        break;
                    case 2:
                        if (rcObjectMgr.playerSettings.HasWonTouringChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonTouringChamp = 1;
                        }
                        break;
                    case 3:
                        if (rcObjectMgr.playerSettings.HasWonGTChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonGTChamp = 1;
                        }
                        break;
                    case 4:
                        if (rcObjectMgr.playerSettings.HasWonEnduranceChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonEnduranceChamp = 1;
                        }
                        break;
                    case 5:
                        if (rcObjectMgr.playerSettings.HasWonBMWChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonBMWChamp = 1;
                        }
                        break;
                    case 6:
                        if (rcObjectMgr.playerSettings.HasWonMercedesChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonMercedesChamp = 1;
                        }
                        break;
                    case 7:
                        if (rcObjectMgr.playerSettings.HasWonFordChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonFordChamp = 1;
                        }
                        break;
                    case 8:
                        if (rcObjectMgr.playerSettings.HasWonLotusChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonLotusChamp = 1;
                        }
                        break;
                    case 9:
                        if (rcObjectMgr.playerSettings.HasWonDorroTorChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonDorroTorChamp = 1;
                        }
                        break;
                    case 20:
                        if (rcObjectMgr.playerSettings.HasWonChevroletChamp != 1)
                        {
                            rcObjectMgr.playerSettings.HasWonChevroletChamp = 1;
                        }
                        break;
                    default:
                        break;
                }
            }
            // UnlockChampionship returning true counts as a new unlock. Those ids are collected in
            // nextChampsUnlocked and raise hasUnlockedChampionship for the event below.
            for ( int i = 0; i < this.ActiveChampionship.ChampsUnlocked.Count; ++i) {
				int id = this.ActiveChampionship.ChampsUnlocked[ i ];
				if ( rcObjectMgr.playerSettings.UnlockChampionship( id ) ) {
                    rcObjectMgr.playerSettings.nextChampsUnlocked.Add(id);
					hasUnlockedChampionship = true;
                }
			}
			rcObjectMgr.playerSettings.lastChampPlayed = this.ActiveChampionship.ChampionshipID;
		}

        rtmChampionships.Championship champEnum = instance.ActiveChampionship.GetChampEnum();
		// Championships mapped to MAX_CHAMPIONSHIPS give no temporary XP and no event or level-up data. The
		// profile is still saved.
		if (champEnum != rtmChampionships.Championship.MAX_CHAMPIONSHIPS) {
			rtmGameData.Instance.user.AddExperience_Temp (rtmGameData.Instance.gameValues.champExperienceReward);

            rcObjectMgr.eventHub.FinishedAChampionship(champEnum, position, points, hasUnlockedChampionship);
			playerRewardInfo.PlayerNewLevel = rtmGameData.Instance.GetUserLevelTemp();
			playerRewardInfo.PlayerNewXP = rtmGameData.Instance.user.userTempXP;
			// Progress uses the temporary XP, matching the temporary level read just above.
			playerRewardInfo.PlayerNewProgress = rtmGameData.Instance.GetUserXPProgress(playerRewardInfo.PlayerNewXP);
			// HasLeveledUp is only ever set to true here and never cleared, so otherwise the
			// caller's initial value stands.
			if( playerRewardInfo.PlayerNewLevel > playerRewardInfo.PlayerStartLevel ) {
				playerRewardInfo.HasLeveledUp = true;
			}
		}

        ProfileManager.Instance().Save(false);
	}

	public PlayerSettings.CarChampionshipInfo GetCarChampionshipInfo( int champID ) {
		return rcObjectMgr.playerSettings.carChampionships[ champID ];
	}

	/// <summary>
	/// Falls back to the highest championship the current car can race in when none is active.
	/// </summary>
	public PlayerSettings.CarChampionshipInfo GetCurrentCarChampionshipInfo() {
		if( this.ActiveChampionship != null ) {
			return GetCarChampionshipInfo( this.ActiveChampionship.ChampionshipID );
		}
		return GetCarChampionshipInfo( this.user.currentCar.GetHighestChampCanRaceIn() );
    }

    /// <summary>
    /// Sets the active championship's race number directly and saves the profile.
    /// </summary>
    public void Debug_SetCurrentRace( int raceNum ) {
		PlayerSettings.CarChampionshipInfo carChampInfo = rcObjectMgr.playerSettings.carChampionships[ this.ActiveChampionship.ChampionshipID ];
		carChampInfo.RaceNumber = raceNum;
		rcObjectMgr.playerSettings.carChampionships[ this.ActiveChampionship.ChampionshipID ] = carChampInfo;

        ProfileManager.Instance().Save(false);
    }

    public int GetChampionshipPositionReward( int champID, int position )
    {
        return this.racesRewards.GetRewards(champID).GetChampionshipPositionReward(position);
    }
    public int GetChampionshipFirstWinGold(int champID)
    {
        return this.racesRewards.GetRewards(champID).GetFirstWinGoldReward();
    }

    /// <summary>
    /// Linear scan: a facility counts as unlocked whenever an entry of its type is present.
    /// </summary>
    public bool IsFacilityUnlocked(rcFacility.FacilityType facilityType)
    {
        for (int i = 0; i < rcObjectMgr.playerSettings.FacilitiesUnlocked.Count; i++)
        {
            if (rcObjectMgr.playerSettings.FacilitiesUnlocked[i].FacilityType == facilityType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds an entry only when none of this type exists, so repeated calls neither duplicate it nor
    /// save again.
    /// </summary>
    public void UnlockFacility(rcFacility.FacilityType facilityType)
    {
        bool isFacilityLocked = true;

        foreach (rcFacilitiesUnlocked facility in rcObjectMgr.playerSettings.FacilitiesUnlocked)
        {
            if (facility.FacilityType == facilityType)
            {
                isFacilityLocked = false;
            }
        }

        if (isFacilityLocked)
        {
            rcObjectMgr.playerSettings.FacilitiesUnlocked.Add(new rcFacilitiesUnlocked(facilityType));

            // need this since main game does not have manual save of player profile. 
            ProfileManager.Instance().Save(false);
        }
    }

    public List<rtmRaceEvent> GetSponsorEvents()
    {
        return this.raceEvents.GetSponsorEvents();
    }

    public List<rtmRaceEvent> GetFriendEvents()
    {
        return this.raceEvents.GetFriendsEvents();
    }

    /// <summary>
    /// Returns y as the PI gap between the race and the current car, floored at 0 and capped at
    /// nbRacers − 3. x is y plus 1, 2 or 3 (Random.Range on ints excludes the max), capped at
    /// nbRacers − 1. Example: with 12 racers, race PI 10 and car PI 4, y is 6 and x is 7 to 9; a
    /// gap of 20 gives y 9 and x capped at 11.
    /// </summary>
    private Vector2 GetPosForPI(int racePI, int nbRacers)
    {
        // return the desired grid position for this race. Race does not perform qualification
        Vector2 startFinish = new Vector2((float)(nbRacers / 2), (float)(nbRacers / 2));
        int currentPI = this.GetCurrentCarPI();
        int piDifference = racePI - currentPI;
		if (piDifference < 0) {
			piDifference = 0;
        }
        startFinish.y = UnityEngine.Random.Range(piDifference, 2*piDifference);
        startFinish.y = UnityEngine.Mathf.Clamp(piDifference, 0, nbRacers-3);
        if (startFinish.x < 5)
        {
            startFinish.x = 5;
        }
        startFinish.x = startFinish.y + UnityEngine.Random.Range(1, 4);
        if (startFinish.x >= nbRacers)
        {
            startFinish.x = nbRacers - 1;
        }

        return startFinish;
    }

	/// <summary>
	/// Sets the race's PI and its target finishing position from GetPosForPI's y, then moves the
	/// player's entry to startingPos, which this method reads but does not set. Championship 1's
	/// standings are reversed first. The player's car number must be in the standings, because
	/// FindIndex returns −1 otherwise. The race data is written back to LoadedGameData at the end.
	/// </summary>
	public void PrepareRace( rtmChampionship championship ) {
        int raceID = championship.GetNextRaceIDForCurrentCar();
        rcRTMRaceData gameData = LoadedGameData.Instance().CurrentRaceData;
        gameData.performanceIndex = championship.GetRacePI(raceID);
        Vector2 startFinish = GetPosForPI(gameData.performanceIndex, Instance.gameValues.numberOfRacersInRace);

        gameData.finishingPos = (int)startFinish.y;

        // qualification will set the starting pos but we already know where we want to end up...
        // so we move the player's car to that position
        // this will cause the other cars to shift based on their PI score and our sorting algorithm
        gameData.standings = championship.GetStandings();

        if (championship.ChampionshipID == 1)
        {
            gameData.standings.Reverse();
        }

        int playerIndex = gameData.standings.FindIndex(x => x.carNumber == this.user.userCarNumber);

        StandingData currentPlayerData = gameData.standings[playerIndex];
        gameData.standings.RemoveAt(playerIndex);
        gameData.standings.Insert(gameData.startingPos, currentPlayerData);

        LoadedGameData.Instance().CurrentRaceData = gameData;
	}

	/// <summary>
	/// Places the player at index 4 of the active championship's standings. Remove finds the old
	/// entry only if StandingData equality matches on car number, and the inserted entry is a new
	/// StandingData built from the car number alone.
	/// </summary>
	public void PrepareRaceForSponsorTrial() {
        rcRTMRaceData data = LoadedGameData.Instance().CurrentRaceData;

        data.startingPos = 4;
        data.standings = this.ActiveChampionship.GetStandings();
        data.standings.Remove(new StandingData(this.user.userCarNumber));
        data.standings.Insert(data.startingPos, new StandingData(this.user.userCarNumber));

		LoadedGameData.Instance().CurrentRaceData = data;
	}

    /// <summary>
    /// zForCar true returns the car's position, and false returns the final grid position.
    /// </summary>
    public int getCurrentQualifyPos( bool zForCar = true ) {
        rcQualifyData qualifyInfo = new rcQualifyData();
        rcScreen_Qualify.GetQualifyData(ref qualifyInfo);
        rcQualifyData.QualifyData qualifyData = qualifyInfo.GetQualifyData();
        return zForCar ? qualifyData.CarPosition : qualifyData.FinalGridPosition;
    }

    /// <summary>
    /// The sponsor target is chosen from the final grid position.
    /// </summary>
    public rcRTMSponsorTarget GetRaceSponsorTarget() {
        int pos = getCurrentQualifyPos( false );
        return this.sponsorTargets.GetSponsorTargetForPos( pos );
    }

    /// <summary>
    /// For a loaned car, rewards come from the highest linear championship unlocked instead of the
    /// one passed in.
    /// </summary>
    public int GetRaceReward( int champID, int position )
    {
        if (rcObjectMgr.playerSettings.IsPlayerCarLoaned())
        {
            champID = rcObjectMgr.playerSettings.GetHighestLinearChampUnlocked();
        }
        return this.racesRewards.GetRewards(champID).GetRaceReward(position);
    }

	/// <summary>
	/// Grants the flat race XP with no staff XP and pays race plus sponsor cash.
	/// </summary>
	public void SpecialRaceCompleted(rtmRacer racer, int raceCash, int sponsorCash)
    {	
		int raceExperience = this.gameValues.raceExperienceReward;
		
		user.CompleteRace (raceExperience, 0, 0, 0, raceCash + sponsorCash);
	}

	/// <summary>
	/// A racer who finishes earns mechanic XP, driver XP once past the HireDriver tutorial state,
	/// and facility bonuses. Race XP is raceExperienceReward + (driver + mechanic + sponsor XP) ×
	/// raceExperienceRewardMod, truncated, so reward 100, driver 20, mechanic 30 and mod 0.5 give
	/// 125. Sponsor XP and sponsor cash are set to 0 and stay 0 here. A kicked-out racer earns
	/// nothing, and no race cash is reported.
	/// </summary>
	public void RaceCompleted( rcRTMPlayerRacer racer, ref int raceCash, out int driverXP, out int mechanicXP, out int sponsorXP, out int sponsorCash ) {
		driverXP = 0;
		mechanicXP = 0;
		sponsorXP = 0;
		sponsorCash = 0;
		int raceExperience = 0;
		if( !racer.KickedOut ) {
            // Driver XP is only earned once the tutorial has passed the
            // HireDriver state. The gym bonus below is still added during the
            // tutorial.
            if (rcTutorialController.Instance().CurrentTutorialState > rcTutorialController.TutorialState.HireDriver)
            {
                driverXP = user.GetDriverRaceXP(racer);
            }

            mechanicXP = user.GetMechanicRaceXP( racer );
            if (this.IsFacilityUnlocked(rcFacility.FacilityType.FAC_GYM))
            {
                driverXP += rtmGameData.Instance.gameValues.facilityGymBonus;
            }
            if (this.IsFacilityUnlocked(rcFacility.FacilityType.FAC_WORKSHOP))
            {
                mechanicXP += rtmGameData.Instance.gameValues.facilityWorkshopBonus;
            }

			raceExperience = this.gameValues.raceExperienceReward;
			raceExperience += (int)((driverXP + mechanicXP + sponsorXP) * this.gameValues.raceExperienceRewardMod);
            user.CompleteRace(raceExperience, driverXP, mechanicXP, sponsorXP, raceCash + sponsorCash);
            rcObjectMgr.eventHub.FinishedARace(racer, raceCash, sponsorCash, raceExperience, driverXP, mechanicXP, sponsorXP);
        }
        else
        {
            user.CompleteRace(raceExperience, driverXP, mechanicXP, sponsorXP, 0);
            rcObjectMgr.eventHub.FinishedARace(racer, 0, sponsorCash, raceExperience, driverXP, mechanicXP, sponsorXP);
        }
	}

	/// <summary>
	/// Example: third place, 5 of 8 overtakes successful, 1 collision and the target met gives 10 −
	/// 2 + 1.0 − 0.3 − 0.4 + 0.5 = 8.8. Eleventh place or worse with no extras ends at 0.
	/// </summary>
	public float GetRaceRating( rcRTMRacer racer, bool isSponsorTargetMet ) {
		//starting at 10 and finishing first
		float rating = 10f;
		//remove / add for position
		rating -= (racer.CurrentPosition - 1);

		//add for successful overtakes
		rating += (racer.NumSuccessfulOvertakes * 0.2f);

		//subtract for unsuccessful overtakes attempts
		rating -= ((racer.NumOvertakesPlayed - racer.NumSuccessfulOvertakes) * 0.1f);

		//remove 0.4 for each collision
		rating -= (racer.NumCollisions * 0.4f);

		//add 0.5 for completing the sponsor target
		if( isSponsorTargetMet ) {
			rating += 0.5f;
		}

		//clamp it to max 10 and min 0
		rating = Mathf.Clamp(rating, 0f, 10f);

		return rating;
	}

	public List<rtmCar> GetShopCars() {
		return this.cars.GetCarList();
	}

	/// <summary>
	/// Matches by carID, so a different instance of the same car counts as owned.
	/// </summary>
	public bool IsCarInGarage( rtmCar _car ) {
		foreach( rtmCar car in this.user.userCars ) {
			if( car.carID == _car.carID ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The matching balance must be at least the price, so an exact balance is enough.
	/// </summary>
	public bool IsCarAffordable( rtmCar _car, bool softCurrency ) {
		if( softCurrency ) {
			if( ProfileManager.Instance().purseManager.PlayerSoftCurrency >= _car.carPriceSoft ) {
				return true;
			}
		} else {
			if( ProfileManager.Instance().purseManager.PlayerPremiumCurrency >= _car.carPricePremium ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Spends only the chosen currency, adds the car with its paint job, drops it from the loaned
	/// cars and saves.
	/// </summary>
	public void PurchaseCar( rtmCar _car, bool softCurrency, int paintJobIndex ) {
		if( softCurrency ) {
			ProfileManager.Instance().purseManager.SpendSoftCurrency( _car.carPriceSoft, _car.carName, true );
		} else {
			ProfileManager.Instance().purseManager.SpendPremiumCurrency( _car.carPricePremium, _car.carName, true );
		}
        this.user.AddCarToGarage( _car, paintJobIndex );
        rcObjectMgr.playerSettings.loanedCars.Remove(_car.carID);

        // need this since main game does not have manual save of player profile. 
        ProfileManager.Instance().Save(false);
	}

	#region Read data from csvs
    /// <summary>
    /// Runs the general loaders in a fixed order; LoadData calls this before LoadObjectData builds
    /// the tables.
    /// </summary>
    private void LoadGeneralData()
    {
        this.LoadManualData();
        this.LoadAliases();
        this.LoadRaceRewards();
        this.LoadChampionshipRewards();
        this.LoadSponsorRewards();
        this.LoadCarUpgradePrices();
        this.LoadUpgradeDeliveryData();
    }

    private void LoadManualData()
    {
    }

	/// <summary>
	/// Creates the configuration map on first use and empties it on each call.
	/// </summary>
	private void LoadFuseGameConfiguration() {
        if (this.gameConfiguration == null)
        {
            this.gameConfiguration = new Dictionary<string, string>();
        }
        this.gameConfiguration.Clear();
	}

    private void LoadAliases()
    {
        
    }

    private void LoadRaceRewards()
    {
   }

    private void LoadChampionshipRewards()
    {
       
    }

    private void LoadSponsorRewards()
    {
        
    }

    private void LoadCarUpgradePrices()
    {

    }

    private void LoadUpgradeDeliveryData()
    {

    }
	#endregion

}
