/*
 * Defines the shared contract for in-app purchase backends. Subclasses implement Init,
 * StartPurchase and StartRestorePurchases, fill the protected m_productList, and report results
 * through the protected On* methods. Those methods update the Initialised and Purchasing flags and
 * raise the matching public events, so callers subscribe to the events instead of waiting on
 * return values.
 */
using System.Collections.Generic;

public abstract class rcIAPBase
{
    #region external delegates 

    public delegate void InitSuccessfulCallback(List<rcIAPProduct> productList);

    public delegate void InitFailedCallback(string error);

    public delegate void PurchaseSuccessfulCallback(string productID, string transactionID);

    public delegate void PurchaseFailedCallback(string productID, string error);

    public delegate void PurchaseCancelledCallback(string productID, string error);

    #endregion

    protected rcIAPBase()
    {
    }

    public bool Initialised { get; protected set; }

    public bool Purchasing { get; protected set; }

    #region external events 

    public event InitSuccessfulCallback onInitSuccessful;

    public event InitFailedCallback onInitFailed;

    public event PurchaseSuccessfulCallback onPurchaseSuccessful;

    public event PurchaseFailedCallback onPurchaseFailed;

    public event PurchaseCancelledCallback onPurchaseCancelled;

    #endregion

    #region member data

    protected List<rcIAPProduct> m_productList = new List<rcIAPProduct>();

    #endregion

    /// <summary>
    /// Scans m_productList in order comparing m_ProductID with ==, returning the first match; it
    /// returns null when no ID matches or the list is still empty before init.
    /// </summary>
    public rcIAPProduct FindProduct(string zProductID)
    {
        rcIAPProduct ret = null;
        foreach(rcIAPProduct product in m_productList)
        {
            if(product.m_ProductID == zProductID)
            {
                ret = product;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Initialised is set before the event is raised, so subscribers already see true, and they
    /// receive the live m_productList rather than a copy.
    /// </summary>
    protected void OnInitSuccessful()
    {
        Initialised = true;
        if(onInitSuccessful != null)
        {
            onInitSuccessful(m_productList);
        }
    }

    protected void OnInitFailed(string zError)
    {
        Initialised = false;
        if(onInitFailed != null)
        {
            onInitFailed(zError);
        }
    }

    /// <summary>
    /// The event is raised before Purchasing is cleared, so handlers still read it as it stood
    /// during the purchase; the failed and cancelled paths keep the same order.
    /// </summary>
    protected void OnPurchaseSuccessful(string zProductID, string transactionID)
    {
        if(onPurchaseSuccessful != null)
        {
            onPurchaseSuccessful(zProductID, transactionID);
        }
        Purchasing = false;
    }

    protected void OnPurchaseFailed(string zProductID, string zError)
    {
        if(onPurchaseFailed != null)
        {
            onPurchaseFailed(zProductID, zError);
        }
        Purchasing = false;
    }

    protected void OnPurchaseCancelled(string zProductID, string zError)
    {
        if(onPurchaseCancelled != null)
        {
            onPurchaseCancelled(zProductID, zError);
        }
        Purchasing = false;
    }

    public abstract void Init(List<string> zProductIDs, List<bool> zIsConsumable);

    public abstract bool StartPurchase(string zProductID, int zQuantity);

    public abstract void StartRestorePurchases();
}
