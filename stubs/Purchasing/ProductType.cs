// Stand-in for Unity IAP (a billing service, not rebuilt): the kind of a configured product.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }
}
