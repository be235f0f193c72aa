// Stand-in for Unity IAP (a billing service, not rebuilt): the products the store was initialised with.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> m_lProducts;

        internal ProductCollection(List<Product> lProducts)
        {
            m_lProducts = lProducts;
        }

        public Product[] all
        {
            get { return m_lProducts.ToArray(); }
        }

        public Product WithID(string id)
        {
            return m_lProducts.Find(p => p.definition.id == id);
        }
    }
}
