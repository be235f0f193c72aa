// Stand-in for Unity IAP (a billing service, not rebuilt): a delivered purchase.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product pProduct)
        {
            purchasedProduct = pProduct;
        }
    }
}
