// Stand-in for the Android store (the Google Play billing service behind rcIAPBase): no billing; every purchase is cancelled unless a test sets it to pay.
using System;
using System.Collections.Generic;

/// <summary>
/// The store the game reaches through rcIAPBase. Init answers the product list at once, one
/// product for each id given; the prices are set in the store, which this stand-in does not
/// have, so they stay empty. A purchase is never paid on its own: it comes back cancelled unless
/// a test has set TestPurchasesPaid on the current store; a product that was not in the list
/// comes back failed.
/// </summary>
public class rcIAPAndroid : rcIAPBase
{
	/// <summary>The store the game made last (kept for tests).</summary>
	public static rcIAPAndroid Current { get; private set; }

	/// <summary>Set only by a test's own call: purchases count as paid. Off by default.</summary>
	public bool TestPurchasesPaid;

	public rcIAPAndroid()
	{
		Current = this;
	}

	public override void Init(List<string> zProductIDs, List<bool> zIsConsumable)
	{
		m_productList.Clear();
		foreach (string productID in zProductIDs)
		{
			rcIAPProduct product = new rcIAPProduct();
			product.m_ProductID = productID;
			product.m_FormattedPrice = string.Empty;
			product.m_currencyCode = string.Empty;
			m_productList.Add(product);
		}
		OnInitSuccessful();
	}

	public override bool StartPurchase(string zProductID, int zQuantity)
	{
		Purchasing = true;
		if (FindProduct(zProductID) == null)
		{
			OnPurchaseFailed(zProductID, "item unavailable");
		}
		else if (TestPurchasesPaid)
		{
			OnPurchaseSuccessful(zProductID, Guid.NewGuid().ToString());
		}
		else
		{
			OnPurchaseCancelled(zProductID, "cancelled");
		}
		return true;
	}

	/// <summary>
	/// Nothing was ever bought from this store, so there is nothing to restore.
	/// </summary>
	public override void StartRestorePurchases()
	{
	}
}
