/*
 * Suggests training the driver when the current driver is within 5 XP of the next level. CanFire
 * works out the gap from the driver's active XP and the base XP of the next level. Fire shows a
 * yes/no popup, and yes opens the staff screen on the driver and enables the Staff button.
 */
using System;

[Serializable]
public class rcRandomAdviceDriverCloseToLevelUp : rcRandomAdviceBase
{
	private rcGameController gameController;

	private CommonScreenUI commonScreenUI;

	public rcRandomAdviceDriverCloseToLevelUp()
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
		rtmDriver currentDriver = rtmGameData.Instance.GetCurrentDriver();
		if (this.doTest && currentDriver != null)
		{
			// When doTest is set, this puts the driver 3 XP short of the next level, inside the 5
			// XP window.
			currentDriver.SetActiveXP(currentDriver.GetBaseXPForLevel(currentDriver.GetLevelForXP(currentDriver.GetActiveXP()) + 1) - 3);
		}
		if (currentDriver != null)
		{
			int activeXP = currentDriver.GetActiveXP();
			// The gap to the next level. If the next level's base XP is 100 and active XP is 96,
			// the gap is 4.
			int xpToNextLevel = currentDriver.GetBaseXPForLevel(currentDriver.GetLevelForXP(activeXP) + 1) - activeXP;
			// A gap of 5 or less fires the advice, so 96 of 100 does and 94 of 100 (a gap of 6)
			// does not.
			return (xpToNextLevel > 5 ? false : true);
		}
		// With no current driver, the advice does not fire.
		return false;
	}

	public override void Fire()
	{
        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData(true, "STATS_DRIVER", "MESSAGING_DRIVERUP", Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), this.popupStaffMember, 0)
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
		// The StaffMemberID cross data is set before the transition, so the staff screen opens on
		// the driver.
		this.gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eDriver);
		this.gameController.GetMode(this.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember, true, 0.5f, false);
		this.commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
