/*
 * Holds what rcRTMEnterPromoCodePopup shows and calls: localized title, message, button labels,
 * button tints, a callback for a correct code and an optional skip callback. Every constructor
 * argument defaults to empty, and both callbacks start null. The caller must therefore assign
 * m_ValidCodeEntered for a correct code to have any effect.
 */
using UnityEngine;

/// <summary>
/// Data for rcRTMEnterPromoCodePopup: a title, a message and two buttons.
/// </summary>
public class rcRTMEnterPromoCodePopupData : rcRTMPopupDataBase
{
	public string m_ConfimButtonText;
	public string m_SkipButtonText;
	public Color m_ConfirmButtonTint = Color.white;
	public Color m_SkipButtonTint = Color.white;
	public rcRTMPopupBase.PopupButtonPressed m_ValidCodeEntered;
	public rcRTMPopupBase.PopupButtonPressed m_SkipButtonPressed;  // if null, treated as don't care

	public rcRTMEnterPromoCodePopupData(string zOriginalTitleText = "",
	                                    string zMessageText = "", 
	                                    string zConfirmText = "", 
	                                    string zSkipText = "", 
	                                    rcRTMStaffTextureManager.StaffMember _member = rcRTMStaffTextureManager.StaffMember.Mechanic, 
	                                    int _index = 0) 
		: base(false, _member, _index, zOriginalTitleText, zMessageText)
	{
		// Strips the key's prefix and suffix for use in analytics, so "LABEL_PROMO" becomes
		// "PROMO". The full key is still localized on the next line.
		m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
		m_TitleText = Localization.Get(zOriginalTitleText);
		m_MessageText = zMessageText;
		m_ConfimButtonText = zConfirmText;
		m_SkipButtonText = zSkipText;
		
		m_ValidCodeEntered = null;
		m_SkipButtonPressed = null;
	}

	/// <summary>
	/// SetupPopup copies these tints to the buttons' default colours, so set them before the popup
	/// is set up.
	/// </summary>
	public void SetColorTints(Color confirmTint, Color skipTint)
	{
		m_ConfirmButtonTint		= confirmTint;
		m_SkipButtonTint		= skipTint;
	}
}
