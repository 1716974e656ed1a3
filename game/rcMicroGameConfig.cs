/*
 * Holds one micro-game's setup on its object. At wake it gathers the child vehicle placeables,
 * sorts them, hands each this config, finds the end-line object and fills the list of wanted
 * visual-effect events. Other code reads these along with inspector fields such as car type,
 * steering timings and preferred start position. Compare orders configs by object name.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcMicroGameConfig : rcMonoBehaviourManual, IComparer<rcMicroGameConfig>
{

    public bool UseDropAndGo { get { return useDropAndGo; } }

    public float DropAndGoWait { get { return dropAndGoWait; } }

    [HideInInspector]
    public rcMicroGameConfigurations.ChampionshipType ChampionshipType = (rcMicroGameConfigurations.ChampionshipType)rcMicroGameConfigurations.ALL_CHAMPS;

    private rcPlaceable_Vehicle[] vehPlaceables;
    private rcPlaceable_Object endLinePlaceable;

    #region UNITY FUNCTIONS

    public override void AwakeManual()
    {
        vehPlaceables = GetComponentsInChildren<rcPlaceable_Vehicle>();

        // Orders placeables by ascending SortValue, lowest first.
        System.Array.Sort(vehPlaceables,
            delegate(rcPlaceable_Vehicle x, rcPlaceable_Vehicle y)
            {
                if (y.SortValue > x.SortValue)
                    return -1;
                else
                    return 1;
            });

        // Runs after the sort, so placeables are configured in sorted order.
        foreach (var item in vehPlaceables)
        {
            item.ConfigFor(this);
        }

        rcPlaceable_Object[] objects = GetComponentsInChildren<rcPlaceable_Object>();
        // If several end lines exist, the last one found is kept; with none, the field stays null.
        foreach (var item in objects)
        {
            if (item.type == rcPlaceable_Object.eType.Endline)
                endLinePlaceable = item;
        }

        // Add does not check for duplicates, so each extra AwakeManual call appends these seven
        // events again.
        WantedVFXEvents.Add(rcVFXEvent.VFXEvent.Skid_Mild);
        WantedVFXEvents.Add(rcVFXEvent.VFXEvent.Skid_Medium);
        WantedVFXEvents.Add(rcVFXEvent.VFXEvent.Skid_Major);
        WantedVFXEvents.Add(rcVFXEvent.VFXEvent.Collision);
        WantedVFXEvents.Add(rcVFXEvent.VFXEvent.Grass);
        WantedVFXEvents.Add(rcVFXEvent.VFXEvent.Gravel);

        WantedVFXEvents.Add(rcVFXEvent.VFXEvent.ExhaustSmoke);

        // Sectors are switched on for every config at wake.
        UseSectors = true;
    }

    #endregion

    public rcPlaceable_Vehicle[] VehiclePlaceables()
    {
        return vehPlaceables;
    }

    float dropAndGoWait = 1.25f;

    public bool SelectedForEditing { get; set; }

    public List<rcVFXEvent.VFXEvent> WantedVFXEvents = new List<rcVFXEvent.VFXEvent>();

    public rcPlaceable_Object EndLinePlaceable
    {
        get { return endLinePlaceable; }
    }

    [HideInInspector]
    public bool ShowTrackFoldout;

    [HideInInspector]
    public rcPlaceable_TrackPoint[] TrackPoints;

    // For comparing gameconfigs for sorting
    public int Compare(rcMicroGameConfig a, rcMicroGameConfig b)
    {
        // Uses the culture-sensitive string comparison on object names.
        return string.Compare(a.name, b.name);
    }
    
    public bool UseSectors { get; set; }

    public void ChangeVehPlaceables( rcPlaceable_Vehicle[] newVehPlaceables )
    {
        // The new array is stored as given; it is neither sorted nor passed through ConfigFor.
        vehPlaceables = newVehPlaceables;
    }

    public TutorialSwipeDirection tutorialSwipeDirection;
    bool useDropAndGo;

    public rcVehicleParams.Setups carType;

    public float zeroSteeringGraceTime;
    public float steeringRampUpTime;

    public PositionClass PreferedPosition;

    public bool IsTutorialMicrogame;

    /// <summary>
    /// MAX follows the usable classes, and NONE marks no preference.
    /// </summary>
    public enum PositionClass
    {
        A,
        B,
        C,
        D,
        E,
        MAX,
        NONE
    }

    // Used by the EDITOR ONLY !
    public enum TutorialSwipeDirection
    {
        Left,
        Right
    }
}
