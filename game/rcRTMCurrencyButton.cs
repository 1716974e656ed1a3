/*
 * Drives one shop tile in the currency store. It shows either a purchasable product's name, amount
 * and price, or a watch-a-video prize entry, with icons chosen for soft cash, premium gold or the
 * video prize. A click only sets the public m_Selected flag, which other code reads and clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcRTMCurrencyButton : MonoBehaviour
{
	public int m_ID;

	public UISprite m_LargeIcon;

	public UISprite m_SmallIcon;

	public bool m_IsPrizeForVideo;

	public int m_MaxGoldValue;

	public List<int> m_CashValues;

	public UILabel m_DescriptionLabel;

	public UILabel m_CostLabel;

	public UILabel m_ValueLabel;

	public UILabel m_SaleAmount;

	public UISprite m_CrossOut;

	public UISprite m_SpecialOfferIcon;

	private UIButton m_button;

	public bool m_Selected;

	public rcIAPManager.rcIAPProductInfo m_IAPProductInfo { get; private set; }

	/// <summary>
	/// The video-prize icons take precedence over the soft/premium choice; when zUseIcon is false
	/// only the large icon is hidden.
	/// </summary>
	private void setupIcons(bool zUseIcon, bool zIsSoft)
	{
		if (zUseIcon)
		{
			if (m_IsPrizeForVideo)
			{
				m_LargeIcon.spriteName = "Pause _un";
				m_SmallIcon.spriteName = "Pause _un";
			}
			else if (zIsSoft)
			{
				m_LargeIcon.spriteName = "dollar_large_green";
				m_SmallIcon.spriteName = "dollar_Vsmall_green";
			}
			else
			{
				m_LargeIcon.spriteName = "gold_bar_large";
				m_SmallIcon.spriteName = "gold_bar_Vsmall";
			}
		}
		else
		{
			m_LargeIcon.gameObject.SetActive(value: false);
		}
	}

	private void Awake()
	{
		m_button = GetComponent<UIButton>();
		// The handler is bound by method name, so renaming selectButton stops clicks from
		// registering.
		m_button.onClick.Add(new EventDelegate(this, "selectButton"));
	}

	public void SetButtonCost()
	{
		// The video prize tile clears the product info, so this leaves its cost label untouched.
		if (m_IAPProductInfo != null)
		{
			m_CostLabel.text = m_IAPProductInfo.m_RealCost.ToString();
		}
	}

	public void SetupVideoForPrizeButton(int zID)
	{
		m_DescriptionLabel.text = "Watch Video For Prize";
		m_IsPrizeForVideo = true;
		m_MaxGoldValue = 3;
		// The prize list is rebuilt on every call, so repeated setup never accumulates values.
		m_CashValues.Clear();
		m_CashValues.Add(500);
		m_CashValues.Add(1000);
		m_CashValues.Add(1500);
		m_IAPProductInfo = null;
		m_SaleAmount.gameObject.SetActive(value: false);
		m_SpecialOfferIcon.gameObject.SetActive(value: false);
		m_CrossOut.gameObject.SetActive(value: false);
		m_ValueLabel.gameObject.SetActive(value: false);
		m_CostLabel.text = string.Empty;
		setupIcons(zUseIcon: true, zIsSoft: false);
	}

	public void SetupButton(rcIAPManager.rcIAPProductInfo zInfo, int zID)
	{
		m_ID = zID;
		m_IsPrizeForVideo = false;
		m_IAPProductInfo = zInfo;
		// An ID of -1 marks a return entry: only the description is set, and the value, cost and
		// icons are left as they were.
		if (m_ID == -1)
		{
			m_DescriptionLabel.text = Localization.Get("BUY_CREDITS_RETURN");
			return;
		}
		// A positive cash value marks a soft-currency product, which gets green text and dollar
		// icons; otherwise the gold value is shown in premium yellow with gold-bar icons. For
		// example, cash 0 and gold 50 displays "50" in yellow.
		bool flag = m_IAPProductInfo.m_CurrencyCashValue > 0;
		m_DescriptionLabel.text = Localization.Get(m_IAPProductInfo.m_Name);
		m_ValueLabel.color = ((m_IAPProductInfo.m_CurrencyCashValue > 0) ? rcObjectMgr.colourPicker.m_SoftCurrencyGreen : rcObjectMgr.colourPicker.m_PremiumCurrencyYellow);
		m_SaleAmount.color = m_ValueLabel.color;
		int num = ((m_IAPProductInfo.m_CurrencyCashValue > 0) ? m_IAPProductInfo.m_CurrencyCashValue : m_IAPProductInfo.m_CurrencyGoldValue);
		m_ValueLabel.text = num.ToString();
		m_CostLabel.text = m_IAPProductInfo.m_RealCost.ToString();
		setupIcons(zUseIcon: true, flag);
	}

	private void selectButton()
	{
		m_Selected = true;
	}
}
