using System.Collections.Generic;
using UnityEngine;
using Solmevio.Spawnpool;

/// <summary>
/// Keeps the platforms of the run in x order. The platform the player has left behind is the one
/// to be destroyed; it is recycled to the end of the queue.
/// </summary>
public static class PlatformManager
{
	/// <summary>
	/// Distance behind the player after which a platform is recycled.
	/// </summary>
	public static float RecycleDistance = 30f;

	private static readonly List<PlatformPosition> m_lQueue = new List<PlatformPosition>();
	private static GameObject m_pToBeDestroyed;

	public static List<PlatformPosition> PlatformQueue
	{
		get { return m_lQueue; }
	}

	public static GameObject PlatformToBeDestroyed
	{
		get { return m_pToBeDestroyed; }
	}

	/// <summary>
	/// The platform after the one the player is on, or null at the end of the queue.
	/// </summary>
	public static PlatformPosition NextPlatform
	{
		get
		{
			RunnerPlayer pPlayer = GameManager.Player;
			float fX = pPlayer != null ? pPlayer.Transform.position.x : 0f;
			foreach (PlatformPosition pPlatform in m_lQueue)
			{
				if (pPlatform.transform.position.x > fX)
					return pPlatform;
			}
			return null;
		}
	}

	public static void Enqueue(PlatformPosition pPlatform)
	{
		if (m_lQueue.Contains(pPlatform))
			return;

		int iIndex = m_lQueue.FindIndex(p => p.transform.position.x > pPlatform.transform.position.x);
		if (iIndex < 0)
			m_lQueue.Add(pPlatform);
		else
			m_lQueue.Insert(iIndex, pPlatform);
	}

	public static void Remove(PlatformPosition pPlatform)
	{
		m_lQueue.Remove(pPlatform);
	}

	/// <summary>
	/// Moves the first platform behind the last one once the player is far enough past it.
	/// </summary>
	public static void UpdateQueue(float fPlayerX)
	{
		m_lQueue.RemoveAll(p => p == null);
		if (m_lQueue.Count < 2)
			return;

		PlatformPosition pFirst = m_lQueue[0];
		if (fPlayerX - (pFirst.transform.position.x + pFirst.m_Length) < RecycleDistance)
			return;

		PlatformPosition pLast = m_lQueue[m_lQueue.Count - 1];
		m_pToBeDestroyed = pFirst.gameObject;
		m_lQueue.RemoveAt(0);

		pFirst.transform.position = pLast.transform.position + new Vector3(pLast.m_Length, 0f, 0f);
		pFirst.gameObject.SetActive(false);
		pFirst.gameObject.SetActive(true);
		SpawnPickups(pFirst);
	}

	/// <summary>
	/// A platform brought up gets the pickup the power-ups controller names when one is due (from
	/// the scene's pool of that name), and the giver's boots once it lies past the giver's distance.
	/// </summary>
	private static void SpawnPickups(PlatformPosition pPlatform)
	{
		PowerUpsController pPowerUps = GameManager.Player.PowerUpsController;
		if (GameManager.GameJudge == null || pPowerUps == null)
			return;

		Vector3 vPosition = pPlatform.transform.position + new Vector3(pPlatform.m_Length * 0.5f, 1f, 0f);
		if (pPowerUps.ShouldSpawnPowerup(vPosition))
		{
			SpawnPool pPool = PoolManager.GetInstance().GetPool<SpawnPool>(pPowerUps.GetSpawnPowerupName(vPosition));
			if (pPool != null)
				Spawner.Spawn((GameObject)pPool.GetPrefab(), vPosition, Quaternion.identity, GameManager.Storage);
		}

		float fDistance;
		if (Object.FindObjectOfType<PowerUpsGiver>() != null && PowerUpsGiver.CanGivePowerUp(out fDistance) && GameManager.GameJudge.DistanceFrom(vPosition) >= fDistance)
			PowerUpsGiver.GivePowerUp(vPosition);
	}
}
