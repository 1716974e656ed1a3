/*
 * Turns one qualifying data set into ten per-race lists of opponent performance values. Each
 * cluster is a row whose keys are race numbers 1 to 10, and its values are appended to those races
 * in row order. RaceData then places a player's performance among those values and derives a
 * difficulty from them.
 */
using System;
using System.Collections.Generic;

public class rtmQualifyingGrid
{
    public int gridID { get; private set; }

    private List<RaceData> grid;

    public RaceData GetRaceGrid(int raceID)
    {
        return grid[raceID];
    }

    public class RaceData
    {
        int thresholdIndex = 9;

        public RaceData()
        {

        }

        public RaceData(int raceIndex)
        {
            raceID = raceIndex;
        }

        public int raceID { get; private set; }

        List<int> m_oppositionDriverOrder = new List<int>();
        public List<int> OppositonDriverOrder { get { return m_oppositionDriverOrder; } set { m_oppositionDriverOrder = value; } }

        /// <summary>
        /// Counts opponents from the front while the player's value is lower and returns a
        /// zero-based slot: for [90, 80, 70] and pp 75 it returns 2. An equal value stops the
        /// count.
        /// </summary>
        public int GetPositionForPlayerPerformance(int pp)
        {
            int pos = 0;
            while (pos < m_oppositionDriverOrder.Count && pp < m_oppositionDriverOrder[pos])
            {
                pos++;
            }
            return pos;
        }

        /// <summary>
        /// Reads the tenth entry, so a race needs at least ten rows. GetDifficultyThreshold divides
        /// it by three with integer division, so 80 gives 26.
        /// </summary>
        public int GetOpponentPerformance()
        {
            return m_oppositionDriverOrder[thresholdIndex];
        }

        public int GetDifficultyThreshold()
        {
            return GetOpponentPerformance() / 3;
        }
    }

    public rtmQualifyingGrid(int id, rcGenericDataLoader loader)
    {
        gridID = id;
        grid = new List<RaceData>();
        for (int i = 0; i < 10; i++)
        {
            grid.Add(new RaceData(i+1));
        }
        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            for (int i=0;i< cluster.GetNbPairs(); i++)
            {
                var item =  cluster.GetPairAtIndex(i);
                if (!item.Key.Equals("position"))
                {
                    // A key that is not a number throws FormatException, and a race number outside
                    // 1 to 10 throws ArgumentOutOfRangeException.
                    int raceIndex = Convert.ToInt32(item.Key) - 1;
                    int value = Convert.ToInt32(item.Value);
                    grid[raceIndex].OppositonDriverOrder.Add(value);
                }
            }
        }
    }
}
