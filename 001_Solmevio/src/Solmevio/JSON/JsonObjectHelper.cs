using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Solmevio.JSON
{
	/// <summary>
	/// Wraps a parsed JSON value (a Hashtable for an object, an ArrayList for an array) and reads
	/// typed values from it by key; a missing or unreadable value gives the default.
	/// </summary>
	public class JsonObjectHelper
	{
		private readonly object m_pRoot;

		public JsonObjectHelper(string sJson)
		{
			m_pRoot = MiniJSON.JsonDecode(sJson);
		}

		public JsonObjectHelper(Hashtable pTable)
		{
			m_pRoot = pTable;
		}

		public JsonObjectHelper(object pObject)
		{
			m_pRoot = (pObject is string) ? MiniJSON.JsonDecode((string)pObject) : pObject;
		}

		/// <summary>
		/// True when the JSON parsed to an object or an array.
		/// </summary>
		public bool IsInitialized()
		{
			return m_pRoot is Hashtable || m_pRoot is ArrayList;
		}

		public bool ContainsKey(string sKey)
		{
			Hashtable pTable = m_pRoot as Hashtable;
			return pTable != null && sKey != null && pTable.ContainsKey(sKey);
		}

		private object GetValue(string sKey)
		{
			return ContainsKey(sKey) ? ((Hashtable)m_pRoot)[sKey] : null;
		}

		public int GetInt(string sKey, int iDefault)
		{
			long lValue;
			return TryGetLong(GetValue(sKey), out lValue) ? (int)lValue : iDefault;
		}

		public long GetLong(string sKey, long lDefault)
		{
			long lValue;
			return TryGetLong(GetValue(sKey), out lValue) ? lValue : lDefault;
		}

		public string GetString(string sKey, string sDefault)
		{
			object pValue = GetValue(sKey);
			if (pValue == null)
			{
				return sDefault;
			}
			if (pValue is Hashtable || pValue is ArrayList)
			{
				return MiniJSON.JsonEncode(pValue);
			}
			return Convert.ToString(pValue, CultureInfo.InvariantCulture);
		}

		public string GetString(string sKey)
		{
			return GetString(sKey, null);
		}

		/// <summary>
		/// True for a JSON true, a non-zero number or the text "true"/"1".
		/// </summary>
		public bool GetBool(string sKey)
		{
			object pValue = GetValue(sKey);
			if (pValue is bool)
			{
				return (bool)pValue;
			}
			long lValue;
			if (TryGetLong(pValue, out lValue))
			{
				return lValue != 0;
			}
			return pValue is string && string.Equals((string)pValue, "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A Unix time in seconds, as UTC; the epoch when the value is missing.
		/// </summary>
		public DateTime GetDateUnix(string sKey)
		{
			return DateTimeOffset.FromUnixTimeSeconds(GetLong(sKey, 0)).UtcDateTime;
		}

		public Hashtable GetHastable(string sKey)
		{
			return GetValue(sKey) as Hashtable;
		}

		public Hashtable ToHashtable()
		{
			return m_pRoot as Hashtable;
		}

		/// <summary>
		/// The array under the key, or the root array when the key is null.
		/// </summary>
		public ArrayList ToArray(string sKey)
		{
			return (sKey == null ? m_pRoot : GetValue(sKey)) as ArrayList;
		}

		public ArrayList ToArray()
		{
			return ToArray(null);
		}

		private static bool TryGetLong(object pValue, out long lValue)
		{
			lValue = 0;
			if (pValue is long || pValue is int || pValue is short || pValue is byte)
			{
				lValue = Convert.ToInt64(pValue);
				return true;
			}
			if (pValue is double || pValue is float || pValue is decimal)
			{
				lValue = (long)Convert.ToDouble(pValue);
				return true;
			}
			if (pValue is bool)
			{
				lValue = (bool)pValue ? 1 : 0;
				return true;
			}
			double dValue;
			if (pValue is string && double.TryParse((string)pValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
			{
				lValue = (long)dValue;
				return true;
			}
			return false;
		}

		#region Arrays of data objects

		public static T[] ParseJsonArray<T>(JsonObjectHelper pJson) where T : JsonObjectData
		{
			return ParseJsonArray<T>(pJson != null ? pJson.ToArray() : null);
		}

		public static T[] ParseJsonArray<T>(string sJson) where T : JsonObjectData
		{
			return ParseJsonArray<T>(new JsonObjectHelper(sJson));
		}

		/// <summary>
		/// One T a JSON object of the list, each filled through FromJsonObject; empty for no list.
		/// </summary>
		public static T[] ParseJsonArray<T>(ArrayList lObjects) where T : JsonObjectData
		{
			List<T> lResult = new List<T>();
			if (lObjects != null)
			{
				foreach (object pObject in lObjects)
				{
					T pItem = Activator.CreateInstance<T>();
					pItem.FromJsonObject(new JsonObjectHelper(pObject));
					lResult.Add(pItem);
				}
			}
			return lResult.ToArray();
		}

		public static string EncodeJsonArray<T>(T[] vItems) where T : JsonObjectData
		{
			ArrayList lList = new ArrayList();
			if (vItems != null)
			{
				foreach (T pItem in vItems)
				{
					lList.Add(pItem.ToJsonHashtable());
				}
			}
			return MiniJSON.JsonEncode(lList);
		}

		#endregion
	}
}
