/*
 * Suggests training the sponsor when the player has a sponsor and enough soft currency to pay the
 * training cost. CanFire checks both conditions, and Fire shows a yes/no popup. The yes handler
 * opens the staff screen on the sponsor and enables the Staff button on the main grid. The no
 * handler only dismisses the popup.
 */
using System;

[Serializable]
public class rcRandomAdviceCanAffordSponsorTraining : rcRandomAdviceBase
{
	private rcGameController gameController;

	private CommonScreenUI commonScreenUI;

	public rcRandomAdviceCanAffordSponsorTraining()
	{
	}

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);
		this.gameController = zGameController;
		this.commonScreenUI = zCommonScreenUI;
	}

	public override bool CanFire()
	{
		rtmSponsor sponsor = rtmGameData.Instance.GetSponsor();
		if (this.doTest)
		{
			// When doTest is set, this grants 1000 soft currency first so that the affordability
			// check can pass.
			ProfileManager.Instance().purseManager.EarnSoftCurrency(1000, true, false);
		}
		bool canAfford = false;
		// A null sponsor blocks the advice no matter how much currency the player has. Currency
		// exactly equal to trainingCost counts as affordable.
		if (sponsor != null && ProfileManager.Instance().purseManager.PlayerSoftCurrency >= rtmGameData.Instance.gameValues.trainingCost)
		{
			canAfford = true;
		}
		return canAfford;
	}

	public override void Fire()
	{
        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData(true, "STATS_SPONSOR", "MESSAGING_AFFORDPROMOTE", Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), this.popupStaffMember, 0)
        {
            m_Expression = this.expression
        };
        popup.m_YesButtonPressed = new rcRTMPopupBase.PopupButtonPressed(GotoTrainSponsor);
        popup.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed(() => {
            commonScreenUI.DismissPopupWindow();
        });
        this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popup, 0);
	}

	private void GotoTrainSponsor()
	{
		this.commonScreenUI.DismissPopupWindow();
		// The driver advice rules pass eDriver here; this rule passes eSponsor.
		this.gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eSponsor);
		this.gameController.GetMode(this.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember, true, 0.5f, false);
		// Enables the Staff button on the main grid once the transition to the staff screen has
		// begun.
		this.commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
