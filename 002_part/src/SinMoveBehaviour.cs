/*
 * Sways the Rigidbody along an offset vector drawn at random between MinMoveOffset and
 * MaxMoveOffset on each enable, with m_Velocity setting how fast it swings.
 */
using UnityEngine;

public class SinMoveBehaviour : BaseMoveBahaviour {


	#region Public Properties

    [Header("Sin move velocity range")]
	public Vector3 MinMoveOffset = new Vector3(0,0,0);
	public Vector3 MaxMoveOffset = new Vector3(0,0,0);
    public float m_Velocity = 1;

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

		m_fCounterTime = 0;
		m_fLastSin = 0;
		Velocity = new Vector3(Random.Range(MinMoveOffset.x, MaxMoveOffset.x), Random.Range(MinMoveOffset.y, MaxMoveOffset.y), Random.Range(MinMoveOffset.z, MaxMoveOffset.z));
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
		m_fCounterTime+=Time.deltaTime;

		float fMove = Mathf.Sin(m_fCounterTime * m_Velocity);
		// Each step moves by the drop in the sine since the last step, so the total offset is
		// minus Velocity times sin(time times m_Velocity). With Velocity (2,0,0), the body swings
		// up to 2 units either side of its enable position along x.
		float fInterp = m_fLastSin - fMove;
		m_fLastSin = fMove;

        Vector3 vecMove = cachedBody.position + Velocity * fInterp;
        cachedBody.MovePosition(vecMove);
	}


	#endregion
}
