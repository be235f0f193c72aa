using System.Collections;
using System.Collections.Generic;

namespace Solmevio.Utils.Extensions
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// The same pairs in a Hashtable, as the JSON writer takes them.
		/// </summary>
		public static Hashtable ToHashtable<K, V>(this Dictionary<K, V> dDictionary)
		{
			Hashtable pTable = new Hashtable();
			foreach (KeyValuePair<K, V> pPair in dDictionary)
			{
				pTable[pPair.Key] = pPair.Value;
			}
			return pTable;
		}
	}
}
