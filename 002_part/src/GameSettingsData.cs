/*
 * Typed getters for server-defined game settings, each reading one key through the
 * BaseSettingsData helpers and falling back to a fixed default when the key is missing or cannot
 * be parsed. Every lookup goes through GetKeyValue to the ServerDefs file, so values are read
 * again on each call, with no caching here. Some getters do extra parsing: GetStoreUrl reads a
 * per-platform JSON map, and the push getters split lists on the character returned by
 * GetPushSeparator.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using Solmevio.XML;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.Utils;

public class GameSettingsData : BaseSettingsData
{
	//---------------------------------------------------------------------
	public GameSettingsData()
	{
	}

	//-------------------------------------------------------------------------	
	protected override string GetKeyValue(string sKey)
	{
		// Single source for every getter in this class; all keys are looked up in the ServerDefs
		// definitions.
		return GameDataReaderUtility.GetDefsValue( GameDataDownloader.FILES.ServerDefs , sKey );
	}

	//---------------------------------------------------------------------
	public bool IsLocalCacheEnabled()
	{
		// Only the integer 1 enables the flag; 0, any other number, a missing key or unparseable
		// text all give false. The same rule applies to the other Is... getters below.
		return GetInt("LocalCacheEnabled", 0) == 1;
	}

	//---------------------------------------------------------------------
	public bool IsSubscriptionExpireDateMandatory()
	{
		return GetInt("SubscriptionExpireDateMandatory", 0) == 1;
	}

	//---------------------------------------------------------------------
	public string GetBundlesBaseURL()
	{
		return GetString("QuizBundlesBaseURL", string.Empty);
	}

	//---------------------------------------------------------------------
	public string GetStoreUrl()
	{
		string sJsonValue = GetString("StoreUrl", string.Empty);
		
		// Turns single quotes into double quotes so a value such as {'Android':'url'} parses as
		// JSON; an apostrophe inside a URL is converted too.
		sJsonValue = sJsonValue.Replace('\'','"');

		JsonObjectHelper pJsonHelper = new JsonObjectHelper(sJsonValue);

		if(pJsonHelper.IsInitialized())
		{
			// The key is the RuntimePlatform name, for example "Android"; when that key is absent,
			// null is passed as GetString's fallback, while an unparseable value makes the method
			// return an empty string instead.
			return pJsonHelper.GetString(Application.platform.ToString(),null);
		}

		return string.Empty;
	}

	//---------------------------------------------------------------------
	public bool IsClientLogEnabled()
	{
		return GetInt("ClientLogEnabled", 0) == 1;
	}
	
	//---------------------------------------------------------------------
	public SHOP_ITEM_CURRENCY GetBuySubscriptionMode()
	{
		string sValue = GetString("BuySubscriptionMode", SHOP_ITEM_CURRENCY.IAP.ToString());
		// Enum.Parse is case-sensitive and throws ArgumentException on a name that is not a
		// SHOP_ITEM_CURRENCY member; only a missing key falls back to IAP.
		SHOP_ITEM_CURRENCY eSubScriptionType = (SHOP_ITEM_CURRENCY)System.Enum.Parse(typeof(SHOP_ITEM_CURRENCY),sValue);
		return eSubScriptionType;
	}
	
	//---------------------------------------------------------------------
	public bool IsRequestEncodeEnabled()
	{
		int iValue = GetInt("EncodeStatus", 0);
		
		return iValue == 1;
	}
	
	//---------------------------------------------------------------------
	public int GetMinEncodeSize()
	{
		// 30 applies only when the key is missing or not an integer.
		return GetInt("MinEncodeSize", 30);
	}
	
	//---------------------------------------------------------------------
	public string GetFlagsUrl()
	{
		return GetString("FlagsUrl", string.Empty);
	}
	
	//---------------------------------------------------------------------
	public float GetGameplayHUDLineVisibleDistance()
	{
		return GetFloat("GameplayHUDLineVisibleDistance", 200f);
	}
	
	//---------------------------------------------------------------------
	public float GetGameplayHUDPlayerPivot()
	{
		return GetFloat("GameplayHUDPlayerPivot", 0.25f);
	}
	
	//---------------------------------------------------------------------
	public float GetSelectPowerupTime()
	{
		return GetFloat("SelectPowerupTime", 3);
	}
	
	//---------------------------------------------------------------------
	public float GetTutorialMinWaitAfterText()
	{
		return GetFloat("TutorialMinWaitAfterText", 0f);
	}
	
	//---------------------------------------------------------------------
	public int[] GetRankingGlobalSteps()
	{
		// The setting is a comma-separated list, so "20,5" gives {20,5}; each part that fails to
		// parse becomes 0, and an empty or missing value gives {15,10}.
		return GetIntArray("RankingGlobalSteps", new int[]{15,10});
	}
	
	//---------------------------------------------------------------------
	public string GetAppLinkUrl()
	{
		return GetString("AppLinkUrl", string.Empty);
	}
	
	//---------------------------------------------------------------------
	public string GetAppImageUrl()
	{
		return GetString("AppImageUrl", string.Empty);
	}

	//---------------------------------------------------------------------
	public float GetRepeatableMissionRate()
	{
		return GetFloat("RepeatableMissionRate", 0.25f);
	}
	
	//---------------------------------------------------------------------
	public string GetCollectableLockedSprite()
	{
		return GetString("LockedSprite", "sprite-icon-locked");
	}
	
	//---------------------------------------------------------------------
	public string GetCollectableUnlockedSprite()
	{
		return GetString("UnlockedSprite", "sprite-icon-checkin");
	}
	
	//---------------------------------------------------------------------
	public float[] GetConversionRangeSoftValue()
	{
		// Returns null, not an empty array, when the key is missing or empty; this applies to both
		// conversion getters.
		return GetFloatArray("ConversionRangeSoftValue");
	}
	
	//---------------------------------------------------------------------
	public float[] GetConversionRangeHardValue()
	{
		return GetFloatArray("ConversionRangeHardValue");
	}
	
	//---------------------------------------------------------------------
	public int GetStartGems()
	{
		return GetInt("StartGems", 0);
	}
	
	//---------------------------------------------------------------------
	public int GetStartCoins()
	{
		return GetInt("StartCoins", 0);
	}
	
	//---------------------------------------------------------------------
	public string GetPNAddress()
	{
		return GetString("PNAddress", string.Empty);
	}
	
	//---------------------------------------------------------------------
	public char GetPushSeparator()
	{
		char res = '\0';
		// char.TryParse succeeds only on a string of exactly one character; an empty or longer
		// value leaves res as '\0'.
		char.TryParse(GetString("PushSeparator", string.Empty), out res);
		return res;
	}
	
	//---------------------------------------------------------------------
	public string[] GetPushMessagesContents()
	{
		string data = GetString("PushMessagesContent", string.Empty);
		if (!string.IsNullOrEmpty(data))
		{
			// When no separator is configured, the split is on '\0', so the whole value normally
			// stays one element. With "|" as separator, "12|15" gives text ids 12 and 15.
			string[] textIDs = data.Split(GetPushSeparator());
			
			string[] res = new string[textIDs.Length];
			
			for(int i = 0; i < res.Length; ++i)
			{
				int id = -1;
				// On failure int.TryParse sets id to 0, so Lokaki.GetText is called with 0, not
				// -1.
				int.TryParse(textIDs[i], out id);
				res[i] = Lokaki.GetText(id);
			}
			return res;
		}
		else
		{
			return new string[0];
		}
	}
	
	//---------------------------------------------------------------------
	public long[] GetPushMessagesTime()
	{
		string data = GetString("PushMessagesTime", string.Empty);
		if (!string.IsNullOrEmpty(data))
		{
			string[] timeData = data.Split(GetPushSeparator());
			
			long[] res = new long[timeData.Length];
			
			for(int i = 0; i < res.Length; ++i)
			{
				long time = 0;
				// An entry that does not parse as a long becomes 0; entries line up by index with
				// GetPushMessagesContents when both use the same separator.
				long.TryParse(timeData[i], out time);
				res[i] = time;
			}
			return res;
		}
		else
		{
			return new long[0];
		}
	}
	
	//---------------------------------------------------------------------
	public string GetLongestDistanceId()
	{
		return GetString("LongestDistanceAndroid", string.Empty);
	}
	
	//---------------------------------------------------------------------
	public string GetLongestTotalDistanceId()
	{
		return GetString("LongestTotalDistanceAndroid", string.Empty);
	}
	
	//---------------------------------------------------------------------
	public string GetAppListRequestCooldownTime()
	{
		// Returned as raw text; callers must parse it, and "0" is the default.
		return GetString("AppListRequestCooldownTime", "0");
	}
}
