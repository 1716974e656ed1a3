using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads per-upgrade stat increments from the "UpgradeStats" data and derives a ceiling for each
/// stat.
/// </summary>
public class rcCarUpgradeStats
{
	private Dictionary<rcCarUpgradeButton.UpgradeID, rcCarUpgradeStat> m_carStatsDictionary;
	private int[] m_maxStats = new int[(int)rcCarUpgradeStat.UpgradeStatType.MAX];

	#region Accessors.

	public int[] GetUpgradeStatsForUpgrade(rcCarUpgradeButton.UpgradeID zID)
	{
		// Returns a copy, so callers can edit it without changing the loaded data.
		int[] retArray = (int[]) m_carStatsDictionary[zID].Stats.Clone();
		return retArray;
	}

	/// <summary>
	/// Returns the live array; edits by callers change the ceilings.
	/// </summary>
	public int[] MaxStats { get { return m_maxStats; } }

	#endregion
	
	#region Loading.
	
	public void Load()
	{
		m_carStatsDictionary = new Dictionary<rcCarUpgradeButton.UpgradeID, rcCarUpgradeStat>();
		
		// Create a local reference to our data manager, so that we can load in the xml file.
		DataManager dataManager = DataManager.Instance();
		
		// Load the upgrade data from the XML.
		rcGenericDataLoader dataLoader = dataManager.GetDataForKey("UpgradeStats");
		
		// Assign our data to our local class instance.
		foreach(rcGenericDataLoader.DataCluster data in dataLoader.DataLoaded)
		{
			rcCarUpgradeStat carUpgradeStat = new rcCarUpgradeStat();
			carUpgradeStat.Load(data);
			// A duplicate UpgradeID in the data makes Dictionary.Add throw.
			m_carStatsDictionary.Add(carUpgradeStat.ID, carUpgradeStat);
		}

		calculateMaxStats();
	}

	private void calculateMaxStats()
	{
		for(int i = 0; i < (int)rcCarUpgradeStat.UpgradeStatType.MAX; ++i)
		{
			m_maxStats[i] = rcCarUpgradeStat.MAX_STATS;
		}

		int numUpgrades = (int)rcCarUpgradeButton.UpgradeID.MAX;
		// Starts at 1 to skip NONE. Every ID from 1 to MAX-1 must have a data row, or the lookup
		// throws.
		for(int i = 1; i < numUpgrades; ++i)
		{
			for(int j = 0; j < (int)rcCarUpgradeStat.UpgradeStatType.MAX; ++j)
			{
				// Each ceiling is 3 plus twice that stat summed over all upgrades. For example,
				// BHP 1 on four upgrades gives 3 + 8 = 11.
				m_maxStats[j] += m_carStatsDictionary[(rcCarUpgradeButton.UpgradeID) i].Stats[j] * 2;
			}
		}
	}

	#endregion
}
