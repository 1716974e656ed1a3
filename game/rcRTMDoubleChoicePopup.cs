/*
 * Shows a staff dilemma in which the player sides with one of two team members (driver, mechanic
 * or sponsor), then applies and animates the XP changes that follow. SetupPopup reads a
 * rcRTMDoubleChoicePopupData, moves a right-side sponsor to the left, and fills labels and
 * portraits. It also sets both level bars from the current levels. While no choice is made, update
 * waits for a Confirm (left) or Deny (right) click, records the choice in eventChoice and calls
 * ApplyResults. ApplyResults animates both bars, updates target XP and applies the result of
 * currentEvent. After that, only the Single button is handled, and it dismisses the popup.
 */
using UnityEngine;

public class rcRTMDoubleChoicePopup : rcRTMPopupBase
{
	private UILabel m_buttonLeftLabel;
	private UILabel m_buttonRightLabel;
	private UILabel m_choiceLabel;
	private UILabel m_personLeftLabel;
	private UILabel m_personRightLabel;
	private rcRTMProgressBar m_progressLeftSlider;
	private rcRTMProgressBar m_progressRightSlider;
	private UITexture m_RightMemberTexture;
	private UITexture m_RightSponsorTexture;
	private UITexture m_LeftMemberTexture;
	private UITexture m_LeftSponsorTexture;
	/// <summary>
	/// The dilemma on show, taken from the data in SetupPopup, which may swap its left and right
	/// targets. ApplyResults reads its ratings and passes it to ApplyEventResult when it is not
	/// null.
	/// </summary>
	private rtmStaffEvents.StaffDilemna currentEvent;
	private UIButton m_OkButton;
	/// <summary>
	/// Stays none until the player picks a side. update accepts Confirm or Deny only while it is
	/// none, and accepts the Single button only after a choice.
	/// </summary>
	protected rtmStaffEvents.StaffEventChoise eventChoice;

	/// <summary>
	/// LLeft and LRight sit under Label_Left and belong to the left bar; RLeft and RRight belong to
	/// the right bar. Both progress bar helpers receive them in pairs.
	/// </summary>
	private UILabel levelLabelLLeft;
	private UILabel levelLabelLRight;
	private UILabel levelLabelRLeft;
	private UILabel levelLabelRRight;

	/// <summary>
	/// Role names as they stand after the sponsor swap. ApplyResults compares their lowercase forms
	/// and shows them in upper case.
	/// </summary>
	private string m_PersonRight;
	private string m_PersonLeft;
	private string m_Message;
	/// <summary>
	/// This key and the uppercase original role names are used only to build analytics screen and
	/// event strings.
	/// </summary>
	private string m_OriginalEventKey;
	private string m_OriginalPersonLeft;
	private string m_OriginalPersonRight;
	
	/// <summary>
	/// Finds every widget by a fixed child path under Panel. A missing or renamed child makes Find
	/// return null, and the GetComponent call on it then throws.
	/// </summary>
	public rcRTMDoubleChoicePopup(Transform zRoot, CommonScreenUI _commonUI)
		: base(zRoot, _commonUI, false, false)
	{
		// The single OK button is hidden in SetupPopup and shown by ApplyResults once a side is
		// chosen.
		m_OkButton = Panel.transform.Find("Button_Single").GetComponent<UIButton>();
	    m_buttonLeftLabel = Panel.transform.Find("Button_Confirm/Label").GetComponent<UILabel>();
		m_buttonRightLabel = Panel.transform.Find("Button_Deny/Label").GetComponent<UILabel>();

	    m_titleLabel = Panel.transform.Find("Label_Title").GetComponent<UILabel>();
		m_choiceLabel = Panel.transform.Find("Label_Text").GetComponent<UILabel>();

		m_personLeftLabel = Panel.transform.Find("Label_Left").GetComponent<UILabel>();
		m_progressLeftSlider = Panel.transform.Find("Label_Left/RTMProgressBarLeft").GetComponent<rcRTMProgressBar>();

		m_personRightLabel = Panel.transform.Find("Label_Right").GetComponent<UILabel>();
		m_progressRightSlider = Panel.transform.Find("Label_Right/RTMProgressBarRight").GetComponent<rcRTMProgressBar>();

		m_RightMemberTexture = Panel.transform.Find("RightTexture").GetComponent<UITexture>();
		m_LeftMemberTexture	= Panel.transform.Find("LeftTexture").GetComponent<UITexture>();
		m_LeftSponsorTexture	= Panel.transform.Find("Left Sponsor/TeamTexture").GetComponent<UITexture>();
		m_RightSponsorTexture = Panel.transform.Find("Right Sponsor/TeamTexture").GetComponent<UITexture>();
		
		levelLabelLLeft = Panel.transform.Find("Label_Left/Label_Level_LLeft").GetComponent<UILabel>();
		levelLabelLRight = Panel.transform.Find("Label_Left/Label_Level_LRight").GetComponent<UILabel>();
		levelLabelRLeft = Panel.transform.Find("Label_Right/Label_Level_RLeft").GetComponent<UILabel>();
		levelLabelRRight = Panel.transform.Find("Label_Right/Label_Level_RRight").GetComponent<UILabel>();
	}

