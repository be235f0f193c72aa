using UnityEngine;

/// <summary>
/// The plain jump: its velocity is the one that reaches height under gravity.
/// </summary>
public class BasicJumpMovementMotor : JumpMovementMotor
{
	public float height = 3f;

	protected override void Awake()
	{
		jumpVelocity.y = Mathf.Sqrt(2f * height * -Physics.gravity.y);
		base.Awake();
	}
}
