using UnityEngine;

/// <summary>
/// One row of stat increments for one upgrade, indexed by UpgradeStatType.
/// </summary>
public class rcCarUpgradeStat
{
	#region Declarations.
	
	// Keep a value for the maximum number of increments.
	public const int MAX_STATS = 3;
	
	// Trivially keep a backup of the enum type in the reverse direction.
	public enum UpgradeStatType 
	{
		/// <summary>
		/// The order fixes the array index of each stat, so reordering changes which stat each
		/// stored value belongs to.
		/// </summary>
		BHP = 0,
		Acceleration,
		Speed,
		Weight,
		Fuel,
		Tyre,
		Downforce,
		Grip,
		Stability,

		MAX
	};
	#endregion
	
	#region Members.
	
	// The locked in type used to determine the upgrade.
	private rcCarUpgradeButton.UpgradeID m_id;
	
	// The actual stats - index into this with our enum type.
	private int[] m_stats = new int[(int)UpgradeStatType.MAX];
	#endregion
	
	#region Accessors.
	
	public rcCarUpgradeButton.UpgradeID ID {get { return m_id; } }
	/// <summary>
	/// Returns the live array. rcCarUpgradeStats clones it before handing it out.
	/// </summary>
	public int[] Stats { get { return m_stats; } }
	
	#endregion
	
	#region Utility.
	public int GetStat(UpgradeStatType zType)
	{
		return m_stats[(int)zType];
	}
	#endregion
		
	#region Loading.
	
	public void Load(rcGenericDataLoader.DataCluster zData)
	{
		// Missing keys default to "0", so a missing UpgradeID loads as NONE. Non-numeric text
		// makes Convert.ToInt32 throw FormatException.
		m_id = (rcCarUpgradeButton.UpgradeID) System.Convert.ToInt32(zData.GetValueForKey("UpgradeID", "0"));
		m_stats[(int)UpgradeStatType.BHP] = System.Convert.ToInt32(zData.GetValueForKey("BHP", "0"));
		m_stats[(int)UpgradeStatType.Acceleration] = System.Convert.ToInt32(zData.GetValueForKey("Acceleration", "0"));
		m_stats[(int)UpgradeStatType.Speed] = System.Convert.ToInt32(zData.GetValueForKey("Speed", "0"));
		m_stats[(int)UpgradeStatType.Weight] = System.Convert.ToInt32(zData.GetValueForKey("Weight", "0"));
		m_stats[(int)UpgradeStatType.Fuel] = System.Convert.ToInt32(zData.GetValueForKey("Fuel", "0"));
		m_stats[(int)UpgradeStatType.Tyre] = System.Convert.ToInt32(zData.GetValueForKey("Tyre", "0"));
		m_stats[(int)UpgradeStatType.Downforce] = System.Convert.ToInt32(zData.GetValueForKey("Downforce", "0"));
		m_stats[(int)UpgradeStatType.Grip] = System.Convert.ToInt32(zData.GetValueForKey("Grip", "0"));
		m_stats[(int)UpgradeStatType.Stability] = System.Convert.ToInt32(zData.GetValueForKey("Stability", "0"));
	}
	#endregion
}
