/// <summary>
/// What a shop item or a power-up level is paid with.
/// </summary>
public enum SHOP_ITEM_CURRENCY
{
	SOFT_CURRENCY,
	HARD_CURRENCY,
	ADS,
	IAP
}
