/*
 * Counts obstacles broken by boots while enabled, reporting partial progress on every break and
 * completion whenever the count reaches obstaclesBroken.
 */
using UnityEngine;

public class ItalianPlumber : Mission {

	public int obstaclesBroken;

	int currentValue;


	void OnEnable () {
		GameManager.OnObstacleBrokenByBoots += OnObstacleBrokenByBoots;
	}
	
	void OnDisable () {
		GameManager.OnObstacleBrokenByBoots -= OnObstacleBrokenByBoots;
	}

	public override void Init () {
		base.Init ();
		currentValue = 0;
	}

	void OnObstacleBrokenByBoots() {
		currentValue++;

		OnPartialCompleted();

		if(currentValue >= obstaclesBroken) {
			OnCompleted();
		}
	}
}
