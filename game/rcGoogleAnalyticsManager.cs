/*
 * Sends analytics hits through the GoogleAnalyticsV3 component. Start opens a session, fills an
 * empty player user id from rcDeviceName.GetIDFA, and logs a session event, a cheater event when
 * flagged, and an initial screen view. Each Log method builds a single hit and sets custom
 * dimension 2 to the current UTC time formatted as "dd/MM/yyyy HH:mm:ss". Purchases take two
 * steps: LogPurchase stores the details under the transaction id, and PurchaseComplete later sends
 * event, transaction and item hits only when the purchase is verified and the player is not
 * flagged as a cheater.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcGoogleAnalyticsManager : MonoBehaviour
{
	public GoogleAnalyticsV3                googleAnalytics;

	/// <summary>
	/// Holds pending purchases, keyed by transaction id, from LogPurchase until PurchaseComplete.
	/// An entry is removed once it has been sent or rejected.
	/// </summary>
	private Dictionary<string, SavedPurchaseData> savedPurchaseDataList = new Dictionary<string, SavedPurchaseData>();

	/// <summary>
	/// Each LogPurchase overload fills either value or the cashValue/goldValue pair and leaves the
	/// other at zero. PurchaseComplete checks value != 0 to choose the label format.
	/// </summary>
	private struct SavedPurchaseData
	{
		public string productId;
		public string transactionID;
		public string action;
		public long   value;
        public long cashValue;
        public long goldValue;
        public string itemCategory;
		public long   quantity;
		public double price;
		public string currencyCode;
		public string timeStamp;
		public int    purchaseNumber;
	}	

	void Start()
	{
		googleAnalytics.StartSession();

		// The id is kept in playerSettings, so GetIDFA is only called while the stored id is null
		// or empty.
		if (string.IsNullOrEmpty(rcObjectMgr.playerSettings.googleAnalyticsUserId))
		{
			rcObjectMgr.playerSettings.googleAnalyticsUserId = rcDeviceName.GetIDFA();
		}

        // The label joins the user id and the current language with '#', for example "id#French".
        LogEvent("Session", "SessionStarted", rcObjectMgr.playerSettings.googleAnalyticsUserId + "#" + Localization.language, 0);
        
        if (rcObjectMgr.playerSettings.IsACheater)
		{
			LogEvent("IsCheater", "MarkedAsCheater", rcObjectMgr.playerSettings.googleAnalyticsUserId, 0);
		}

		googleAnalytics.SetUserIDOverride(rcObjectMgr.playerSettings.googleAnalyticsUserId);

		// Only this first screen hit carries the user id in custom dimension 1; the other hits set
		// only dimension 2.
		googleAnalytics.LogScreen(new AppViewHitBuilder()
		                          .SetScreenName("Screen_Initial")
		                          .SetCustomDimension(1, rcObjectMgr.playerSettings.googleAnalyticsUserId)
		                          .SetCustomDimension(2, System.DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss")));
	}

	public void LogEvent(string category, string action, string label, long value = 0)
	{
		googleAnalytics.LogEvent(new EventHitBuilder()
		                         .SetEventCategory(category)
		                         .SetEventAction(action)
		                         .SetEventLabel(label)
		                         .SetEventValue(value)
		                         .SetCustomDimension(2, System.DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss")));
	}

	public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
	{
		googleAnalytics.LogSocial(new SocialHitBuilder()
		                          .SetSocialNetwork(socialNetwork)
		                          .SetSocialAction(socialAction)
		                          .SetSocialTarget(socialTarget)
		                          .SetCustomDimension(2, System.DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss")));
	}

	public void LogScreen(string name)
	{
		googleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName(name).SetCustomDimension(2, System.DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss")));
	}

	public void LogException(string exceptionDescription, bool isFatal)
	{
		googleAnalytics.LogException(new ExceptionHitBuilder()
		                             .SetExceptionDescription(exceptionDescription)
		                             .SetFatal(isFatal)
		                             .SetCustomDimension(2, System.DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss")));
	}

	/// <summary>
	/// This overload is for purchases with a plain value; cash and gold are zeroed.
	/// </summary>
	public void LogPurchase(string productId, string transactionID, string action, long value,
	                        string itemCategory, long quantity, double price, string currencyCode, int purchaseNumber)
	{
        SavedPurchaseData purchase_data = new SavedPurchaseData();
        purchase_data.productId = productId;
        purchase_data.transactionID = transactionID;
        purchase_data.action = action;
        purchase_data.value = value;
        purchase_data.cashValue = 0;
        purchase_data.goldValue = 0;
        purchase_data.itemCategory = itemCategory;
        purchase_data.quantity = quantity;
        purchase_data.price = price;
        purchase_data.currencyCode = currencyCode;
        purchase_data.timeStamp = System.DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss");
        purchase_data.purchaseNumber = purchaseNumber;

        // Dictionary.Add throws if the same transactionID is logged again before PurchaseComplete
        // removes it.
        savedPurchaseDataList.Add(transactionID, purchase_data);
	}

    /// <summary>
    /// This overload zeroes value, so PurchaseComplete reports this purchase through its
    /// "_Cash_..._Gold_..." label with an event value of 0.
    /// </summary>
    public void LogPurchase(string productId, string transactionID, string action, long cashValue, long goldValue,
                            string itemCategory, long quantity, double price, string currencyCode, int purchaseNumber)
    {
        SavedPurchaseData purchase_data = new SavedPurchaseData();
        purchase_data.productId = productId;
        purchase_data.transactionID = transactionID;
        purchase_data.action = action;
        purchase_data.value = 0;
        purchase_data.cashValue = cashValue;
        purchase_data.goldValue = goldValue;
        purchase_data.itemCategory = itemCategory;
        purchase_data.quantity = quantity;
        purchase_data.price = price;
        purchase_data.currencyCode = currencyCode;
        purchase_data.timeStamp = System.DateTime.UtcNow.ToString("dd/MM/yyyy HH:mm:ss");
        purchase_data.purchaseNumber = purchaseNumber;

        savedPurchaseDataList.Add(transactionID, purchase_data);
    }

	public void PurchaseComplete(string transactionId, bool verified)
	{
		// For an unverified purchase or a flagged player, the else branch discards the pending
		// entry without sending any hit.
		if (verified && !rcObjectMgr.playerSettings.IsACheater)
		{
            SavedPurchaseData saved_purchase_data;
            if (savedPurchaseDataList.TryGetValue(transactionId, out saved_purchase_data) == true)
            {
                // A purchaseNumber of 0 adds the "_FirstPurchase" suffix to the action. For
                // example, value 0, purchaseNumber 0, action "Buy", productId "pack", cash 100 and
                // gold 5 produce the action "Buy_FirstPurchase" and the label
                // "pack_Cash_100_Gold_5".
                if (saved_purchase_data.value != 0)
                {
                    if (saved_purchase_data.purchaseNumber == 0)
                    {
                        LogEvent("RealPurchase", saved_purchase_data.action + "_FirstPurchase", saved_purchase_data.productId, saved_purchase_data.value);
                    }
                    else
                    {
                        LogEvent("RealPurchase", saved_purchase_data.action, saved_purchase_data.productId, saved_purchase_data.value);
                    }
                }
                else if (saved_purchase_data.purchaseNumber == 0)
                {
                    LogEvent("RealPurchase", saved_purchase_data.action + "_FirstPurchase", saved_purchase_data.productId + "_Cash_" + saved_purchase_data.cashValue + "_Gold_" + saved_purchase_data.goldValue, 0);
                }
                else
                {
                    LogEvent("RealPurchase", saved_purchase_data.action, saved_purchase_data.productId + "_Cash_" + saved_purchase_data.cashValue + "_Gold_" + saved_purchase_data.goldValue, 0);
                }

                // Revenue is the stored price, and tax and shipping are fixed at 0. Dimension 2
                // uses the timestamp saved by LogPurchase, not the time of completion.
                googleAnalytics.LogTransaction(new TransactionHitBuilder()
                                               .SetTransactionID(saved_purchase_data.transactionID)
                                               .SetAffiliation(saved_purchase_data.productId)
                                               .SetRevenue(saved_purchase_data.price)
                                               .SetTax(0.0)
                                               .SetShipping(0.0)
                                               .SetCurrencyCode(saved_purchase_data.currencyCode)
                                               .SetCustomDimension(2, saved_purchase_data.timeStamp));

                // The item hit shares the transaction id so it is linked to the transaction hit
                // above. The SKU is always the literal "SKU".
                googleAnalytics.LogItem(new ItemHitBuilder()
                                        .SetTransactionID(saved_purchase_data.transactionID)
                                        .SetName(saved_purchase_data.productId)
                                        .SetSKU("SKU")
                                        .SetCategory(saved_purchase_data.itemCategory)
                                        .SetPrice(saved_purchase_data.price)
                                        .SetQuantity(saved_purchase_data.quantity)
                                        .SetCurrencyCode(saved_purchase_data.currencyCode)
                                        .SetCustomDimension(2, saved_purchase_data.timeStamp));

                // The entry is removed only after the hits are sent, so a repeated call with the
                // same id finds nothing and falls into the empty else branch.
                savedPurchaseDataList.Remove(transactionId);
            }
            else
            {
                // trying to verify a purchase that we've GA'd already
            }
		}
		else
		{
            savedPurchaseDataList.Remove(transactionId);
		}
	}
}
