/*
 * Owns the master list of car upgrades for every car, loaded from and saved to the profile. The
 * entry count is stored under "NumberCarUpgradeItems" and each entry under its index, so Save and
 * Load agree on the range 0 to count - 1. AddUpgrade replaces an entry with the same upgrade id
 * and car id, or appends a new one. GetUpgradesForCar returns a per-car view that shares the same
 * upgrade objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RTM User Car Instance (Part of User object)
/// </summary>
public class rtmUserCarsUpgrades {

    #region Properties

	private List<rtmUserCarUpgrade> allUserCarsUpgrades;

    /// <summary>
    /// Returns the live list itself; rtmUserCarUpgrades filters it directly.
    /// </summary>
    public List<rtmUserCarUpgrade> AllUserCarsUpgrades
    {
        get { return allUserCarsUpgrades; }
    }

	#endregion	
	


	#region Constructors

	public rtmUserCarsUpgrades() {
		allUserCarsUpgrades = new List<rtmUserCarUpgrade>();
	}

    /// <summary>
    /// Builds a new list and fills it straight from the profile.
    /// </summary>
    public rtmUserCarsUpgrades(LoadProfileUtil profile)
    {

        allUserCarsUpgrades = new List<rtmUserCarUpgrade>();

        populateUserCarUpgrades(profile);
    }

	#endregion

    #region Save/Load
    public void Load(LoadProfileUtil profile)
    {

        if (allUserCarsUpgrades != null)
        {
            //Just throw away the upgrades for now
            allUserCarsUpgrades = new List<rtmUserCarUpgrade>();
        }

        else
        {
            allUserCarsUpgrades.Clear();

        }

        populateUserCarUpgrades(profile);
	}

    private void populateUserCarUpgrades(LoadProfileUtil profile)
    {

        // A missing count reads as 0, which leaves the list empty.
        int numUpgrades = profile.GetValue("NumberCarUpgradeItems", 0);

        for (int i = 0; i < numUpgrades; ++i)
        {
            rtmUserCarUpgrade upgrade = new rtmUserCarUpgrade();
            upgrade.Load(profile, i);
            this.allUserCarsUpgrades.Add(upgrade);
        }
    }

    // SAVE
    public void Save(SaveProfileUtil profile)
    {
        int numUpgrades = 0;

        numUpgrades = this.allUserCarsUpgrades.Count;

        // Entry i is written under index i, matching the order the load loop reads them.
        for (int i = 0; i < numUpgrades; ++i)
        {
            this.allUserCarsUpgrades[i].Save(profile, i);
        }

        profile.AddValue("NumberCarUpgradeItems", numUpgrades);

    }

    #endregion

    #region Queries - probably should be moved!
    public rtmUserCarUpgrades GetUpgradesForCar(int carID)
    {
        List<rtmUserCarUpgrade> upgrades = new List<rtmUserCarUpgrade>();

        foreach (rtmUserCarUpgrade upgrade in this.allUserCarsUpgrades)
        {
            if (upgrade.carID == carID)
            {
                upgrades.Add(upgrade);
            }
        }

        // The returned view holds references to the same upgrade objects, not copies.
        return new rtmUserCarUpgrades(upgrades, carID);
    }

    private int GetUpgradeIndexInList(rtmUserCarUpgrade upgrade)
    {
        for (int i = 0; i < this.allUserCarsUpgrades.Count; ++i)
        {
            rtmUserCarUpgrade u = this.allUserCarsUpgrades[i];

            // An entry matches only when both the upgrade id and the car id are equal.
            if (upgrade.upgradeID == u.upgradeID && upgrade.carID == u.carID)
            {
                return i;
            }
        }

        return -1;

    }
    #endregion

    #region Add/Remove

    public void AddUpgrade(rtmUserCarUpgrade upgrade)
    {
        int indx = GetUpgradeIndexInList(upgrade);
       
        if (indx >= 0)
        {
            // Replaces the entry in place, so its position in the list and its save index stay the
            // same.
            this.allUserCarsUpgrades[indx] = upgrade;
        }

        else
        {
            this.allUserCarsUpgrades.Add(upgrade);
        }

    }
    #endregion
	#region "Methods"
	#endregion
}
