using UnityEngine;

/// <summary>
/// Base of the player's motors. It runs the body along the movement direction at the motor's
/// speed and keeps it on the platform under its feet (layer 11), setting IsGrounded.
/// </summary>
public class BaseMotor : MonoBehaviour
{
	public LayerMask m_GroundMask = 1 << 11;

	private RunnerPlayer m_pRunnerPlayer;

	public RunnerPlayer m_RunnerPlayer
	{
		get
		{
			if (m_pRunnerPlayer == null)
				m_pRunnerPlayer = GetComponent<RunnerPlayer>();

			return m_pRunnerPlayer;
		}
		set { m_pRunnerPlayer = value; }
	}

	public Collider col
	{
		get { return m_RunnerPlayer.CapsCollider; }
	}

	private void LateUpdate()
	{
		MovementMotor pMotor = this as MovementMotor;
		if (pMotor == null || pMotor.Body.isKinematic)
			return;

		Rigidbody pBody = pMotor.Body;
		Vector3 vVelocity = pBody.velocity;
		if (pMotor.Move)
			vVelocity.x = pMotor.MovementDirection.x * pMotor.Speed;

		// Feet are half the capsule below its centre; a platform top under either side of the
		// capsule, within reach of a falling body, holds it.
		CapsuleCollider pCol = pMotor.col;
		float fHalf = pCol != null ? pCol.height * 0.5f : 1f;
		Vector3 vSide = new Vector3(pCol != null ? pCol.radius : 0f, 0f, 0f);
		Vector3 vCentre = pBody.position + (pCol != null ? pCol.center : Vector3.zero);
		RaycastHit pHit = default(RaycastHit);
		bool bGround = vVelocity.y <= 0f && (Physics.Raycast(vCentre + vSide, Vector3.down, out pHit, fHalf + 0.05f, m_GroundMask) || Physics.Raycast(vCentre - vSide, Vector3.down, out pHit, fHalf + 0.05f, m_GroundMask));
		if (bGround)
		{
			Vector3 vPos = pBody.position;
			vPos.y += fHalf - pHit.distance;
			pBody.position = vPos;
			vVelocity.y = 0f;
		}
		pBody.velocity = vVelocity;
		pMotor.IsGrounded = bGround;
	}
}
