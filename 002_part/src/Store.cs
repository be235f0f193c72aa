/*
 * Handles item purchases and announces bought items. BuyItem settles a purchase on the spot, while
 * in-app store results arrive through the InAppPurchase events this component subscribes to in
 * Awake. Both paths end by calling Bought on the item and raising OnItemBought.
 */
using System;
using Solmevio.Trigger;
using UnityEngine;

public class Store : MonoBehaviour {
	private static Store _instance;
    private static Store Instance {
        get {
            if (_instance == null) { _instance = (Store)FindObjectOfType(typeof(Store));}
            return _instance;
        }
    }
    public enum Status {BuySuccesfull=0, NotEnoughCoins, UpgradeAtMaxLevel, ConsumableAtMaxQuantity, WaitingForInApp, Error}
	
    /// <summary>
    /// Initialized with an empty delegate, so it can be raised without checking for subscribers.
    /// </summary>
    public static event Action<Item> OnItemBought = delegate {};
	
	void Awake() {
		InAppPurchase.OnError += OnError;
		InAppPurchase.OnPurchaseCompleted += OnPurchaseCompleted;
		InAppPurchase.OnPurchaseCancelled += OnPuchaseCancelled;
		InAppPurchase.OnPurchaseFailed += OnPuchaseFailed;
	}
	//-------------------------------------------------
	void OnDestroy() {
		// Unsubscribing here keeps the static purchase events from calling into a destroyed
		// component.
		InAppPurchase.OnError -= OnError;
		InAppPurchase.OnPurchaseCompleted -= OnPurchaseCompleted;
		InAppPurchase.OnPurchaseCancelled -= OnPuchaseCancelled;
		InAppPurchase.OnPurchaseFailed -= OnPuchaseFailed;
    }
    //-------------------------------------------------
	void OnPurchaseCompleted(InAppItem inAppItem) {
        Item item = inAppItem.Parent;
        // Completed in-app items without a parent Item are ignored.
        if (!item) {return;}

        item.Bought();
        OnItemBought(item);
    }
	//-------------------------------------------------
	void OnPuchaseCancelled(string error) {
        Debug.Log("Purchase Cancelled "+error);
    }
	//-------------------------------------------------
	void OnPuchaseFailed(string error) {
        Debug.Log("Purchase Failed "+error);
    }
	//-------------------------------------------------
    void OnError(InAppPurchase.Exception e) {
        Debug.Log("Error "+e.ToString());
    }
	//-------------------------------------------------
	public static Status BuyItem(Item item) {
        // Returns Error when no Store exists in the scene, without calling Buy on the item.
        if (Instance == null) {return Status.Error;}

        // Only BuySuccesfull finalizes the purchase; every other status is only returned to the
        // caller.
        Status status = item.Buy();
        if (status == Status.BuySuccesfull) {
            item.Bought();
            OnItemBought(item);
        }

        return status;
	}
}
