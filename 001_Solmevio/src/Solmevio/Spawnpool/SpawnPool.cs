using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Spawnpool
{
	/// <summary>
	/// Pool of copies of one prefab: Spawn hands out a despawned copy (or a new one) under the
	/// pool, Despawn deactivates a copy and keeps it for the next Spawn.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		[SerializeField]
		protected GameObject m_pPrefab = null;

		protected List<GameObject> m_lSpawned = new List<GameObject>();
		protected List<GameObject> m_lDespawned = new List<GameObject>();

		protected virtual void Awake()
		{
			PoolManager.GetInstance().AddPool(this);
		}

		protected virtual void OnDestroy()
		{
			PoolManager.GetInstance().RemovePool(this);
		}

		public Object GetPrefab()
		{
			return m_pPrefab;
		}

		public void SetPrefab(GameObject pPrefab)
		{
			m_pPrefab = pPrefab;
		}

		public bool IsSpawned(GameObject pObject)
		{
			return m_lSpawned.Contains(pObject);
		}

		/// <summary>
		/// Spawns a copy under the pool and returns its component of type T.
		/// </summary>
		public T Spawn<T>()
		{
			return Spawn(transform.position, transform.rotation, transform).GetComponent<T>();
		}

		public GameObject Spawn(Vector3 vPosition, Quaternion pRotation, Transform pParent)
		{
			GameObject pObject = null;
			while (pObject == null && m_lDespawned.Count > 0)
			{
				// A copy destroyed from outside while it was kept is dropped.
				pObject = m_lDespawned[m_lDespawned.Count - 1];
				m_lDespawned.RemoveAt(m_lDespawned.Count - 1);
			}
			if (pObject == null)
			{
				pObject = Object.Instantiate(m_pPrefab);
				pObject.name = m_pPrefab.name;
			}
			pObject.transform.SetParent(pParent, false);
			pObject.transform.position = vPosition;
			pObject.transform.rotation = pRotation;
			m_lSpawned.Add(pObject);
			pObject.SetActive(true);
			return pObject;
		}

		/// <summary>
		/// Takes a spawned copy back: it is deactivated and kept under the pool.
		/// </summary>
		public bool Despawn(GameObject pObject)
		{
			if (!m_lSpawned.Remove(pObject))
			{
				return false;
			}
			pObject.SetActive(false);
			pObject.transform.SetParent(transform, false);
			m_lDespawned.Add(pObject);
			return true;
		}

		public void DespawnAll()
		{
			foreach (GameObject pObject in m_lSpawned.ToArray())
			{
				if (pObject != null)
				{
					Despawn(pObject);
				}
			}
			m_lSpawned.Clear();
		}
	}
}
