/*
 * Stores bools as the ints 1 and 0 and longs as decimal text, because PlayerPrefs keeps neither
 * type itself.
 */
using UnityEngine;

namespace Solmevio.Utils.UnityPrefs
{
	/// <summary>
	/// PlayerPrefs for bool and long values.
	/// </summary>
	public static class PlayerPrefsX
	{
		public static bool GetBool(string sKey, bool bDefault)
		{
			return PlayerPrefs.HasKey(sKey) ? PlayerPrefs.GetInt(sKey) != 0 : bDefault;
		}

		public static void SetBool(string sKey, bool bValue)
		{
			PlayerPrefs.SetInt(sKey, bValue ? 1 : 0);
		}

		public static long GetLong(string sKey)
		{
			long iValue;
			// A missing key reads as "0", and text that does not parse also gives 0.
			return long.TryParse(PlayerPrefs.GetString(sKey, "0"), out iValue) ? iValue : 0L;
		}

		public static void SetLong(string sKey, long iValue)
		{
			PlayerPrefs.SetString(sKey, iValue.ToString());
		}
	}
}
