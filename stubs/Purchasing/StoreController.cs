// Stand-in for Unity IAP (a billing service, not rebuilt): the started store, which forwards purchases to the service.
namespace UnityEngine.Purchasing
{
    internal class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener m_pListener;
        private readonly ProductCollection m_pProducts;

        internal StoreController(IStoreListener pListener, ProductCollection pProducts)
        {
            m_pListener = pListener;
            m_pProducts = pProducts;
        }

        public ProductCollection products
        {
            get { return m_pProducts; }
        }

        public void InitiatePurchase(Product product)
        {
            UnityPurchasing.Purchase(m_pListener, product);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            UnityPurchasing.Confirm(product);
        }
    }
}
