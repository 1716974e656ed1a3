/*
 * Drives one paint-job tile in the car customisation screen. It loads the paint preview texture,
 * anchors itself to the scroll view and shows the matching soft or premium buy button. It reports
 * selection and purchase back to its rcRTMCustomiseCar. Ownership means either bought or free, and
 * both the selection and purchase paths use that rule. The preview texture is loaded here and
 * released in OnDestroy.
 */
using System;
using UnityEngine;

public class rcRTMCustomiseButton : MonoBehaviour
{
	private int m_ID;

	private rcRTMCustomiseCar m_customiseCar;

	public UITexture normalTexture;

	private Texture2D theTexture;

	public UIButton buyButtonSoft;

	public UISprite buyButtonSoftSprite;

	public UIButton buyButtonPremium;

	public UISprite buyButtonPremiumSprite;

	public UILabel costTextSoft;

	public UILabel costTextPremium;

	public UISprite selectedSprite;

	public UISprite lockedSprite;

	private UIButton m_button;

	public bool m_Selected;

	private bool m_bought;

	private int m_cost;

	private bool m_isSoft;

	private rcVehicleFactory.eCarType m_factoryCarType;

	private string m_carName;

	private bool m_alwaysShowPrice;

	private bool m_isLocked;

	public int ID => m_ID;

	private void Awake()
	{
		m_button = GetComponent<UIButton>();
		m_button.onClick.Add(new EventDelegate(this, "ButtonPressed"));
		buyButtonSoft.onClick.Add(new EventDelegate(this, "BuyButton"));
		buyButtonPremium.onClick.Add(new EventDelegate(this, "BuyButton"));
	}

	/// <summary>
	/// A paint counts as owned when it was bought or when it costs nothing.
	/// </summary>
	public bool Owns()
	{
		if (!m_bought)
		{
			return m_cost == 0;
		}
		return true;
	}

	public void SetupButton(int zID, rcRTMCustomiseCar customiseCar, rcVehicleFactory.eCarType factoryCarType, string carName, UIScrollView scrollView, bool bought, int cost, bool isSoft, bool alwaysShowPrice, bool selected, bool locked)
	{
		m_ID = zID;
		m_customiseCar = customiseCar;
		m_bought = bought;
		m_cost = cost;
		m_isSoft = isSoft;
		m_factoryCarType = factoryCarType;
		m_carName = carName;
		m_alwaysShowPrice = alwaysShowPrice;
		m_Selected = selected;
		m_isLocked = locked;
		buyButtonSoft.tweenTarget = null;
		buyButtonPremium.tweenTarget = null;
		string carFileName = rcVehicleFactory.GetCarFileName(factoryCarType);
		// These two car types load a "_V2" variant of their texture set.
		if (factoryCarType == rcVehicleFactory.eCarType.Tier5_4 || factoryCarType == rcVehicleFactory.eCarType.Tier6_4)
		{
			carFileName += "_V2";
		}
		// Paint textures are numbered from 1, so ID 0 loads for example "HD/<car file>_1",
		// choosing HD or SD by the quality setting.
		string path = (rcQualityController.UseHDAssets ? "HD/" : "SD/") + carFileName + "_" + (m_ID + 1);
		theTexture = (Texture2D)Resources.Load(path);
		normalTexture.mainTexture = theTexture;
		normalTexture.color = Color.white;
		UIWidget tileWidget = GetComponent<UIWidget>();
		tileWidget.topAnchor.target = scrollView.panel.transform;
		tileWidget.topAnchor.Set(0.6f, -10f);
		tileWidget.bottomAnchor.target = scrollView.panel.transform;
		tileWidget.bottomAnchor.Set(0f, 10f);
		UIWidget premiumBuyWidget = buyButtonPremiumSprite.GetComponent<UIWidget>();
		premiumBuyWidget.topAnchor.target = scrollView.panel.transform;
		premiumBuyWidget.topAnchor.Set(1f, -30f);
		UIWidget softBuyWidget = buyButtonSoftSprite.GetComponent<UIWidget>();
		softBuyWidget.topAnchor.target = scrollView.panel.transform;
		softBuyWidget.topAnchor.Set(1f, -30f);
		// Only the label for the tile's own currency receives the price.
		if (isSoft)
		{
			costTextSoft.text = cost.ToString();
			costTextSoft.color = rcObjectMgr.colourPicker.m_SoftCurrencyGreen;
		}
		else
		{
			costTextPremium.text = cost.ToString();
			costTextPremium.color = rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
		}
		ShowPriceButton();
		ShowSelectedSprite();
	}

