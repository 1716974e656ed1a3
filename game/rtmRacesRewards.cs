/*
 * Loads one rtmRaceRewards per cluster of the RaceRewards data set and finds the set for a
 * championship.
 */
using System.Collections.Generic;

public class rtmRacesRewards
{
    private List<rtmRaceRewards> raceRewards;

    public void Load()
    {
        raceRewards = new List<rtmRaceRewards>();

        DataManager dataInstance = DataManager.Instance();
        rcGenericDataLoader loader = dataInstance.GetDataForKey("RaceRewards");
        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            rtmRaceRewards currItem = new rtmRaceRewards();
            currItem.Load(cluster);
            raceRewards.Add(currItem);
        }
    }

    /// <summary>
    /// Matches against the champType value stored in championshipID, returning the first match or
    /// null when no row has that ID.
    /// </summary>
    public rtmRaceRewards GetRewards(int champID)
    {
        foreach (rtmRaceRewards rReward in raceRewards)
        {
            if (rReward.championshipID == champID)
            {
                return rReward;
            }
        }
        return null;
    }
}
