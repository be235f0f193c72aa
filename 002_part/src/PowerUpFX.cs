using UnityEngine;

/// <summary>
/// Visual effect bound to one power-up: the component is enabled while the power-up is on, so
/// subclasses show their effect in OnEnable and hide it in OnDisable.
/// </summary>
public abstract class PowerUpFX : MonoBehaviour
{
	public PowerUpBehaviour powerUp;

	protected virtual void Awake()
	{
		powerUp.OnEnabled += OnPowerUpEnabled;
		powerUp.OnDisabled += OnPowerUpDisabled;
		enabled = powerUp.IsEnabled;
	}

	protected virtual void OnDestroy()
	{
		powerUp.OnEnabled -= OnPowerUpEnabled;
		powerUp.OnDisabled -= OnPowerUpDisabled;
	}

	void OnPowerUpEnabled()
	{
		enabled = true;
	}

	void OnPowerUpDisabled()
	{
		enabled = false;
	}
}
