/*
 * Spawns a particle effect each time the Battery component on the same object raises its collected
 * event, placing it at this object's position shifted by collectedParticlesOffset.
 */
using UnityEngine;

public class BatteryFX : MonoBehaviour
{
  public GameObject collectedParticles;
  public Vector3 collectedParticlesOffset = new Vector3(0, 0.5f, -2);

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
      GetComponent<Battery>().OnBatteryCollected += OnBatteryCollected;
  }

  void OnBatteryCollected()
  {
      Vector3 position = cachedTransform.position + collectedParticlesOffset;
      // The spawned copy takes the prefab's own rotation, not this object's.
      Instantiate(collectedParticles, position, collectedParticles.transform.rotation);
  }
}
