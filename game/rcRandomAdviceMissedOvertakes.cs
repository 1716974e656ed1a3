/*
 * Advice tip that shows the MESSAGING_PITNOW message when the newest race had missed overtakes and
 * no manual pitstops. It only reads the last raceHistory entry, and its OK popup just closes, so
 * it keeps no game controller.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdviceMissedOvertakes
/// </summary>
[Serializable]
public class rcRandomAdviceMissedOvertakes : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceMissedOvertakes
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceMissedOvertakes()
	{
	}
	
	/// <summary>
	/// Only the UI is kept, because Fire only shows and dismisses a popup.
	/// </summary>
	private CommonScreenUI					commonScreenUI;
	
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
		
		// An empty history leaves no finished race to judge, so the result is false.
		if(rcObjectMgr.playerSettings.raceHistory.Count > 0)
		{
			int numManualPitstops = rcObjectMgr.playerSettings.raceHistory[rcObjectMgr.playerSettings.raceHistory.Count-1].numManualPitstops;
			int numMissedOvertakes = rcObjectMgr.playerSettings.raceHistory[rcObjectMgr.playerSettings.raceHistory.Count-1].numMissedOvertakes;

			// Example: 0 manual pitstops and 2 missed overtakes give true. One manual pitstop
			// gives false whatever the overtake count.
			return numManualPitstops == 0 && numMissedOvertakes > 0;
		}
		return false;
	}
	
	//---------------------------------------------------------------------------------------------------
	// Fire
	//---------------------------------------------------------------------------------------------------
	public override void Fire()
	{
		rcRTMOKPopupData popupData = new rcRTMOKPopupData("DRIVE_STYLE", Localization.Get("MESSAGING_PITNOW"), Localization.Get("BUTTON_CONTINUE"), popupStaffMember);
		popupData.m_Expression = expression;
		// OK only dismisses the popup; no screen change follows.
		popupData.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, popupData);
	}
}
