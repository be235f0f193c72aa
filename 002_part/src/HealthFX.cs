/*
 * On each damage event, spawns hit particles parented to this object and enables the component,
 * which shows the colour changer for a timed window. Update counts timeToWait down and disables
 * the component once it reaches zero, which hides the changer again. Game reset and game over end
 * the window early. Mesh selection points the changer at the new character's skinned material.
 */
using UnityEngine;

public class HealthFX : MonoBehaviour
{
  public GameObject particles;
  public Vector3 particlesOffset;
  public Health health;
  public PlayerMesh playerMesh;
  public PingPongColor colorChanger;
  public float time = 2.0f;

  protected Transform _cachedTransform;

  public Transform cachedTransform 
  {
      get 
      {
          if (_cachedTransform == null) 
          {
              _cachedTransform = transform;
          }
          
          return _cachedTransform;
      }
  }

  void Awake()
  {
      GameCycle.OnGameReset += OnGameReset;
      GameCycle.OnGameOver += OnGameOver;
      playerMesh.OnSelectMesh += OnSelectMesh;
      health.OnDamage += OnHit;
  }

  void OnDestroy()
  {
      GameCycle.OnGameReset -= OnGameReset;
      GameCycle.OnGameOver -= OnGameOver;
      playerMesh.OnSelectMesh -= OnSelectMesh;
      health.OnDamage -= OnHit;
  }

  public float timeToWait;
  void Update()
  {
      timeToWait -= Time.deltaTime;
      if (timeToWait <= 0)
      {
          enabled = false;
      }
  }
  void OnEnable()
  {
      // The value is added to, not assigned: OnDisable zeroes timeToWait, so with time 2 a fresh
      // hit gives 2 seconds. A hit while the component is already enabled does not run OnEnable
      // again, so it does not extend the window.
      timeToWait += time;
      colorChanger.gameObject.active = true;
  }

  void OnDisable()
  {
      timeToWait = 0;
      if (colorChanger)
      {
          colorChanger.gameObject.active = false;
      }
  }

  void OnSelectMesh(GameObject charMesh)
  {
      if (charMesh != null && charMesh.GetComponentInChildren<SkinnedMeshRenderer>() != null)
      {
          colorChanger.material = charMesh.GetComponentInChildren<SkinnedMeshRenderer>().material;
      }
  }

  void OnGameOver()
  {
      this.enabled = false;
  }

  void OnGameReset()
  {
      this.enabled = false;
  }

  void OnHit()
  {
      Vector3 position = cachedTransform.position + particlesOffset;
      GameObject effect = Instantiate(particles, position, particles.transform.rotation);
      effect.transform.parent = cachedTransform;
      this.enabled = true;
  }
}
