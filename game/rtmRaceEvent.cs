/*
 * Holds one race event's settings, filled by Load from a data cluster keyed id, name, class, pi,
 * nbRacers, type and series. The Properties enum lists the same fields in that order with their
 * value types.
 */
using System;

public class rtmRaceEvent
{
    public enum Properties
    {
        race_event_id = 0, /* int */
        race_event_name, /* string */
        race_event_class, /* int */
        race_event_pi, /* int */
        race_event_nb_racers, /* int */
        race_event_type, /* string */
        race_event_series, /* int */
    }

    public int raceEventID { get; private set; }
    public string raceEventName { get; private set; }
    public int raceEventClass { get; private set; }
    public int raceEventPI { get; private set; }
    public int raceEventNbRacers { get; private set; }
    public string raceEventType { get; private set; }
    public int raceEventSeries { get; private set; }

    public void Load(rcGenericDataLoader.DataCluster data)
    {
        raceEventID = Convert.ToInt32(data.GetValueForKey("id", "0"));
        // The "0" fallback is also used for the text fields, so the name or type may come back as
        // "0" rather than empty.
        raceEventName = Convert.ToString(data.GetValueForKey("name", "0"));
        raceEventClass = Convert.ToInt32(data.GetValueForKey("class", "0"));
        raceEventPI = Convert.ToInt32(data.GetValueForKey("pi", "0"));
        raceEventNbRacers = Convert.ToInt32(data.GetValueForKey("nbRacers", "0"));
        raceEventType= Convert.ToString(data.GetValueForKey("type", "0"));
        raceEventSeries = Convert.ToInt32(data.GetValueForKey("series", "0"));;
    }

    public void CompleteRace(rtmRacer racer)
    {
      
    }
}
