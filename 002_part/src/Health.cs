using System;
using System.Collections;
using UnityEngine;
using Solmevio.Trigger;

/// <summary>
/// The player's lives. A hit costs one; the last one, or a fall below fallDeathHeight, kills the
/// player, and the second-chance offer revives the player or ends the run. RevivePlayer gives the
/// lives back on the last platform.
/// </summary>
public class Health : MonoBehaviour
{
	public event Action<WayToDeath> OnRevived;
	public event Action<WayToDeath> OnDeath;
	public event Action OnDamage;

	public int lives = 1;
	public float fallDeathHeight = -10f;

	private int m_iLives;
	private bool m_bDead;

	public bool Dead
	{
		get { return m_bDead; }
	}

	public int Lives
	{
		get { return m_iLives; }
	}

	private void Awake()
	{
		m_iLives = lives;
		GameCycle.OnGameInit += GameCycle_OnGameInit;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= GameCycle_OnGameInit;
	}

	private void Update()
	{
		if (!m_bDead && GameCycle.playing && transform.position.y < fallDeathHeight)
		{
			GameManager.PlayerLoseFalling();
			m_iLives = 0;
			Die();
		}
	}

	public void Damage()
	{
		if (m_bDead || !GameCycle.playing)
			return;

		m_iLives--;

		if (OnDamage != null)
			OnDamage();

		GameManager.PlayerHit();

		if (m_iLives <= 0)
			Die();
	}

	public Coroutine RevivePlayer()
	{
		return StartCoroutine(Revive());
	}

	private IEnumerator Revive()
	{
		m_iLives = lives;
		m_bDead = false;

		// A player who fell is put back above the platform it was last on.
		RunnerPlayer pPlayer = GetComponent<RunnerPlayer>();
		if (pPlayer != null && pPlayer.CurrentPlatform != null && transform.position.y < fallDeathHeight)
		{
			transform.position = pPlayer.CurrentPlatform.transform.position + Vector3.up;
			pPlayer.Rigidbody.velocity = Vector3.zero;
		}

		if (OnRevived != null)
			OnRevived(WayToDeath.NoLives);

		yield return null;
	}

	private void Die()
	{
		m_bDead = true;

		if (OnDeath != null)
			OnDeath(WayToDeath.NoLives);

		GameManager.PlayerDeath();
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPlayerOnDeath);

		// The second-chance offer decides between a revive and the game over; it is made only while
		// the gameplay HUD is up.
		SecondChance pSecondChance = GetComponentInChildren<SecondChance>(true);
		if (pSecondChance != null && UIWindowManager.IsOpen<GameplayHUDWindow>())
			pSecondChance.ShowPowerupOption(m_iLives);
		else
			GameCycle.GameOver(true);
	}

	private void GameCycle_OnGameInit(GameMode eMode)
	{
		m_iLives = lives;
		m_bDead = false;
	}
}
