/*
 * Offers the fastest lap event once championship 10 is unlocked and the player has not yet played
 * that event. Accepting stores cross data and moves to the Go Race screen. Init must run before
 * Fire, because the button handlers use the stored controller and screen UI.
 */
using System;
using UnityEngine;

[Serializable]
public class rcRandomAdviceZalnerenFastestLap : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);

		gameController = zGameController;
		commonScreenUI = zCommonScreenUI;
	}

	public override bool CanFire()
	{
		if (doTest)
		{
			return true;
		}

		// Fires once championship 10 is unlocked and the fastest lap event has not been played.
		return rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace) && !rcObjectMgr.playerSettings.hasPlayedZalneRenFastestLap;
	}

	public override void Fire()
	{
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(Localization.Get("ADVICE_FASTESTLAP_TITLE"), Localization.Get("ADVICE_FASTESTLAP"), Localization.Get("BUTTON_OK"), Localization.Get("NO_THANKS_CAPS"), popupStaffMember);

		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = AcceptedAdvice;
		// Declining only closes the popup and changes no state here, so CanFire's conditions stay
		// as they were.
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 0);
	}

	public void AcceptedAdvice()
	{
		commonScreenUI.DismissPopupWindow();
		// Sets LastChampionship to 101 before moving to the Go Race screen.
		gameController.AddCrossData("LastChampionship", 101);
		// The second argument is false here, while the facility and staff screen moves in these
		// advices pass true.
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_GoRace, false, 0.5f);
	}
}
