using System;
using System.Xml.Serialization;
using Solmevio.XML;
using Solmevio.Utils;
using UnityEngine;

// this class manipulate all Settings Configuration saved
// in order to access any settings configuration you just create a SettingDerivedClass.
// You can easily change his parse methods and data size. 
// Don't forget to add all settings parameters in this case derived class 
// to match with our current server pattern.

public abstract class BaseSettingsData
{
	//-------------------------------------------------------------------------   
	protected abstract string GetKeyValue(string sKey);

	//-------------------------------------------------------------------------
	protected int GetInt(string sKey, int iDefault = 0)
	{
		int iValue;
		string sKeyValue = GetKeyValue(sKey);

		// A missing key or a value that fails to parse gives iDefault.
		if (sKeyValue != null && int.TryParse(sKeyValue, out iValue))
		{
			return iValue;
		}

		return iDefault;
	}

	//-------------------------------------------------------------------------
	protected float GetFloat(string sKey, float fDefault = 0)
	{
		float fValue;
		string sKeyValue = GetKeyValue(sKey);

		// float.TryParse uses the current culture. A decimal separator that culture does not use
		// makes parsing fail and returns fDefault.
		if (sKeyValue != null && float.TryParse(sKeyValue, out fValue))
		{
			return fValue;
		}

		return fDefault;
	}

	//-------------------------------------------------------------------------
	protected string GetString(string sKey, string sDefault = "")
	{
		string sKeyValue = GetKeyValue(sKey);

		if (sKeyValue != null)
		{
			return sKeyValue;
		}

		return sDefault;
	}

	//-------------------------------------------------------------------------
	protected bool GetBool(string sKey, bool bDefault = false)
	{
		bool bValue;
		string sKeyValue = GetKeyValue(sKey);

		// Boolean.TryParse accepts "true" or "false" in any case. "1" also counts as true, while
		// "0" and anything else give bDefault.
		if (sKeyValue != null && Boolean.TryParse(sKeyValue, out bValue))
		{
			return bValue;
		}
		
		if (sKeyValue == "1")
		{
			return true;
		}
		
		return bDefault;
	}

	//-------------------------------------------------------------------------
	protected float[] GetFloatArray(string sKey, float[] vDefault = null)
	{
		string sKeyValue = GetString(sKey, null);
		
		// A missing or empty value returns vDefault, which may be null.
		if (string.IsNullOrEmpty(sKeyValue))
		{
			return vDefault;
		}

		string[] vValueArray	= sKeyValue.Split(new char[] { ',' });
		float[] vResultArray	= new float[vValueArray.Length];
		
		for (int i = 0; i < vValueArray.Length; ++i)
		{
			float fResult;
			
			// Unparsable entries become 0 and keep their slot, so "1,x,3" gives [1, 0, 3].
			if (float.TryParse(vValueArray[i], out fResult))
			{
				vResultArray[i] = fResult;
			}
			else
			{
				vResultArray[i] = 0;
			}
		}
		
		return vResultArray;
	}

	//-------------------------------------------------------------------------
	protected int[] GetIntArray(string sKey, int[] vDefault = null)
	{
		string sKeyValue = GetString(sKey, null);
		
		if (string.IsNullOrEmpty(sKeyValue))
		{
			return vDefault;
		}
		
		string[] vValueArray	= sKeyValue.Split(new char[] { ',' });
		int[] viResultArray	= new int[vValueArray.Length];
		
		for (int i = 0; i < vValueArray.Length; ++i)
		{
			int iResult;
			
			// Same rule as the float version: "4,,6" gives [4, 0, 6].
			if (int.TryParse(vValueArray[i], out iResult))
			{
				viResultArray[i] = iResult;
			}
			else
			{
				viResultArray[i] = 0;
			}
		}
		
		return viResultArray;
	}

	//-------------------------------------------------------------------------	
}
