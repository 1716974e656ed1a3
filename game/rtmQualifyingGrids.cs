/*
 * Loads every qualifying grid by requesting QualifyingData1, QualifyingData2 and so on until the
 * DataManager returns null. The grid IDs therefore run from 1 upward with no gaps.
 */
using System.Collections.Generic;

public class rtmQualifyingGrids
{
    private List<rtmQualifyingGrid> qualifyingGrids;

    public void Load()
    {
        DataManager dataInstance = DataManager.Instance();

        qualifyingGrids = new List<rtmQualifyingGrid>();
        bool allGridsLoaded = false;
        int count = 1;
        while (!allGridsLoaded)
        {
            rcGenericDataLoader loader = dataInstance.GetDataForKey("QualifyingData" + count);
            if (loader != null)
            {
                rtmQualifyingGrid grid = new rtmQualifyingGrid(count, loader);
                qualifyingGrids.Add(grid);
                count++;
            }
            else
            {
                allGridsLoaded = true;
            }
        }
    }

    /// <summary>
    /// Both the championship's QualifyingGridId and raceID are 1-based here and are turned into
    /// zero-based list indexes.
    /// </summary>
    public rtmQualifyingGrid.RaceData GetRaceGrid_NEW(int champID, int raceID)
    {
        rtmChampionship championship = rtmGameData.Instance.championships.GetChampionship(champID, true);
        return qualifyingGrids[championship.QualifyingGridId - 1].GetRaceGrid(raceID - 1);
    }
}