	private void ShowPriceButton()
	{
		// The buy buttons are hidden when the paint is owned or free, when the tile is unselected
		// and not set to always show its price, or when it is locked and the car is not in the
		// player's garage. Otherwise exactly one button shows, matching the currency.
		if (m_bought || m_cost == 0 || (!m_alwaysShowPrice && !m_Selected) || (m_isLocked && !rcObjectMgr.playerSettings.userGarage.Contains(m_customiseCar.Car.carID)))
		{
			buyButtonSoft.gameObject.SetActive(value: false);
			buyButtonPremium.gameObject.SetActive(value: false);
		}
		else
		{
			buyButtonSoft.gameObject.SetActive(m_isSoft);
			buyButtonPremium.gameObject.SetActive(!m_isSoft);
		}
		// The lock sprite shows when a locked, priced paint for a car outside the garage is
		// selected, and also whenever alwaysShowPrice is set.
		lockedSprite.gameObject.SetActive((m_isLocked && !rcObjectMgr.playerSettings.userGarage.Contains(m_customiseCar.Car.carID) && m_Selected && m_cost != 0) || m_alwaysShowPrice);
	}

	private void ShowSelectedSprite()
	{
		selectedSprite.gameObject.SetActive(m_Selected);
	}

	public void SetInactiveColour(bool inactive)
	{
		// Only the RGB changes, so the alpha that ButtonPressed and visibility rely on is kept.
		normalTexture.color = (inactive ? new Color(Color.gray.r, Color.gray.g, Color.gray.b, normalTexture.color.a) : new Color(Color.white.r, Color.white.g, Color.white.b, normalTexture.color.a));
	}

	public void UnSelectButton()
	{
		m_Selected = false;
		ShowPriceButton();
		ShowSelectedSprite();
	}

	public void SelectButton()
	{
		m_Selected = true;
		ShowPriceButton();
		ShowSelectedSprite();
	}

	private void ButtonPressed()
	{
		// Presses are ignored while a common popup is open or while the tile is fully transparent.
		if (!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive && normalTexture.color.a > 0f)
		{
			rcRTMCustomiseCar customiseCar = m_customiseCar;
			int zIndex = m_ID;
			bool flag = m_bought;
			if (!flag)
			{
				flag = m_cost == 0;
			}
			customiseCar.ButtonSelected(zIndex, flag);
		}
	}

	private void BuyButton()
	{
		if (rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			return;
		}
		// A purchase goes ahead only while at least one buy sprite is visible, and only if the
		// purse covers the full cost.
		if (buyButtonPremiumSprite.color.a > 0f || buyButtonSoftSprite.color.a > 0f)
		{
			if (m_isSoft)
			{
				if (ProfileManager.Instance().purseManager.PlayerSoftCurrency >= m_cost)
				{
					// The order of steps is: spend the currency, log the analytics event, hide the
					// button, notify the car screen, and only then mark the paint as bought.
					ProfileManager.Instance().purseManager.SpendSoftCurrency(m_cost, "PaintJob_" + m_factoryCarType + "-" + m_ID);
					rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", "PaintJob_Cash", "PaintJob_CarType_" + m_carName + "_Paint_" + m_ID, m_cost);
					buyButtonSoft.gameObject.SetActive(value: false);
					m_customiseCar.ButtonBought(m_ID);
					m_bought = true;
				}
			}
			else if (ProfileManager.Instance().purseManager.PlayerPremiumCurrency >= m_cost)
			{
				ProfileManager.Instance().purseManager.SpendPremiumCurrency(m_cost, "PaintJob_" + m_factoryCarType + "-" + m_ID);
				rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", "PaintJob_Gold", "PaintJob_CarType_" + m_carName + "_Paint_" + m_ID, m_cost);
				buyButtonPremium.gameObject.SetActive(value: false);
				m_customiseCar.ButtonBought(m_ID);
				m_bought = true;
			}
			// Reached without m_bought when the balance was too low, which raises the
			// failed-purchase event for the tile's currency.
			if (!m_bought)
			{
				rcObjectMgr.eventHub.FailedToBuy(rcRTMEventHub.PurchaseType.paint, m_isSoft, "Paint");
			}
		}
	}

	private void OnDestroy()
	{
		if (theTexture != null)
		{
			// Releases the texture loaded through Resources.Load in SetupButton.
			Resources.UnloadAsset(theTexture);
		}
	}
}
