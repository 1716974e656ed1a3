/*
 * Advice tip that prompts training when the current mechanic's active XP is within 5 of the base
 * XP of the next level. CanFire works out the gap with the mechanic's level and XP helpers and
 * returns false when there is no mechanic. Fire shows a yes/no popup, and Yes opens the mechanic's
 * staff member screen with the Staff button enabled.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdviceMechanicCloseToLevelUp
/// </summary>
[Serializable]
public class rcRandomAdviceMechanicCloseToLevelUp : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceMechanicCloseToLevelUp
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceMechanicCloseToLevelUp()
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
		// Null when there is no current mechanic; then the test setup is skipped and CanFire
		// returns false.
		rtmMechanic mechanic = rtmGameData.Instance.GetCurrentMechanic();
		
		if(doTest && mechanic != null)
		{
			// Test mode rewrites the mechanic's real XP to 3 below the base XP of the next level,
			// so the gap computed below is 3 while the level for that XP stays the same.
			mechanic.SetActiveXP(mechanic.GetBaseXPForLevel(mechanic.GetLevelForXP(mechanic.GetActiveXP())+1) - 3);
		}
		
		if(mechanic != null)
		{
			int currentXP = mechanic.GetActiveXP();
			// Example: XP 240, level 4 for that XP, and base XP 250 for level 5 give a gap of 10,
			// so the result is false. At XP 246 the gap is 4 and the tip can fire. A gap of zero
			// or less also passes.
			int xpForLevelUp = mechanic.GetBaseXPForLevel(mechanic.GetLevelForXP(currentXP)+1);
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
		// This overload takes a leading true and passes the title and message as keys, not as
		// localized text.
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(true, "STATS_MECHANIC", "MESSAGING_MECHANICUP", Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"),popupStaffMember);
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = GotoTrainMechanic;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData);	
	}
	
	/// <summary>
	/// Dismisses the popup, sets StaffMemberID to eMechanic before the transition starts, moves to
	/// the staff member screen and enables the Staff button.
	/// </summary>
	private void GotoTrainMechanic()
	{
		commonScreenUI.DismissPopupWindow();
		gameController.AddCrossData("StaffMemberID",(int)rcModeStaffMember.StaffMemberID.eMechanic);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember,true);
		commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
