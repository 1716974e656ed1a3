using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchases: the catalogue of products (m_iapProductInfo, one entry per store product
/// with the currency it gives), their prices as the store reports them, and the purchases.
/// This build has no store plug-in, so the store never answers with a product list (the prices
/// stay at the "£££" placeholder and ReceivedProductList stays false) and every purchase is
/// reported to its callback, on the next frame, as not completed. Nothing is ever awarded here.
/// </summary>
public class rcIAPManager : MonoBehaviour
{
	/// <summary>
	/// Told whether the purchase went through.
	/// </summary>
	public delegate void PurchaseFinishedCallback(bool zSuccess);

	/// <summary>
	/// One product of the catalogue. m_Name is the game's name for it, m_StoreProductName the
	/// store's product id; the currency values are what it gives, the sale values what it gives
	/// during a sale (0 outside one). m_RealCost is the price text from the store, m_EditorCost,
	/// m_price and m_currencyCode the price used when testing without a store.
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

	private PurchaseFinishedCallback m_PendingCallback;
	private string m_PendingProductID;

	/// <summary>
	/// True once the store has been reached and has answered.
	/// </summary>
	public bool Initialised { get; private set; }

	/// <summary>
	/// True once the store has sent the product list with its prices.
	/// </summary>
	public bool ReceivedProductList { get; private set; }

	private void Start()
	{
		ReInitialiseIfNecessary();
	}

	/// <summary>
	/// Asks the store again for the product list when it has not answered yet.
	/// </summary>
	public void ReInitialiseIfNecessary()
	{
		if (Initialised)
		{
			return;
		}
		Debug.Log("rcIAPManager: no store in this build, product list not available");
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
	/// Buys zQuantity of the store product zProductID. zAwardCurrency says whether the
	/// product's currency (scaled by zFactor, for offers that give more) is paid into the purse
	/// on success. With no store every purchase ends unpaid: zCallback hears false a frame later.
	/// </summary>
	public void StartPurchase(string zProductID, int zQuantity, bool zAwardCurrency, PurchaseFinishedCallback zCallback, float zFactor = 1f)
	{
		if (m_PendingCallback != null)
		{
			// One purchase at a time: the earlier one is over.
			finishPendingPurchase();
		}

		Debug.Log("rcIAPManager: no store in this build, purchase of " + zProductID + " not completed");
		m_PendingProductID = zProductID;
		m_PendingCallback = zCallback;
		StartCoroutine(failPurchase_Coroutine());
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

	private IEnumerator failPurchase_Coroutine()
	{
		yield return null;
		finishPendingPurchase();
	}

	private void finishPendingPurchase()
	{
		PurchaseFinishedCallback callback = m_PendingCallback;
		m_PendingCallback = null;
		m_PendingProductID = null;
		if (callback != null)
		{
			callback(false);
		}
	}

	#endregion
}