    public override void SetupPopup(rcRTMPopupDataBase zData)
    {
		base.SetupPopup(zData);
		
		// zData must be a rcRTMDoubleChoicePopupData; for any other type the cast yields null.
		rcRTMDoubleChoicePopupData data = zData as rcRTMDoubleChoicePopupData;

		// Resets the choice so a reused popup waits for a fresh click instead of keeping the last
		// answer.
		eventChoice = rtmStaffEvents.StaffEventChoise.none;
		currentEvent = data.dilemna;

		// A sponsor on the right is moved to the left, in both the data and the dilemma, so a
		// driver/sponsor pair becomes sponsor/driver. The comparison is case-sensitive, so only
		// the exact lowercase "sponsor" triggers the swap.
		if(data.m_PersonRight.Equals("sponsor"))
		{
			data.m_PersonRight = data.m_PersonLeft;
			data.m_PersonLeft = "sponsor";
			
			currentEvent.rightTarget = currentEvent.leftTarget;
			currentEvent.leftTarget = "sponsor";
		}
		
		m_OkButton.gameObject.SetActive(false);

		m_PersonRight	= data.m_PersonRight;
		m_PersonLeft	= data.m_PersonLeft;

		m_titleLabel.text = data.m_TitleText.ToUpper();
		m_originalTitle = data.m_OriginalTitleText.ToUpper();
	    m_buttonLeftLabel.text = data.m_ButtonLeft;
		m_buttonRightLabel.text = data.m_ButtonRight;
		// The event key for analytics is the dilemma's message key plus "_CONFLICT_CHOOSE_PROMPT".
		m_OriginalEventKey = data.m_OriginalMessage+"_CONFLICT_CHOOSE_PROMPT";
		m_choiceLabel.text = data.m_Message;
		// Before a choice, the body shows the localized message, a blank line and the localized
		// prompt. ApplyResults later puts back the message alone.
		m_choiceLabel.text += "\n\n"+Localization.Get("CONFLICT_CHOOSE_PROMPT");
		
		m_Message = data.m_Message;
		m_OriginalPersonLeft = data.m_PersonLeft.ToUpper();
		m_OriginalPersonRight = data.m_PersonRight.ToUpper();

		// Role labels are localized from "STATS_" plus the uppercase role, for example
		// "STATS_MECHANIC".
		m_personLeftLabel.text = Localization.Get("STATS_"+data.m_PersonLeft.ToUpper());
		m_personRightLabel.text = Localization.Get("STATS_"+data.m_PersonRight.ToUpper());

		rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_"+m_originalTitle+"_Event_"+m_OriginalEventKey);

		// If the left role matches none of the three names, levelLeft stays 0 and no branch
		// changes the left textures' visibility. The same holds for the right side below.
		float levelLeft = 0;
		if(data.m_PersonLeft.Equals("driver"))
		{
			rtmDriver driver		= rtmGameData.Instance.user.userTeam.Driver;
			levelLeft = driver.GetActiveLevelAsPercentage();
			// Left portraits use ForceStandard and right portraits use ForceMirror. For driver and
			// mechanic, the member texture is shown and the sponsor texture's parent is hidden; a
			// sponsor reverses this. SetupPopup passes variant 1 to SetCelebrationTexture, while
			// ApplyResults passes 0 or 2.
			SetCelebrationTexture(m_LeftMemberTexture, rcRTMStaffTextureManager.StaffMember.Driver, 1, rtmGameData.Instance.user.userTeam.Driver.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceStandard, true, true);
			m_LeftSponsorTexture.transform.parent.gameObject.SetActive(false);
			m_LeftMemberTexture.gameObject.SetActive(true);
		}
		if(data.m_PersonLeft.Equals("mechanic"))
		{
			rtmMechanic mechanic = rtmGameData.Instance.user.userTeam.Mechanic;
			levelLeft = mechanic.GetActiveLevelAsPercentage();
			SetCelebrationTexture(m_LeftMemberTexture, rcRTMStaffTextureManager.StaffMember.Mechanic, 1 , rtmGameData.Instance.user.userTeam.Mechanic.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceStandard, true, true);
			m_LeftSponsorTexture.transform.parent.gameObject.SetActive(false);
			m_LeftMemberTexture.gameObject.SetActive(true);
		}
		if(data.m_PersonLeft.Equals("sponsor"))
		{
			rtmSponsor sponsor = rtmGameData.Instance.user.userTeam.Sponsor;
			levelLeft = sponsor.GetActiveLevelAsPercentage();
			SetCelebrationTexture(m_LeftSponsorTexture, rcRTMStaffTextureManager.StaffMember.Sponsor, 1, rtmGameData.Instance.user.userTeam.Sponsor.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceStandard, true, false);
			m_LeftSponsorTexture.transform.parent.gameObject.SetActive(true);
			m_LeftMemberTexture.gameObject.SetActive(false);
		}
		
		float levelRight = 0;
		if(data.m_PersonRight.Equals("driver"))
		{
			rtmDriver driver		= rtmGameData.Instance.user.userTeam.Driver;
			levelRight = driver.GetActiveLevelAsPercentage();
			SetCelebrationTexture(m_RightMemberTexture, rcRTMStaffTextureManager.StaffMember.Driver, 1, rtmGameData.Instance.user.userTeam.Driver.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceMirror, false, true);
			m_RightSponsorTexture.transform.parent.gameObject.SetActive(false);
			m_RightMemberTexture.gameObject.SetActive(true);
		}
		if(data.m_PersonRight.Equals("mechanic"))
		{
			rtmMechanic mechanic = rtmGameData.Instance.user.userTeam.Mechanic;
			levelRight = mechanic.GetActiveLevelAsPercentage();
			SetCelebrationTexture(m_RightMemberTexture, rcRTMStaffTextureManager.StaffMember.Mechanic, 1, rtmGameData.Instance.user.userTeam.Mechanic.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceMirror, false, true);
			m_RightSponsorTexture.transform.parent.gameObject.SetActive(false);
			m_RightMemberTexture.gameObject.SetActive(true);
		}
		if(data.m_PersonRight.Equals("sponsor"))
		{
			rtmSponsor sponsor = rtmGameData.Instance.user.userTeam.Sponsor;
			int level = sponsor.GetActiveLevel();
			levelRight = sponsor.GetActiveLevelAsPercentage();
			SetCelebrationTexture(m_RightSponsorTexture, rcRTMStaffTextureManager.StaffMember.Sponsor, 1, rtmGameData.Instance.user.userTeam.Sponsor.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceMirror, false, false);
			m_RightSponsorTexture.transform.parent.gameObject.SetActive(true);
			m_RightMemberTexture.gameObject.SetActive(false);
		}

	    
		// Before any choice, both bars start at the members' current level percentages.
		SetLevelUpProgressBar(m_progressLeftSlider , levelLabelLLeft , levelLabelLRight , levelLeft);
		SetLevelUpProgressBar(m_progressRightSlider, levelLabelRLeft , levelLabelRRight, levelRight);
	    m_deactivateImmediate = true;
    }
	
