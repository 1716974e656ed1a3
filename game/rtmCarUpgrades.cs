/*
 * Loads every "CarUpgrades" data row into a list in data order; GetUpgrade indexes by list
 * position, not upgrade ID. Load must run before the other methods, Reload included.
 */
using System.Collections.Generic;

public class rtmCarUpgrades {
	private List<rtmCarUpgrade> upgrades;
	
	public rtmCarUpgrades() {
	}

	public void Load() {
		upgrades = new List<rtmCarUpgrade>();
		DataManager cZalneRen = DataManager.Instance();
		rcGenericDataLoader cLoader = cZalneRen.GetDataForKey("CarUpgrades");
		foreach (rcGenericDataLoader.DataCluster cData in cLoader.DataLoaded) {
			rtmCarUpgrade cUpgrade = new rtmCarUpgrade(cData);
			upgrades.Add(cUpgrade);
		}
	}

	public int GetNbUpgrades() {
		return upgrades.Count;
	}

	public rtmCarUpgrade GetUpgrade(int index) {
		return upgrades[index];
	}

	public void Reload() {
		upgrades.Clear();
		Load();
	}
}
