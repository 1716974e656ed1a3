/*
 * Advice tip that suggests training the current mechanic when mechanicPar fell to parDiff or below
 * in any of the last overHowManyRaces races. Fire names the mechanic in a yes/no popup. Yes opens
 * the mechanic's staff member screen and enables the Staff button.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdviceMechanicBelowPar
/// </summary>
[Serializable]
public class rcRandomAdviceMechanicBelowPar : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceMechanicBelowPar
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceMechanicBelowPar()
	{
	}
	
	private rcGameController				gameController;
	private CommonScreenUI					commonScreenUI;
	/// <summary>
	/// Size of the window. History must hold at least this many races; with 0 the loop never runs,
	/// so CanFire returns false.
	/// </summary>
	public int 								overHowManyRaces = 3;
	/// <summary>
	/// A race counts when mechanicPar is at or below this value. With the default, -3 and -5 count
	/// and -2 does not.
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
			// Walks back from the newest entry over overHowManyRaces entries. For example, Count 5
			// and window 3 visit indexes 4, 3 and 2; pars of 1, -4 and 0 at those indexes stop the
			// loop at index 3 with true.
			for(int i = rcObjectMgr.playerSettings.raceHistory.Count-1; i > rcObjectMgr.playerSettings.raceHistory.Count-1-overHowManyRaces; i--)
			{
				// Check whether any of the staff members recent races are too slow
				result = rcObjectMgr.playerSettings.raceHistory[i].mechanicPar <= parDiff;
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
		// The current mechanic is read when the popup is built, not when CanFire ran.
		rtmMechanic mechanic = rtmGameData.Instance.GetCurrentMechanic();
		string message = String.Format(Localization.Get("MESSAGING_MECHANICBELOWPAR"), mechanic.Name);
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("STATS_MECHANIC", message, Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"),popupStaffMember);
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = GotoTrainMechanic;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData);	
	}
	
	/// <summary>
	/// Dismisses the popup first, then sets the StaffMemberID cross data before starting the
	/// transition, so the value is in place when the staff member screen starts.
	/// </summary>
	private void GotoTrainMechanic()
	{
		commonScreenUI.DismissPopupWindow();
		// Uses staff ID eMechanic, the same value the other mechanic tips pass to the staff member screen.
		gameController.AddCrossData("StaffMemberID",(int)rcModeStaffMember.StaffMemberID.eMechanic);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember,true);
		commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
