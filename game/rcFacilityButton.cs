using UnityEngine;

/// <summary>
/// Links a scene button to facility data. Its value must match the integer in the FacilityID
/// column.
/// </summary>
public class rcFacilityButton : MonoBehaviour {
	
	// Required to create a link between the xml data of the facilities and this script. 
	// Note that the facility type and the UpgradeID are the same for the "UpgradeID" and "FacilityID" columns in the xml.
	public rcFacility.FacilityType FacilityType;

}
