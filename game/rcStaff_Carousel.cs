/*
 * Fills a three-page staff carousel for a driver, mechanic or sponsor. Page one shows the staff
 * member's name with a supplied overview description. Page two shows a role overview title with
 * its description. Page three shows a details title with a second description.
 */
using UnityEngine;

public class rcStaff_Carousel : rcRTMCarousel 
{
	public	rcStaff_Carousel()
	{

	}
	
	public void LoadStaffMember( string overviewDesc, StaffMemberInfo.StaffMember member )
	{
	    // This is called before any carousel item is touched below.
	    Initialise();
		
		string details 				= string.Empty;
		// Every branch below overwrites these placeholders.
		string overviewTitle		= "PAGE 2";
		string overviewHeading 		= "PAGE 1";
		string detailsTitle			= Localization.Get("TITLE_STAFF_DETAILS");
		string details2				= string.Empty;
		
		if( member == StaffMemberInfo.StaffMember.Driver )
		{
			details 			= Localization.Get("STAFF_DRIVER_DESC_ALT");
			details2 			= Localization.Get("STAFF_DRIVER_DESC2_ALT");
			overviewTitle		= Localization.Get("TITLE_DRIVER_OVERVIEW");
			overviewHeading		= rtmGameData.Instance.user.userTeam.Driver.Name;
		}
		else if( member == StaffMemberInfo.StaffMember.Mechanic )
		{
			details 			= Localization.Get("STAFF_MECHANIC_DESC");
			details2 			= Localization.Get("STAFF_MECHANIC_DESC2");
			overviewTitle		= Localization.Get("TITLE_MECHANIC_OVERVIEW");
			overviewHeading		= rtmGameData.Instance.user.userTeam.Mechanic.Name;
		}
		else
		{
			details 			= Localization.Get("STAFF_SPONSOR_DESC_NEW");
			details2 			= Localization.Get("STAFF_SPONSOR_DESC2");
			overviewTitle		= Localization.Get("TITLE_SPONSOR_OVERVIEW");
			overviewHeading		= rtmGameData.Instance.user.userTeam.Sponsor.Name;
		}
	    ((rcStaff_CarouselItem)m_CarouselItems[0]).Initialise( overviewHeading,overviewDesc,titleLeftText:overviewHeading,titleRightText:overviewHeading);
	    ((rcStaff_CarouselItem)m_CarouselItems[1]).Initialise( overviewTitle,details,titleLeftText:overviewTitle,titleRightText:overviewTitle);
	    ((rcStaff_CarouselItem)m_CarouselItems[2]).Initialise( detailsTitle,details2,titleLeftText:detailsTitle,titleRightText:detailsTitle);
	}
}
