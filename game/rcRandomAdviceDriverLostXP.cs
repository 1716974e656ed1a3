/*
 * Suggests driver training when the driver lost XP in a recent race. CanFire reads driverXPGain
 * from the newest overHowManyRaces entries of the race history. Fire formats the current driver's
 * name into the message and shows a yes/no popup. Yes opens the staff screen on the driver and
 * enables the Staff button.
 */
using System;

[Serializable]
public class rcRandomAdviceDriverLostXP : rcRandomAdviceBase
{
	private rcGameController gameController;

	private CommonScreenUI commonScreenUI;

	/// <summary>
	/// The number of newest entries checked. At 1, only the last race counts, and an empty history
	/// returns false.
	/// </summary>
	public int overHowManyRaces = 1;

	/// <summary>
	/// The threshold for a loss: a gain of -5 or lower fires the advice, so -6 does and -4 does
	/// not.
	/// </summary>
	public int xpDiff = -5;

	public rcRandomAdviceDriverLostXP()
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
		bool lostXP = false;
		// Runs from the newest entry backward. With 4 entries and 1 race, only index 3 is read.
		for (int i = rcObjectMgr.playerSettings.raceHistory.Count - 1; i > rcObjectMgr.playerSettings.raceHistory.Count - 1 - this.overHowManyRaces; i--)
		{
			lostXP = rcObjectMgr.playerSettings.raceHistory[i].driverXPGain <= this.xpDiff;
			if (lostXP)
			{
				break;
			}
		}
		return lostXP;
	}

	public override void Fire()
	{
        rtmDriver activeDriver = rtmGameData.Instance.GetCurrentDriver();
        // The current driver's name is formatted into the localized message text.
        string txt = string.Format(Localization.Get("MESSAGING_DRIVERDOWN"), activeDriver.Name);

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
