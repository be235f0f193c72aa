/*
 * Records that a second jump happened and, on the next grounding, spawns a landing particle effect
 * parented to this object, destroyed after time seconds. A landing without a double jump before it
 * spawns nothing.
 */
using UnityEngine;

public class DoubleJumpFX : MonoBehaviour
{
  public MoveController moveController;
  public GameObject particles;
  public Vector3 particlesOffset;
  public float time = 2.0f;
  private bool onDoubleJump = false;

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
      moveController.OnJumpAgain += OnJumpAgain;
      GameManager.OnPlayerGrounded += OnPlayerGrounded;
  }

  void OnDestroy()
  {
      moveController.OnJumpAgain -= OnJumpAgain;
      GameManager.OnPlayerGrounded -= OnPlayerGrounded;
  }

  void OnPlayerGrounded()
  {
      if (!onDoubleJump) 
      {
          return;
      }

      // The flag is cleared first, so only the first landing after each double jump plays the
      // effect.
      onDoubleJump = false;

      Vector3 position = cachedTransform.position + particlesOffset;
      GameObject effect = Instantiate(particles, position, particles.transform.rotation);
      // Parenting keeps the effect moving with this object until it is destroyed.
      effect.transform.parent = cachedTransform;
      Destroy(effect, time);

  }

  void OnJumpAgain()
  {
      onDoubleJump = true;
  }
}
