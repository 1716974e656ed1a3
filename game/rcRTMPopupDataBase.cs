/*
 * Holds the per-show settings that every popup data type shares. These are the title and message
 * text, which staff portrait and expression to show, and the flags for mirrored layout and instant
 * fade in or out that rcRTMPopupBase.SetupPopup copies onto the popup.
 */
using System;

public abstract class rcRTMPopupDataBase {
    protected const rcRTMStaffTextureManager.StaffMember DEFAULT_STAFF_MEMBER = rcRTMStaffTextureManager.StaffMember.Mechanic;

    public bool                     m_NotifyEventHub;

    public string                   m_OriginalTitleText;
    public string                   m_TitleText;
    public string                   m_MessageText;

    /// <summary>
    /// On by default, so setup loads a staff portrait unless a caller clears this or sets
    /// keepStaffStatus.
    /// </summary>
    public bool                     m_SetStaffTex                             = true;
    public bool                     blockStaffTextureReload;
    public bool                     keepStaffStatus;
    public rcRTMStaffTextureManager.StaffMember member;
    public rcRTMStaffTextureManager.StaffExpression m_Expression                = rcRTMStaffTextureManager.StaffExpression.Neutral;
    public int index                                                            = 0;

    public bool invert = false;

    public bool m_ActivateImmediate   = false;
    public bool m_DeactivateImmediate = false;

    public int extraInt               = -1;

    public rcRTMPopupDataBase(bool zNotifyEventHub = false, rcRTMStaffTextureManager.StaffMember _member = DEFAULT_STAFF_MEMBER, int _index = 0, string zOriginalTitleText = "", string zMessageText = "") {
        m_NotifyEventHub    = zNotifyEventHub;
        // Strips TITLE_, then _TITLE, then LABEL_, so TITLE_BUY becomes BUY; a null title throws
        // here because Replace is called on it.
        m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
        m_TitleText         = ((Localization.Get(zOriginalTitleText)).Replace("\n", string.Empty));
        m_MessageText       = zMessageText;
        member = _member;
        index = _index;
    }
}
