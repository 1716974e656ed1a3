/*
 * Advice tip that prompts training when the sponsor's active XP is within 5 of the base XP of the
 * next level. CanFire works out the gap with the sponsor's level and XP helpers and returns false
 * when there is no sponsor. Yes on the popup opens the sponsor's staff member screen with the
 * Staff button enabled.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdviceSponsorCloseToLevelUp
/// </summary>
[Serializable]
public class rcRandomAdviceSponsorCloseToLevelUp : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceSponsorCloseToLevelUp
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceSponsorCloseToLevelUp()
	{
	}
	
	private rcGameController				gameController;
	private CommonScreenUI					commonScreenUI;
	
	//---------------------------------------------------------------------------------------------------
	// Init
	//---------------------------------------------------------------------------------------------------
	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);
		
		gameController = zGameController;
		commonScreenUI = zCommonScreenUI;
	}
	
	//---------------------------------------------------------------------------------------------------
	// CanFire
	//---------------------------------------------------------------------------------------------------
	public override bool CanFire()
	{
		// Null means there is no sponsor; then the test setup is skipped and the result is false.
		rtmSponsor sponsor = rtmGameData.Instance.GetSponsor();
		
		if(doTest && sponsor != null)
		{
			// Test mode overwrites the sponsor's real XP to 3 below the base XP of the next level.
			sponsor.SetActiveXP(sponsor.GetBaseXPForLevel(sponsor.GetLevelForXP(sponsor.GetActiveXP())+1) - 3);
		}
		
		if(sponsor != null)
		{
			int currentXP = sponsor.GetActiveXP();
			int xpForLevelUp = sponsor.GetBaseXPForLevel(sponsor.GetLevelForXP(currentXP)+1);
			// Example: XP 118 with the next level starting at 120 gives a gap of 2, which passes.
			// At 110 the gap is 10, which fails. Gaps of zero or less also pass.
			int amountUntilUp = xpForLevelUp - currentXP;
			return amountUntilUp <= 5;				// Is their current XP within 5 of levelling up?
		}
		return false;
	}
	
	//---------------------------------------------------------------------------------------------------
	// Fire
	//---------------------------------------------------------------------------------------------------
	public override void Fire()
	{
		// Title and message go in as keys with the leading true, as in the mechanic level-up tip.
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(true, "STATS_SPONSOR", "MESSAGING_SPONSORUP", Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"),popupStaffMember);
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = GotoTrainSponsor;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData);
	}
	
	/// <summary>
	/// Dismisses the popup, sets StaffMemberID to eSponsor before the transition, moves to the
	/// staff member screen and enables the Staff button.
	/// </summary>
	private void GotoTrainSponsor()
	{
		commonScreenUI.DismissPopupWindow();
		// Uses staff ID eSponsor, as the sponsor below-par tip does.
		gameController.AddCrossData("StaffMemberID",(int)rcModeStaffMember.StaffMemberID.eSponsor);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember,true);
		commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
