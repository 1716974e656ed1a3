/*
 * Passes a staff member's description and ID to the carousel, which must be an rcStaff_Carousel.
 */
using UnityEngine;

public class rcStaff_CarouselMgr : rcRTMCarouselManager
{
	public rcStaff_CarouselMgr()
	{
	}
	
	public void LoadStaffMember( StaffMemberInfo member )
	{
		((rcStaff_Carousel)m_Carousel).LoadStaffMember( member.GetDescriptionText(), member.StaffID );
	}
}
