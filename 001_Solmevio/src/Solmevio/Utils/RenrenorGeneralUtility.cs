using System;
using System.Collections;
using System.Collections.Generic;

namespace Solmevio.Utils
{
	public static class RenrenorGeneralUtility
	{
		/// <summary>
		/// The pairs of a Hashtable in a typed dictionary, keys and values converted to K and V.
		/// </summary>
		public static Dictionary<K, V> HashtabletoDictionary<K, V>(Hashtable pTable)
		{
			Dictionary<K, V> dResult = new Dictionary<K, V>();
			foreach (DictionaryEntry pEntry in pTable)
			{
				dResult[(K)Convert.ChangeType(pEntry.Key, typeof(K))] = (V)Convert.ChangeType(pEntry.Value, typeof(V));
			}
			return dResult;
		}
	}
}
