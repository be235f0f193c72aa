using Solmevio.Spawnpool;
using UnityEngine;

/// <summary>
/// Pool-aware spawning: copies come from the prefab's pool and go back to it when destroyed;
/// objects that no pool spawned are destroyed as usual.
/// </summary>
public static class Spawner
{
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
	{
		return PoolManager.GetInstance().GetPoolForPrefab(prefab).Spawn(position, rotation, parent);
	}

	public static void Destroy(GameObject obj)
	{
		SpawnPool pPool = PoolManager.GetInstance().FindPoolOf(obj);
		if (pPool != null)
		{
			pPool.Despawn(obj);
		}
		else
		{
			Object.Destroy(obj);
		}
	}
}
