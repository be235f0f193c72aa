using UnityEngine;
using Solmevio.Trigger;

/// <summary>
/// An obstacle on a platform. Touching it hurts the player, unless Invulnerability or Dash is on:
/// then the obstacle breaks (by the boots once they are collected). Passing it untouched counts as
/// an obstacle evaded. Becoming visible is announced for the tutorial hints.
/// </summary>
public class ObstacleBehaviour : MonoBehaviour
{
	private bool m_bPassed;

	private void OnEnable()
	{
		m_bPassed = false;
	}

	private void Update()
	{
		RunnerPlayer pPlayer = GameManager.Player;
		if (m_bPassed || pPlayer == null || !GameCycle.playing)
			return;

		if (pPlayer.Transform.position.x > transform.position.x)
		{
			m_bPassed = true;
			GameManager.ObstacleEvaded();
		}
	}

	private void OnBecameVisible()
	{
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnObstacleBecameVisible, this);
	}

	private void OnTriggerEnter(Collider pCol)
	{
		HitBy(pCol.gameObject);
	}

	private void OnCollisionEnter(Collision pCollision)
	{
		HitBy(pCollision.gameObject);
	}

	private void HitBy(GameObject pObject)
	{
		RunnerPlayer pPlayer = pObject.GetComponent<RunnerPlayer>();
		if (pPlayer == null || m_bPassed)
			return;

		m_bPassed = true;
		PowerUpsController pPowerUps = pPlayer.PowerUpsController;
		if (!pPowerUps.GetPowerup(PowerUpName.Invulnerability).IsEnabled && !pPowerUps.GetPowerup(PowerUpName.Dash).IsEnabled)
		{
			pPlayer.Health.Damage();
			return;
		}

		GameManager.ObstacleBroken(Profile.BootsCollected);
		SendMessage("OnObstacleBroken", null, SendMessageOptions.DontRequireReceiver);
	}
}
