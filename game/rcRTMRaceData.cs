/*
 * Plain container for one race's sponsor target, performance index, positions and standings.
 */
using System.Collections.Generic;

public class rcRTMRaceData
{
    public rcRTMSponsorTarget sponsorTarget;
    public int performanceIndex;
    public int finishingPos;
    public int startingPos;
    public List<StandingData> standings = new List<StandingData>();
}
