/*
 * Carries the text, colours and callbacks that the yes/no popup copies onto its labels and buttons
 * in SetupPopup. One constructor takes finished message text and leaves m_MessageKey empty. The
 * other takes a localisation key, localises it and keeps the key, so the popup's button analytics
 * can append it. Both localise the title from the full key but keep a shortened title for
 * analytics. Tints and text colours set after construction take effect only if they are set before
 * the popup is set up.
 */
using UnityEngine;

public class rcRTMYesNoPopupData : rcRTMPopupDataBase
{
    public string m_YesButtonText;
    public string m_NoButtonText;
    /// <summary>
    /// Button tints start as white and neither constructor touches them, so only SetColorTints
    /// changes them.
    /// </summary>
    public Color m_YesButtonTint = Color.white;
    public Color m_NoButtonTint = Color.white;
    public Color m_YesTextColor = Color.white;
    public Color m_NoTextColor = Color.white;
    public rcRTMPopupBase.PopupButtonPressed m_YesButtonPressed;
    public rcRTMPopupBase.PopupButtonPressed m_NoButtonPressed;
    public string m_MessageKey;

    public rcRTMYesNoPopupData( string zOriginalTitleText = "",
                                string zMessageText = "",
                                string zYesText = "",
                                string zNoText = "",
                                rcRTMStaffTextureManager.StaffMember _member = rcRTMStaffTextureManager.StaffMember.Mechanic,
                                int _index = 0)
        : base(false, _member, _index, zOriginalTitleText, zMessageText)
    {
        // Strips TITLE_, _TITLE and LABEL_ in that order, so "TITLE_STATS_DRIVER" becomes
        // "STATS_DRIVER". The popup upper-cases the result and searches it for ARE_YOU_SURE and
        // EVENT to choose its analytics names.
        this.m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
        this.m_TitleText = Localization.Get(zOriginalTitleText);
        this.m_MessageText = zMessageText;
        this.m_YesButtonText = zYesText;
        this.m_NoButtonText = zNoText;
        this.m_YesButtonPressed = null;
        this.m_NoButtonPressed = null;
        this.m_MessageKey = string.Empty;
        this.m_YesTextColor = Color.white;
        // Both constructors set the no label colour to m_RTMBlue, replacing the field's white
        // default; SetTextColors can change it afterwards.
        this.m_NoTextColor = rcObjectMgr.colourPicker.m_RTMBlue;
    }

    //This constructor is used when we need full Localisaton
    public rcRTMYesNoPopupData(bool special, string zOriginalTitleText, string zMessageKey, string zYesText = "",
        string zNoText = "",     rcRTMStaffTextureManager.StaffMember _member = rcRTMStaffTextureManager.StaffMember.Mechanic,
                                int _index = 0)
        : base(false, _member, _index,string.Empty,string.Empty)
    {

        this.m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
        this.m_TitleText = Localization.Get(zOriginalTitleText);
        this.m_MessageKey = zMessageKey;
        // Unlike the first constructor, the base gets empty strings and the message text comes
        // from the key, whose raw value stays in m_MessageKey.
        this.m_MessageText = Localization.Get(zMessageKey);
        this.m_YesButtonText = zYesText;
        this.m_NoButtonText = zNoText;
        this.m_YesButtonPressed = null;
        this.m_NoButtonPressed = null;
        this.m_YesTextColor = Color.white;
        this.m_NoTextColor = rcObjectMgr.colourPicker.m_RTMBlue;
    }

    public void SetColorTints(Color yesTint, Color noTint)
    {
        m_YesButtonTint = yesTint;
        m_NoButtonTint = noTint;
    }

    public void SetTextColors(Color yesTextColor, Color noTextColor)
    {
        m_YesTextColor = yesTextColor;
        m_NoTextColor = noTextColor;
    }
}
