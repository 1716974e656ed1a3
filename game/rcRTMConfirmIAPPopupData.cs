/*
 * Holds the settings for an in-app purchase confirmation popup. These are a localized title and
 * message, product info with a float factor, yes and no button labels, tints and text colours, and
 * an optional callback for each button. The constructor fills the text and product fields and
 * clears both callbacks. SetColorTints and SetTextColors can then override the colours.
 */
using UnityEngine;

public class rcRTMConfirmIAPPopupData : rcRTMPopupDataBase
{
	public string m_YesButtonText;
	public string m_NoButtonText;
	public Color m_YesButtonTint = Color.white;
	public Color m_NoButtonTint = Color.white;
	public Color m_YesTextColor = Color.white;
	public Color m_NoTextColor = Color.white;
	public rcIAPManager.rcIAPProductInfo info;
	public float factor;
	public rcRTMPopupBase.PopupButtonPressed m_YesButtonPressed;
	public rcRTMPopupBase.PopupButtonPressed m_NoButtonPressed;

	public rcRTMConfirmIAPPopupData(string zOriginalTitleText,
	                             string zMessageText,
	                             rcIAPManager.rcIAPProductInfo zInfo,
	                             float zFactor,
	                             string zYesText,
	                             string zNoText,
	                             rcRTMStaffTextureManager.StaffMember _member = rcRTMStaffTextureManager.StaffMember.Mechanic,
	                             int _index = 0) 
		:	base(false, _member, _index, zOriginalTitleText, zMessageText)
	{
		// Strips "TITLE_", "_TITLE" and "LABEL_" from the key, so "TITLE_SHOP" becomes "SHOP". The
		// next line still localizes the unstripped key.
		m_OriginalTitleText = zOriginalTitleText.Replace("TITLE_", string.Empty).Replace("_TITLE", string.Empty).Replace("LABEL_", string.Empty);
		m_TitleText = Localization.Get(zOriginalTitleText);
		m_MessageText = zMessageText;
		info = zInfo;
		factor = zFactor;
		m_YesButtonText = zYesText;
		m_NoButtonText = zNoText;
		m_YesButtonPressed = null;
		m_NoButtonPressed = null;
		m_YesTextColor = Color.white;
		// The no text colour defaults to the colour picker's m_RTMBlue rather than the white field
		// initializer. Call SetTextColors after construction to change either colour.
		m_NoTextColor = rcObjectMgr.colourPicker.m_RTMBlue;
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
