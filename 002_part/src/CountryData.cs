/*
 * Holds one country's id, name text id (NameLokakiId), medal counts per colour and rank, and
 * copies them to and from JSON through FromJsonObject and ToJsonHashtable. The constructor fills
 * every field with a default first, so a JSON payload only needs to carry the keys it wants to
 * change. Flag is never part of the JSON exchange; in the code shown it is filled only by
 * CountryMetaData.ToCountryData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.Utils.Extensions;

[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
public class CountryData : JsonObjectData
{
	//-------------------------------------------------------------------------
	public const string MEDAL_KEY_GOLD				= "gold";
	public const string MEDAL_KEY_SILVER				= "silver";
	public const string MEDAL_KEY_BRONZE				= "bronze";
	
	public const string JSON_KEY_ID                   = "id";
	public const string JSON_KEY_LOKAKI_ID            = "lokaki_id_name";
	public const string JSON_KEY_MEDALS               = "medals";
	public const string JSON_KEY_RANK                 = "rank";
	
	//-------------------------------------------------------------------------
	public CountryData()
	{
		// -1 marks the id, name text id and rank as not yet set until JSON or an object
		// initializer assigns them.
		Id = -1;
		NameLokakiId = -1;
		// The three medal keys are added up front, so ToString and FromJsonObject can index them
		// directly; if Medals is replaced with a dictionary missing one of these keys, the indexer
		// in ToString throws KeyNotFoundException.
		Medals = new Dictionary<string, int>();
		Medals.Add(MEDAL_KEY_GOLD, 0);
		Medals.Add(MEDAL_KEY_SILVER, 0);
		Medals.Add(MEDAL_KEY_BRONZE, 0);
		Rank = -1;
	}

	//-------------------------------------------------------------------------
	public int Id
	{
		get;
		set;
	}

	//-------------------------------------------------------------------------
	public int NameLokakiId
	{
		get;
		set;
	}

	//-------------------------------------------------------------------------
	public Dictionary<string, int> Medals
	{
		get;
		set;
	}
	
	//-------------------------------------------------------------------------
	public int Rank
	{
		get;
		set;
	}

	/// <summary>
	/// Not read by FromJsonObject and not written by ToJsonHashtable, so a JSON round trip does not
	/// keep it.
	/// </summary>
	public string Flag
	{
		get;
		set;
	}

	//-------------------------------------------------------------------------
	public override void FromJsonObject(JsonObjectHelper pData)
	{
		// Base parsing runs before any field here is set.
		base.FromJsonObject(pData);
		
		// Each field is overwritten only when its key is present, so a partial payload keeps
		// earlier values or the constructor defaults.
		if (pData.ContainsKey(JSON_KEY_ID))
		{
			Id = pData.GetInt(JSON_KEY_ID, -1);
		}
		
		if (pData.ContainsKey(JSON_KEY_LOKAKI_ID))
		{
			NameLokakiId = pData.GetInt(JSON_KEY_LOKAKI_ID, -1);
		}

		if (pData.ContainsKey(JSON_KEY_RANK))
		{
			Rank = pData.GetInt(JSON_KEY_RANK, -1);
		}		
		
		if (pData.ContainsKey(JSON_KEY_MEDALS))
		{
			// Medals arrive as a nested table; a colour missing from it keeps its previous count,
			// and -1 is passed as GetInt's fallback.
			JsonObjectHelper dictData = new JsonObjectHelper(pData.GetHastable(JSON_KEY_MEDALS));
			if (dictData.ContainsKey(MEDAL_KEY_GOLD))
			{
				Medals[MEDAL_KEY_GOLD] = dictData.GetInt(MEDAL_KEY_GOLD, -1);
			}
			
			if (dictData.ContainsKey(MEDAL_KEY_SILVER))
			{
				Medals[MEDAL_KEY_SILVER] = dictData.GetInt(MEDAL_KEY_SILVER, -1);
			}
			
			if (dictData.ContainsKey(MEDAL_KEY_BRONZE))
			{
				Medals[MEDAL_KEY_BRONZE] = dictData.GetInt(MEDAL_KEY_BRONZE, -1);
			}
		} // End if médals
	} // End method

	//-------------------------------------------------------------------------
	public override Hashtable ToJsonHashtable()
	{
		// The key layout matches what FromJsonObject reads, with medals turned into a nested
		// Hashtable, so feeding this table back in restores everything except Flag.
		Hashtable data = new Hashtable();
		data.Add(JSON_KEY_ID, Id);
		data.Add(JSON_KEY_LOKAKI_ID, NameLokakiId);
		data.Add(JSON_KEY_RANK, Rank);
		data.Add(JSON_KEY_MEDALS, Medals.ToHashtable());
		return data;
	}

	//-------------------------------------------------------------------------	
	public override string ToString()
	{
		string result = string.Empty;
		result += "ID [" + Id + "] ";
		result += "Rank [" + Rank + "] ";
		result += "Gold Medals [" + Medals[MEDAL_KEY_GOLD] + "]";
		result += "Silver Medals [" + Medals[MEDAL_KEY_SILVER] + "]";
		result += "Bronze Medals [" + Medals[MEDAL_KEY_BRONZE] + "]";
		return result;
	}
	
	//-------------------------------------------------------------------------
	public string DebuggerDisplay
	{
		get
		{
			// Used by the DebuggerDisplay attribute on the class; it calls Lokaki.GetText every
			// time the debugger shows the object.
			return string.Format("id = {0}, name = \"{1}\"", Id, Lokaki.GetText(NameLokakiId));
		}
	}
}
