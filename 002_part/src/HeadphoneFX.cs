/*
 * Shows the headphone mesh while enabled and matches its particles to the charged power-up's using
 * state, reading that state on enable and following each OnUsing event. A dash disables the
 * effect, and the end of the dash re-enables it only if the power-up is still enabled.
 */
using UnityEngine;

public class HeadphoneFX : ChargedPowerUpFX 
{
  public GameObject particles;
  public GameObject mesh;
  public Dash dash;

  protected override void Awake()
  {
      base.Awake();
      dash.OnEnabled += OnDashEnabled;
      dash.OnDisabled += OnDashDisabled;
  }

  protected override void OnDestroy()
  {
      base.OnDestroy();
      dash.OnEnabled -= OnDashEnabled;
      dash.OnDisabled -= OnDashDisabled;
  }

  void OnEnable () 
  {
      particles.SetActive((powerUp as ChargedPowerUp).UsingEffect);
      mesh.SetActive(true);
  }

  void OnDisable () 
  {
      if(particles)
          particles.SetActive(false);
      if(mesh)
      mesh.SetActive(false);
  }

  protected override void OnUsing(bool active)
  {
      particles.SetActive(active);
  }

  void OnDashEnabled()
  {
      this.enabled = false;
  }

  void OnDashDisabled()
  {
      this.enabled = powerUp.IsEnabled;
  }
}
