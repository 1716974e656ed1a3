/*
 * Holds one upgrade definition (ID, name, type, maximum level and delivery time) read from a data
 * cluster, where any missing key gives 0. The properties can only be set in the constructor.
 */
using System;

public class rtmCarUpgrade {

    public rtmCarUpgrade(rcGenericDataLoader.DataCluster data) {
		upgradeID = Convert.ToInt32(data.GetValueForKey("id", "0"));
		upgradeName = Convert.ToString(data.GetValueForKey("name", "0"));
		upgradeType = Convert.ToInt32(data.GetValueForKey("type", "0"));
		upgradeMaxLevel = Convert.ToInt32(data.GetValueForKey("maxLevel", "0"));
		// Delivery time is read as a 64-bit number, so values beyond the int range fit.
		upgradeDeliveryTime = Convert.ToInt64(data.GetValueForKey("deliveryTime", "0"));
	}

	public int upgradeID { get; private set; }
	public string upgradeName { get; private set; }
	public int upgradeType { get; private set; }
	public int upgradeMaxLevel { get; private set; }
	public long upgradeDeliveryTime { get; private set; }

	#region Enums
	public enum Properties
	{
		upgrade_id,
		upgrade_name,
		upgrade_type,
		upgrade_max_level,
		upgrade_delivery_time
	}

    public enum CarUpgradeTypes
    {
        none,
        power,
        handling,
        efficiency
    }
	#endregion
}
