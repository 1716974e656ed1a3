/*
 * Suggests hiring a Legend driver the player can pay for in premium currency. CanFire gathers
 * every Legend driver other than the current one whose PremiumCost fits the premium balance, and
 * picks one at random. Fire names that driver in a yes/no popup, and yes hands the driver's ID to
 * the hire screen.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class rcRandomAdviceCanAffordLegendDriver : rcRandomAdviceBase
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
            ProfileManager.Instance().purseManager.EarnPremiumCurrency(5, true, false);
        }

        // Cleared on each call, so a pick from an earlier check does not survive a failed one.
        chosenDriver = null;

        List<rtmDriver> drivers = new List<rtmDriver>();

        rtmDriver driver = rtmGameData.Instance.GetCurrentDriver();

        foreach (rtmDriver candidate in rtmGameData.Instance.drivers.GetDriversWithExperience(rtmTeamMember.ExperienceLevel.Legend))
        {
            if (candidate != driver)
            {
                if (candidate.PremiumCost <= ProfileManager.Instance().purseManager.PlayerPremiumCurrency)
                {
                    drivers.Add(candidate);

                }
            }
        }

        if (drivers.Count > 0)
        {
            // Integer Random.Range excludes its maximum, so with three candidates the index is 0,
            // 1 or 2.
            chosenDriver = drivers[UnityEngine.Random.Range(0, drivers.Count)];
        }

        return (chosenDriver != null);
    }

    public override void Fire()
    {
        // Fire relies on CanFire having returned true; if chosenDriver is null, reading Name
        // throws.
        string message = string.Format(Localization.Get("MESSAGING_AFFORDLEGENDDRIVER"), chosenDriver.Name);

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
        // chosenDriver is read only when yes is pressed, so a CanFire call in between would change
        // which driver is sent.
        gameController.AddCrossData("LegendId", chosenDriver.ID);
        gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Hire_StaffMember, true, 0.5f, false);
    }
}
