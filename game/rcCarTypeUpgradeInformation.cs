using UnityEngine;
using System.Collections.Generic;

public class rcCarTypeUpgradeInformation
{
    public rcCarTypeUpgradeInformation(){ }

    public Dictionary<rtmCar.CarTypes,rcCarUpgradeInformation> CarTypeUpgradeInfoDictionary {get; private set;}
    /// <summary>
    /// Throws KeyNotFoundException if no COMPACT table was loaded or it lacks zID.
    /// </summary>
    public rcCarUpgradeData.CarUpgradeType GetCarUpgradeType(rcCarUpgradeButton.UpgradeID zID)
    {
        // car upgrade types are the samethoughout the cars, just retrieve it from the first car type
        return CarTypeUpgradeInfoDictionary[rtmCar.CarTypes.COMPACT].CarUpgradeInformationDictionary[zID].UpgradeType;

    }

    public string GetCarUpgradeTitleLocalised(rcCarUpgradeButton.UpgradeID zID)
    {
        // title does not depend on car type
        return CarTypeUpgradeInfoDictionary[rtmCar.CarTypes.COMPACT].CarUpgradeInformationDictionary[zID].LocalisedTitle;
    }

    public string GetCarUpgradeDescriptionLocalised(rcCarUpgradeButton.UpgradeID zID)
    {
        // description does not depend on car type
        return CarTypeUpgradeInfoDictionary[rtmCar.CarTypes.COMPACT].CarUpgradeInformationDictionary[zID].LocalisedDescription;
    }

    public rcCarUpgradeData GetCarUpgradeData(rcCarUpgradeButton.UpgradeID zID)
    {
        // Data comes from the COMPACT table only; values that differ per car type need that car's
        // own table.
        return CarTypeUpgradeInfoDictionary[rtmCar.CarTypes.COMPACT].CarUpgradeInformationDictionary[zID];
    }

    /// <summary>
    /// Load car type specific upgrades
    /// </summary>
    public void Load()
    {
        CarTypeUpgradeInfoDictionary = new Dictionary<rtmCar.CarTypes,rcCarUpgradeInformation>();

        // get the dataManager
        DataManager dataManager = DataManager.Instance();

        string key = "CarUpgrades";
        // Keys are "CarUpgrades1", "CarUpgrades2" and so on; key N reads tab N-1 of its loader.
        int ctr = 1;
        bool reachedLastTable = false;

        // Stops at the first missing key or unreadable tab, so a gap in the numbering hides every
        // later table.
        while(!reachedLastTable)
        {
            rcMultiTabDataLoader loader = dataManager.GetMultiTabDataForKey(key + ctr.ToString());
            if(loader != null)
            {
                rcCarUpgradeInformation zInformation = new rcCarUpgradeInformation();
                if(zInformation.Load(loader,ctr-1) == 0 )
                {
                    // Add throws if two tables report the same car type.
                    CarTypeUpgradeInfoDictionary.Add(zInformation.CarType,zInformation);
                }
                else
                { // if we cannot find the last index 
                    reachedLastTable = true;
                }
            }
            else
            {
                reachedLastTable = true;
            }
            ctr++; 
        }
    }
}
