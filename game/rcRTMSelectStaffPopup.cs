/*
 * Fills a hire popup for a driver, mechanic or sponsor from an rcRTMSelectStaffPopupData.
 * SetupPopup branches on the staff kind. It logs a screen view, looks the record up in rtmGameData
 * by m_StaffID, feeds the progress bar and text, and sets the avatar texture. It then picks which
 * action buttons show from the currency fields. The constructor caches the labels and button
 * objects from the Panel hierarchy once, and the two SetData methods write into the base class's
 * title and message labels.
 */
using UnityEngine;
using System.Text;

public class rcRTMSelectStaffPopup : rcRTMPopupBase
{
    UILabel expectationLabel;
    rcRTMProgressBar progressBar;

    UILabel buttonGold;
    UILabel buttonDollar;
    UILabel buttonContinue;

    UILabel levelLabelLeft;
    UILabel levelLabelRight;

    GameObject buttonGoldGO;
    GameObject buttonDollarGO;
    GameObject buttonContinueGO;

    /// <summary>
    /// Each child is found by a slash-separated path relative to Panel. A missing child makes Find
    /// return null, and the GetComponent or gameObject access after it then throws, so renaming
    /// objects under Panel means changing these paths.
    /// </summary>
    public rcRTMSelectStaffPopup(Transform zRoot, CommonScreenUI _commonUI)
        : base(zRoot, _commonUI)
    {
        buttonGold = Panel.transform.Find("Button_Gold/Label").GetComponent<UILabel>();
        buttonDollar = Panel.transform.Find("Button_Dollar/Label").GetComponent<UILabel>();
        buttonContinue = Panel.transform.Find("Button_Continue/Label").GetComponent<UILabel>();

        progressBar = Panel.transform.Find("RTMProgressBar").GetComponent<rcRTMProgressBar>();

        buttonGoldGO = Panel.transform.Find("Button_Gold").gameObject;
        buttonDollarGO = Panel.transform.Find("Button_Dollar").gameObject;
        buttonContinueGO = Panel.transform.Find("Button_Continue").gameObject;

        expectationLabel = Panel.transform.Find("Label_Expectations").GetComponent<UILabel>();
        levelLabelLeft = Panel.transform.Find("Label_Level_Left").GetComponent<UILabel>();
        levelLabelRight = Panel.transform.Find("Label_Level_Right").GetComponent<UILabel>();
    }

