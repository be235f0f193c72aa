using UnityEngine;

public class ObstacleFX : MonoBehaviour
{
  public GameObject brokenParticles;
  public Vector3 brokenParticlesOffset = new Vector3(0, 0.5f, -2);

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
  }

  /// <summary>
  /// This spawns the broken particles at the obstacle's position plus an offset; the obstacle
  /// sends it when it breaks.
  /// </summary>
  void OnObstacleBroken()
  {
      Vector3 position = cachedTransform.position + brokenParticlesOffset;
      Instantiate(brokenParticles, position, brokenParticles.transform.rotation);
  }
}
