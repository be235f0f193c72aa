using System;
using UnityEngine;

/// <summary>
/// Battery pickup: announces its collection, to its effect and to the run, when the player touches
/// it.
/// </summary>
public class Battery : MonoBehaviour
{
	public event Action OnBatteryCollected;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player")) return;

		if (OnBatteryCollected != null) OnBatteryCollected();
		GameManager.BatteryCollected();
	}
}
