/*
 * Base for power-up effects that also react to a charged power-up's using state, forwarding its
 * OnUsing event to an overridable handler.
 */
using UnityEngine;

public abstract class ChargedPowerUpFX : PowerUpFX 
{
  protected override void Awake()
  {
      base.Awake();
      (powerUp as ChargedPowerUp).OnUsing += OnUsing;
  }

  protected override void OnDestroy()
  {
      base.OnDestroy();
      (powerUp as ChargedPowerUp).OnUsing -= OnUsing;
  }

  protected virtual void OnUsing(bool active)
  {
  }
}
