/*
 * Builds OK-popup data for a team member, localizing the title from its key.
 */
using System;
using UnityEngine;

public class rcRTMTeamMemberPopupData : rcRTMOKPopupData
{
		public rcRTMTeamMemberPopupData(	
				string zOriginalTitleText="",
				string zMessageText="",
				string zOKText="",
				rcRTMStaffTextureManager.StaffMember _member = rcRTMStaffTextureManager.StaffMember.Mechanic,
				int _index = 0)
				:base(zOriginalTitleText,zMessageText,zOKText, _member,_index)
		{
				// Replaces the base values, so "LABEL_DRIVER_TITLE" becomes "DRIVER" for
				// analytics, while m_TitleText holds the localized full key.
				m_OriginalTitleText = zOriginalTitleText.Replace( "TITLE_", string.Empty).Replace( "_TITLE", string.Empty).Replace( "LABEL_", string.Empty);
				
				m_TitleText = Localization.Get(zOriginalTitleText);
				m_MessageText 	    = zMessageText;
				m_OKButtonText	    = zOKText;
			
		}
};
