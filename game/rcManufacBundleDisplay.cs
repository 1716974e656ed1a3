using UnityEngine;

/// <summary>
/// The manufacturer bundle overlay of the tier garage: the offer's manufacturer logo and the
/// bundle's price. Initialise picks up the offer running now (PlayerSettings
/// CurrentManufacturerBundleOfferID, -1 for none); ManufacBundleInfo stays null without one.
/// </summary>
public class rcManufacBundleDisplay : MonoBehaviour
{
	/// <summary>
	/// The manufacturers that can have an offer. The offer id in the profile is this value, and the
	/// remote configuration names it by these names.
	/// </summary>
	public enum DisplayInfoManufacturer
	{
		BMW = 0,
		Ford
	}

	public GameObject m_DisplayRoot;
	public UISprite m_ManufacturerSprite;
	public UILabel m_PriceLabel;

	[HideInInspector]
	public rcIManufacBundleInfo ManufacBundleInfo;

	private DisplayInfoManufacturer m_manufacturer;

	public static rcIManufacBundleInfo GetManufacBundleInfo(DisplayInfoManufacturer zManufacturer)
	{
		return new rcManufacBundleInfo(zManufacturer);
	}

	public void Initialise()
	{
		int offerID = rcObjectMgr.playerSettings.CurrentManufacturerBundleOfferID;
		if (offerID < 0)
		{
			ManufacBundleInfo = null;
			return;
		}
		m_manufacturer = (DisplayInfoManufacturer)offerID;
		ManufacBundleInfo = GetManufacBundleInfo(m_manufacturer);
	}

	public void ActivateDisplay()
	{
		if (m_DisplayRoot != null)
		{
			m_DisplayRoot.SetActive(true);
		}
		if (ManufacBundleInfo == null)
		{
			return;
		}
		if (m_ManufacturerSprite != null)
		{
			m_ManufacturerSprite.spriteName = m_manufacturer.ToString().ToLowerInvariant();
		}
		if (m_PriceLabel != null)
		{
			m_PriceLabel.text = rcObjectMgr.iapManager.GetCashCostForIAPName(ManufacBundleInfo.GetIAPName(), false);
		}
	}

	public void DeactivateDisplay()
	{
		if (m_DisplayRoot != null)
		{
			m_DisplayRoot.SetActive(false);
		}
	}
}
