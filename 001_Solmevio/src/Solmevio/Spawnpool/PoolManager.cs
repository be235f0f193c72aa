using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Spawnpool
{
	/// <summary>
	/// Knows every pool by name and, for pool-aware spawning, one pool per prefab.
	/// </summary>
	public class PoolManager
	{
		private static PoolManager m_pInstance;

		private readonly Dictionary<string, SpawnPool> m_dPools = new Dictionary<string, SpawnPool>();

		public static PoolManager GetInstance()
		{
			if (m_pInstance == null)
			{
				m_pInstance = new PoolManager();
			}
			return m_pInstance;
		}

		public void AddPool(SpawnPool pPool)
		{
			m_dPools[pPool.name] = pPool;
		}

		public void RemovePool(SpawnPool pPool)
		{
			SpawnPool pKnown;
			if (m_dPools.TryGetValue(pPool.name, out pKnown) && ReferenceEquals(pKnown, pPool))
			{
				m_dPools.Remove(pPool.name);
			}
		}

		public T GetPool<T>(string sName) where T : SpawnPool
		{
			SpawnPool pPool;
			if (m_dPools.TryGetValue(sName, out pPool) && pPool != null)
			{
				return pPool as T;
			}
			return null;
		}

		/// <summary>
		/// The pool of a prefab, made on first use (named after the prefab) and kept across scenes.
		/// </summary>
		public SpawnPool GetPoolForPrefab(GameObject pPrefab)
		{
			string sName = "Pool_" + pPrefab.name + "_" + pPrefab.GetInstanceID();
			SpawnPool pPool = GetPool<SpawnPool>(sName);
			if (pPool == null)
			{
				GameObject pHolder = new GameObject(sName);
				Object.DontDestroyOnLoad(pHolder);
				pPool = pHolder.AddComponent<SpawnPool>();
				pPool.SetPrefab(pPrefab);
			}
			return pPool;
		}

		/// <summary>
		/// The pool that spawned the object, or null.
		/// </summary>
		public SpawnPool FindPoolOf(GameObject pObject)
		{
			foreach (SpawnPool pPool in m_dPools.Values)
			{
				if (pPool != null && pPool.IsSpawned(pObject))
				{
					return pPool;
				}
			}
			return null;
		}
	}
}
