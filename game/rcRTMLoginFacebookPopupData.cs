/*
 * Carries the text, button tints and two callbacks for a login popup with yes and no buttons, on
 * top of the shared title and message fields.
 */
using System;
using UnityEngine;

public class rcRTMLoginFacebookPopupData : rcRTMPopupDataBase {
    public string m_YesButtonText;
    public string m_NoButtonText;
    public string m_ConnectingText;
    public rcRTMPopupBase.PopupButtonPressed m_LoginFinished;
    public rcRTMPopupBase.PopupButtonPressed m_NoButtonPressed;
    public Color m_YesButtonTint = Color.white;
    public Color m_NoButtonTint = Color.white;

    public rcRTMLoginFacebookPopupData(string zOriginalTitleText = "", string zMessageText = "", string zYesText = "",
        string zNoText = "",
        string zConnectingText = "",
        rcRTMStaffTextureManager.StaffMember _member = rcRTMStaffTextureManager.StaffMember.Mechanic, int _index = 0) : base(false, _member, _index, zOriginalTitleText, zMessageText) {
        // The tracking title is stripped of TITLE_, _TITLE and LABEL_, while the displayed title
        // is looked up with the full key and, unlike the OK popup data, keeps any newlines.
        m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
        m_TitleText = Localization.Get(zOriginalTitleText);
        m_MessageText = zMessageText;
        m_YesButtonText = zYesText;
        m_NoButtonText = zNoText;
        m_ConnectingText = zConnectingText;
        // Both callbacks start empty; callers assign them after construction.
        m_LoginFinished = null;
        m_NoButtonPressed = null;
    }

    /// <summary>
    /// Replaces the default white tint on both buttons.
    /// </summary>
    public void SetColorTints(Color yesTint, Color noTint) {
        m_YesButtonTint = yesTint;
        m_NoButtonTint = noTint;
    }
}
