/*
 * Shows an OK-only popup that suggests customising the car when the current car's userPaintJob is
 * 0. The popup's only button dismisses it.
 */
using System;

[Serializable]
public class rcRandomAdviceCustomiseCar : rcRandomAdviceBase
{
	private CommonScreenUI commonScreenUI;

	public rcRandomAdviceCustomiseCar()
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
			// When doTest is set, this resets the current car's paint job to 0 so that the check
			// below passes.
			rtmGameData.Instance.user.currentCar.userPaintJob = 0;
		}
		// Any nonzero userPaintJob suppresses the advice.
		return (rtmGameData.Instance.user.currentCar.userPaintJob != 0 ? false : true);
	}

	public override void Fire()
	{
        rcRTMOKPopupData popup = new rcRTMOKPopupData("ADVICE_CUSTOMISE_TITLE", Localization.Get("ADVICE_CUSTOMISE"), Localization.Get("BUTTON_OK"), this.popupStaffMember, 0)
        {
            m_Expression = this.expression
        };
		popup.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.commonScreenUI.DismissPopupWindow);
        this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, popup, 0);
	}
}
