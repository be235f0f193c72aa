/*
 * Plays the runner automatically. On each physics step while moving and grounded, it probes ahead
 * with rays and holds the jump flag briefly when it finds a gap, an obstacle or a pickup above.
 * The probe origin, reach and reactions are virtual, so a subclass can change them.
 */
using UnityEngine;

public class PlayerBotMotor : MonoBehaviour 
{
	public MovementMotor motor;

	public bool m_CheckPlatforms = true;

	public bool m_CheckObstacles = true;

	public bool m_CheckPickups = true;

	protected RaycastHit m_LastHitPlatform;

	protected RaycastHit m_CurrentHitPlatform;
	
	protected bool m_bHit = false;

	void FixedUpdate()
	{
		if(motor.Move == false)
			return;

		if(motor.IsGrounded == true)
		{
			CheckObjects();
		}
	}

	void Jump(float fJumpForce = 0.2f)
	{		
		motor.Jump = true;

		// The argument is how long Jump stays held, in seconds, before StopJump releases it.
		Invoke("StopJump", fJumpForce);
	}

	void StopJump()
	{		
		motor.Jump = false;
	} 

	protected virtual void CheckObjects()
	{
        m_bHit = false;

		Vector3 vecStart = GetPosistionStart();
		Vector3 vecFront = GetPositionFront();
		
		if(m_CheckPlatforms)
		{			
			Debug.DrawLine(vecStart, vecFront, Color.red);

			// A gap means no ground within the capsule height below now, while the last check did
			// find ground not named Floating; a miss stores an empty hit, so each edge triggers
			// only once.
			if(!Physics.Raycast(vecStart, -motor.cachedTransform.up, out m_CurrentHitPlatform, motor.col.height, 2048) && m_LastHitPlatform.collider != null && !m_LastHitPlatform.collider.name.StartsWith("Floating"))
			{				
				OnFindWhole();
			}

			m_LastHitPlatform = m_CurrentHitPlatform;						
		}
		
		if(m_CheckObstacles == true && m_bHit == false && Physics.Linecast(vecStart, vecFront, out m_CurrentHitPlatform, 4096))
		{			
			OnFindObstacle();
			m_bHit = true;
		}      

		if(m_CheckPickups == true && !m_bHit)
		{
            // A pickup straight ahead only marks a hit and does not jump; the diagonal 2 forward
            // and 3 up catches pickups that need a short hop.
            if (Physics.Linecast(vecStart, vecFront, out m_CurrentHitPlatform, 8192))
            {
                m_bHit = true;
            }
            else
            {
                vecFront = vecStart + motor.cachedTransform.right * 2 + motor.cachedTransform.up * 3;

                Debug.DrawLine(vecStart, vecFront, Color.red);

                if (Physics.Linecast(vecStart, vecFront, out m_CurrentHitPlatform, 8192))
                {
                    OnFindPickup();
                    m_bHit = true;
                }
            }			
		}      
	}

	protected Vector3 GetPositionFront(float fDistance)
	{
		return motor.cachedTransform.position + motor.cachedTransform.right * fDistance;
	}

	protected virtual Vector3 GetPosistionStart ()
	{		
		return motor.cachedTransform.position + motor.col.center;
	}

	protected virtual Vector3 GetPositionFront()
	{		
		return GetPositionFront(2f);
	}

	protected virtual void OnFindWhole()
	{
		Jump(0.2f);
	}

	protected virtual void OnFindObstacle()
	{
		Jump(0.21f);		
	}

	protected virtual void OnFindPickup()
	{			
		Jump(0.01f);			
	}
} 