    public override void SetupPopup(rcRTMPopupDataBase zData)
    {
        base.SetupPopup(zData);
        // zData must be an rcRTMSelectStaffPopupData. The as-cast yields null for any other type,
        // and the member access on the next line then throws.
        rcRTMSelectStaffPopupData popupData = zData as rcRTMSelectStaffPopupData;

        if (popupData.m_StaffMember == rcRTMStaffTextureManager.StaffMember.Driver)
        {
            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_Select_Driver");

            rtmDriver driver = rtmGameData.Instance.drivers.GetDriver(popupData.m_StaffID);

            // In the tutorial the displayed XP comes from a fixed table instead of the staff
            // record. TutorialStaffId1 picks index 0, TutorialStaffId2 picks index 1 and any other
            // ID picks index 2. Outside the tutorial the index is not read.
            int monthIndex = 0;
            if (popupData.m_IsTutorial)
            {
                if (popupData.m_StaffID == rcScreen_Hire_StaffMember.TutorialStaffId1)
                {
                    monthIndex = 0;
                }
                else if (popupData.m_StaffID == rcScreen_Hire_StaffMember.TutorialStaffId2)
                {
                    monthIndex = 1;
                }
                else
                {
                    monthIndex = 2;
                }
            }
            // For example, a tutorial hire of TutorialStaffId2 shows TutorialStaffRatings[1],
            // while a normal hire shows driver.XP. Either value is passed through the driver's own
            // GetActiveForXPAsPercentage to give the bar value.
            int npcXP = (popupData.m_IsTutorial) ? rtmGameData.Instance.gameValues.TutorialStaffRatings[monthIndex] : driver.XP;
            SetLevelUpProgressBar(progressBar, levelLabelLeft, levelLabelRight, driver.GetActiveForXPAsPercentage(npcXP));
            SetDataDriverMechanic(driver.Name, driver.NationalityLocalised, driver.TemperLocalised, driver.DependabilityLocalised, driver.Experience, driver.GetActiveLevel());
            SetDriverAvatar(popupData.m_StaffMember, popupData.m_TempTexID, popupData.m_StaffID);
        }
        else if (popupData.m_StaffMember == rcRTMStaffTextureManager.StaffMember.Mechanic)
        {
            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_Select_Mechanic");

            rtmMechanic mechanic = rtmGameData.Instance.mechanics.GetMechanic(popupData.m_StaffID);

            // This uses the same index choice as the driver branch. The two branches differ only
            // in the record lookup, the screen name and the avatar call.
            int monthIndex = 0;
            if (popupData.m_IsTutorial)
            {
                if (popupData.m_StaffID == rcScreen_Hire_StaffMember.TutorialStaffId1)
                {
                    monthIndex = 0;
                }
                else if (popupData.m_StaffID == rcScreen_Hire_StaffMember.TutorialStaffId2)
                {
                    monthIndex = 1;
                }
                else
                {
                    monthIndex = 2;
                }
            }
            int npcXP = (popupData.m_IsTutorial) ? rtmGameData.Instance.gameValues.TutorialStaffRatings[monthIndex] : mechanic.XP;
            SetLevelUpProgressBar(progressBar, levelLabelLeft, levelLabelRight, mechanic.GetActiveForXPAsPercentage(npcXP));

            SetDataDriverMechanic(mechanic.Name, mechanic.NationalityLocalised, mechanic.TemperLocalised, mechanic.DependabilityLocalised, mechanic.Experience, mechanic.GetActiveLevel());
            SetMechanicAvatar(popupData.m_StaffMember, popupData.m_TempTexID, popupData.m_StaffID);
        }
        else if (popupData.m_StaffMember == rcRTMStaffTextureManager.StaffMember.Sponsor)
        {
            rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_Select_Sponsor");

            // Sponsors use no XP: the bar value comes straight from the sponsor's active level,
            // and the tutorial table is not read.
            rtmSponsor sponsor = rtmGameData.Instance.sponsors.GetSponsor(popupData.m_StaffID);

            SetLevelUpProgressBar(progressBar, levelLabelLeft, levelLabelRight, sponsor.GetActiveLevelAsPercentage());
            SetDataSponsor(popupData.m_StaffMember, popupData.m_TempTexID, sponsor.Name, popupData.m_Expectation, popupData.m_StaffID);
        }

        // The button choice runs after the branch above, so it overrides the gold button that
        // SetDataSponsor switches on. Premium alone shows the gold button. Soft currency or
        // tutorial mode shows the dollar button, so premium 0 and soft 0 in the tutorial still
        // gives the dollar button. With no cost, only the continue button shows. When both costs
        // are positive, the buttons are left as they were.
        if (popupData.m_PremiumCurrency > 0 && popupData.m_SoftCurrency > 0)
        {
            //Possibly remove this option.
        }
        else if (popupData.m_PremiumCurrency > 0)
        {
            buttonContinueGO.SetActive(false);
            buttonGoldGO.SetActive(true);
            buttonDollarGO.SetActive(false);
        }
        else if (popupData.m_SoftCurrency > 0 || popupData.m_IsTutorial)
        {
            buttonContinueGO.SetActive(false);
            buttonGoldGO.SetActive(false);
            buttonDollarGO.SetActive(true);
        }
        else
        {
            buttonContinueGO.SetActive(true);
            buttonGoldGO.SetActive(false);
            buttonDollarGO.SetActive(false);
        }

        progressBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// The title is the localised hire label, a space and the name. The message is four labelled
    /// lines in the order nationality, temper, dependability, experience. Each value is appended
    /// straight after its label with no separator added here, and only the first three lines end in
    /// a newline.
    /// </summary>
    private void SetDataDriverMechanic(string zName, string nationality, string temper, string dependability, rtmTeamMember.ExperienceLevel experience, int level)
    {
        StringBuilder titleText = new StringBuilder();
        titleText.Append(Localization.Get("LABEL_BUTTON_HIRE"));
        titleText.Append(" ");
        titleText.Append(zName);
        m_titleLabel.text = titleText.ToString();

        StringBuilder infoText = new StringBuilder();
        infoText.Append(Localization.Get("STAFF_NATIONALITY"));
        infoText.Append(nationality);
        infoText.Append("\n");

        infoText.Append(Localization.Get("STAFF_TEMPER"));
        infoText.Append(temper);
        infoText.Append("\n");

        infoText.Append(Localization.Get("STAFF_DEPENDABILITY"));
        infoText.Append(dependability);
        infoText.Append("\n");

        string experienceString = string.Empty;
        // Only the four listed experience levels map to localised names. Any other value leaves
        // experienceString empty, so the last line shows just its label.
        switch (experience)
        {
            case rtmTeamMember.ExperienceLevel.Rookie:
                experienceString = Localization.Get("LABEL_EXP_ROOKIE");
                break;
            case rtmTeamMember.ExperienceLevel.Intermediate:
                experienceString = Localization.Get("LABEL_EXP_INTER");
                break;
            case rtmTeamMember.ExperienceLevel.Expert:
                experienceString = Localization.Get("LABEL_EXP_EXPERT");
                break;
            case rtmTeamMember.ExperienceLevel.Legend:
                experienceString = Localization.Get("LABEL_EXP_LEGEND");
                break;
        }

        infoText.Append(Localization.Get("STAFF_EXPERIENCE"));
        infoText.Append(experienceString);

        m_messageLabel.text = infoText.ToString();

        // Both paid buttons read as hire, and the continue button reuses the sponsor-change label.
        // The expectation text is cleared here for drivers and mechanics.
        buttonGold.text = Localization.Get("LABEL_BUTTON_HIRE");
        buttonDollar.text = Localization.Get("LABEL_BUTTON_HIRE");
        buttonContinue.text = Localization.Get("CHANGE_SPONSOR_BUTTON");

        expectationLabel.text = string.Empty;
    }

    /// <summary>
    /// The title is the sponsor's name. All three buttons get the accept label while the
    /// ChooseSponsor tutorial step is active, and the sponsor-change label otherwise. The
    /// description comes from a new SponsorInfo whose translated strings are cached before
    /// GetDescriptionText reads the sponsor record.
    /// </summary>
    public void SetDataSponsor(rcRTMStaffTextureManager.StaffMember member, int zTempTexID, string zName, string zExpectation, int staffID)
    {
        m_titleLabel.text = zName;
        buttonGoldGO.SetActive(true);

        progressBar.gameObject.SetActive(false);

        if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.ChooseSponsor))
        {
            buttonGold.text = Localization.Get("LABEL_BUTTON_ACCEPT");
            buttonDollar.text = Localization.Get("LABEL_BUTTON_ACCEPT");
            buttonContinue.text = Localization.Get("LABEL_BUTTON_ACCEPT");
        }
        else
        {
            buttonGold.text = Localization.Get("CHANGE_SPONSOR_BUTTON");
            buttonDollar.text = Localization.Get("CHANGE_SPONSOR_BUTTON");
            buttonContinue.text = Localization.Get("CHANGE_SPONSOR_BUTTON");
        }

        SponsorInfo sponsorInfo = new SponsorInfo();
        sponsorInfo.CacheTranslatedStrings();
        rtmSponsor sponsor = rtmGameData.Instance.sponsors.GetSponsor(staffID);

        m_messageLabel.text = sponsorInfo.GetDescriptionText(sponsor);

        SetCelebrationTexture(member, zTempTexID, staffID, 0, false, ReverseStyle.ReflectInversion);        
    }

    /// <summary>
    /// Driver and mechanic avatars use the same fixed arguments as the sponsor texture in
    /// SetDataSponsor. Only the member kind, texture ID and staff ID vary.
    /// </summary>
    private void SetDriverAvatar(rcRTMStaffTextureManager.StaffMember member, int zTempTexID, int zStaffID)
    {
        SetCelebrationTexture(member, zTempTexID, zStaffID, 0, false, ReverseStyle.ReflectInversion);
    }

    private void SetMechanicAvatar(rcRTMStaffTextureManager.StaffMember member, int zTempTexID, int zStaffID)
    {
        SetCelebrationTexture(member, zTempTexID, zStaffID, 0, false, ReverseStyle.ReflectInversion);
    }
}
