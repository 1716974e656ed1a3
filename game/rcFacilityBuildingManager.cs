/*
 * Maps each facility type to its building object under a root transform and drives the
 * rcFacilityWipe component on each building, as well as on the main building and the runway. The
 * constructor looks up the buildings, then sets each wipe to start shown or hidden according to
 * the player's unlocked facilities. UpdateFacilities starts wipes for unlocked facilities and
 * collects them in an active list, which UpdateWipes prunes once each wipe reports it has
 * finished. The track is swapped in two steps: the runway is wiped away first, and
 * StartTrackReplacement then starts the racetrack wipe once the runway's downward animation has
 * completed.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcFacilityBuildingManager
{
	/// <summary>
	/// Holds one entry per facility type value from 1 up to, but not including, MAX. Later methods
	/// index it directly, so they rely on every unlocked type being a key.
	/// </summary>
	private Dictionary<rcFacility.FacilityType, GameObject> m_facilityBuildingDictionary;

	private GameObject m_mainBuildingGO;
	private GameObject m_runwayGO;

	/// <summary>
	/// Holds wipes that have been started and are still animating; IsWiping is true while this list
	/// is non-empty.
	/// </summary>
	private List<rcFacilityWipe> m_activeWipes = new List<rcFacilityWipe>();
	/// <summary>
	/// Scratch list for UpdateWipes, emptied at the end of every call.
	/// </summary>
	private List<rcFacilityWipe> m_deadWipes = new List<rcFacilityWipe>();

	public bool IsWiping { get { return m_activeWipes.Count > 0; } }
	public bool IsNewTrackWaiting { get; private set; }

	public rcFacilityBuildingManager( Transform zBuildingRoot )
	{
		this.IsNewTrackWaiting = false;

		this.m_facilityBuildingDictionary = new Dictionary<rcFacility.FacilityType, GameObject>();
		// The loop starts at 1, so enum value 0 gets no building; if MAX were 11, types 1 to 10
		// would be added.
		for( var index = 1; index < (int)rcFacility.FacilityType.MAX; ++index )
		{
			this.m_facilityBuildingDictionary.Add(
				(rcFacility.FacilityType)index,
				this.getBuildingFromTransform( zBuildingRoot, (rcFacility.FacilityType)index ) );
		}

		// The main building and runway are found by fixed child names and must be assigned before
		// InitialiseFacilityWipes reads them.
		this.m_mainBuildingGO = zBuildingRoot.Find( "MainBuilding" ).gameObject;
		this.m_runwayGO = zBuildingRoot.Find( "Runway" ).gameObject;

		this.InitialiseFacilityWipes();
	}

	/// <summary>
	/// Returns the child object with the name for that type, or null for any type not listed in the
	/// switch.
	/// </summary>
	private GameObject getBuildingFromTransform( Transform zRoot, rcFacility.FacilityType zType )
	{
		switch( zType )
		{
			case rcFacility.FacilityType.FAC_TRANSPORTER: return zRoot.Find( "Transporter" ).gameObject;
			case rcFacility.FacilityType.FAC_MANUFAC: return zRoot.Find( "Factory" ).gameObject;
			case rcFacility.FacilityType.FAC_GYM: return zRoot.Find( "Gym" ).gameObject;
			case rcFacility.FacilityType.FAC_RANDD: return zRoot.Find( "R&D" ).gameObject;
			case rcFacility.FacilityType.FAC_TRACK: return zRoot.Find( "Racetrack" ).gameObject;
			case rcFacility.FacilityType.FAC_VIP: return zRoot.Find( "VIP" ).gameObject;
			case rcFacility.FacilityType.FAC_WIND: return zRoot.Find( "WindTunnel" ).gameObject;
			case rcFacility.FacilityType.FAC_WORKSHOP: return zRoot.Find( "Workshop" ).gameObject;
			case rcFacility.FacilityType.FAC_LOGISTICS: return zRoot.Find( "Logistics" ).gameObject;
			case rcFacility.FacilityType.FAC_CONTROL_CENTRE: return zRoot.Find( "ControlCentre" ).gameObject;
		}
		return null;
	}

	public void InitialiseFacilityWipes()
	{
		// initialise the wipes which are for unlocked facilities
		List<rcFacility.FacilityType> unlockedTypes = new List<rcFacility.FacilityType>();
		// The runway starts shown only while the track facility is still locked; once the track is
		// unlocked, the racetrack building is shown instead.
		bool removeTrackNextRaceBuilding = true;
		foreach( var facUnlocked in rcObjectMgr.playerSettings.FacilitiesUnlocked )
		{
			unlockedTypes.Add( facUnlocked.FacilityType );
			// The second argument is true when HD assets are off, so SD textures are loaded. The
			// direct dictionary index throws KeyNotFoundException for a type that has no entry.
			this.m_facilityBuildingDictionary[ facUnlocked.FacilityType ].GetComponent<rcFacilityWipe>().Initialise( true, !rcQualityController.UseHDAssets, true );

			if( facUnlocked.FacilityType == rcFacility.FacilityType.FAC_TRACK )
			{
				removeTrackNextRaceBuilding = false;
			}
		}

		// initialise the wipes which are for the facilities that have not been unlocked yet
		foreach( var keyPair in this.m_facilityBuildingDictionary )
		{
			// Buildings that are not in the unlocked list start hidden (turnOnByDefault false).
			if( unlockedTypes.Contains( keyPair.Key ) == false )
			{
				keyPair.Value.GetComponent<rcFacilityWipe>().Initialise( false, !rcQualityController.UseHDAssets, true );
			}
		}

		// initialise main building and runway
		this.m_mainBuildingGO.GetComponent<rcFacilityWipe>().Initialise( true, !rcQualityController.UseHDAssets, true );
		this.m_runwayGO.GetComponent<rcFacilityWipe>().Initialise( removeTrackNextRaceBuilding, !rcQualityController.UseHDAssets, true );
	}

	public void DestroyFacilityWipes()
	{
		foreach( var keyPair in this.m_facilityBuildingDictionary )
		{
			keyPair.Value.GetComponent<rcFacilityWipe>().Destroy();
		}

		foreach( var wipe in this.m_activeWipes )
		{
			wipe.Destroy();
		}
		foreach( var wipe in this.m_deadWipes )
		{
			wipe.Destroy();
		}

		this.m_mainBuildingGO.GetComponent<rcFacilityWipe>().Destroy();
		this.m_runwayGO.GetComponent<rcFacilityWipe>().Destroy();
	}

	/// <summary>
	/// Finished wipes are gathered first and removed in a second pass, because removing items from
	/// m_activeWipes inside its own foreach would throw InvalidOperationException.
	/// </summary>
	public void UpdateWipes()
	{
		foreach( var wipe in this.m_activeWipes )
		{
			if( wipe.FinishedAnimating() == true )
			{
				this.m_deadWipes.Add( wipe );
			}
		}

		foreach( var wipe in this.m_deadWipes )
		{
			this.m_activeWipes.Remove( wipe );
		}
		this.m_deadWipes.Clear();
	}

	/// <summary>
	/// Non-track buildings wipe upward via Activate. An unlocked track instead wipes the runway
	/// down via TurnOff and sets IsNewTrackWaiting, leaving the racetrack itself to
	/// StartTrackReplacement.
	/// </summary>
	public void UpdateFacilities( bool doInitialise = false )
	{
		foreach( var facUnlocked in rcObjectMgr.playerSettings.FacilitiesUnlocked )
		{
			if( this.m_facilityBuildingDictionary.ContainsKey( facUnlocked.FacilityType ) == true )
			{
				if( facUnlocked.FacilityType != rcFacility.FacilityType.FAC_TRACK )
				{
					rcFacilityWipe fw = this.m_facilityBuildingDictionary[ facUnlocked.FacilityType ].GetComponent<rcFacilityWipe>();
					fw.Activate();
					this.m_activeWipes.Add( fw );
				}
				else
				{
					IsNewTrackWaiting = true;
					rcFacilityWipe fw = this.m_runwayGO.GetComponent<rcFacilityWipe>();
					fw.TurnOff();
					this.m_activeWipes.Add( fw );
				}
			}
		}
	}

	/// <summary>
	/// Does nothing until a track is waiting and the runway wipe reports CompletedAnimationDown,
	/// meaning it has animated and is no longer moving down.
	/// </summary>
	public void StartTrackReplacement()
	{
		if( IsNewTrackWaiting == true && this.m_runwayGO.GetComponent<rcFacilityWipe>().CompletedAnimationDown == true )
		{
			// add in next track
			rcFacilityWipe fw = this.m_facilityBuildingDictionary[ rcFacility.FacilityType.FAC_TRACK ].GetComponent<rcFacilityWipe>();
			fw.Activate();
			this.m_activeWipes.Add( fw );
		}
	}
}
