/*
 * Start screen that, on Activate, writes a localized unlock message into its label, loads the
 * background and shows a centred loading activity indicator, which Deactivate hides again.
 * m_enabled keeps each step from running twice.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////
public class rcRTMStartScreenWithLoadingIcon : rcRTMStartScreen
{
	public UILabel LoadingScreenMessage;

	protected override void AwakeVirtual()		
	{		
		base.AwakeVirtual();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Activate() 
	{
		if(!m_enabled)
		{
			m_enabled = true;
			
			//TEXT
			string inviteString = Localization.Get("INVITATION_UNLOCK_NEW");
			
			// The championship name fills the string's first placeholder, wrapped in NGUI colour
			// tags, with [FFFFFF] switching back to white before a line break; the two unlocked
			// championship names follow, joined by " + ".
			string inviteStringJustChamp = string.Format(inviteString, "[57DA4A]"+Localization.Get("CHAMPIONSHIP_COMPACT")+"[FFFFFF]" + System.Environment.NewLine);
			
			string inviteStringIncChampNames = inviteStringJustChamp + " [7DB2F0]"+Localization.Get("CHAMPIONHSIP_UNLOCK_NAME_ZALNEREN")+"[FFFFFF] + [7DB2F0]"+ Localization.Get("CHAMPIONHSIP_UNLOCK_NAME_SPEEDWAY");
			
			LoadingScreenMessage.text = inviteStringIncChampNames;			
 
			loadBackground();
			
			rcObjectMgr.etceteraManager.ShowActivity(Localization.Get("LABEL_LOADING"), rcEtceteraManager.ActivityPos.MIDDLE_CENTRE);
		}
		
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Deactivate()
	{
		if(m_enabled)
		{
			rcObjectMgr.etceteraManager.HideActivity();
			
			unloadBackground();
			
			m_enabled = false;
		}
	}
}
