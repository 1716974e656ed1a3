/*
 * Chooses the staff event shown to the player from a pool of accidents and dilemmas. Load reads
 * the "Accident" and "Dilemna" tables, shuffles them and sets up the target ranking and last-used
 * stamps; it must run before GetNextEvent or OnLoadProfileData. Each GetNextEvent rebuilds the
 * working list, adding one accident per unlocked gym, workshop or VIP facility. GetSortedEvent
 * then picks an event kind and a staff target and returns a least recently used match, sometimes
 * swapped for an earlier candidate. The ranking, stamps, last kind and counter persist through the
 * profile methods.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class rtmStaffEvents
{
    public class StaffEvent
    {
        public StaffEventType eventType;
        public string eventKey;
    }

    /// <summary>
    /// Single-target event; a rating above 0 makes it a Positive event, and 0 or below makes it a
    /// Negative one.
    /// </summary>
    public class StaffAccident : StaffEvent
    {
        public string target;
        public int rating;
    }

    /// <summary>
    /// Two-target event, matched when its left and right targets equal the two chosen targets in
    /// either order.
    /// </summary>
    public class StaffDilemna : StaffEvent
    {
        public string leftTarget;
        public string rightTarget;
        public int positiveRating;
        public int negativeRating;
    }


    public enum StaffEventType
    {
        incident = 0,
        dilemna
    }

    public enum StaffEventChoise
    {
        none = 0,
        left,
        right
    }


    /// <summary>
    /// Shuffled base pool from the data tables, unchanged after Load.
    /// </summary>
    private List<StaffEvent>    allEvents = null;
    /// <summary>
    /// Working list rebuilt by GetNextEvent; the selection searches it, and the profile load
    /// restores stamps only for its keys.
    /// </summary>
    private List<StaffEvent>    eventsIncludingExtras = null;
    public const string eventTargetDriver = "driver";
    public const string eventTargetSponsor = "sponsor";
    public const string eventTargetMechanic = "mechanic";
    private string[] eventTargetNames = { eventTargetDriver, eventTargetSponsor, eventTargetMechanic };
    /// <summary>
    /// Ranks the three targets: positive events use the first, negative events the last, and
    /// dilemmas the second and third.
    /// </summary>
    private List<string>        eventTargetOrder = null;
    /// <summary>
    /// Per event key, the counter value at its last use. int.MinValue marks a key as never used, so
    /// such keys win the least-recently-used search.
    /// </summary>
    private Dictionary<string, int> eventLastUsedIndex = null;

    /// <summary>
    /// Incremented before each stamp, so every stamp is above int.MinValue and never-used events
    /// rank ahead of used ones.
    /// </summary>
    private int eventLastUsedIndexCounter = int.MinValue + 3;
    /// <summary>
    /// Starting at Dilemma makes the first pick reroll away from dilemmas.
    /// </summary>
    private EventSort lastEventSort = EventSort.Dilemma;

    public rtmStaffEvents()
    {

    }

    public void Load()
    {
        allEvents = new List<StaffEvent>();
        DataManager dataMgr = DataManager.Instance();
        rcGenericDataLoader accidentLoader = dataMgr.GetDataForKey("Accident");
        rcGenericDataLoader dilemmaLoader = dataMgr.GetDataForKey("Dilemna");

        foreach (var accidentData in accidentLoader.DataLoaded) {
            StaffAccident accident = new StaffAccident();
            // Missing keys fall back to the text "0".
            accident.target = Convert.ToString(accidentData.GetValueForKey("target", "0"));
            accident.rating = Convert.ToInt32(accidentData.GetValueForKey("rating", "0"));
            accident.eventKey = Convert.ToString(accidentData.GetValueForKey("incident", "0"));
            accident.eventType = StaffEventType.incident;
            allEvents.Add(accident);
        }

        foreach (var dilemnaData in dilemmaLoader.DataLoaded) {
            StaffDilemna dilemna = new StaffDilemna();
            dilemna.leftTarget = Convert.ToString(dilemnaData.GetValueForKey("leftTarget", "0"));
            dilemna.rightTarget = Convert.ToString(dilemnaData.GetValueForKey("rightTarget", "0"));
            dilemna.positiveRating = Convert.ToInt32(dilemnaData.GetValueForKey("positiveRating", "0"));
            dilemna.negativeRating = Convert.ToInt32(dilemnaData.GetValueForKey("negativeRating", "0"));
            dilemna.eventKey = Convert.ToString(dilemnaData.GetValueForKey("dilemna", "0"));
            dilemna.eventType = StaffEventType.dilemna;
            allEvents.Add(dilemna);
        }

        // Shuffle list to generate random list for current season
        rcExtensions.Shuffle(allEvents);

        // Check that first event isn't the same as the last event from last season, move if needed.
        while (allEvents[0].eventKey == rcObjectMgr.playerSettings.lastStaffEventKey) {
            // Moves matching events from the front to the back, so the season does not open with
            // the event that closed the last one. The loop needs at least one event whose key
            // differs from the saved key.
            StaffEvent _moveEvent = allEvents[0];
            allEvents.RemoveAt(0);
            allEvents.Add(_moveEvent);
        }

        // Create a temp list that we will mange on a day to day basis, filter events in & out as needed Facilities Built etc.
        eventsIncludingExtras = new List<StaffEvent>();
        // Starts as a copy of the base pool so that InitialiseOrderSorter can seed a stamp for
        // every base key.
        eventsIncludingExtras.AddRange(allEvents);
        rcExtensions.Shuffle(eventsIncludingExtras);

        // Runs after the working list is filled, because it seeds stamps from that list.
        InitialiseOrderSorter();
    }

    /// <summary>
    /// Rebuilding on every call picks up facilities unlocked since the previous event. The final
    /// shuffle makes ties between equally unused matches fall at random.
    /// </summary>
    public StaffEvent GetNextEvent()
    {
        // Create a new list EVERYTIME we get a new event so if the state of events as changed we capture it in the list.

        eventsIncludingExtras = new List<StaffEvent>();
        eventsIncludingExtras.AddRange(allEvents);

        // Check for new Incident Entries

        if (rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_GYM)) {
            // Create Exercise bike Event For Driver.
            StaffAccident newAccident = new StaffAccident();
            newAccident.eventKey = "ACCIDENT_FAC_GYM";
            newAccident.eventType = StaffEventType.incident;
            // The negative rating files these extra accidents under Negative events.
            newAccident.rating = -12;
            newAccident.target = eventTargetDriver;

            eventsIncludingExtras.Add(newAccident);
        }

        if (rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_WORKSHOP)) {
            // Create Workshop Accident For Mechanic.
            StaffAccident newAccident = new StaffAccident();
            newAccident.eventKey = "ACCIDENT_FAC_WORKSHOP";
            newAccident.eventType = StaffEventType.incident;
            newAccident.rating = -12;
            newAccident.target = eventTargetMechanic;

            eventsIncludingExtras.Add(newAccident);
        }

        if (rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_VIP)) {
            // Create VIP Accident For Sponsor Manager.
            StaffAccident newAccident = new StaffAccident();
            newAccident.eventKey = "ACCIDENT_FAC_VIP";
            newAccident.eventType = StaffEventType.incident;
            newAccident.rating = -12;
            newAccident.target = eventTargetSponsor;

            eventsIncludingExtras.Add(newAccident);
        }

        rcExtensions.Shuffle(eventsIncludingExtras);

        return GetSortedEvent();
    }

	private EventSort GetEventSort( StaffEvent staffEvent )
	{
		if( staffEvent.eventType == StaffEventType.dilemna ) return EventSort.Dilemma;
		
		StaffAccident de = (StaffAccident)staffEvent;
		// A rating of exactly 0 counts as Negative.
		if( de.rating > 0 ) return EventSort.Positive;
		return EventSort.Negative;			
	}

	/// <summary>
	/// Accidents match when their single target equals either target, while dilemmas need both
	/// targets.
	/// </summary>
	private bool MatchEventTarget( StaffEvent staffEvent, string eventTarget, string eventTarget2 )
	{
		if( staffEvent.eventType == StaffEventType.dilemna )
		{
			var dile = (StaffDilemna)staffEvent;
			if( ( dile.leftTarget == eventTarget && dile.rightTarget == eventTarget2 )
			|| ( dile.leftTarget == eventTarget2 && dile.rightTarget == eventTarget ))
			return true;
		}
		else
		{
			var de = (StaffAccident)staffEvent;
			if( de.target == eventTarget || de.target == eventTarget2 )
				return true;
		}
		return false;
	}
	
	private enum EventSort
	{
		Positive,
		Negative,
		Dilemma
	}

	private StaffEvent GetSortedEvent()
	{
		// Fetch & Select A Sorting Target
        EventSort sort = (EventSort)UnityEngine.Random.Range(0, 3);
        // Range with int bounds gives 0 to 2. The loop rerolls at most twice when the kind equals
        // the last one. It keeps rerolling Negative with no limit until championship 3 is
        // unlocked, because that half of the condition ignores the try count.
        for (int trysMax = 0; (sort == lastEventSort && trysMax < 2) || (sort == EventSort.Negative && !rcObjectMgr.playerSettings.IsChampionshipUnlocked(3)); sort = (EventSort)UnityEngine.Random.Range(0, 3), ++trysMax) ;

        lastEventSort = sort;
        string eventTarget = string.Empty;
        string eventTarget2 = string.Empty;
        if (sort == EventSort.Positive) {
            // Pick from the top
			eventTarget = eventTargetOrder[ 0 ];
			// Using the top target moves it down one place; for example, [driver, sponsor,
			// mechanic] becomes [sponsor, driver, mechanic].
			ChangeEventTargetOrder( eventTarget, 1 );
        }
        else if (sort == EventSort.Negative) {
            // Pick from the bottom
			eventTarget = eventTargetOrder[ eventTargetOrder.Count - 1 ];
			// Using the bottom target moves it up one place.
			ChangeEventTargetOrder( eventTarget, -1 );
        }
        else if(sort == EventSort.Dilemma) {
            // Pick from either bottom half
			eventTarget = eventTargetOrder[ 1 ];
			eventTarget2 = eventTargetOrder[ 2 ];
        }

        // Search Through our list for the a Not Used event & Select that.
        int selectedIndex = int.MaxValue;
        StaffEvent selectedEvent = null;

		StaffEvent[] backupEvents = new StaffEvent[ 2 ];
		foreach( StaffEvent se in eventsIncludingExtras )
		{
			if( GetEventSort( se ) == sort && MatchEventTarget( se, eventTarget, eventTarget2 ) )
			{
				if( !eventLastUsedIndex.ContainsKey( se.eventKey ))
					eventLastUsedIndex[ se.eventKey ] = int.MinValue;
				// The strict comparison keeps the earlier of two matches with equal stamps. Each
				// time a better match replaces the best, the previous best and the one before it
				// shift into backupEvents. These are earlier running bests, not the second and
				// third least used overall.
				if( eventLastUsedIndex[ se.eventKey ] < selectedIndex )
				{
					backupEvents[ 1 ] = backupEvents[ 0 ];
					backupEvents[ 0 ] = selectedEvent;
					
					selectedEvent = se;
					selectedIndex = eventLastUsedIndex[ se.eventKey ];
				}
			}
		}

        // Randomise from actual selected from last & update
		var chance = UnityEngine.Random.value;
		// With both backups set, about a third of picks take backupEvents[1], a third
		// backupEvents[0] and a third the best match. When backupEvents[1] is null, any chance
		// below 0.66 falls through to backupEvents[0].
		if( chance < 0.33f && backupEvents[ 1 ] != null )
			selectedEvent = backupEvents[ 1 ];
		else if( chance < 0.66f && backupEvents[ 0 ] != null )
			selectedEvent = backupEvents[ 0 ];

        // Set as used & return
		++eventLastUsedIndexCounter;
		// Stamping with the newest counter value puts this event behind all others in later
		// searches until they are used too.
		eventLastUsedIndex[ selectedEvent.eventKey ] = eventLastUsedIndexCounter;

        return selectedEvent;
    }
	
	/// <summary>
	/// Positive XP moves the target one place towards the top and negative XP one place towards the
	/// bottom, the reverse of the moves GetSortedEvent makes after using a target.
	/// </summary>
	public void UpdateEventTargetXP( string eventTarget, float xpDelta )
	{
		if( xpDelta < 0 )
		{
			// Sink down
			ChangeEventTargetOrder( eventTarget, 1 );
		}
		if( xpDelta > 0 )
		{
			// Float up
			ChangeEventTargetOrder( eventTarget, -1 );
		}
	}
	
	/// <summary>
	/// Clamps the move to the list bounds, so moving the top up or the bottom down does nothing. An
	/// index of 0 or 1 is reinserted in place; a higher index can only be the last slot of the
	/// three-entry list, so the target is appended.
	/// </summary>
	public void ChangeEventTargetOrder( string eventTarget, int delta )
	{
		int currentIndex = eventTargetOrder.IndexOf( eventTarget );
		int newIndex = Mathf.Clamp( currentIndex + delta, 0, eventTargetOrder.Count - 1 );
		if( currentIndex != newIndex )
		{
			eventTargetOrder.RemoveAt( currentIndex );
			if( newIndex <= 1 )
			{
				eventTargetOrder.Insert( newIndex, eventTarget );
			}
			else
			{
				// Moving to the last position
				eventTargetOrder.Add( eventTarget );
			}
		}
	}
	
	private void InitialiseOrderSorter()
	{
		// The null checks keep any order and stamps that already exist when Load runs again.
		if( eventTargetOrder == null )
		{
			eventTargetOrder = new List<string>();
			foreach( string s in eventTargetNames )
				eventTargetOrder.Add( s );
			eventTargetOrder.Shuffle();
		}
		
		if( eventLastUsedIndex == null )
		{
			eventLastUsedIndex = new Dictionary<string, int>();
			// Only base events are seeded here; facility accidents get their entry when they are
			// first matched in GetSortedEvent.
			foreach( StaffEvent se in eventsIncludingExtras )
				eventLastUsedIndex[ se.eventKey ] = int.MinValue;
		}
	}

    /// <summary>
    /// Stores the ranking by position and one stamp per known key, plus the last kind and the
    /// counter.
    /// </summary>
    public void OnSaveProfileData(SaveProfileUtil profile)
    {
        for (int i = 0; i < eventTargetOrder.Count; ++i) {
            profile.AddValue("eventTargetNames_" + i, eventTargetOrder[i]);
        }

        foreach (var pair in eventLastUsedIndex){
            profile.AddValue(pair.Key + "_UsedIndex", pair.Value);
        }

        profile.AddValue("lastEventSort", (int)lastEventSort);
        profile.AddValue("eventLastUsedIndexCounter", eventLastUsedIndexCounter);
    }

    public void OnLoadProfileData(LoadProfileUtil profile)
    {
        eventTargetOrder = new List<string>();
        for (int i = 0; i < eventTargetNames.Length; ++i) {
            eventTargetOrder.Add(profile.GetValue("eventTargetNames_" + i, eventTargetNames[i]));
        }

        eventLastUsedIndex = new Dictionary<string, int>();
        // Only keys of events in the current working list are restored, so Load must run first. A
        // key with no saved value starts as never used.
        foreach (var staffEvent in eventsIncludingExtras){
            eventLastUsedIndex[staffEvent.eventKey] = profile.GetValue(staffEvent.eventKey + "_UsedIndex", int.MinValue);
        }

        lastEventSort = (EventSort)profile.GetValue("lastEventSort", (int)EventSort.Dilemma);
        // Without saved data, the counter returns to its starting value.
        eventLastUsedIndexCounter = profile.GetValue("eventLastUsedIndexCounter", int.MinValue + 3);
    }
}
