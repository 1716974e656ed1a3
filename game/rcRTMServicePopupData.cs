/// <summary>
/// Carries the title key and the four button callbacks that rcRTMServicePopup.SetupPopup copies. A
/// null race callback removes the race button, and other null callbacks mean their button press
/// invokes nothing.
/// </summary>
public class rcRTMServicePopupData : rcRTMPopupDataBase
{
    public rcRTMPopupBase.PopupButtonPressed m_raceButtonPressed;
    public rcRTMPopupBase.PopupButtonPressed m_serviceGoldButtonPressed;
    public rcRTMPopupBase.PopupButtonPressed m_serviceAdvertButtonPressed;
    public rcRTMPopupBase.PopupButtonPressed m_cancelButtonPressed;

    public rcRTMServicePopupData(string zOriginalTitleText = "") :
        base(false, rcRTMStaffTextureManager.StaffMember.Mechanic, 0, zOriginalTitleText,string.Empty)
    {
        // Strips the same prefixes as the staff data, after the base constructor has already
        // received the unstripped key.
        m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
        m_TitleText = Localization.Get(zOriginalTitleText);

        m_raceButtonPressed = null;
        m_serviceGoldButtonPressed = null;
        m_cancelButtonPressed = null;

    }
}
