/*
 * Moves an object at a random constant velocity once it becomes visible, after an optional wait.
 * Each time it becomes visible it picks a velocity, flips the X scale to face that way, and
 * schedules StartWalk with Invoke; FixedUpdate then moves it only while Visible and walking is
 * allowed. If both velocity bounds are zero, movement is switched off for good in Start.
 */
using UnityEngine;

public class BecameVisibleMove : BecameVisible
{
	public Vector3 VelocityMin = new Vector3(-2,0,0);
	public Vector3 VelocityMax = new Vector3(-7,0,0);

	[Header("Behaviour")]
	public float m_WalkStartWait = 0;

	[Header("Stop")]
	public bool StopOnHitPlatform = false;


	public Transform CachedTransform;
	public Rigidbody CachedBody;

	Vector3 Velocity;

	bool m_bCanWalk = false;


	bool m_bHasNoMove = false;


	float m_fOriginalXScaleMult;

	void Awake()
	{
		// -1 when the authored X scale is positive, else 1; e.g. scale.x 2 gives -1, so a negative
		// velocity.x later yields 2 and keeps the authored facing.
		m_fOriginalXScaleMult = CachedTransform.localScale.x > 0 ? -1 : 1;
	}

	void Start()
	{
		if(VelocityMax == VelocityMin && VelocityMin == Vector3.zero)
		{
			m_bHasNoMove = true;
			return;
		}
	}

	void FixedUpdate()
	{
		// Moves through the Rigidbody when one is set, otherwise by writing the transform position
		// directly.
		if(m_bHasNoMove || !Visible || !m_bCanWalk)
			return;

		if(CachedBody != null)
		{
			Vector3 pos = CachedBody.position;

			pos += Velocity * Time.deltaTime;

			CachedBody.MovePosition(pos);
		}
		else
		{
			Vector3 pos = CachedTransform.position;
			pos += Velocity * Time.deltaTime;
			CachedTransform.position = pos;
		}
	}


	void StartWalk()
	{
		m_bCanWalk = true;		

	}


	protected override void BecameInvisibleOnce()
	{
		base.BecameInvisibleOnce();
	}

	protected override void BecameVisibleOnce()
	{
		// Cleared first so that each new visibility waits m_WalkStartWait again before moving.
		m_bCanWalk = false;
		base.BecameVisibleOnce();
		// Each axis is drawn separately between the two bounds; with the defaults, x falls between
		// -7 and -2 and y, z stay 0.
		Velocity = new Vector3(Random.Range(VelocityMin.x,VelocityMax.x),Random.Range(VelocityMin.y,VelocityMax.y),Random.Range(VelocityMin.z,VelocityMax.z));

		Vector3 scale = CachedTransform.localScale;
		if(Velocity.x > 0)
		{
			scale.x =  Mathf.Abs(scale.x) * m_fOriginalXScaleMult;
		}
		else
		{
			scale.x =  Mathf.Abs(scale.x) * -m_fOriginalXScaleMult;
		}

		CachedTransform.localScale = scale;

		Invoke("StartWalk",m_WalkStartWait);
	}
}
