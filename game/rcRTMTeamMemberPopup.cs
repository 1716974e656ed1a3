/*
 * Shows an OK popup for one team member. SetupPopup sets the optional OK handler and picks the
 * member's texture from the current team's driver, mechanic or sponsor ID. It then fills the
 * title, message and button text. releaseTextures clears the member texture before the base
 * release.
 */
using System;
using UnityEngine;

public class rcRTMTeamMemberPopup : rcRTMOKPopup
{
		private UILabel m_okButtonLabel;

		public rcRTMTeamMemberPopup(Transform root, CommonScreenUI _commonUI):base(root,_commonUI)
		{
				
				
				m_okButtonLabel = Panel.transform.Find("Button_OK/Label").GetComponent<UILabel>();
				
				NotifyCommonScreen = true;
				
		}
		
	
	
		public override void SetupPopup( rcRTMPopupDataBase zData)
		{
				base.SetupPopup(zData);

		
				rcRTMTeamMemberPopupData thisData = zData as rcRTMTeamMemberPopupData;
	
				// The handler is cleared first so one from an earlier setup is not kept when the
				// new data has none.
				OKButtonPressed = null;
				if(thisData.m_OKButtonPressed != null)
				{
					OKButtonPressed = thisData.m_OKButtonPressed;
					NotifyCommonScreen = true;
				}
				
				
				// Stays -1 when the member is none of the three.
				int teamMemberTextureIndex = -1;
				if(thisData.member == rcRTMStaffTextureManager.StaffMember.Driver)
				{
					teamMemberTextureIndex = rtmGameData.Instance.user.userTeam.Driver.ID;
				}
				else if(thisData.member == rcRTMStaffTextureManager.StaffMember.Mechanic)
				{
					teamMemberTextureIndex = rtmGameData.Instance.user.userTeam.Mechanic.ID;
				}
				else if(thisData.member == rcRTMStaffTextureManager.StaffMember.Sponsor)
				{
					teamMemberTextureIndex = rtmGameData.Instance.user.userTeam.Sponsor.ID;
				}			
				// Both the data's index and the team member's ID are passed; the remaining
				// arguments are fixed.
				SetCelebrationTexture(m_TeamMemberTexture, thisData.member,thisData.index,teamMemberTextureIndex,0,true, rcRTMPopupBase.ReverseStyle.ReflectInversion, true, true);
				
				m_titleLabel.text = thisData.m_TitleText.ToUpper();
				m_originalTitle = thisData.m_OriginalTitleText.ToUpper();
				m_messageLabel.text = thisData.m_MessageText;
				m_okButtonLabel.text = thisData.m_OKButtonText;
			
				rcObjectMgr.googleAnalyticsManager.LogScreen( "Screen_PopUp_"+ m_originalTitle);
		}

		protected override void releaseTextures()
		{
				m_TeamMemberTexture.mainTexture = null;
				base.releaseTextures ();
		}
};
