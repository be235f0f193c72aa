using System;
using UnityEngine;
using Solmevio.Patterns;

/// <summary>
/// Follows the run's distance through the balance data's levels and announces each new level.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static event Action<LevelData> OnLevelUpdated;

	private static LevelManager m_pInstance;

	private int m_iCurrentLevelIdx = -1;

	public static LevelManager Instance
	{
		get
		{
			if (m_pInstance == null)
				m_pInstance = FindObjectOfType<LevelManager>();

			return m_pInstance;
		}
	}

	public int CurrentLevelIdx
	{
		get { return m_iCurrentLevelIdx; }
	}

	private void Awake()
	{
		m_pInstance = this;
		GameCycle.OnGameInit += GameCycle_OnGameInit;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= GameCycle_OnGameInit;
	}

	private void Update()
	{
		if (GameCycle.playing)
			UpdateLevel(GameManager.Distance);
	}

	private void GameCycle_OnGameInit(GameMode eMode)
	{
		m_iCurrentLevelIdx = -1;
		UpdateLevel(0);
	}

	/// <summary>
	/// The level is the last one whose MinDistance the distance has reached.
	/// </summary>
	private void UpdateLevel(int iDistance)
	{
		BalanceData pData = SingletonClass<BalanceDataManager>.Instance.BalanceData;
		if (pData == null || pData.LevelList == null)
			return;

		int iLevel = -1;
		for (int i = 0; i < pData.LevelList.Length; i++)
		{
			if (iDistance >= pData.LevelList[i].MinDistance)
				iLevel = i;
		}

		if (iLevel < 0 || iLevel == m_iCurrentLevelIdx)
			return;

		m_iCurrentLevelIdx = iLevel;
		if (OnLevelUpdated != null)
			OnLevelUpdated(pData.LevelList[iLevel]);
	}
}
