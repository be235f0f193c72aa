/*
 * A lazily created singleton that looks up a SpawnPool in the scene by its m_sPoolName.
 */
using UnityEngine;

namespace Solmevio.Spawnpool
{
	/// <summary>
	/// Finds the scene's pools by name.
	/// </summary>
	public class PoolManager
	{
		private static PoolManager m_pInstance;

		public static PoolManager GetInstance()
		{
			if (m_pInstance == null)
				m_pInstance = new PoolManager();

			return m_pInstance;
		}

		public T GetPool<T>(string sName) where T : SpawnPool
		{
			// Searches the scene's active objects of type T on every call. The first match wins,
			// and null is returned when none matches.
			foreach (T pPool in Object.FindObjectsOfType<T>())
			{
				if (pPool.m_sPoolName == sName)
					return pPool;
			}
			return null;
		}
	}
}
