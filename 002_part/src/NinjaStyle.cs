using UnityEngine;

/// <summary>
/// Counts evaded obstacles and completes at obstaclesEvaded; Percentage stays below 1 until
/// completion.
/// </summary>
public class NinjaStyle : Mission {

	public int obstaclesEvaded;
	int currentValue;

	void OnEnable () {
		GameManager.OnObstacleEvaded += OnObstacleEvaded;
	}

	void OnDisable () {
		GameManager.OnObstacleEvaded -= OnObstacleEvaded;
	}

	public override void Init () {
		base.Init ();
		currentValue = 0;
	}

	void OnObstacleEvaded() {
		currentValue++;

		// Check Value and Post events for partial progression or complete
		if(currentValue < obstaclesEvaded) {
			// The float cast keeps the division from truncating: 3 of 4 gives 0.75, not 0.
			this.Percentage = (float)currentValue / obstaclesEvaded;

			OnPartialCompleted();
		} else {
			// Any count at or above the target completes, so events after completion call
			// OnCompleted again.
			OnCompleted();
		}
	}
}
