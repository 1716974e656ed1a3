/*
 * Advice tip that suggests training the sponsor when sponsorPar fell to parDiff or below in any of
 * the last overHowManyRaces races. It uses the same backward window check as the mechanic
 * below-par tip. Fire names the sponsor from GetSponsor in a yes/no popup, and Yes opens the
 * sponsor's staff member screen with the Staff button enabled.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdviceSponsorBelowPar
/// </summary>
[Serializable]
public class rcRandomAdviceSponsorBelowPar : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceSponsorBelowPar
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceSponsorBelowPar()
	{
	}
	
	private rcGameController				gameController;
	private CommonScreenUI					commonScreenUI;
	/// <summary>
	/// History must hold at least this many entries. With 0 the loop never runs, so CanFire returns
	/// false.
	/// </summary>
	public int 								overHowManyRaces = 3;
	/// <summary>
	/// A race counts when sponsorPar is at or below this value. With the default, -3 counts and -2
	/// does not.
	/// </summary>
	public int 								parDiff			 = -3;
	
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
		if(doTest)
			return true;
		
		if(rcObjectMgr.playerSettings.raceHistory.Count >= overHowManyRaces)
		{
			bool result = false;
			// Example: with Count 3 and window 3, the loop visits indexes 2, 1 and 0. The first
			// index with sponsorPar of -3 or lower ends the loop with true.
			for(int i = rcObjectMgr.playerSettings.raceHistory.Count-1; i > rcObjectMgr.playerSettings.raceHistory.Count-1-overHowManyRaces; i--)
			{
				// Check whether any of the staff members recent races are below par
				result = rcObjectMgr.playerSettings.raceHistory[i].sponsorPar <= parDiff;
				if(result)
					break;
			}
			return result;
		}
		return false;
	}
	
	//---------------------------------------------------------------------------------------------------
	// Fire
	//---------------------------------------------------------------------------------------------------
	public override void Fire()
	{
		// The sponsor is fetched when the popup is built, not when CanFire ran.
		rtmSponsor sponsor = rtmGameData.Instance.GetSponsor();
		string message = String.Format(Localization.Get("MESSAGING_SPONSERLOW"), sponsor.Name);
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("STATS_SPONSOR", message, Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"),popupStaffMember);
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = GotoTrainSponsor;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData);
	}
	
	/// <summary>
	/// Dismisses the popup, then sets the staff ID cross data before the transition to the staff
	/// member screen starts.
	/// </summary>
	private void GotoTrainSponsor()
	{
		commonScreenUI.DismissPopupWindow();
		// Uses staff ID eSponsor, the same value the other sponsor tip passes to the staff member screen.
		gameController.AddCrossData("StaffMemberID",(int)rcModeStaffMember.StaffMemberID.eSponsor);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember,true);
		commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
