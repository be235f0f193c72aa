// Stand-in for Unity IAP (a billing service, not rebuilt): a product as the game configured it.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductType type { get; private set; }

        internal ProductDefinition(string sId, ProductType eType)
        {
            id = sId;
            type = eType;
        }
    }
}