	protected override void update(float zDT)
	{
		base.update (zDT);
		
		// Clicks are handled only while the popup is wanted on and fully active.
		if(WantedOn && IsFullyActive)
		{
			if(eventChoice == rtmStaffEvents.StaffEventChoise.none)
			{
				// Confirm picks the left person and Deny the right. Each logs the title, event key
				// and both roles, and fires the select or back menu event before ApplyResults.
				if(commonUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm))
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "LeftPerson_Clicked",
					                                            m_originalTitle+"_Event_"+m_OriginalEventKey+"_Left_"+m_OriginalPersonLeft+"_Right_"+m_OriginalPersonRight);
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
					
					eventChoice = rtmStaffEvents.StaffEventChoise.left;
					ApplyResults();
				}
				else if(commonUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny))
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "RightPerson_Clicked",
					                                            m_originalTitle+"_Event_"+m_OriginalEventKey+"_Left_"+m_OriginalPersonLeft+"_Right_"+m_OriginalPersonRight);
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
					
					eventChoice = rtmStaffEvents.StaffEventChoise.right;
					ApplyResults();
				}
			}
			else if(commonUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
			{
				rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "StaffEventChoiseRight_Clicked",
				                                     m_titleLabel.text);
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				
				eventChoice = rtmStaffEvents.StaffEventChoise.right;
				Dismiss();
			}
		}
	}
	
	protected override void releaseTextures()
	{
		// Clears all four textures, including the hidden ones, before the base release runs.
		m_LeftMemberTexture.mainTexture = null;
		m_LeftSponsorTexture.mainTexture = null;
		m_RightMemberTexture.mainTexture = null;
		m_RightSponsorTexture.mainTexture = null;
		base.releaseTextures();
	}

	/// <summary>
	/// Shows the OK button, works out each side's rating change, updates portraits and animates the
	/// bars. It then records the XP changes and applies the dilemma result. It relies on
	/// eventChoice having been set first.
	/// </summary>
	protected void ApplyResults()
	{
		m_OkButton.gameObject.SetActive(true);

		float resultLeft;
		float resultRight;
		if(currentEvent != null)
		{
			// The chosen side gets positiveRating and the other side negativeRating. With ratings
			// 20 and -10 and a left choice, resultLeft is 20 and resultRight is -10. With no
			// dilemma, both are 0.
			resultLeft = (eventChoice == rtmStaffEvents.StaffEventChoise.left ? currentEvent.positiveRating : currentEvent.negativeRating);
			resultRight = (eventChoice == rtmStaffEvents.StaffEventChoise.right ? currentEvent.positiveRating : currentEvent.negativeRating);
		}
		else
		{
			resultLeft = 0;
			resultRight = 0;
		}
		
		float fromLeftValue = 0, toLeftValue = 0, fromRightValue = 0, toRightValue = 0;

		// Labels switch from the localized "STATS_" text to the raw role names in upper case.
		m_personLeftLabel.text	= m_PersonLeft.ToUpper();
		m_personRightLabel.text	= m_PersonRight.ToUpper();

		// MESSAGE
		m_choiceLabel.text = m_Message;
		
		// A gain or zero gives direction -1, and a loss gives 1. The portraits therefore get
		// variant 1+direction, which is 0 for a gain and 2 for a loss. For example, resultLeft 20
		// gives 0, and -10 gives 2.
		int leftDirection = (resultLeft >= 0)? -1 : 1;
		int rightDirection = (resultRight >= 0)? -1 : 1;
		
        if(m_PersonLeft.ToLower().Equals("driver"))
        {
			rtmDriver driver		= rtmGameData.Instance.user.userTeam.Driver;
			fromLeftValue 					= driver.GetActiveLevelAsPercentage();
			// On the left side the result is cast to int, which truncates toward zero (-10.5
			// becomes -10). The right-side branches pass the float unchanged.
			toLeftValue 					= driver.GetActiveLevelAsPercentage( (int) resultLeft);
			 SetCelebrationTexture(m_LeftMemberTexture, rcRTMStaffTextureManager.StaffMember.Driver, 1+leftDirection, rtmGameData.Instance.user.userTeam.Driver.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceStandard, true, true);
        }
		if(m_PersonLeft.ToLower().Equals("mechanic"))
		{
			rtmMechanic mechanic	= rtmGameData.Instance.user.userTeam.Mechanic;
			fromLeftValue 					= mechanic.GetActiveLevelAsPercentage();
			toLeftValue 					= mechanic.GetActiveLevelAsPercentage((int) resultLeft);
			SetCelebrationTexture(m_LeftMemberTexture, rcRTMStaffTextureManager.StaffMember.Mechanic, 1 + leftDirection , rtmGameData.Instance.user.userTeam.Mechanic.ID, 0,  true, rcRTMPopupBase.ReverseStyle.ForceStandard, true, true);
		}
		if(m_PersonLeft.ToLower().Equals("sponsor"))
		{
			rtmSponsor sponsor	= rtmGameData.Instance.user.userTeam.Sponsor;
			fromLeftValue 					= sponsor.GetActiveLevelAsPercentage();
			toLeftValue 					= sponsor.GetActiveLevelAsPercentage((int) resultLeft);
			SetCelebrationTexture(m_LeftSponsorTexture, rcRTMStaffTextureManager.StaffMember.Sponsor, 1 + leftDirection , rtmGameData.Instance.user.userTeam.Sponsor.ID, 0,  true,rcRTMPopupBase.ReverseStyle.ForceStandard,true,false);
		}

        if (m_PersonRight.ToLower().Equals("driver"))
        {
			rtmDriver driver		= rtmGameData.Instance.user.userTeam.Driver;
			fromRightValue 					= driver.GetActiveLevelAsPercentage();
			toRightValue 					= driver.GetActiveLevelAsPercentage(resultRight);
			SetCelebrationTexture(m_RightMemberTexture, rcRTMStaffTextureManager.StaffMember.Driver, 1 + rightDirection , rtmGameData.Instance.user.userTeam.Driver.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceMirror, true, true);
        }
        if (m_PersonRight.ToLower().Equals("mechanic"))
        {
			rtmMechanic mechanic	= rtmGameData.Instance.user.userTeam.Mechanic;
			fromRightValue 					= mechanic.GetActiveLevelAsPercentage();
			toRightValue 					= mechanic.GetActiveLevelAsPercentage(resultRight);
			SetCelebrationTexture(m_RightMemberTexture, rcRTMStaffTextureManager.StaffMember.Mechanic, 1 + rightDirection , rtmGameData.Instance.user.userTeam.Mechanic.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceMirror, true, true);
        }
        if (m_PersonRight.ToLower().Equals("sponsor"))
        {
			rtmSponsor sponsor	= rtmGameData.Instance.user.userTeam.Sponsor;
			fromRightValue 					= sponsor.GetActiveLevelAsPercentage();
			toRightValue 					= sponsor.GetActiveLevelAsPercentage(resultRight);
			SetCelebrationTexture(m_RightMemberTexture, rcRTMStaffTextureManager.StaffMember.Sponsor, 1 + rightDirection , rtmGameData.Instance.user.userTeam.Sponsor.ID, 0, true, rcRTMPopupBase.ReverseStyle.ForceMirror,true,false);
        }
		
		// Burn XP
		AnimateLevelUpProgressBar(m_progressLeftSlider , levelLabelLLeft , levelLabelLRight , fromLeftValue , toLeftValue, 0.66f ,"L");
		AnimateLevelUpProgressBar(m_progressRightSlider, levelLabelRLeft , levelLabelRRight, fromRightValue, toRightValue, 0.66f, "R");
		

		// Both from and to values were read above, before these XP updates run.
		rtmGameData.Instance.staffEvents.UpdateEventTargetXP(m_PersonLeft.ToLower(), resultLeft);
		rtmGameData.Instance.staffEvents.UpdateEventTargetXP(m_PersonRight.ToLower(), resultRight);

		// With no dilemma, the XP updates above still run with 0 and no event result is applied.
		if(currentEvent != null)
		{
			rtmGameData.Instance.ApplyEventResult(currentEvent, eventChoice);
		}
	}
}
