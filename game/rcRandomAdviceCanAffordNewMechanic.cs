/*
 * Suggests hiring an Expert mechanic the player can pay for in soft currency. CanFire gathers
 * every Expert mechanic other than the current one whose CashCost fits the soft balance, and picks
 * one at random. Fire names that mechanic in a yes/no popup, and yes opens the hire screen with
 * the mechanic passed as FocusId.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class rcRandomAdviceCanAffordNewMechanic : rcRandomAdviceBase
{
    private rcGameController gameController;
    private CommonScreenUI commonScreenUI;
    private rtmMechanic chosenMechanic;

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
            ProfileManager.Instance().purseManager.EarnSoftCurrency(100000, true, false);
        }

        // Reset before the search, so a failed check leaves it null.
        chosenMechanic = null;

        List<rtmMechanic> mechanics = new List<rtmMechanic>();

        rtmMechanic mechanic = rtmGameData.Instance.GetCurrentMechanic();

        foreach (rtmMechanic candidate in rtmGameData.Instance.mechanics.GetMechanicsWithExperience(rtmTeamMember.ExperienceLevel.Expert))
        {
            // Reference comparison, so only the current mechanic object itself is skipped.
            if (candidate != mechanic)
            {
                // Equality qualifies: a CashCost of 1000 with 1000 soft currency is affordable.
                if (candidate.CashCost <= ProfileManager.Instance().purseManager.PlayerSoftCurrency)
                {
                    mechanics.Add(candidate);
                }
            }
        }

        if (mechanics.Count > 0)
        {
            // Integer Random.Range excludes its maximum, so the index always falls within the
            // list.
            chosenMechanic = mechanics[UnityEngine.Random.Range(0, mechanics.Count)];
        }

        return (chosenMechanic != null);
    }

    public override void Fire()
    {
        // Fire relies on CanFire having returned true; if chosenMechanic is null, reading Name
        // throws.
        string message = string.Format(Localization.Get("MESSAGING_AFFORDNEWMECHANIC"), chosenMechanic.Name);

        rcRTMYesNoPopupData data = new rcRTMYesNoPopupData("STATS_MECHANIC",
                                                            message,
                                                            Localization.Get("BUTTON_YES"),
                                                            Localization.Get("BUTTON_NO"),
                                                            popupStaffMember);
        data.m_Expression = expression;
        data.m_YesButtonPressed = GotoHireNewMechanic;
        data.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

        commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, data);
    }

    void GotoHireNewMechanic()
    {
        commonScreenUI.DismissPopupWindow();
        gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eMechanic);
        // chosenMechanic is read only when yes is pressed, so a CanFire call in between would
        // change which mechanic is focused.
        gameController.AddCrossData("FocusId", chosenMechanic.ID);
        gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Hire_StaffMember, true, 0.5f, false);
    }
}
