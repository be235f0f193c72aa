using UnityEngine;

/// <summary>
/// One jump of the player. Enabling it throws the body up with jumpVelocity and marks it Done;
/// landing re-arms it.
/// </summary>
public class JumpMovementMotor : MonoBehaviour
{
	public MovementMotor motor;
	public Vector3 jumpVelocity = new Vector3(0f, 10f, 0f);

	private bool m_bDone;

	public bool Done
	{
		get { return m_bDone; }
		set { m_bDone = value; }
	}

	protected virtual void Awake()
	{
		if (motor == null)
			motor = GetComponent<MovementMotor>();

		motor.OnGrounded += OnGrounded;
		enabled = false;
	}

	protected virtual void OnDestroy()
	{
		motor.OnGrounded -= OnGrounded;
	}

	protected virtual void OnEnable()
	{
		if (m_bDone || !motor.Jump)
			return;

		Vector3 vVelocity = motor.Body.velocity;
		vVelocity.y = jumpVelocity.y;
		motor.Body.velocity = vVelocity;
		m_bDone = true;
	}

	private void OnGrounded()
	{
		m_bDone = false;
		enabled = false;
	}
}
