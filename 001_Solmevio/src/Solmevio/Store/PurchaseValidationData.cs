namespace Solmevio.Store
{
    using System.Collections;
    using System.Collections.Generic;
    using Solmevio.JSON;

    /// <summary>
    /// The locally saved data of one purchase awaiting server validation: values under the keys that the
    /// stores name (the <c>[ValidationDataKey]</c> constants and their own).
    /// </summary>
    public class PurchaseValidationData : JsonObjectData
    {
        private Dictionary<string, string> m_dData = new Dictionary<string, string>();

        public PurchaseValidationData()
        {
        }

        /// <summary>
        /// The type of the store that sold the purchase.
        /// </summary>
        public string SellerStoreType
        {
            get
            {
                return this[RenrenorBaseStore.SAVE_STORE_TYPE];
            }
        }

        public string ProductIdentifier
        {
            get
            {
                return this[RenrenorBaseStore.SAVE_PRODUCT_IDENTIFIER];
            }
        }

        /// <summary>
        /// The value saved under the key; a key that was never saved throws.
        /// </summary>
        public string this[string sKey]
        {
            get
            {
                return m_dData[sKey];
            }
        }

        public void Add(string sKey, string sValue)
        {
            m_dData[sKey] = sValue;
        }

        public override void FromJsonObject(JsonObjectHelper pData)
        {
            foreach (DictionaryEntry pEntry in pData.ToHashtable())
            {
                m_dData[pEntry.Key.ToString()] = pEntry.Value == null ? null : pEntry.Value.ToString();
            }
        }

        public override Hashtable ToJsonHashtable()
        {
            Hashtable pTable = base.ToJsonHashtable();
            foreach (KeyValuePair<string, string> pPair in m_dData)
            {
                pTable[pPair.Key] = pPair.Value;
            }

            return pTable;
        }

        /// <summary>
        /// Two purchases are the same when they hold the same keys with the same values.
        /// </summary>
        public override bool Equals(object pOther)
        {
            PurchaseValidationData pData = pOther as PurchaseValidationData;
            if (pData == null || pData.m_dData.Count != m_dData.Count)
            {
                return false;
            }

            foreach (KeyValuePair<string, string> pPair in m_dData)
            {
                string sValue;
                if (!pData.m_dData.TryGetValue(pPair.Key, out sValue) || sValue != pPair.Value)
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            int iHash = 0;
            foreach (KeyValuePair<string, string> pPair in m_dData)
            {
                iHash ^= pPair.Key.GetHashCode() ^ (pPair.Value == null ? 0 : pPair.Value.GetHashCode());
            }

            return iHash;
        }

        public override string ToString()
        {
            List<string> lPairs = new List<string>();
            foreach (KeyValuePair<string, string> pPair in m_dData)
            {
                lPairs.Add(pPair.Key + "=" + pPair.Value);
            }

            return "{" + string.Join(", ", lPairs.ToArray()) + "}";
        }
    }
}
