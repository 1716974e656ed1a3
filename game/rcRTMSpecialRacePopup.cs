/*
 * Sets up a yes/no popup offering a special race, with its data in rcRTMSpecialRaceYNPopupData.
 * SetupPopup fills the labels only when given that data type, then installs two handlers. No
 * deletes the event's Facebook app request if it has an ID, drops the challenge from every friend,
 * marks the mode dirty and dismisses. Yes deletes the same request, stores the event as the
 * in-progress special event and starts the move to the race screen.
 */
using System;
using UnityEngine;

public class rcRTMSpecialRacePopupYN : rcRTMYesNoPopup
{
	
	rcSponsorshipEvents.SpecialEvent specialEvent;

	private UILabel m_yesButtonLabel;
	private UILabel m_noButtonLabel;
    
		public rcRTMSpecialRacePopupYN(Transform root, CommonScreenUI _commonUI):
		base(root,_commonUI)
		{
				m_yesButtonLabel = Panel.transform.Find("Button_Confirm/Label").GetComponent<UILabel>();			
				m_noButtonLabel = Panel.transform.Find("Button_Deny/Label").GetComponent<UILabel>();
		}
	
		public override void SetupPopup(rcRTMPopupDataBase zData)
		{
				base.SetupPopup(zData);
			
				// Any other data type leaves labels and handlers as they were.
				if(zData is rcRTMSpecialRaceYNPopupData){
					rcRTMSpecialRaceYNPopupData ynData = (rcRTMSpecialRaceYNPopupData)zData;

					specialEvent = ynData.specialEvent;
				
					

					NotifyCommonScreen = true;
				
					m_titleLabel.text = "Special Race".ToUpper();
					m_originalTitle = "Special_Race".ToUpper();
				
					rcObjectMgr.googleAnalyticsManager.LogScreen( "Screen_PopUp_"+ m_originalTitle);

				// A null sender gives the generic friends message; otherwise the sender's name
				// goes into the text.
				if(specialEvent.sender == null)
				{
						m_messageLabel.text = "Race & challenge your friends";
				}
				else
				{
						m_messageLabel.text = "Beat "+ specialEvent.sender.Name+" for a reward of $1000";
				}
				
				m_yesButtonLabel.text = "Race";
				m_noButtonLabel.text = Localization.Get("BUTTON_CANCEL");
			
			
				// Both handlers read the specialEvent field at click time, so a later SetupPopup
				// changes which event they act on, while ynData is captured from this call.
				NoButtonPressed = () => 
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ExitSpecialRaceButton_Clicked", m_originalTitle, 0);
					if(!string.IsNullOrEmpty(specialEvent.facebookID))
					{
						rcObjectMgr.facebookManager.FacebookManager.QueueAction( new rcFacebookActionDeleteAppRequest(
						rcObjectMgr.facebookManager.FacebookManager, 1.0f, true, specialEvent.facebookID, 
						rcObjectMgr.facebookManager.FacebookManager.Me.id ), true );
					}
					else
					{
						
					}
					
					//remove all occurences of the specialEvent in friends lists
					foreach(rcFacebookFriend _friend in rcObjectMgr.facebookManager.FacebookManager.Friends)
					{
						// This runs even when facebookID is empty, passing that value along.
						_friend.RemoveChallengeIssuedToMe(specialEvent.facebookID);     
					}

					ynData.mode.MakeDirty();

					Dismiss();
				};
				
				
		    	YesButtonPressed = () => 
		    	{
					rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "SpecialRaceButton_Clicked",m_originalTitle, 0);
					if(!string.IsNullOrEmpty(specialEvent.facebookID))
					{
						rcObjectMgr.facebookManager.FacebookManager.QueueAction( new rcFacebookActionDeleteAppRequest(
						rcObjectMgr.facebookManager.FacebookManager, 1.0f, true, specialEvent.facebookID, 
						rcObjectMgr.facebookManager.FacebookManager.Me.id ), true );
					}

					// The event object itself is stored, so setting inProgress marks the same
					// instance this popup holds.
					rcObjectMgr.playerSettings.specialEvent = specialEvent;
					rcObjectMgr.playerSettings.specialEvent.inProgress = true;
		    		ynData.mode.StartAutoTrans( rcModeBase.Mode.Screen_PlayRace, true, 0.5f, false );

		    		Dismiss();
		    	};
				
				}
				
		}
		
}

public class rcRTMSpecialRaceYNPopupData :rcRTMPopupDataBase
{
	public rcSponsorshipEvents.SpecialEvent specialEvent;
	public rcModeBase mode;
	
	public rcRTMSpecialRaceYNPopupData(rcSponsorshipEvents.SpecialEvent _specialEvent,rcModeBase _mode):
	base(false,rcRTMStaffTextureManager.StaffMember.Mechanic,0,string.Empty,string.Empty)
	{
		specialEvent 	= _specialEvent;
		mode 			= _mode;
	}
}
