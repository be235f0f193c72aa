// Stand-in for Unity IAP (a billing service, not rebuilt): a product's listing as the billing service localises it.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; } = "";

        public string localizedDescription { get; internal set; } = "";

        public string isoCurrencyCode { get; internal set; } = "";

        public string localizedPriceString { get; internal set; } = "";

        public decimal localizedPrice { get; internal set; }
    }
}
