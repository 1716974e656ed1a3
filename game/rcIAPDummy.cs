/*
 * Simulates a store backend with Unity coroutines and fixed delays instead of real transactions.
 * Init keeps the product ID list and, after 3 seconds, builds rcIAPProduct entries from
 * rcIAPManager data before reporting success through the base class. StartPurchase always returns
 * true, records the product ID and, after 2 seconds on a coroutine run by the game controller,
 * reports success with a new GUID as the transaction ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class rcIAPDummy : rcIAPBase
{    
    #region member data 

    List<string> m_productIDs = null;

    /// <summary>
    /// Holds only one ID, so a second StartPurchase inside the 2-second wait overwrites it and both
    /// pending callbacks report the second product.
    /// </summary>
    protected string m_productPurchasingID = string.Empty;

    #endregion

    public rcIAPDummy()
    {
    }

    public override void Init(List<string> zProductIDs, List<bool> zIsConsumable)
    {
        m_productIDs = zProductIDs;
        
        rcObjectMgr.iapManager.StartCoroutine(DoInit());
    }

    private IEnumerator DoInit()
    {
        yield return new WaitForSeconds(3f);
        receiveProductList();
    }

    public override bool StartPurchase(string zProductID, int zQuantity)
    {
        bool ret = true;
        m_productPurchasingID = zProductID;
        rcObjectMgr.gameController.StartCoroutine(PurchaseSuccessful(2.0F));
        return ret;
    }

    private IEnumerator PurchaseSuccessful(float wait)
    {
        yield return new WaitForSeconds(wait);
        purchaseSuccessful();
    }

    private IEnumerator PurchaseFailed(float wait)
    {
        yield return new WaitForSeconds(wait);
        purchaseFailed("ERROR");
    }

    public override void StartRestorePurchases()
    {
    }
    
    /// <summary>
    /// Rebuilds the list from scratch on each call; an ID with no entry from GetIAPByProductId gets
    /// the fallback values £1.99, 1.99 and GBP.
    /// </summary>
    protected void receiveProductList()
    {
        m_productList.Clear();
        foreach(string productID in m_productIDs)
        {
            rcIAPManager.rcIAPProductInfo iapInfo = rcObjectMgr.iapManager.GetIAPByProductId(productID);
            rcIAPProduct product = new rcIAPProduct();
            product.m_ProductID = productID;
            product.m_FormattedPrice = (iapInfo != null)?iapInfo.m_EditorCost : "£1.99";
            product.m_price = (iapInfo != null)?iapInfo.m_price : 1.99;
            product.m_currencyCode = (iapInfo != null) ? iapInfo.m_currencyCode : "GBP";
            m_productList.Add(product);
        }
        OnInitSuccessful();
    }

    protected void receiveProductListFailed(string zError)
    {
        m_productList.Clear();
        OnInitFailed(zError);
    }

    protected void purchaseSuccessful()
    {
        Guid transID = Guid.NewGuid();
        OnPurchaseSuccessful(m_productPurchasingID, transID.ToString());
    }

    protected void purchaseFailed(string zError)
    {
        OnPurchaseFailed(m_productPurchasingID, zError);
    }

    protected void purchaseCancelled(string zError)
    {
        OnPurchaseCancelled(m_productPurchasingID, zError);
    }
}
