/*
 * Offers the slalom challenge once championship 10 is unlocked while the player's slalom challenge
 * flag is still unset. Accepting stores cross data and moves to the Go Race screen. Init must run
 * first so the button handlers have the controller and screen UI.
 */
using System;
using UnityEngine;

[Serializable]
public class rcRandomAdviceZalnerenSlalom : rcRandomAdviceBase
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

		// Fires once championship 10 is unlocked while the slalom challenge flag is still unset.
		return rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace) && !rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked;
	}

	public override void Fire()
	{
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(Localization.Get("ADVICE_SLALOM_TITLE"), Localization.Get("ADVICE_SLALOM"), Localization.Get("BUTTON_OK"), Localization.Get("NO_THANKS_CAPS"), popupStaffMember);

		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = AcceptedAdvice;
		// Declining only closes the popup and changes no state, so the same conditions hold on the
		// next CanFire call.
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 0);
	}

	public void AcceptedAdvice()
	{
		commonScreenUI.DismissPopupWindow();
		// Sets LastChampionship to 102 before moving to the Go Race screen.
		gameController.AddCrossData("LastChampionship", 102);
		// The second argument is false here, as in the fastest lap advice, while the facility and
		// staff advices pass true.
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_GoRace, false, 0.5f);
	}
}
