/*
 * Suggests hiring an Expert driver the player can pay for in soft currency. CanFire gathers every
 * Expert driver other than the current one whose CashCost fits the soft balance, and picks one at
 * random. Fire names that driver in a yes/no popup, and yes opens the hire screen with the driver
 * passed as FocusId.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class rcRandomAdviceCanAffordNewDriver : rcRandomAdviceBase
{
    private rcGameController gameController;
    private CommonScreenUI commonScreenUI;
    private rtmDriver chosenDriver;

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

        // Cleared on each call, so a failed check leaves no earlier pick behind.
        chosenDriver = null;

        List<rtmDriver> drivers = new List<rtmDriver>();

        rtmDriver driver = rtmGameData.Instance.GetCurrentDriver();

        foreach (rtmDriver candidate in rtmGameData.Instance.drivers.GetDriversWithExperience(rtmTeamMember.ExperienceLevel.Expert))
        {
            if (candidate != driver)
            {
                // Equality qualifies: a CashCost of 1000 with 1000 soft currency is affordable.
                if (candidate.CashCost <= ProfileManager.Instance().purseManager.PlayerSoftCurrency)
                {
                    drivers.Add(candidate);
                    
                }
            }
        }

        if (drivers.Count > 0)
        {
            // Integer Random.Range excludes its maximum, so with two candidates the index is 0 or
            // 1.
            chosenDriver = drivers[UnityEngine.Random.Range(0, drivers.Count)];
        }

        return (chosenDriver != null);
    }

    public override void Fire()
    {
        // Fire relies on CanFire having returned true; if chosenDriver is null, reading Name
        // throws.
        string message = string.Format(Localization.Get("MESSAGING_AFFORDNEWDRIVER"), chosenDriver.Name);

        // This constructor takes finished message text and leaves the message key empty, so the
        // popup's analytics use the title alone.
        rcRTMYesNoPopupData data = new rcRTMYesNoPopupData("STATS_DRIVER",
                                                            message,
                                                            Localization.Get("BUTTON_YES"),
                                                            Localization.Get("BUTTON_NO"),
                                                            popupStaffMember);
        data.m_Expression = expression;
        data.m_YesButtonPressed = GotoHireNewDriver;
        data.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

        commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, data);
    }

    void GotoHireNewDriver()
    {
        commonScreenUI.DismissPopupWindow();
        gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eDriver);
        // Passed as FocusId, where the legend advice uses LegendId, and read only when yes is
        // pressed, so a CanFire call in between would change it.
        gameController.AddCrossData("FocusId", chosenDriver.ID);
        gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Hire_StaffMember, true, 0.5f, false);
    }
}
