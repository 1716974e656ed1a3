/*
 * Carries the title, message, button text and callback for a single-button popup.
 */
using System;

public class rcRTMOKPopupData : rcRTMPopupDataBase {
    public string m_OKButtonText;
    public rcRTMPopupBase.PopupButtonPressed    m_OKButtonPressed;

    public rcRTMOKPopupData(string zOriginalTitleText = "", string zMessageText = "", string zOKText = "",
        rcRTMStaffTextureManager.StaffMember _member = rcRTMStaffTextureManager.StaffMember.Mechanic, int _index = 0 ) : base(false, _member, _index, zOriginalTitleText, zMessageText) {

        m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
        // The title is looked up with the unstripped key, and any newlines are removed from the
        // localized result.
        m_TitleText = (Localization.Get(zOriginalTitleText)).Replace("\n", string.Empty);
        m_MessageText = zMessageText;
        m_OKButtonText = zOKText;
    }
}
