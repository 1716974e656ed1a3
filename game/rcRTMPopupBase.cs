/*
 * Base for popups that slide a shared title-and-message panel and a staff portrait panel in from
 * opposite screen edges. The constructor finds the shared panels beside the popup root and records
 * where they rest. SetupPopup applies a data object's flags and portrait, and Activate and Dismiss
 * set whether the popup is wanted. UpdateTransitions, called each frame with fade times, moves
 * Progress toward 1 or 0 and places the panels from it. Staff textures acquired for the portrait
 * are released when a fade-out ends or on an immediate dismiss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class rcRTMPopupBase {
    /// <summary>
    /// Callback type for popup buttons; it takes no arguments and returns nothing.
    /// </summary>
    public delegate void                    PopupButtonPressed();
    protected CommonScreenUI            commonUI;

    public bool                         m_activateImmediate   = false;
    public bool                         m_deactivateImmediate = false;
    private Transform                   popupCommonRoot       = null;
    protected UITexture                 m_TeamMemberTexture   = null;
    protected UITexture                 m_SponsorMemberTexture = null;
    protected UILabel                   m_titleLabel          = null;
    protected UILabel                   m_messageLabel        = null;
    /// <summary>
    /// How far the portrait panel has slid out ahead of the main panel, from 0 to 1; it is
    /// subtracted from Progress when that panel is placed.
    /// </summary>
    private float                       earlyTeamPanelOut     = 0.0f;
    /// <summary>
    /// Set by DismissCharacter to start raising earlyTeamPanelOut, and cleared by each SetupPopup.
    /// </summary>
    private bool                        incEarlyTeamOut       = false;
    protected bool                      blockEarlyTeamOut     = false;
    /// <summary>
    /// When true, the two start positions swap, both slide directions reverse and non-sponsor
    /// portraits are mirrored.
    /// </summary>
    private bool                        invertCommon          = false;
    private int                         m_staffID             = 0;
    /// <summary>
    /// Non-null only while a portrait texture is held, so releaseTextures returns each acquired
    /// texture once.
    /// </summary>
    private rcRTMStaffTextureManager.StaffMember? m_staffMember = null;
    private UIRoot                      uiRoot                = null;
    /// <summary>
    /// Title key with its prefixes stripped, used by subclasses for tracking.
    /// </summary>
    protected string                    m_originalTitle;

    protected enum ReverseStyle {
        BlockAll,
        ReflectInversion,
        ForceStandard,
        ForceMirror
    }

    public bool IsFullyActive {
        // Progress runs from 0 to 1, so this holds once the fade-in completes, or right after an
        // immediate activation.
        get { return Progress >= 1.0f; }
    }

    public bool IsActive {
        get; 
        private set;
    }

    public bool WantedOn {
        get; 
        protected set;
    }

    public float Progress {
        get; 
        set;
    }

    public Transform Root {
        get; 
        private set;
    }

    public UIPanel Panel {
        get; 
        private set;
    }

    public UIPanel CommonPanel {
        get;
        private set;
    }
    
    public UIPanel CommonTeamPanel {
        get; 
        private set;
    }

    /// <summary>
    /// Reset to false by every SetupPopup; subclasses set it when the popup has a callback to
    /// report.
    /// </summary>
    public bool NotifyCommonScreen {
        get;
        protected set;
    }

    public bool Inverted {
        get { return invertCommon; }
    }

    Vector3 commonPanelStart            = new Vector3();
    Vector3 commonTeamPanelStart        = new Vector3();
    float teamMemberX = 0f;

    /// <summary>
    /// The getters swap the two stored positions when inverted, but the setters always write the
    /// unswapped field, so the constructor records the real positions whatever the inversion.
    /// </summary>
    protected Vector3 CommonPanelStart {
        get { return invertCommon ? commonTeamPanelStart : commonPanelStart; }
        set { commonPanelStart = value; }
    }

    protected Vector3 CommonTeamPanelStart {
        get { return invertCommon ? commonPanelStart : commonTeamPanelStart; }
        set { commonTeamPanelStart = value; }
    }

    public rcRTMPopupBase(Transform zRoot, CommonScreenUI _commonUI, bool useCommon = true, bool _invertCommon = false) {
        Root = zRoot;
        Root.gameObject.SetActive(true);

        Transform panelTransform = zRoot.Find("Panel");
        // The shared panels live in a sibling named AnchorPopupWindowCommon, so zRoot needs a
        // parent. Without that sibling, or with useCommon false, CommonPanel and the labels stay
        // null and every common-panel step below is skipped.
        popupCommonRoot     = zRoot.parent.Find("AnchorPopupWindowCommon");
        commonUI            = _commonUI;
        invertCommon        = _invertCommon;

        if (popupCommonRoot != null && useCommon) {
            CommonPanel             = popupCommonRoot.transform.Find("Panel").GetComponent<UIPanel>();
            CommonTeamPanel         = popupCommonRoot.transform.Find("PanelTeam").GetComponent<UIPanel>();
            m_TeamMemberTexture     = popupCommonRoot.transform.Find("PanelTeam/TeamTexture").GetComponent<UITexture>();
            m_SponsorMemberTexture  = popupCommonRoot.transform.Find("PanelTeam/Sponsor/TeamTexture").GetComponent<UITexture>();
            m_titleLabel            = popupCommonRoot.transform.Find("Panel/Label_Title").GetComponent<UILabel>();
            m_messageLabel          = popupCommonRoot.transform.Find("Panel/Label_Text").GetComponent<UILabel>();
            CommonPanelStart        = CommonPanel.transform.localPosition;
            CommonTeamPanelStart    = CommonTeamPanel.transform.localPosition;
            // Resting x of the portrait, from which SetupPopup offsets it when inverted.
            teamMemberX             = m_TeamMemberTexture.transform.localPosition.x;
            // The sponsor frame starts hidden; SetCelebrationTexture shows it only for the
            // sponsor.
            m_SponsorMemberTexture.transform.parent.gameObject.SetActive(false);
        }

        if (panelTransform) {
            Panel = panelTransform.GetComponent<UIPanel>();
        }

        earlyTeamPanelOut       = 0.0f;
        incEarlyTeamOut         = false;
        // The popup root is left inactive once its references are found.
        Root.gameObject.SetActive(false);
        ChangeMainAlignment(TextAlignment.Left);
        uiRoot = NGUITools.FindInParents<UIRoot>(zRoot);
    }
    
    public virtual void ProcessInput(List<rcRTMButton.eButton> onClicks) {
    }

    protected void ChangeMainAlignment(TextAlignment newAlignment) {
        // Does nothing for popups without the shared message label.
        if (m_messageLabel == null) {
            return;
        }
        // Assigns only when the label's current alignment differs from the one requested.
        if ((newAlignment == TextAlignment.Center && m_messageLabel.alignment != NGUIText.Alignment.Center)
            || (newAlignment == TextAlignment.Right && m_messageLabel.alignment != NGUIText.Alignment.Right)
                || (newAlignment == TextAlignment.Left && m_messageLabel.alignment != NGUIText.Alignment.Left)) {
            switch (newAlignment) {
                case TextAlignment.Center:
                    m_messageLabel.alignment = NGUIText.Alignment.Center;
                    break;
                case TextAlignment.Left:
                    m_messageLabel.alignment = NGUIText.Alignment.Left;
                    break;
                case TextAlignment.Right:
                    m_messageLabel.alignment = NGUIText.Alignment.Right;
                    break;
            }
        }
    }

    public void Activate() {
        IsActive    = true;
        WantedOn    = true;
        // With m_activateImmediate, the next UpdateTransitions places the panels at rest instead
        // of sliding them in.
        Progress    = m_activateImmediate ? 1.0f : 0.0f;
        earlyTeamPanelOut   = 0;

        if (CommonPanel != null) {
            popupCommonRoot.gameObject.SetActive(true);
        }
    }

    public virtual void Dismiss() {
        // An immediate dismiss skips the fade, so textures are released and both roots are hidden
        // now. Otherwise the slide-out event fires only if the popup was still wanted on, and
        // UpdateTransitions finishes the fade-out later.
        if (m_deactivateImmediate) {
            Progress    = 0.0f;
            IsActive    = false;
            releaseTextures();
            Root.gameObject.SetActive(false);

            if (CommonPanel != null) {
                popupCommonRoot.gameObject.SetActive(false);
            }
        } else if (WantedOn) {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_Q_SLIDE_OUT");
        }

        // Cleared on both paths, so repeated Dismiss calls fire the slide-out event only once.
        WantedOn = false;
    }

    protected virtual void releaseTextures() {
        if (m_staffMember != null) {
            rcRTMStaffTextureManager.Instance.ReleaseTextures(m_staffID, (rcRTMStaffTextureManager.StaffMember)m_staffMember);
            m_staffMember = null;
        }
    }

    void OnEnable() {
        Progress = 0f;
        CommonPanel.transform.localPosition = CommonPanelStart;
        Panel.transform.localPosition = CommonPanelStart;
        CommonTeamPanel.transform.localPosition = CommonTeamPanelStart;
    }

    void OnDisable() {
        CommonPanel.transform.localPosition = CommonPanelStart;
        Panel.transform.localPosition = CommonPanelStart;
        CommonTeamPanel.transform.localPosition = CommonTeamPanelStart;
    }

    public virtual void SetupPopup(rcRTMPopupDataBase zData) {
        NotifyCommonScreen = false;
        // The flags are copied from the data on every setup, so a popup reused with different data
        // takes the new settings.
        invertCommon = zData.invert;
        m_activateImmediate = zData.m_ActivateImmediate;
        m_deactivateImmediate = zData.m_DeactivateImmediate;

        // With keepStaffStatus, the current portrait texture and position stay as they are.
        if (CommonPanel != null && !zData.keepStaffStatus) {
            // Staff ID -1 makes SetCelebrationTexture look the ID up from the user's team, and the
            // expression value is passed in as the image index.
            if (zData.m_SetStaffTex) { SetCelebrationTexture(zData.member, (int)zData.m_Expression, -1,
                0, !zData.blockStaffTextureReload);
            }

            // Inverted layouts shift the portrait 100 units right of its recorded x; the other
            // branch puts it back.
            if (invertCommon) {
                var portraitPos = m_TeamMemberTexture.transform.localPosition;
                portraitPos.x = teamMemberX + 100f;
                m_TeamMemberTexture.transform.localPosition = portraitPos;
            } else {
                var portraitPos = m_TeamMemberTexture.transform.localPosition;
                portraitPos.x = teamMemberX;
                m_TeamMemberTexture.transform.localPosition = portraitPos;
            }
        }

        // Stops any early portrait slide-out left over from the previous show.
        incEarlyTeamOut     = false;
        ChangeMainAlignment(TextAlignment.Left);
        rcObjectMgr.gameController.Pause(false, true, AudioPauseStyle.Silence);
    }

    /// <summary>
    /// Advances the fade by zDT seconds. With a fade-in time of 0.5 and zDT of 0.1, Progress rises
    /// 0.2 per call and reaches 1 after five calls. The method returns true only on the call where
    /// a fade-out reaches 0, after hiding the shared root, marking the popup inactive and releasing
    /// textures. In every other case, including while inactive, it returns false.
    /// </summary>
    public bool UpdateTransitions(float zDT, float zFadeInTime, float zFadeOutTime) {
        if (IsActive) {
            // The subclass hook runs before Progress changes.
            update(zDT);

            if (WantedOn) {
                float inverse = 1f / zFadeInTime;
                Progress = Mathf.Clamp01(Progress + zDT * inverse);
            } else {
                float inverse = 1f / zFadeOutTime;
                Progress = Mathf.Clamp01(Progress - zDT * inverse);
                if (Progress == 0.0f) {
                    if (CommonPanel != null) {
                        popupCommonRoot.gameObject.SetActive(false);
                    }

                    IsActive = false;
                    releaseTextures();
                    return true;
                }
            }

            if (incEarlyTeamOut) {
                float act = 2.0f;
                // Rises by 2 per second, so the portrait panel is fully ahead after half a second.
                earlyTeamPanelOut = Mathf.Clamp01(earlyTeamPanelOut + zDT * act);
            }
            
            if (CommonPanel != null) {
                // The main panels enter from one side and the portrait panel from the other: the
                // offset is added for one and subtracted for the other, and inversion flips both.
                float inv = invertCommon ? -1.0f : 1.0f;
                // Lerp clamps its factor, so with Progress scaled by 1.5 the panels reach rest at
                // Progress 2/3. At Progress 0.5 the factor is 0.75, which leaves them 200 units, a
                // quarter of 800, from rest.
                CommonPanel.transform.localPosition = Vector3.Lerp(CommonPanelStart + new Vector3(inv*800.0f, 0.0f, 0.0f), CommonPanelStart, Progress*1.5f);
                Panel.transform.localPosition = Vector3.Lerp(CommonPanelStart + new Vector3(inv*800.0f, 0.0f, 0.0f), CommonPanelStart, Progress*1.5f);
                // With Progress 1 and earlyTeamPanelOut 0.5, the factor is 0.75, so the portrait
                // panel sits 200 units out while the main panel stays at rest.
                CommonTeamPanel.transform.localPosition = Vector3.Lerp(CommonTeamPanelStart - new Vector3(inv*800.0f, 0.0f, 0.0f), CommonTeamPanelStart, (Progress-earlyTeamPanelOut)*1.5f);
            }
        }
        return false;
    }
    
    protected virtual void update(float zDT) {
    }

    /// <summary>
    /// Starts a fade-out from fully shown on the next UpdateTransitions, without the slide-out
    /// event that Dismiss fires; it has effect only while IsActive.
    /// </summary>
    public void SetQuickClose() {
        WantedOn    = false;
        Progress    = 1.0f;
    }

    protected void SetCelebrationTexture(rcRTMStaffTextureManager.StaffMember member, int image=1,
        int staffID=0, int pixelOffset = 0, bool reloadTexture = false, ReverseStyle reverseStyle = ReverseStyle.ReflectInversion, bool releaseAssets = true) {
        // The sponsor uses its own framed texture with a rounded-bottom material and is not
        // repositioned. Any other member shows the plain portrait, which is repositioned.
        if (member == rcRTMStaffTextureManager.StaffMember.Sponsor) {
            m_SponsorMemberTexture.transform.parent.gameObject.SetActive(true);
            m_TeamMemberTexture.gameObject.SetActive(false);
            SetCelebrationTexture(m_SponsorMemberTexture, member, image, staffID, pixelOffset, reloadTexture, reverseStyle, releaseAssets, false);
            float aspect = 0.265f;
            float bottomRadiusRatio = aspect * 0.68f;
            float bottomPixel = 0.2655f;
            float xOffset = -0.5f;
            float yOffset = -0.37f;
            float uScale = 1.75f;
            rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(m_SponsorMemberTexture, 0.06f, aspect, bottomRadiusRatio, yOffset, xOffset, uScale, bottomPixel);
            m_SponsorMemberTexture.MarkAsChanged();
        } else {
            m_SponsorMemberTexture.transform.parent.gameObject.SetActive(false);
            m_TeamMemberTexture.gameObject.SetActive(true);
            SetCelebrationTexture(m_TeamMemberTexture, member, image, staffID, pixelOffset, reloadTexture, reverseStyle, releaseAssets, true);
        }
    }

    protected void SetCelebrationTexture(UITexture texture, rcRTMStaffTextureManager.StaffMember member, int image,
        int staffID, int pixelOffset, bool reloadTexture, ReverseStyle reverseStyle = ReverseStyle.ReflectInversion, bool releaseAssets = true, bool reposition = true) {
        // The member is recorded before acquiring, so releaseTextures can return this texture
        // later.
        m_staffMember    = member;
        m_staffID        = staffID;
        // -1 means the user's current driver, mechanic or sponsor; any other member keeps -1.
        if (m_staffID == -1) {
            switch (member) {
                case rcRTMStaffTextureManager.StaffMember.Driver: m_staffID = rtmGameData.Instance.user.userTeam.Driver.ID; break;
                case rcRTMStaffTextureManager.StaffMember.Mechanic: m_staffID = rtmGameData.Instance.user.userTeam.Mechanic.ID; break;
                case rcRTMStaffTextureManager.StaffMember.Sponsor: m_staffID = rtmGameData.Instance.user.userTeam.Sponsor.ID; break;
            }
        }

        texture.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForStaffMember(m_staffID, (rcRTMStaffTextureManager.StaffMember)m_staffMember, (rcRTMStaffTextureManager.StaffExpression)image);
        // A uvRect with x 1 and width -1 draws the texture mirrored, while x 0 and width 1 draws
        // it normally. BlockAll leaves the current uvRect untouched.
        switch (reverseStyle) {
            case ReverseStyle.BlockAll:
                break;
            case ReverseStyle.ForceMirror: {
                    var uvr = texture.uvRect;
                    uvr.x = 1;
                    uvr.width = -1;
                    texture.uvRect = uvr; }
                break;
            case ReverseStyle.ForceStandard: {
                    var uvr = texture.uvRect;
                    uvr.x = 0;
                    uvr.width = 1;
                    texture.uvRect = uvr; }
                break;
            case ReverseStyle.ReflectInversion: {
                    // Inverted layouts mirror every portrait except the sponsor's.
                    if (invertCommon && member != rcRTMStaffTextureManager.StaffMember.Sponsor) {
                        var uvr = texture.uvRect;
                        uvr.x = 1;
                        uvr.width = -1;
                        texture.uvRect = uvr;
                    } else {
                        var uvr = texture.uvRect;
                        uvr.x = 0;
                        uvr.width = 1;
                        texture.uvRect = uvr;
                    }
                }
                break;
        }

        if (reposition)
        {
            // With an active height of 1080, targetHeight is 972 and the texture's y becomes -(540
            // - pixelOffset), which is -540 for an offset of 0. The texture is then sized to 972
            // units tall.
            var activeHeight = uiRoot.activeHeight;
            var targetHeight = (int)(activeHeight * 0.9f);
            targetHeight = activeHeight - 200 > targetHeight ? targetHeight : (int)(activeHeight * 0.9f);
            int halfDim  = activeHeight/2;
            var dim = -(halfDim - (pixelOffset));
            texture.transform.localPosition  = new Vector3(texture.transform.localPosition.x, dim, texture.transform.localPosition.z);
            rcRTMStaffTexture_Utility.Instance.SetUITextureForHeight(texture, targetHeight, false);
        }

        if(texture.mainTexture != null)
        {
            // Textures whose names contain Success or Shrug are made twice as wide as they are
            // tall.
            if(texture.mainTexture.name.Contains("Success") || texture.mainTexture.name.Contains("Shrug"))
                texture.width = texture.height * 2;
        }
    }

    public void DismissCharacter() {
        // Ignored while blockEarlyTeamOut is set; otherwise the portrait panel starts sliding out
        // on later UpdateTransitions calls.
        if (!blockEarlyTeamOut) {
            incEarlyTeamOut = true;
        }
    }

    public void BlockCharacter() {
        // NULL OP
    }

    public virtual void PrepExit() {
        // Empty as default; overrides can use
    }

    public void SetLevelUpProgressBar(rcRTMProgressBar bar, UILabel leftLabel, UILabel rightLabel, float startFloatLevel) {
        // A start level of 3.4 shows 3 and 4 on the labels and fills the bar to about 0.4.
        leftLabel.text = "" + (int)startFloatLevel;
        rightLabel.text = "" + ((int)startFloatLevel + 1);
        float decimalPart = startFloatLevel - (int)startFloatLevel;
        bar.SetProgressBar (rcRTMProgressBar.ProgressBarType.Main, decimalPart, 0);
    }
    
    public void AnimateLevelUpProgressBar(rcRTMProgressBar bar, UILabel leftLabel, UILabel rightLabel, float startFloatLevel, float endFloatLevel, float over=0.66f, string dbgAdd="") {
        // Dismiss is handed to the bar as its completion callback.
        bar.AnimateLevelup(leftLabel, rightLabel, startFloatLevel, endFloatLevel, Dismiss, dbgAdd);
    }
}
