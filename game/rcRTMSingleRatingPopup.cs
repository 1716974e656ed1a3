/*
 * Shows a one-button popup for a staff rating change of the driver, mechanic or sponsor, filled
 * from rcRTMSingleRatingPopupData. SetupPopup reads the matching team member's level as a start
 * and end percentage, sets the celebration texture and draws the bar at the start value. update
 * then waits for the single button. On its click it animates the bar from start to end, applies
 * any attached accident with no choice and hides the button.
 */
using System;
using UnityEngine;

public class rcRTMSingleRatingPopup : rcRTMPopupBase
{

		private rcRTMProgressBar	m_ProgressSlider;
		private UILabel m_buttonLabel;
		private GameObject button;
		
		private float m_startProgressValue ;
		private float m_endProgressValue ;

		private string m_eventPerson;

		private UILabel levelLabelLeft;
		private UILabel levelLabelRight;
	
		/// <summary>
		/// Accident taken from the popup data. It may be null, in which case no event text is shown
		/// and no result is applied on click.
		/// </summary>
		private rtmStaffEvents.StaffAccident accident;
	
		public rcRTMSingleRatingPopup(Transform zRoot, CommonScreenUI _commonUI):base(zRoot,_commonUI,true,false)
		{
				m_buttonLabel = Panel.transform.Find("Button_Single/Label").GetComponent<UILabel>();		
			    button = Panel.transform.Find("Button_Single").gameObject;
				m_ProgressSlider = Panel.transform.Find("RTMProgressBar").GetComponent<rcRTMProgressBar>();		
				levelLabelLeft = Panel.transform.Find("Label_Level_Left").GetComponent<UILabel>();
				levelLabelRight = Panel.transform.Find("Label_Level_Right").GetComponent<UILabel>();
		}
	
		public override void SetupPopup(rcRTMPopupDataBase zData)
		{
				base.SetupPopup(zData);
			
				rcRTMSingleRatingPopupData thisData = zData as rcRTMSingleRatingPopupData;

				accident = thisData.accident;
				if(accident!= null)
				{
				    m_messageLabel.text = Localization.Get(thisData.accident.eventKey);
				}
				m_titleLabel.text = thisData.m_Title.ToUpper();
			
				
				
				m_eventPerson = thisData.m_Person;	
				m_originalTitle = thisData.m_OriginalTitleText.ToUpper();
				m_buttonLabel.text = thisData.m_Button ;
				rcObjectMgr.googleAnalyticsManager.LogScreen( "Screen_PopUp_XPIncreased_"+ m_eventPerson +"_"+ m_originalTitle);

				// A positive change gives -1 and anything else gives 1, so the texture argument 1
				// + plusMinus is 0 for a rise such as +2 and 2 for zero or a drop.
				int plusMinus = (thisData.m_RatingChange > 0) ? -1 : 1;
			    button.SetActive(true);

				// The person string is compared after lowering its case. If it matches none of the
				// three names, the start and end values stay as an earlier SetupPopup left them.
				if(thisData.m_Person.ToLower().Equals("driver"))
				{
						rtmDriver driver = rtmGameData.Instance.user.userTeam.Driver;
						
						m_startProgressValue = driver.GetActiveLevelAsPercentage(); 
						// The end value is the level percentage after adding the rating change
						// cast to int, so a change of 1.9 counts as 1.
						m_endProgressValue	 =  driver.GetActiveLevelAsPercentage((int)thisData.m_RatingChange); 
		
						SetCelebrationTexture(rcRTMStaffTextureManager.StaffMember.Driver,(1 + plusMinus),-1);	
				
				}

				if(thisData.m_Person.ToLower().Equals("mechanic"))
				{
						rtmMechanic mechanic = rtmGameData.Instance.user.userTeam.Mechanic;
						
						m_startProgressValue = mechanic.GetActiveLevelAsPercentage(); 
						m_endProgressValue	 =  mechanic.GetActiveLevelAsPercentage((int)thisData.m_RatingChange); 
						SetCelebrationTexture(rcRTMStaffTextureManager.StaffMember.Mechanic,(1 + plusMinus),-1);		
					
				}

				if(thisData.m_Person.ToLower().Equals("sponsor"))
				{
					
						rtmSponsor sponsor = rtmGameData.Instance.user.userTeam.Sponsor;
	
						m_startProgressValue = sponsor.GetActiveLevelAsPercentage(); 
						m_endProgressValue	 =  sponsor.GetActiveLevelAsPercentage((int)thisData.m_RatingChange); 
		
									
						SetCelebrationTexture(rcRTMStaffTextureManager.StaffMember.Sponsor,(1 + plusMinus),-1);	
					
				}

				// Only the start value is drawn here; the move to the end value waits for the
				// button click in update.
				SetLevelUpProgressBar(m_ProgressSlider,levelLabelLeft,levelLabelRight,m_startProgressValue);
				

			
		}
	

	
		protected override void update(float zDT)
		{
		
			base.update (zDT);
				if(commonUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
				{
               
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ContinueButton_Clicked", "XPIncreased_"+ m_eventPerson +"_" + m_originalTitle, 0);
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				      
					AnimateLevelUpProgressBar(m_ProgressSlider,levelLabelLeft,levelLabelRight,m_startProgressValue,m_endProgressValue,0.66f,"S");
					if(accident!=null)
						rtmGameData.Instance.ApplyEventResult(accident,rtmStaffEvents.StaffEventChoise.none);
					// Hiding the button stops further clicks for this setup; the next SetupPopup
					// turns it back on.
					button.SetActive(false);
				}
		}
};
