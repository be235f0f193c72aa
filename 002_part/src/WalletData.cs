/*
 * Holds each currency's balance and counters under the file name FileName. Load returns the stored
 * copy, or a new zeroed one when Read gives null; Save writes the file and Clear deletes it.
 */
using System;
using UnityEngine;

/// <summary>
/// Persisted wallet state: the balance and statistics of each currency.
/// </summary>
[Serializable]
public class WalletData : PersistentData
{
	public const string FileName = "RenrenorWalletData";

	[Serializable]
	public class Currency
	{
		public int Available;
		public int TotalEarned;
		public int Spent;
		public int Collected;
		public int Bought;
		public int Advertisement;
	}

	public Currency SoftCurrency = new Currency();
	public Currency HardCurrency = new Currency();

	public WalletData() : base( FileName )
	{
	}

	/// <summary>
	/// Returns a separate instance instead of filling this one, so the caller must keep the result.
	/// </summary>
	public WalletData Load()
	{
		var stData = Read< WalletData >();

		if( null == stData )
		{
			return new WalletData();
		}

		return stData;
	}

	public void Save()
	{
		Write();
	}

	public void Clear()
	{
		DeleteXML();
	}
}
