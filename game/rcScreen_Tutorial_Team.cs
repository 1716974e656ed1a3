/*
 * Shows a tutorial screen where the player enters a team name, then confirms it in a yes/no popup
 * before the tutorial moves on. On entry Transition records the input label's initial text in
 * tapToType, and UpdateManual shows the button once the label differs from it. OnKeyboardSubmit
 * opens the confirmation popup with the proposed name. Confirming renames the team and calls
 * GoToNextScreen, which completes the tutorial step and goes through the black screen to the
 * tutorial controller's next mode. Denying fires the menu-back event and closes the popup.
 */
using UnityEngine;

public class rcScreen_Tutorial_Team : rcModeBase
{
	
	public GameObject button;
	public UILabel inputLabel;
	/// <summary>
	/// Holds the label's text as first shown, so any typed change can be detected.
	/// </summary>
	private string tapToType = string.Empty;
	private string localisedYesBtn;
	private string localisedNoBtn;
	private string originalTitle;
	private string localisedPopupText1;
	private string localisedPopupText2;

	protected enum PopupIDs
	{
		/// <summary>
		/// Numbering starts at 1, so Confirmation is 2; UpdateManual compares PopupWindowID against
		/// it.
		/// </summary>
		Instructions = 1,
		Confirmation,
	}
	protected override Mode GetMode() { return Mode.Screen_Tutorial_Team; }
	protected override string GetLayerName() { return "Layer_Screen_Tutorial_Team"; }
	
	public override void AwakeManual()
	{		
		base.hasBackButton = false;
		
		base.AwakeManual();
	}
	
	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();
		this.originalTitle = "POPUP_TITLE_TEAM_NAME";
		this.localisedPopupText1 = Localization.Get("POPUP_NAME_CONFIRMATION_TEXT1");
		this.localisedPopupText2 = Localization.Get("POPUP_NAME_CONFIRMATION_TEXT2");
		this.localisedYesBtn = Localization.Get("BUTTON_YES");
		this.localisedNoBtn = Localization.Get("BUTTON_NO");
	}
	
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		
		if(this.FullyActive)
		{
			if(commonScreenUI.PopupWindowActive)
			{
				// Clicks are only handled once the confirmation popup has finished appearing.
				if(commonScreenUI.PopupWindowFullyActive &&
				   commonScreenUI.PopupWindowID == (int)PopupIDs.Confirmation)
				{
					if(this.commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm))
					{
						commonScreenUI.DismissPopupWindow();
						// The instruction placeholder or an empty label is replaced by the default
						// team name before saving.
						if(this.inputLabel.text == Localization.Get("POPUP_NAME_INSTRUCTION_TEXT") || string.IsNullOrEmpty(this.inputLabel.text))
						{
							this.inputLabel.text = Localization.Get("TEAM_NAME_DEFAULT");
						}
						
						rtmGameData.Instance.user.userTeam.ChangeTeamName(this.inputLabel.text);
						GoToNextScreen();
					}
					
					if(this.commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
						commonScreenUI.DismissPopupWindow();
					}
				}
			}
			else
			{
				// The button is only shown once the label text no longer matches what it showed on
				// entry; there is no path here that hides it again.
				if((this.tapToType != this.inputLabel.text) && this.button)
				{
					this.button.SetActive(true);
				}
			}
		}
		else
		{
			this.RunAutoTrans(zRealDT);
		}
	}
	
	public void OnKeyboardSubmit()
	{
		string teamName = this.inputLabel.text;
		// Uses the same placeholder and empty checks as the confirm path, so the popup shows the
		// name that will actually be saved.
		if(this.inputLabel.text == Localization.Get("POPUP_NAME_INSTRUCTION_TEXT") || string.IsNullOrEmpty(this.inputLabel.text))
		{
			teamName = Localization.Get("TEAM_NAME_DEFAULT");
		}
		
		rcRTMYesNoPopupData popUpData = new rcRTMYesNoPopupData(this.originalTitle,
			this.localisedPopupText1 + " '" + teamName + "' " + this.localisedPopupText2,
			this.localisedYesBtn, this.localisedNoBtn,
			rcRTMStaffTextureManager.StaffMember.Mechanic);
		
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popUpData , (int)PopupIDs.Confirmation);
	}
	
	private void GoToNextScreen()
	{
		rcTutorialController.Instance().CompleteCurrentTutorial();
		// The back stack is cleared so the player cannot return to this screen after the name is
		// set.
		this.ResetBackStack();
		// The black screen reads this cross data entry to know which mode to go to after it.
		this.gameController.AddCrossData("Screen_After_Black", rcTutorialController.Instance().CurrentMode);
		this.StartAutoTrans(Mode.Screen_Black, false, 0.5f, false);
	}
	
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		
		if(zDirection > 0)
		{
			if(zFirstFrame)
			{
				rcObjectMgr.gameController.BuyCreditsButtonEnabled = false;
				this.tapToType = this.inputLabel.text;
				this.commonScreenUI.SetPageTitle(Localization.Get("TITLE_TUTORIAL_TEAM"));
				// The checker background is hidden on entry and shown again when leaving.
				this.commonScreenUI.checkerBackground.gameObject.SetActive(false);
				if(this.button)
				{
					this.button.SetActive(false);
				}
			}
			
			if(zDone)
			{
				// Funnel events are sent when a transition finishes: "Start Team Name" on entering
				// and "End Team Name" on leaving.
				rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Team Name");
			}
		}
		else
		{
			if(zFirstFrame)
			{
				this.commonScreenUI.checkerBackground.gameObject.SetActive(true);
			}
			
			if(zDone)
			{
				rcObjectMgr.fuseManager.PostUserFunnelEvent("End Team Name");
			}
		}
	}
}
