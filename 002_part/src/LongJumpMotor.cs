using System;
using UnityEngine;

/// <summary>
/// Long jump: a jump taken while airborne turns into a glide, announced with OnGlideJump.
/// </summary>
public class LongJumpMotor : JumpMovementMotor
{
	public event Action OnGlideJump;

	protected override void OnEnable()
	{
		bool bGlide = !motor.IsGrounded && !Done && motor.Jump;

		base.OnEnable();

		if (bGlide)
		{
			motor.Glide = true;
			if (OnGlideJump != null)
				OnGlideJump();
		}
	}
}
