using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns objects from prefabs and takes them back: a destroyed object is kept inactive and handed
/// out again by the next spawn of the same prefab.
/// </summary>
public static class Spawner
{
	private static readonly Dictionary<GameObject, Stack<GameObject>> m_dFree = new Dictionary<GameObject, Stack<GameObject>>();
	private static readonly Dictionary<GameObject, GameObject> m_dPrefabOf = new Dictionary<GameObject, GameObject>();

	public static GameObject Spawn(GameObject pPrefab, Vector3 vPosition, Quaternion qRotation, Transform pParent)
	{
		Stack<GameObject> lFree;
		GameObject pObject = null;
		if (m_dFree.TryGetValue(pPrefab, out lFree))
		{
			while (pObject == null && lFree.Count > 0)
				pObject = lFree.Pop();
		}
		if (pObject == null)
		{
			pObject = Object.Instantiate(pPrefab);
			m_dPrefabOf[pObject] = pPrefab;
		}

		pObject.transform.SetParent(pParent);
		pObject.transform.position = vPosition;
		pObject.transform.rotation = qRotation;
		pObject.SetActive(true);
		return pObject;
	}

	/// <summary>
	/// An object spawned here goes back to its prefab's free list; any other is destroyed.
	/// </summary>
	public static void Destroy(GameObject pObject)
	{
		GameObject pPrefab;
		if (!m_dPrefabOf.TryGetValue(pObject, out pPrefab))
		{
			Object.Destroy(pObject);
			return;
		}

		pObject.SetActive(false);
		Stack<GameObject> lFree;
		if (!m_dFree.TryGetValue(pPrefab, out lFree))
			m_dFree[pPrefab] = lFree = new Stack<GameObject>();
		lFree.Push(pObject);
	}
}
