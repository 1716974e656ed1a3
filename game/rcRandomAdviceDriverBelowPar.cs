/*
 * Suggests driver training when the driver finished below par in any of the most recent races in
 * the player's race history. CanFire scans the newest overHowManyRaces entries. Fire puts the
 * current driver's name into the message and shows a yes/no popup. Yes opens the staff screen on
 * the driver and enables the Staff button.
 */
using System;

[Serializable]
public class rcRandomAdviceDriverBelowPar : rcRandomAdviceBase
{
	private rcGameController gameController;

	private CommonScreenUI commonScreenUI;

	/// <summary>
	/// The number of newest race history entries checked. With fewer entries than this, the advice
	/// cannot fire.
	/// </summary>
	public int overHowManyRaces = 3;

	/// <summary>
	/// A race counts as below par when driverPar is at or under this value, so -3 qualifies and -2
	/// does not.
	/// </summary>
	public int parDiff = -3;

	public rcRandomAdviceDriverBelowPar()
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
		if (this.doTest)
		{
			return true;
		}
		if (rcObjectMgr.playerSettings.raceHistory.Count < this.overHowManyRaces)
		{
			return false;
		}
		bool belowPar = false;
		// Walks backward from the newest entry. With 5 entries and 3 races, i runs 4, 3, 2, and
		// the first qualifying race stops the loop with belowPar true.
		for (int i = rcObjectMgr.playerSettings.raceHistory.Count - 1; i > rcObjectMgr.playerSettings.raceHistory.Count - 1 - this.overHowManyRaces; i--)
		{
			belowPar = rcObjectMgr.playerSettings.raceHistory[i].driverPar <= this.parDiff;
			if (belowPar)
			{
				break;
			}
		}
		return belowPar;
	}

	public override void Fire()
	{
        rtmDriver activeDriver = rtmGameData.Instance.GetCurrentDriver();
        // The current driver's name is formatted into the localized message text.
        string txt = string.Format(Localization.Get("MESSAGING_DRIVERBELOWPAR"), activeDriver.Name);

        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData("STATS_DRIVER", txt, Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), this.popupStaffMember, 0)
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
		// StaffMemberID eDriver opens the staff screen on the driver.
		this.gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eDriver);
		this.gameController.GetMode(this.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember, true, 0.5f, false);
		this.commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
