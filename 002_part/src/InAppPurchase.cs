using System;
using UnityEngine;
using Solmevio.Store;

/// <summary>
/// Purchase callbacks of the older Store: buys an in-app item through the RenrenorStoreManager and reports the result.
/// </summary>
public static class InAppPurchase
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) {}
    }

    public static event Action<Exception> OnError = delegate {};
    public static event Action<InAppItem> OnPurchaseCompleted = delegate {};
    public static event Action<string> OnPurchaseCancelled = delegate {};
    public static event Action<string> OnPurchaseFailed = delegate {};

    /// <summary>
    /// Starts the purchase of the item's product; false when no store can sell it.
    /// </summary>
    public static bool Purchase(InAppItem inAppItem) {
        RenrenorStoreManager storeManager = UnityEngine.Object.FindObjectOfType<RenrenorStoreManager>();
        if (storeManager == null || !storeManager.IsProductAvailable(inAppItem.productName)) {
            OnError(new Exception("No store sells " + inAppItem.productName));
            return false;
        }

        storeManager.PurchaseProductByProductName(inAppItem.productName, 1,
            receipt => OnPurchaseCompleted(inAppItem), error => OnPurchaseFailed(error), error => OnPurchaseCancelled(error));
        return true;
    }
}
