/*
 * Points the player to the classic championship once it is unlocked and they own no car for it.
 * CanFire checks both conditions, and Fire shows a yes/no popup. Its OK button leads to
 * AcceptedAdvice, which fades to the black screen with tier 12 and the tier garage passed on as
 * cross data. The no button only dismisses the popup.
 */
using System;

[Serializable]
public class rcRandomAdviceClassics : rcRandomAdviceBase
{
	private rcGameController gameController;

	private CommonScreenUI commonScreenUI;

	public rcRandomAdviceClassics()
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
			// When doTest is set, this unlocks the championship so that the first condition holds.
			rcObjectMgr.playerSettings.UnlockChampionship((int)rtmChampionships.Championship.Champ12_Classic_ME);
		}
		bool ownsClassicCar = rtmGameData.Instance.user.DoesOwnCarForChamp(rtmChampionships.Championship.Champ12_Classic_ME);
		// A locked championship gives false. An unlocked one gives true only if ownsClassicCar is
		// false.
		return (!rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)rtmChampionships.Championship.Champ12_Classic_ME) ? false : !ownsClassicCar);
	}

	public override void Fire()
	{
        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData(true, "ADVICE_CLASSICS_TITLE", "ADVICE_CLASSICS", Localization.Get("BUTTON_OK"), Localization.Get("NO_THANKS_CAPS"), this.popupStaffMember, 0)
        {
            m_Expression = this.expression
        };
        popup.m_YesButtonPressed = new rcRTMPopupBase.PopupButtonPressed(AcceptedAdvice);
		// The no button is bound directly to DismissPopupWindow, so declining does nothing else.
		popup.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.commonScreenUI.DismissPopupWindow);
        this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popup, 0);
	}

	public void AcceptedAdvice()
	{
		this.commonScreenUI.DismissPopupWindow();
		this.gameController.AddCrossData("TIER", 12);
		// The black screen reads Screen_After_Black to decide which screen follows it, here the
		// tier garage.
		this.gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_TierGarage);
		this.gameController.AddCrossData("Garbage_Collect", true);
		this.gameController.GetMode(this.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
	}
}
