/// <summary>
/// Currency a shop item or power-up level is priced in; also a reward type.
/// </summary>
public enum SHOP_ITEM_CURRENCY
{
    SOFT_CURRENCY,
    HARD_CURRENCY,
    ADS,
    IAP
}
