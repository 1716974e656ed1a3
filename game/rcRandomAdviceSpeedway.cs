/*
 * Advice tip that points the player to the garage for Champ11_OvalStockTrucks once that
 * championship is unlocked and the player owns no car for it. Accepting stores cross data for a
 * black transition screen and then starts that transition. The tier garage is named as the screen
 * that comes after the black screen.
 */
using System;
using UnityEngine;

/// <summary>
/// rcRandomAdviceSpeedway
/// </summary>
[Serializable]
public class rcRandomAdviceSpeedway : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceSpeedway
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceSpeedway()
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
		// Test mode unlocks the championship in the player's data, so only the car check can still
		// stop the tip.
		if(doTest)
			rcObjectMgr.playerSettings.UnlockChampionship((int)rtmChampionships.Championship.Champ11_OvalStockTrucks);
		
		bool ownCar = rtmGameData.Instance.user.DoesOwnCarForChamp(rtmChampionships.Championship.Champ11_OvalStockTrucks);

		// True only when the championship is unlocked and no car for it is owned. Owning a car for
		// it, or having it locked, gives false.
		return rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)rtmChampionships.Championship.Champ11_OvalStockTrucks) && ownCar == false;
	}
	
	//---------------------------------------------------------------------------------------------------
	// Fire
	//---------------------------------------------------------------------------------------------------
	public override void Fire()
	{
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(true, "ADVICE_SPEEDWAY_TITLE", "ADVICE_SPEEDWAY", Localization.Get("BUTTON_OK"), Localization.Get("NO_THANKS_CAPS"),popupStaffMember);
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = AcceptedAdvice;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData);
	}
	
	public void AcceptedAdvice()
	{
		commonScreenUI.DismissPopupWindow();
		
		// The cross data must be added before StartAutoTrans. The black screen is entered first,
		// and Screen_After_Black names the tier garage for after it.
		gameController.AddCrossData("TIER",11);
		gameController.AddCrossData("Screen_After_Black",rcModeBase.Mode.Screen_TierGarage);
		gameController.AddCrossData("Garbage_Collect",true);
		
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Black,true);
	}
}
