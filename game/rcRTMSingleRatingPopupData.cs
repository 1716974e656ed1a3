/*
 * Carries the title, button text and staff rating change for rcRTMSingleRatingPopup, taking them
 * from a staff accident when one is given.
 */
using System;
using UnityEngine;

public class rcRTMSingleRatingPopupData : rcRTMPopupDataBase
{
		public string	m_Title;
		public string   m_Person;
		public string	m_Button;
		public float	m_RatingChange;
		public rtmStaffEvents.StaffAccident accident;
	
		public rcRTMSingleRatingPopupData(string zOriginalTitleText,rtmStaffEvents.StaffAccident _accident,string zButton):
		base(false,rcRTMStaffTextureManager.StaffMember.Mechanic,0,string.Empty,string.Empty)
		{
				// Strips key affixes for analytics names, so "TITLE_LEVEL_UP" becomes "LEVEL_UP";
				// the full key still goes to Localization.Get.
				m_OriginalTitleText = zOriginalTitleText.Replace( "TITLE_", string.Empty).Replace( "_TITLE", string.Empty).Replace( "LABEL_", string.Empty);

				m_Title 			=	Localization.Get(zOriginalTitleText);
				m_Button		=	zButton;
		    accident = _accident;

		    if(accident!=null)
		    {
		        m_Person    = accident.target;
		        m_RatingChange =  accident.rating;
		    }
		    else
		    {
		        // Without an accident the popup targets the driver with no change.
		        m_Person = "driver";
		        m_RatingChange = 0;
		    }
		}

	
	
	
};
