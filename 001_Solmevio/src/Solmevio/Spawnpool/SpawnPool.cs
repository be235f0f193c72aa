using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Spawnpool
{
	/// <summary>
	/// A pool of instances of one prefab, spawned under the pool and despawned back into it.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		public string m_sPoolName;
		public GameObject m_pPrefab;

		private readonly List<GameObject> m_lSpawned = new List<GameObject>();
		private readonly Stack<GameObject> m_lFree = new Stack<GameObject>();

		public Object GetPrefab()
		{
			return m_pPrefab;
		}

		public T Spawn<T>() where T : Component
		{
			GameObject pObject = m_lFree.Count > 0 ? m_lFree.Pop() : Instantiate(m_pPrefab, transform);
			pObject.SetActive(true);
			m_lSpawned.Add(pObject);
			return pObject.GetComponent<T>();
		}

		public void DespawnAll()
		{
			foreach (GameObject pObject in m_lSpawned)
			{
				if (pObject == null)
					continue;

				pObject.SetActive(false);
				m_lFree.Push(pObject);
			}
			m_lSpawned.Clear();
		}
	}
}
