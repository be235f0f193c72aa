/*
 * Closes its tutorial step by itself interval seconds after entry; zero or less keeps the step
 * open.
 */
using UnityEngine;

public class TutorialIntervalStep : TutorialStep
{
	public float interval = 3f;

	protected override void StepEnter()
	{
		base.StepEnter();
		
		if (interval > 0)
		{
			InvokeHelper.Invoke(this, "StepExit", interval);
		}
	}

	protected override void StepExit()
	{
		base.StepExit();
	}
}
