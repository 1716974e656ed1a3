/*
 * Suggests mechanic training when there is a current mechanic and the player's soft currency
 * covers the training cost. Fire shows a yes/no popup built from localisation keys. Yes opens the
 * staff screen for the mechanic; no only dismisses the popup.
 */
using System;


[Serializable]
public class rcRandomAdviceCanAffordMechanicTraining : rcRandomAdviceBase
{
    private rcGameController gameController;
    private CommonScreenUI commonScreenUI;

    public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
    {
        base.Init(zGameController, zCommonScreenUI);

        gameController = zGameController;
        commonScreenUI = zCommonScreenUI;
    }

    public override bool CanFire()
    {
        rtmMechanic mechanic = rtmGameData.Instance.GetCurrentMechanic();

        if (doTest)
        {
            ProfileManager.Instance().purseManager.EarnSoftCurrency(1000, true, false);
        }

        if (mechanic != null)
        {
            // Equality counts: with a trainingCost of 500, exactly 500 soft currency is enough.
            return (ProfileManager.Instance().purseManager.PlayerSoftCurrency >= rtmGameData.Instance.gameValues.trainingCost);
        }

        return false;
    }

    public override void Fire()
    {
        // This overload localises MESSAGING_AFFORDTRAINMECHANIC and keeps the key, so the popup's
        // analytics log the title together with the key.
        rcRTMYesNoPopupData data = new rcRTMYesNoPopupData(true,
                                                            "STATS_MECHANIC",
                                                            "MESSAGING_AFFORDTRAINMECHANIC",
                                                            Localization.Get("BUTTON_YES"),
                                                            Localization.Get("BUTTON_NO"),
                                                            popupStaffMember);
        data.m_Expression = expression;
        // The popup invokes this delegate and then clears it, so a second press does nothing.
        data.m_YesButtonPressed = GotoTrainMechanic;
        data.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

        commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, data);
    }

    void GotoTrainMechanic()
    {
        commonScreenUI.DismissPopupWindow();
        // The staff member ID is added before the transition starts, so the staff screen can read
        // it.
        gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eMechanic);
        gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember, true, 0.5f, false);
        commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
    }
}
