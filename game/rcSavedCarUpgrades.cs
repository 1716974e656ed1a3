/*
 * Holds a dictionary keyed by an integer whose values map strings to integers.
 */
using System.Collections.Generic;

public class rcSavedCarUpgrades
{
    public Dictionary<int, Dictionary<string, int>> carUpgradesDictionary = new Dictionary<int, Dictionary<string, int>>();

    public void LoadCarUpgrades()
    {
    }
    public void SaveCarUpgrades()
    {
    }
}
