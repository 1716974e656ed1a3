/*
 * Advice tip that suggests training the current mechanic after mechanicXPGain fell to xpDiff or
 * below in any of the last overHowManyRaces races. With the default window of 1, only the most
 * recent race is checked. Fire names the mechanic in a yes/no popup, and Yes opens the mechanic's
 * staff member screen.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdviceMechanicLostXP
/// </summary>
[Serializable]
public class rcRandomAdviceMechanicLostXP : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceMechanicLostXP
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceMechanicLostXP()
	{
	}
	
	private rcGameController				gameController;
	private CommonScreenUI					commonScreenUI;
	/// <summary>
	/// The default of 1 checks only the newest race. A larger value widens the window, but history
	/// must then hold that many races first.
	/// </summary>
	public int 								overHowManyRaces = 1;
	/// <summary>
	/// A race counts when mechanicXPGain is at or below this value. With the default, -6 and -5
	/// count and -4 does not.
	/// </summary>
	public int 								xpDiff			 = -5;
	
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
			// With Count 4 and window 1, the loop visits only index 3. It returns true at the
			// first race that qualifies.
			for(int i = rcObjectMgr.playerSettings.raceHistory.Count-1; i > rcObjectMgr.playerSettings.raceHistory.Count-1-overHowManyRaces; i--)
			{
				// Check whether the staff member lost XP in any of the recent races
				result = rcObjectMgr.playerSettings.raceHistory[i].mechanicXPGain <= xpDiff;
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
		// The mechanic is read when the popup is built.
		rtmMechanic mechanic = rtmGameData.Instance.GetCurrentMechanic();
		string message = String.Format(Localization.Get("MESSAGING_MECHANICDOWN"), mechanic.Name);
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("STATS_MECHANIC", message, Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"),popupStaffMember);
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = GotoTrainMechanic;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData);
	}
	
	/// <summary>
	/// Dismisses the popup, then sets the staff ID cross data before starting the move to the staff
	/// member screen.
	/// </summary>
	private void GotoTrainMechanic()
	{
		commonScreenUI.DismissPopupWindow();
		// Uses staff ID eMechanic, as the other mechanic tips do.
		gameController.AddCrossData("StaffMemberID",(int)rcModeStaffMember.StaffMemberID.eMechanic);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember,true);
		commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
