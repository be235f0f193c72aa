/*
 * Moves the Rigidbody in a straight line. Each time the component is enabled, a velocity is drawn
 * at random per axis between VelocityMin and VelocityMax.
 */
using UnityEngine;

public class NormalMoveBehaviour : BaseMoveBahaviour {


	#region Public Properties

    [Header("Normal move velocity range")]
	public Vector3 VelocityMin = new Vector3(0,0,0);
	public Vector3 VelocityMax = new Vector3(0,0,0);
	
	#endregion


	#region Private Properties

	private Vector3 Velocity;
	private float m_fLastSin;
	private float m_fCounterTime;

	#endregion


	#region MonoBehaviour

    protected override void OnEnable()
	{
		base.OnEnable();

        m_fCounterTime = Random.Range(0,1);
        Velocity = new Vector3(Random.Range(VelocityMin.x, VelocityMax.x), Random.Range(VelocityMin.y, VelocityMax.y), Random.Range(VelocityMin.z, VelocityMax.z));
	}

	private void FixedUpdate()
	{
        if(!m_bCanMove)
        {
            return;
        }
      
		Move();
	}

	#endregion


	#region Class Methods

	protected virtual void Move()
	{
        // Called from FixedUpdate, where Time.deltaTime returns the fixed step, so the body moves
        // by Velocity times that step each physics step.
        cachedBody.MovePosition(cachedBody.position + Velocity * Time.deltaTime);
	}


	#endregion
}
