using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Solmevio.Utils
{
	public static class RenrenorGeneralUtility
	{
		/// <summary>
		/// The enum value named by the text (letter case ignored), or the default when none is.
		/// </summary>
		public static T ConvertEnum<T>(string sValue, T pDefault) where T : struct
		{
			T pResult;
			if (!string.IsNullOrEmpty(sValue) && Enum.TryParse<T>(sValue, true, out pResult) && Enum.IsDefined(typeof(T), pResult))
			{
				return pResult;
			}
			return pDefault;
		}

		public static Dictionary<K, V> HashtabletoDictionary<K, V>(Hashtable pTable)
		{
			Dictionary<K, V> dResult = new Dictionary<K, V>();
			if (pTable != null)
			{
				foreach (DictionaryEntry pEntry in pTable)
				{
					dResult[(K)pEntry.Key] = (V)pEntry.Value;
				}
			}
			return dResult;
		}

		/// <summary>
		/// 1234567 becomes "1,234,567".
		/// </summary>
		public static string ThousandFormat(int iValue)
		{
			return iValue.ToString("#,0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Lower-case hexadecimal MD5 of the UTF-8 text.
		/// </summary>
		public static string ToMD5(string sText)
		{
			byte[] vHash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(sText));
			return Convert.ToHexString(vHash).ToLowerInvariant();
		}

		/// <summary>
		/// Whole seconds since 1970-01-01 UTC.
		/// </summary>
		public static long ToUnixDate(DateTime pDate)
		{
			return new DateTimeOffset(pDate.ToUniversalTime()).ToUnixTimeSeconds();
		}
	}
}
