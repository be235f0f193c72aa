// Stand-in for Unity IAP (a billing service, not rebuilt): a configured product, its listing and its last purchase.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>True when the billing service lists the product.</summary>
        public bool availableToPurchase { get; internal set; }

        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }

        internal Product(ProductDefinition pDefinition, ProductMetadata pMetadata)
        {
            definition = pDefinition;
            metadata = pMetadata;
            availableToPurchase = pMetadata != null;
            if (metadata == null)
            {
                metadata = new ProductMetadata();
            }
        }
    }
}
