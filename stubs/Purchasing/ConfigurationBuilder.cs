// Stand-in for Unity IAP (a billing service, not rebuilt): collects the products the store starts with.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_lProducts = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_lProducts.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}
