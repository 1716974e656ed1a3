/*
 * Holds one upgrade bought for one car: ids, current and maximum level, type, and the timestamp
 * from which the latest level is available. Save and Load use profile keys built from
 * "UserCarUpgrade", the entry index and the field name, so the same index must be used for both
 * calls. PerformUpgrade raises the level by one, capped at the maximum, and records the new
 * availability time.
 */
using UnityEngine;

/// <summary>
/// RTM Use Car Upgrade Instance (global)
/// </summary>
public class rtmUserCarUpgrade {

    #region "Enumerations"

    public enum Properties
    {
        match_id,
        user_id,
        car_id,
        upgrade_id,
        upgrade_level,
        upgrade_max_level,
        upgrade_available_time
    }

	#endregion
	
	#region "Members"

    #endregion

    #region "Constructors"

    public rtmUserCarUpgrade()
    {

    }

    /// <summary>
    /// A new upgrade starts at level 0 with zero user, match and time values, and a maximum of 2
    /// unless one is given.
    /// </summary>
    public rtmUserCarUpgrade(int cID, int uID, int type, int uMax = 2) {
        this.userID = 0;
        this.matchID = 0;
        this.carID = cID;
        this.upgradeID = uID;
        this.upgradeLevel = 0;
        this.upgradeMax = uMax;
        this.upgradeType = type;
        this.upgradeAvailableTime = 0;

    }

    #endregion

    #region "Properties"
    public int matchID {
        get;
        private set;
    }

    public int userID {
        get;
        private set;
    }

    public int carID {
        get;
        private set;
    }

    public int upgradeID {
        get;
        private set;
    }

    public int upgradeLevel {
        get;
        private set;
    }

    public int upgradeMax {
        get;
        private set;
    }

    public int upgradeType
    {
        get;
        private set;
    }

    public long upgradeAvailableTime {
        get;
        private set;
    }

	#endregion	
	

	#region "Methods"

    // SAVE
    public void Save(SaveProfileUtil profile, int index)
    {
        // Keys join prefix, index and field, e.g. index 3 gives "UserCarUpgrade3carID".
        profile.AddValue("UserCarUpgrade" + index + "userID", this.userID);
        profile.AddValue("UserCarUpgrade" + index + "carID", this.carID);
        profile.AddValue("UserCarUpgrade" + index + "upgradeID", this.upgradeID);
        profile.AddValue("UserCarUpgrade" + index + "upgradeLevel", this.upgradeLevel);
        profile.AddValue("UserCarUpgrade" + index + "upgradeMax", this.upgradeMax);
        profile.AddValue("UserCarUpgrade" + index + "upgradeType", this.upgradeType);
        profile.AddValue("UserCarUpgrade" + index + "upgradeAvailableTime", this.upgradeAvailableTime);
    }

    // LOAD
    public void Load( LoadProfileUtil profile, int index)
	{
        this.userID = profile.GetValue("UserCarUpgrade" + index + "userID", 0);
        this.carID = profile.GetValue("UserCarUpgrade" + index + "carID", 0);
        this.upgradeID = profile.GetValue("UserCarUpgrade" + index + "upgradeID", 0);
        this.upgradeLevel = profile.GetValue("UserCarUpgrade" + index + "upgradeLevel", 0);
        // Missing maximum defaults to 2, the same as the constructor's default.
        this.upgradeMax = profile.GetValue("UserCarUpgrade" + index + "upgradeMax", 2);
        this.upgradeType = profile.GetValue("UserCarUpgrade" + index + "upgradeType", 0);
        this.upgradeAvailableTime = profile.GetValue("UserCarUpgrade" + index + "upgradeAvailableTime", (long)0);
	}


    public bool IsMaxed()
    {
        // Exact equality holds as a maxed check because PerformUpgrade never lets the level exceed
        // the maximum.
        return (this.upgradeLevel == this.upgradeMax);
    }

    public bool IsOfType(rtmCarUpgrade.CarUpgradeTypes type)
    {
        // Compares the enum's integer value with the stored type.
        return ((int)type == this.upgradeType);
    }

    public void PerformUpgrade(long availableTime)
    {
        // Increments first, then clamps, e.g. level 2 with max 2 goes to 3 and back to 2; the
        // availability time is updated even in that case.
        this.upgradeLevel++;

        this.SetAvailableTime(availableTime);

        if (this.upgradeLevel > this.upgradeMax)
        {
            this.upgradeLevel = this.upgradeMax;
        }
    }

    public void SetAvailableTime(long availableTime)
    {
        this.upgradeAvailableTime = availableTime;
    }

	#endregion
}
