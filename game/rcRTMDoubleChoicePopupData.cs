/*
 * Carries a staff dilemma into rcRTMDoubleChoicePopup: localized title and message, the message
 * key for analytics, and the left and right role names. With a null dilemma, it uses fixed
 * placeholder text and a driver-versus-mechanic pair instead.
 */
using UnityEngine;

public class rcRTMDoubleChoicePopupData : rcRTMPopupDataBase
{
    public string m_Title;
    public string m_Message;
	public string m_OriginalMessage;
	public string m_ButtonLeft;
	public string m_ButtonRight;
	public string m_PersonLeft;
	public string m_PersonRight;
	public string m_OriginalPersonLeft;
	public string m_OriginalPersonRight;
	public rtmStaffEvents.StaffDilemna dilemna;

	public rcRTMDoubleChoicePopupData (string zOriginalTitleText, rtmStaffEvents.StaffDilemna _dilemna) 
		: base(false, rcRTMStaffTextureManager.StaffMember.Mechanic, 0, string.Empty, string.Empty)
	{
		// The title is stripped of "TITLE_", "_TITLE" and "LABEL_" for analytics, while the full
		// key is localized.
		m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
		m_Title = Localization.Get(zOriginalTitleText);
		dilemna = _dilemna;
		
		// With a dilemma, m_ButtonLeft and m_ButtonRight are not set here; only the null branch
		// fills them.
		if(_dilemna != null)
		{
			m_OriginalMessage = _dilemna.eventKey;
			m_Message = Localization.Get(_dilemna.eventKey);
			m_PersonLeft = _dilemna.leftTarget;
			m_PersonRight = _dilemna.rightTarget;
		}
		else
		{
			m_Message = "TEST MESSAGE";
			m_ButtonLeft = "LEFT";
			m_ButtonRight = "RIGHT";
			
			m_PersonLeft = "driver";
			m_PersonRight = "mechanic";
		}
	}
}
