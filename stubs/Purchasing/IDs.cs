// Stand-in for Unity IAP (a billing service, not rebuilt): a product's identifier on each named store.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_dIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string sStore in stores)
            {
                m_dIds[sStore] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_dIds.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
