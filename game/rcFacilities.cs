/*
 * Builds a lookup of facilities keyed by type from the "Facilities" data table, and maps each
 * facility type to a sprite name. Load must run before FacilityDictionary is read, since the
 * dictionary is null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcFacilities
{
    public rcFacilities(){

    }

    public Dictionary<rcFacility.FacilityType,rcFacility > FacilityDictionary {get; private set;}

    public void Load()
    {
        // Each call replaces the dictionary, so reloading drops earlier entries instead of merging
        // them.
        FacilityDictionary = new Dictionary<rcFacility.FacilityType, rcFacility>();

        // get the dataManager
        DataManager dataManager = DataManager.Instance();
        rcGenericDataLoader loader = dataManager.GetDataForKey("Facilities");
        
        // When the table is missing, the dictionary is left empty rather than null.
        if(loader != null)
        {
            foreach(rcGenericDataLoader.DataCluster data in loader.DataLoaded)
            {   
                rcFacility facility = new rcFacility();
                facility.Load(data);
                
                // Add throws on a repeated FacilityID, so each type may appear only once in the
                // table.
                FacilityDictionary.Add(facility.FacilityID,facility);
            }
        }
    }

    public static string GetSpriteNameForType(rcFacility.FacilityType type)
    {
        switch(type)
        {
            // Sprite names need not match enum names; for example, FAC_TRANSPORTER maps to
            // "catering".
            case rcFacility.FacilityType.FAC_TRANSPORTER:
                return "catering";

            case rcFacility.FacilityType.FAC_GYM:
                return "gym";

            case rcFacility.FacilityType.FAC_MANUFAC:
                return "manufac";

            case rcFacility.FacilityType.FAC_RANDD:
                return "randd";

            case rcFacility.FacilityType.FAC_TRACK:
                return "testtrack";

            case rcFacility.FacilityType.FAC_VIP:
                return "vip";

            case rcFacility.FacilityType.FAC_WIND:
                return "wind";

            case rcFacility.FacilityType.FAC_WORKSHOP:
                return "workshop";

            // Types with no case return an empty string rather than throwing.
            default:
                return string.Empty;
        }

    }

}
