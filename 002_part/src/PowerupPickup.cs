using UnityEngine;

/// <summary>
/// Power-up pickup spawned on a platform: the player touching it collects the power-up
/// (PowerUpsController.OnPowerupCollected) and the pickup goes back to the spawner.
/// </summary>
public class PowerupPickup : MonoBehaviour
{
	public PowerUpName powerUpName;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player")) return;

		GameManager.Player.PowerUpsController.OnPowerupCollected(powerUpName);
		Spawner.Destroy(gameObject);
	}
}
