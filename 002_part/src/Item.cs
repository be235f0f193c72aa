using UnityEngine;

/// <summary>
/// A game item sold by the older Store, paid from the wallet or, with a product name, through an in-app purchase.
/// </summary>
public class Item : MonoBehaviour
{
    public SHOP_ITEM_CURRENCY currency = SHOP_ITEM_CURRENCY.SOFT_CURRENCY;
    public int price;
    public string productName;
    public int quantity;
    public int maxQuantity;

    public Store.Status Buy() {
        if (maxQuantity > 0 && quantity >= maxQuantity) {return Store.Status.ConsumableAtMaxQuantity;}

        if (currency == SHOP_ITEM_CURRENCY.IAP) {
            return InAppPurchase.Purchase(new InAppItem(this, productName)) ? Store.Status.WaitingForInApp : Store.Status.Error;
        }

        return Wallet.UseCurrency(currency, price) ? Store.Status.BuySuccesfull : Store.Status.NotEnoughCoins;
    }

    public void Bought() {
        quantity++;
    }
}
