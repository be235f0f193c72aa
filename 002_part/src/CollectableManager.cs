/*
 * Keeps the catalogue of collectables, read once from a JSON text asset, and a saved list of
 * collected ids, and copies that list onto each item's Collected flag through ApplyData. Each
 * change to the data (loading, setting, clearing, or taking data from a save) calls ApplyData
 * again, so the flags follow the ids. The catalogue is static and loads on the first read of
 * AllCollectables, which also applies the instance's current data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Patterns;

/// <summary>
/// Owns the collectables (the catalogue in Resources "GameSettings/Collectables") and which of
/// them the player has collected.
/// </summary>
public class CollectableManager : SingletonClass<CollectableManager>, IPlayerDataSave
{
	[Serializable]
	public class Data : PersistentData
	{
		public const string FileName = "RenrenorCollectableData";

		public List<int> CollectedIds = new List<int>();

		public Data() : base( FileName )
		{
		}

		public Data Load()
		{
			var stData = Read< Data >();
			return ( null == stData ) ? new Data() : stData;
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

	[Serializable]
	private class Catalogue
	{
		public List<Collectable> Items = new List<Collectable>();
	}

	public bool load = false;

	private static List<Collectable> m_lAllCollectables;
	private Data m_pData;

	public CollectableManager()
	{
	}

	public static List<Collectable> AllCollectables
	{
		get
		{
			if (m_lAllCollectables == null)
			{
				TextAsset pAsset = Resources.Load<TextAsset>("GameSettings/Collectables");
				Catalogue pCatalogue = (pAsset != null) ? JsonUtility.FromJson<Catalogue>(pAsset.text) : null;
				m_lAllCollectables = (pCatalogue != null) ? pCatalogue.Items : new List<Collectable>();
				Instance.ApplyData();
			}
			return m_lAllCollectables;
		}
	}

	public Data CollectableData
	{
		get
		{
			if (m_pData == null)
			{
				m_pData = new Data();
			}
			return m_pData;
		}
	}

	private void ApplyData()
	{
		if (m_lAllCollectables != null)
		{
			foreach (Collectable pCollectable in m_lAllCollectables)
			{
				pCollectable.Collected = CollectableData.CollectedIds.Contains(pCollectable.Id);
			}
		}
	}

	public void SetCollected(int iId)
	{
		if (!CollectableData.CollectedIds.Contains(iId))
		{
			CollectableData.CollectedIds.Add(iId);
			ApplyData();
		}
	}

	public void Load()
	{
		// Does nothing unless load is set, so the stored file is read only when asked for.
		if (!load)
		{
			return;
		}
		m_pData = CollectableData.Load();
		ApplyData();
	}

	public object Serialize()
	{
		return CollectableData;
	}

	public void LoadFromJson(object sObj)
	{
		if (sObj != null)
		{
			m_pData = (Data)sObj;
			ApplyData();
		}
	}

	public void Save()
	{
		CollectableData.Save();
	}

	public void Clear()
	{
		CollectableData.Clear();
		// Dropping the data makes CollectableData build an empty one, so ApplyData clears every
		// flag.
		m_pData = null;
		ApplyData();
	}
}
