/*
 * Tutorial step that closes on the first jump press and passes jump presses to the controller.
 * Once the player lands, jump input is unhooked from the controller and the motor's jump flag is
 * cleared.
 */
using UnityEngine;

public class TutorialJumpStep : TutorialStep
{

	public MoveController moveController;

	protected override void StepEnter()
	{
		base.StepEnter();

		GameContentManager.OnJumpButton += OnJumpPress;
		GameContentManager.OnJumpButton += moveController.OnJumpPress;

		moveController.motor.OnGrounded += OnGrounded;
	}

	protected override void StepExit()
	{
		base.StepExit();

		GameContentManager.OnJumpButton -= OnJumpPress;
	}

	private void OnJumpPress(bool press)
	{
		if (press)
		{
			StepExit();
		}
	}

	private void OnGrounded()
	{
		GameContentManager.OnJumpButton -= moveController.OnJumpPress;
		moveController.motor.OnGrounded -= OnGrounded;
		moveController.motor.Jump = false;
	}
}
