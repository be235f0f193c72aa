/*
 * Shows the left and right boot meshes when this component is enabled, and hides them on game
 * reset and while a dash runs. When a dash ends, they come back only if the power-up is still
 * enabled.
 */
using UnityEngine;

public class BootsFX : ChargedPowerUpFX 
{
  public GameObject leftMesh;
  public GameObject rightMesh;
  public Dash dash;

  protected override void Awake()
  {
      base.Awake();
      GameCycle.OnGameReset += OnGameReset;
      dash.OnEnabled += OnDashEnabled;
      dash.OnDisabled += OnDashDisabled;
  }

  protected override void OnDestroy()
  {
      base.OnDestroy();
      GameCycle.OnGameReset -= OnGameReset;
      dash.OnEnabled -= OnDashEnabled;
      dash.OnDisabled -= OnDashDisabled;
  }

  void OnEnable()
  {
      ChangeState(true);
  }
		
  void OnGameReset()
  {
      ChangeState(false);
  }

  protected override void OnUsing(bool active)
  {
  }

  void OnDashEnabled()
  {
      ChangeState(false);
  }

  void OnDashDisabled()
  {
      // Without this check, a dash that ends after the boots power-up has expired would bring the
      // meshes back.
      if (powerUp.IsEnabled)
      {
          ChangeState(true);
      }
  }

  void ChangeState(bool enable)
  {
      leftMesh.SetActive(enable);
      rightMesh.SetActive(enable);
  }
}
