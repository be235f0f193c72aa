/*
 * While enabled, shows the comet in place of the player mesh; disabling restores the mesh.
 */
using UnityEngine;

public class DashFX : PowerUpFX
{
  public GameObject comet;
  public PlayerMesh playerMesh;

  void OnEnable()
  {
      comet.SetActive(true);
      playerMesh.Visible = false;
  }

  void OnDisable()
  {
      comet.SetActive(false);
      playerMesh.Visible = true;
  }
}
