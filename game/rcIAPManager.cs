using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchases: the catalogue of products (m_iapProductInfo, one entry per store product
/// with what it gives), their prices as the store reports them, and the purchases. The store is
/// reached only through an rcIAPBase: at start it is given the catalogue's product ids and
/// answers with the product list; a purchase it reports paid gives what the product gives and
/// saves the profile, one it reports failed or cancelled gives nothing.
/// </summary>
public class rcIAPManager : MonoBehaviour
{
	/// <summary>
	/// Told whether the purchase went through.
	/// </summary>
	public delegate void PurchaseFinishedCallback(bool zSuccess);

	/// <summary>
	/// One product of the catalogue. m_Name is the game's name for it, m_StoreProductName the
	/// store's product id; the currency values and m_Stigs are what it gives, the sale values what
	/// it gives during a sale (0 outside one). A car product gives the car whose iap_id in the Cars
	/// table names it, a bundle ("&lt;Manufacturer&gt; Car Bundle") the bundle's cars. m_RealCost,
	/// m_price and m_currencyCode are the price from the store's product list, m_EditorCost the
	/// price the editor store (rcIAPDummy) shows.
	/// </summary>
	[Serializable]
	public class rcIAPProductInfo
	{
		public string m_Name;
		public string m_StoreProductName;
		public int m_DisplayID;
		public string m_iapSprite;
		public string m_SpecialOfferName;
		public bool m_bestValue;
		public bool m_mostPopular;

		public int m_CurrencyCashValue;
		public int m_CurrencyGoldValue;
		public int m_CurrencyCashSaleValue;
		public int m_CurrencyGoldSaleValue;
		public int m_Stigs;
		public bool m_Consumable;

		public string m_RealCost = c_PriceUnknown;
		public string m_EditorCost;
		public double m_price;
		public string m_currencyCode;
	}

	/// <summary>
	/// Shown as the price until the store has reported one.
	/// </summary>
	private const string c_PriceUnknown = "£££";

	public List<rcIAPProductInfo> m_iapProductInfo = new List<rcIAPProductInfo>();

	private const string c_ZalneRenBundleName = "ZalneRen Car Bundle";

	private rcIAPBase m_Store;

	private PurchaseFinishedCallback m_PendingCallback;
	private int m_PendingQuantity;
	private bool m_PendingAwardCurrency;
	private float m_PendingFactor;

	/// <summary>
	/// True once the store has been reached and has answered.
	/// </summary>
	public bool Initialised { get; private set; }

	/// <summary>
	/// True once the store has sent the product list with its prices.
	/// </summary>
	public bool ReceivedProductList { get; private set; }

	/// <summary>
	/// The catalogue ships with the game as the table ExcelData/IAPProducts.
	/// </summary>
	private void Awake()
	{
		foreach (rcGenericDataLoader.DataCluster data in DataManager.Instance().GetDataForKey("IAPProducts").DataLoaded)
		{
			rcIAPProductInfo info = new rcIAPProductInfo();
			info.m_Name = data.GetValueForKey("name");
			info.m_StoreProductName = data.GetValueForKey("store_id");
			info.m_DisplayID = Convert.ToInt32(data.GetValueForKey("display_id"));
			info.m_CurrencyCashValue = Convert.ToInt32(data.GetValueForKey("cash"));
			info.m_CurrencyGoldValue = Convert.ToInt32(data.GetValueForKey("gold"));
			info.m_Stigs = Convert.ToInt32(data.GetValueForKey("stigs"));
			info.m_Consumable = data.GetValueForKey("consumable").Trim() == "1";
			m_iapProductInfo.Add(info);
		}

		m_Store = new rcIAPAndroid();
		m_Store.onInitSuccessful += productListReceived;
		m_Store.onPurchaseSuccessful += purchaseSuccessful;
		m_Store.onPurchaseFailed += purchaseFailed;
		m_Store.onPurchaseCancelled += purchaseFailed;
	}

	private void Start()
	{
		ReInitialiseIfNecessary();
	}

	/// <summary>
	/// Asks the store for the product list when it has not answered yet.
	/// </summary>
	public void ReInitialiseIfNecessary()
	{
		if (Initialised)
		{
			return;
		}
		List<string> productIDs = new List<string>();
		List<bool> isConsumable = new List<bool>();
		for (int i = 0; i < m_iapProductInfo.Count; i++)
		{
			productIDs.Add(m_iapProductInfo[i].m_StoreProductName);
			isConsumable.Add(m_iapProductInfo[i].m_Consumable);
		}
		m_Store.Init(productIDs, isConsumable);
	}

	private void productListReceived(List<rcIAPProduct> zProductList)
	{
		foreach (rcIAPProduct product in zProductList)
		{
			rcIAPProductInfo info = GetIAPByProductId(product.m_ProductID);
			if (info != null)
			{
				info.m_RealCost = product.m_FormattedPrice;
				info.m_price = product.m_price;
				info.m_currencyCode = product.m_currencyCode;
			}
		}
		Initialised = true;
		ReceivedProductList = true;
		Debug.Log("rcIAPManager: product list received, " + zProductList.Count + " products");
	}

	#region Catalogue

	public rcIAPProductInfo GetIAPByName(string zName)
	{
		for (int i = 0; i < m_iapProductInfo.Count; i++)
		{
			if (m_iapProductInfo[i].m_Name == zName)
			{
				return m_iapProductInfo[i];
			}
		}
		return null;
	}

	public rcIAPProductInfo GetIAPByProductId(string zProductID)
	{
		for (int i = 0; i < m_iapProductInfo.Count; i++)
		{
			if (m_iapProductInfo[i].m_StoreProductName == zProductID)
			{
				return m_iapProductInfo[i];
			}
		}
		return null;
	}

	/// <summary>
	/// For ids from outside the game (an offer's product id): the store product id, or failing
	/// that the game's name of the product.
	/// </summary>
	public rcIAPProductInfo GetIAPByID(string zID)
	{
		rcIAPProductInfo info = GetIAPByProductId(zID);
		if (info == null)
		{
			info = GetIAPByName(zID);
		}
		return info;
	}

	/// <summary>
	/// The store product of a car sold for real money: the product the Cars table names in the
	/// car's iap_id. Null when the car is not sold that way or the catalogue lacks the product.
	/// ZalneRen cars are sold the same way; the flag only tells which roster the car is from.
	/// </summary>
	public string GetProductIdForCar(int zCarID, bool zIsZalneRenCar)
	{
		if (rtmGameData.Instance == null || rtmGameData.Instance.cars == null)
		{
			return null;
		}

		rtmCar car = rtmGameData.Instance.cars.GetCarWithID(zCarID);
		if (car == null || !car.isCarIap)
		{
			return null;
		}

		rcIAPProductInfo info = GetIAPByName(car.carIapId);
		if (info == null)
		{
			info = GetIAPByProductId(car.carIapId);
		}
		return info != null ? info.m_StoreProductName : null;
	}

	/// <summary>
	/// The price text of the car's product; empty when the car has none.
	/// </summary>
	public string GetCashCostForCarId(int zCarID, bool zIsZalneRenCar)
	{
		string productID = GetProductIdForCar(zCarID, zIsZalneRenCar);
		if (string.IsNullOrEmpty(productID))
		{
			return string.Empty;
		}
		return GetCastCostForProductId(productID);
	}

	/// <summary>
	/// The price text of a store product; the placeholder while the price is not known.
	/// </summary>
	public string GetCastCostForProductId(string zProductID)
	{
		rcIAPProductInfo info = GetIAPByProductId(zProductID);
		return info != null ? info.m_RealCost : c_PriceUnknown;
	}

	public string GetCashCostForIAPName(string zName, bool zUseSalePrice)
	{
		rcIAPProductInfo info = GetIAPByName(zName);
		return info != null ? info.m_RealCost : c_PriceUnknown;
	}

	/// <summary>
	/// Ends every sale: the sale amounts go back to 0 until a new sale sets them.
	/// </summary>
	public void ClearIAPSaleAmounts()
	{
		for (int i = 0; i < m_iapProductInfo.Count; i++)
		{
			m_iapProductInfo[i].m_CurrencyCashSaleValue = 0;
			m_iapProductInfo[i].m_CurrencyGoldSaleValue = 0;
		}
	}

	#endregion

	#region Purchases

	/// <summary>
	/// Buys zQuantity of the store product zProductID. On the store's success the product's
	/// stigs and cars are given, and, when zAwardCurrency is set, its currency (the sale amount
	/// when larger and zFactor is 1, scaled by zFactor for offers that give more) is paid into the
	/// purse; the profile is saved and zCallback hears true. A failure or cancel gives nothing and
	/// zCallback hears false.
	/// </summary>
	public void StartPurchase(string zProductID, int zQuantity, bool zAwardCurrency, PurchaseFinishedCallback zCallback, float zFactor = 1f)
	{
		m_PendingQuantity = zQuantity;
		m_PendingAwardCurrency = zAwardCurrency;
		m_PendingFactor = zFactor;
		m_PendingCallback = zCallback;
		if (!m_Store.StartPurchase(zProductID, zQuantity))
		{
			purchaseFailed(zProductID, "not started");
		}
	}

	/// <summary>
	/// Buys the product the catalogue knows under the game's name zName.
	/// </summary>
	public void StartPurchaseUsingIAPName(string zName, int zQuantity, bool zAwardCurrency, PurchaseFinishedCallback zCallback)
	{
		rcIAPProductInfo info = GetIAPByName(zName);
		string productID = info != null ? info.m_StoreProductName : zName;
		StartPurchase(productID, zQuantity, zAwardCurrency, zCallback);
	}

	private void purchaseSuccessful(string zProductID, string zTransactionID)
	{
		// The store's product ids are the catalogue's, so the product is always found.
		rcIAPProductInfo info = GetIAPByProductId(zProductID);
		if (m_PendingAwardCurrency)
		{
			int cash = info.m_CurrencyCashValue;
			int gold = info.m_CurrencyGoldValue;
			if (m_PendingFactor == 1f)
			{
				cash = Mathf.Max(cash, info.m_CurrencyCashSaleValue);
				gold = Mathf.Max(gold, info.m_CurrencyGoldSaleValue);
			}
			cash = (int)(cash * m_PendingFactor) * m_PendingQuantity;
			gold = (int)(gold * m_PendingFactor) * m_PendingQuantity;
			if (cash > 0)
			{
				ProfileManager.Instance().purseManager.EarnSoftCurrency(cash, true, false);
			}
			if (gold > 0)
			{
				ProfileManager.Instance().purseManager.EarnPremiumCurrency(gold, true, false);
			}
		}
		rcObjectMgr.playerSettings.NumStigs += info.m_Stigs * m_PendingQuantity;
		foreach (rtmCar car in getCarsForProduct(info))
		{
			rtmGameData.Instance.user.SetCarIdBought(car.carID, car.userPaintJob);
		}
		ProfileManager.Instance().Save();
		finishPurchase(true);
	}

	private void purchaseFailed(string zProductID, string zError)
	{
		Debug.Log("rcIAPManager: purchase of " + zProductID + " not completed: " + zError);
		finishPurchase(false);
	}

	private void finishPurchase(bool zSuccess)
	{
		PurchaseFinishedCallback callback = m_PendingCallback;
		m_PendingCallback = null;
		if (callback != null)
		{
			callback(zSuccess);
		}
	}

	/// <summary>
	/// The cars a product gives: the car whose iap_id names it, or the cars of its bundle.
	/// </summary>
	private List<rtmCar> getCarsForProduct(rcIAPProductInfo zInfo)
	{
		List<rtmCar> cars = new List<rtmCar>();
		if (zInfo.m_Name == c_ZalneRenBundleName)
		{
			cars.AddRange(rtmCars.GetZalneRenCars());
		}
		foreach (rcManufacBundleDisplay.DisplayInfoManufacturer manufacturer in Enum.GetValues(typeof(rcManufacBundleDisplay.DisplayInfoManufacturer)))
		{
			rcManufacBundleInfo bundle = new rcManufacBundleInfo(manufacturer);
			if (bundle.GetIAPName() == zInfo.m_Name)
			{
				cars.AddRange(bundle.GetCarsForBundle());
			}
		}
		foreach (rtmCar car in rtmGameData.Instance.cars.GetCarList())
		{
			if (car.isCarIap && (car.carIapId == zInfo.m_Name || car.carIapId == zInfo.m_StoreProductName))
			{
				cars.Add(car);
			}
		}
		cars.RemoveAll(zCar => zCar == null);
		return cars;
	}

	#endregion
}
