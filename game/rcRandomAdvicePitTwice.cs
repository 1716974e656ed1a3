/*
 * Advice tip that shows an informational popup once each of the last overHowManyRaces races had
 * two or more pitstops. Unlike the below-par tips, every race in the window must match, not just
 * one. The OK button only closes the popup.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdvicePitTwice
/// </summary>
[Serializable]
public class rcRandomAdvicePitTwice : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdvicePitTwice
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdvicePitTwice()
	{
	}
	
	private CommonScreenUI					commonScreenUI;
	/// <summary>
	/// History must hold at least this many races. With 0 the loop never sets result, so CanFire
	/// returns false.
	/// </summary>
	public int 								overHowManyRaces = 2;
	
	//---------------------------------------------------------------------------------------------------
	// Init
	//---------------------------------------------------------------------------------------------------
	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);
		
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
			// Stops at the first race with fewer than 2 pitstops. Example: with Count 4 and window
			// 2, indexes 3 and 2 are checked. Pitstops of 3 and 2 give true, while 1 at index 3
			// gives false without looking at index 2.
			for(int i = rcObjectMgr.playerSettings.raceHistory.Count-1; i > rcObjectMgr.playerSettings.raceHistory.Count-1-overHowManyRaces; i--)
			{
				// Check that each of the recent races had at least two pitstops
				result = rcObjectMgr.playerSettings.raceHistory[i].numPitstops >= 2;
				if(!result)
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
		rcRTMOKPopupData popupData = new rcRTMOKPopupData("DRIVE_STYLE", Localization.Get("MESSAGING_PITTWICE"), Localization.Get("BUTTON_CONTINUE"), popupStaffMember);
		popupData.m_Expression = expression;
		// OK only closes the popup.
		popupData.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, popupData);
	}
}
