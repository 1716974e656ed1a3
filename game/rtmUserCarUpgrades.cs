/*
 * Holds the upgrades of a single car, taken from the shared all-cars list in playerSettings or
 * from a list already supplied by the caller. The entries are the same objects as those in the
 * shared list, so level changes made through them are visible in both places. The queries look up
 * an upgrade by id, check its level or maxed state, and count installed levels; the counts treat
 * any upgrade whose availability time is still in the future as one level lower.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RTM User Car Upgrades for a single car
/// </summary>
public class rtmUserCarUpgrades {

	#region "Members"
    private List<rtmUserCarUpgrade> userCarUpgrades;

    private int carID;
	
	#endregion
	
	#region "Constructors"

    public rtmUserCarUpgrades(int car_id)
    {

        this.userCarUpgrades = new List<rtmUserCarUpgrade>();

        this.carID = car_id;

        // Fills the list by filtering the shared upgrades in playerSettings by this car id.
        GetUserUpgradesForCar(this.carID);

    }

    /// <summary>
    /// Uses the given list as it is, without filtering by car id.
    /// </summary>
    public rtmUserCarUpgrades(List<rtmUserCarUpgrade> upgrades, int car_id)
    {
        this.userCarUpgrades = upgrades;

        this.carID = car_id;
    }

    /// <summary>
    /// Sets the list to null so that the rebuild below allocates a fresh list instead of clearing
    /// one that callers may still hold.
    /// </summary>
    public void Reload(int version)
    {

        int id = this.carID;
        this.userCarUpgrades = null;

        //Load go and get upgrades again for current car
        GetUserUpgradesForCar(id);
    }

    private void GetUserUpgradesForCar(int car_id)
    {
            
        // Clears an existing list in place, or creates one if none exists.
        if (userCarUpgrades != null)
        {
            userCarUpgrades.Clear();
        }

        else
        {

            userCarUpgrades = new List<rtmUserCarUpgrade>();

        }

        List<rtmUserCarUpgrade> upgrades = rcObjectMgr.playerSettings.userCarsUpgrades.AllUserCarsUpgrades;

        foreach (rtmUserCarUpgrade upgrade in upgrades)
        {
            if (upgrade.carID == car_id)
            {
                userCarUpgrades.Add(upgrade);
            }
        }
    }

    /// <summary>
    /// Same filtering as above, but over a caller-supplied source list.
    /// </summary>
    private void GetUserUpgradesForCar(List<rtmUserCarUpgrade> upgrades, int car_id)
    {

        if (userCarUpgrades != null)
        {
            userCarUpgrades.Clear();
        }

        else
        {

            userCarUpgrades = new List<rtmUserCarUpgrade>();

        }

        foreach (rtmUserCarUpgrade upgrade in upgrades)
        {
            if (upgrade.carID == car_id)
            {
                userCarUpgrades.Add(upgrade);
            }
        }
    }
	#endregion
	
	#region "Methods"

    /// <summary>
    /// True if any entry with the id has reached at least the given level.
    /// </summary>
    public bool HasUpgrade(int upgrade_id, int level)
    {
        for (int i = 0; i < this.userCarUpgrades.Count; ++i)
        {
            if (this.userCarUpgrades[i].upgradeID == upgrade_id && this.userCarUpgrades[i].upgradeLevel >= level)
            {
                return true;
            }
        }

        return false;

    }

    public bool IsUpgradeMaxed(int upgrade_id)
    {
        for (int i = 0; i < this.userCarUpgrades.Count; ++i)
        {
            if (this.userCarUpgrades[i].upgradeID == upgrade_id && this.userCarUpgrades[i].IsMaxed())
            {
                return true;
            }
        }

        return false;

    }

    public bool OwnsUpgrade(int upgrade_id)
    {
        for (int i = 0; i < this.userCarUpgrades.Count; ++i)
        {
            if (this.userCarUpgrades[i].upgradeID == upgrade_id)
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// Returns the first entry with the id, or null if there is none.
    /// </summary>
    public rtmUserCarUpgrade GetUpgrade(int upgrade_id)
    {
        for (int i = 0; i < this.userCarUpgrades.Count; ++i)
        {
            if (this.userCarUpgrades[i].upgradeID == upgrade_id)
            {
                return this.userCarUpgrades[i];
            }
        }

        return null;

    }

    public int GetNbUpgradesInstalled()
    {

        int nbInstalled = 0;

        // Compared against each upgrade's availability time; an upgrade still pending counts one
        // level fewer, e.g. level 2 not yet available adds 1.
        long curTime = rcRTMHelper.GetTimestamp();

        for (int i = 0; i < userCarUpgrades.Count; ++i)
        {

            int val = userCarUpgrades[i].upgradeLevel;

            if (userCarUpgrades[i].upgradeAvailableTime > curTime)
            {
                val -= 1;
            }

            nbInstalled += val;
        }

        return nbInstalled;
    }

    public int GetNbUpgradesInstalledOfType(rtmCarUpgrade.CarUpgradeTypes type)
    {

        int nbInstalled = 0;

        long curTime = rcRTMHelper.GetTimestamp();

        for (int i = 0; i < userCarUpgrades.Count; ++i)
        {
            int val = userCarUpgrades[i].upgradeLevel;

            // Only upgrades of the requested type contribute to the count.
            if (((int)type == userCarUpgrades[i].upgradeType))
            {

                if (userCarUpgrades[i].upgradeAvailableTime > curTime)
                {
                    val -= 1;
                }

                nbInstalled += val;
            }
        }

        return nbInstalled;

    }

    /// <summary>
    /// Counts upgrade entries, not levels.
    /// </summary>
    public int GetNbUpgrades()
    {
        return userCarUpgrades.Count;
    }
	#endregion
}
