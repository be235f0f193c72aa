/*
 * While enabled, shows the trail and colour changer objects; disabling hides them. A dash turns
 * the effect off, and the end of the dash turns it back on only while the power-up is still
 * enabled.
 */
using UnityEngine;

public class InvincibilityFX : PowerUpFX
{
  public PlayerMesh playerMesh;
  public GameObject trailRenderer;
  public Dash dash;
  public PingPongColor colorChanger;

  protected override void Awake()
  {
      base.Awake();

      playerMesh.OnSelectMesh += OnSelectMesh;
      dash.OnEnabled += OnDashEnabled;
      dash.OnDisabled += OnDashDisabled;
  }

  protected override void OnDestroy()
  {
      base.OnDestroy();
      playerMesh.OnSelectMesh -= OnSelectMesh;
      dash.OnEnabled -= OnDashEnabled;
      dash.OnDisabled -= OnDashDisabled;
  }

  void OnEnable()
  {
      trailRenderer.gameObject.active = true;
      colorChanger.gameObject.active = true;
  }

  void OnDisable()
  {
      if(trailRenderer)
        trailRenderer.gameObject.active = false;
      if(colorChanger)
      {
      colorChanger.gameObject.active = false;
      }
  }

  void OnSelectMesh(GameObject charMesh)
  {
      if( charMesh != null && charMesh.GetComponentInChildren<SkinnedMeshRenderer>() != null)
      {
          // The first SkinnedMeshRenderer in the selected mesh's children supplies the material. A
          // mesh without one leaves the colour changer's material unchanged.
          colorChanger.material = charMesh.GetComponentInChildren<SkinnedMeshRenderer>().material;
      }
  }

  void OnDashEnabled()
  {
      this.enabled = false;
  }

  void OnDashDisabled()
  {
      if (powerUp.IsEnabled)
      {
          this.enabled = true;
      }
  }
}
