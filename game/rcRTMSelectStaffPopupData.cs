/// <summary>
/// Carries the values read by rcRTMSelectStaffPopup.SetupPopup, among them the staff kind, staff
/// and texture IDs, the premium and soft costs that choose the buttons, and the tutorial flag.
/// </summary>
public class rcRTMSelectStaffPopupData : rcRTMPopupDataBase
{
    public string m_Title;
    public rcRTMStaffTextureManager.StaffMember m_StaffMember;
    public int m_TempTexID;
    public int m_StaffID;
    public int m_PremiumCurrency;
    public int m_SoftCurrency;
    public float m_Rating;
    public string m_Expectation;
    public bool m_IsTutorial;

    public rcRTMSelectStaffPopupData(string zOriginalTitleText , rcRTMStaffTextureManager.StaffMember zMember, int zTempTexID, int zStaffID, int zPremium, int zSoft, float zRating, string zExpectation, bool zIsTutorial = false) : 
        base(false, rcRTMStaffTextureManager.StaffMember.Mechanic, 0, string.Empty , string.Empty)
    {
        // Every occurrence of TITLE_, _TITLE and LABEL_ is removed, so TITLE_HIRE_DRIVER becomes
        // HIRE_DRIVER. m_Title is localised from the unstripped key, and a null key throws here.
        m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_",string.Empty).Replace("_TITLE",string.Empty).Replace("LABEL_",string.Empty);
        m_Title = Localization.Get(zOriginalTitleText);
        m_StaffMember = zMember;
        m_TempTexID = zTempTexID;
        m_StaffID = zStaffID;
        m_PremiumCurrency = zPremium;
        m_SoftCurrency = zSoft;
        m_Rating = zRating;
        m_Expectation = zExpectation;
        m_SetStaffTex = false;
        m_IsTutorial = zIsTutorial;
    }
}
