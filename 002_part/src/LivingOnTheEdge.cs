/*
 * Counts edge jumps while enabled. Below edgeJumps it sets Percentage and reports partial
 * progress, otherwise completion; for example, 2 of 5 gives 0.4.
 */
using UnityEngine;

public class LivingOnTheEdge : Mission {

	public int edgeJumps;
	int currentValue;


	void OnEnable () {
		GameManager.OnEdgeJump += OnEdgeJump;
	}
	
	void OnDisable () {
		GameManager.OnEdgeJump -= OnEdgeJump;
	}

	public override void Init () {
		base.Init ();
		currentValue = 0;
	}

	void OnEdgeJump() {
		currentValue++;

		if(currentValue < edgeJumps) {
			this.Percentage = (float)currentValue / (float)edgeJumps;

			OnPartialCompleted();
		} else {
			OnCompleted();
		}
	}
}
