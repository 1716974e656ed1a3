using UnityEngine;
using System.Collections.Generic;

public class rcCarUpgradeInformation
{
    public rcCarUpgradeInformation(){}

    /// <summary>
    /// Available car types are unknown from the contructor, this function reads the data
    /// </summary>
    /// <returns>-1 if the list can't be read.</returns>
    /// <param name="loader">Data File loader.</param>
    /// <param name="listIndex">index to the list in multi tab loader</param>
    public int Load(rcMultiTabDataLoader loader,int listIndex)
    {
        // Rebuilt on every call, so a failed load leaves an empty dictionary rather than the
        // previous one.
        CarUpgradeInformationDictionary = new Dictionary<rcCarUpgradeButton.UpgradeID, rcCarUpgradeData>();
        if(loader.DataLoaded != null){
            // listIndex must be below the number of loaded tabs, otherwise the load reports -1.
            if(loader.DataLoaded.Count > listIndex)
            {
                foreach (rcMultiTabDataLoader.DataCluster data in loader.DataLoaded[listIndex])
                {
                    rcCarUpgradeData cud = new rcCarUpgradeData();
                    cud.Load(data);
                    // Each row overwrites this, so the table's car type is taken from its last
                    // row; an empty tab leaves the default.
                    CarType = cud.CarType;
                    // Add throws on a duplicate UpgradeID within one tab.
                    CarUpgradeInformationDictionary.Add(cud.UpgradeID,cud);
                }
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    
    }

    public Dictionary<rcCarUpgradeButton.UpgradeID,rcCarUpgradeData> CarUpgradeInformationDictionary {get;private set;}

    public rtmCar.CarTypes CarType {get; set;}
}
