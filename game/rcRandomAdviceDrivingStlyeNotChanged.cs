/*
 * Reminds the player about driving style when it was not changed in any of the last
 * overHowManyRaces races in the race history. The OK-only popup just dismisses itself.
 */
using System;

[Serializable]
public class rcRandomAdviceDrivingStlyeNotChanged : rcRandomAdviceBase
{
	private CommonScreenUI commonScreenUI;

	/// <summary>
	/// With fewer history entries than this, the advice cannot fire.
	/// </summary>
	public int overHowManyRaces = 2;

	public rcRandomAdviceDrivingStlyeNotChanged()
	{
	}

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);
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
		bool styleChanged = false;
		// Stops at the first race with a style change. For example, if the two latest races each
		// had 0 changes, styleChanged stays false and the advice fires.
		for (int i = rcObjectMgr.playerSettings.raceHistory.Count - 1; i > rcObjectMgr.playerSettings.raceHistory.Count - 1 - this.overHowManyRaces; i--)
		{
			styleChanged = rcObjectMgr.playerSettings.raceHistory[i].numTimesDrivingStyleChanged > 0;
			if (styleChanged)
			{
				break;
			}
		}
		// Negated, because the advice is for a style that was not changed.
		return !styleChanged;
	}

	public override void Fire()
	{
        rcRTMOKPopupData popup = new rcRTMOKPopupData("DRIVE_STYLE", Localization.Get("MESSAGING_DRIVESTYLE"), Localization.Get("BUTTON_CONTINUE"), this.popupStaffMember, 0)
        {
            m_Expression = this.expression
        };
        popup.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.commonScreenUI.DismissPopupWindow);
        this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, popup, 0);
	}
}
