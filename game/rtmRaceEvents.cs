/*
 * Keeps all race events from the RaceEvents data set and offers lookup by ID and filters by event
 * type. Load must run before any lookup, since the list is created there.
 */
using System.Collections.Generic;
public class rtmRaceEvents
{
    private List<rtmRaceEvent> raceEvents;

    public void Load()
    {
        raceEvents = new List<rtmRaceEvent>();

        DataManager dataInstance = DataManager.Instance();
        rcGenericDataLoader loader = dataInstance.GetDataForKey("RaceEvents");
        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            rtmRaceEvent currItem = new rtmRaceEvent();
            currItem.Load(cluster);
            raceEvents.Add(currItem);
        }
    }

    /// <summary>
    /// Linear scan that returns the first event with the ID, or null.
    /// </summary>
    public rtmRaceEvent GetEvent(int id)
    {
        foreach (rtmRaceEvent rEvent in raceEvents)
        {
            if (rEvent.raceEventID == id)
            {
                return rEvent;
            }
        }
        return null;
    }

    /// <summary>
    /// The type match is exact and case-sensitive, so "Sponsor" is not included. Each call builds a
    /// new list.
    /// </summary>
    public List<rtmRaceEvent> GetSponsorEvents()
    {
        List<rtmRaceEvent> sponsorEvents = new List<rtmRaceEvent>();

        foreach (rtmRaceEvent rEvent in raceEvents)
        {
            if (rEvent.raceEventType == "sponsor")
            {
                sponsorEvents.Add(rEvent);
            }
        }
            return sponsorEvents;
    }

    /// <summary>
    /// Same filter as GetSponsorEvents, for the "friend" type.
    /// </summary>
    public List<rtmRaceEvent> GetFriendsEvents()
    {
        List<rtmRaceEvent> friendEvents = new List<rtmRaceEvent>();

        foreach (rtmRaceEvent rEvent in raceEvents)
        {
            if (rEvent.raceEventType == "friend")
            {
                friendEvents.Add(rEvent);
            }
        }
        return friendEvents;
    }
}
