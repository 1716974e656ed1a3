/*
 * Suggests upgrading the car when the advice manager counted at least one handling shortfall in
 * the last race. Fire shows a yes/no popup. Yes dismisses it, moves to the upgrades screen and
 * enables the Upgrades button; no just closes the popup.
 */
using System;

[Serializable]
public class rcRandomAdviceCarHandlingTooLow : rcRandomAdviceBase
{
	private rcGameController gameController;

	private CommonScreenUI commonScreenUI;

	public rcRandomAdviceCarHandlingTooLow()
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
		// doTest forces the advice on. Otherwise any count above 0 fires it.
		return (this.doTest ? true : rcObjectMgr.randomAdviceManager.NumHandlingTooLowLastRace > 0);
	}

	public override void Fire()
	{
        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData(true, "TITLE_UPGRADES", "MESSAGING_UPGRADEHANDLING", Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), this.popupStaffMember, 0)
        {
            m_Expression = this.expression
        };
        popup.m_YesButtonPressed = new rcRTMPopupBase.PopupButtonPressed(GotoTrainDriver);
        popup.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed(() =>
        {
            commonScreenUI.DismissPopupWindow();
        });
        this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popup, 0);
	}

	private void GotoTrainDriver()
	{
		this.commonScreenUI.DismissPopupWindow();
		// The transition starts from the current mode's own object, looked up through
		// GetMode(CurrentMode).
		this.gameController.GetMode(this.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Upgrades, true, 0.5f, false);
		this.commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Upgrades);
	}
}
