/*
 * Suggests hiring a Legend mechanic the player can pay for in premium currency. CanFire collects
 * every Legend mechanic whose PremiumCost is within the premium balance and picks one at random.
 * Fire names that mechanic in a yes/no popup, and yes sends its ID to the hire screen as LegendId.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class rcRandomAdviceCanAffordLegendMechanic : rcRandomAdviceBase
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
            ProfileManager.Instance().purseManager.EarnPremiumCurrency(5, true, false);
        }

        // Reset before the search, so a failed check leaves it null.
        chosenMechanic = null;

        List<rtmMechanic> mechanics = new List<rtmMechanic>();

        foreach (rtmMechanic candidate in rtmGameData.Instance.mechanics.GetMechanicsWithExperience(rtmTeamMember.ExperienceLevel.Legend))
        {
            // Equality qualifies: a cost of 5 with a balance of 5 is affordable.
            if (candidate.PremiumCost <= ProfileManager.Instance().purseManager.PlayerPremiumCurrency)
            {
                mechanics.Add(candidate);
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
        string message = string.Format(Localization.Get("MESSAGING_AFFORDLEGENDMECHANIC"), chosenMechanic.Name);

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
        // StaffMemberID and LegendId are the values handed to the hire screen, and both are added
        // before the transition starts.
        gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eMechanic);
        gameController.AddCrossData("LegendId", chosenMechanic.ID);
        // chosenMechanic is read only when yes is pressed, so it must still hold the pick that
        // Fire showed.
        gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Hire_StaffMember, true, 0.5f, false);
    }
}
