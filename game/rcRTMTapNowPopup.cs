/*
 * Defines a popup with no common UI and its empty data type, both built only from base setup.
 */
using UnityEngine;


public class rcRTMTapNowPopup : rcRTMPopupBase
{
	
	public rcRTMTapNowPopup(Transform zRoot):base(zRoot,null,false,false)
	{
	}
   
}

public class rcRTMTapNowPopupData :rcRTMPopupDataBase
{
	public rcRTMTapNowPopupData():base(false,rcRTMStaffTextureManager.StaffMember.Mechanic,0,string.Empty,string.Empty)
	{
	}
}
