/*
 * Records an unlocked facility type together with its bonus, and saves or loads both under keys
 * suffixed by a slot index.
 */
using UnityEngine;


public class rcFacilitiesUnlocked
{
    public rcFacilitiesUnlocked(rcFacility.FacilityType type)
    {
        FacilityType = type;
        FacilityBonus = new rcUserBonus();
    }

    public rcFacilitiesUnlocked(rcFacility.FacilityType type,rcUserBonus bonus)
    {
        FacilityType = type;
        FacilityBonus = bonus;
    }

    public rcFacility.FacilityType FacilityType {get; private set;}

    public rcUserBonus FacilityBonus {get;set;}

    public void Save(SaveProfileUtil profile,int index)
    {
        // Save and Load must use the same index; index 2, for example, writes "FacilityUnlocked2".
        profile.AddValue<int>("FacilityUnlocked"+index.ToString(),(int)FacilityType);
        FacilityBonus.Save(profile,index);
    }
    public void Load(LoadProfileUtil profile,int index)
    {
        // Passes 0 as the default value for this key.
        FacilityType = (rcFacility.FacilityType) profile.GetValue<int>("FacilityUnlocked"+index.ToString(),0);
        // The bonus is loaded in place, so it must be non-null, as both constructors arrange.
        FacilityBonus.Load(profile,index);
    }
    
}
