using UnityEngine;

/// <summary>
/// Completes when the player dies at a distance within startDistance to endDistance, both ends
/// included.
/// </summary>
public class MistakeOrNot : Mission {

	public int startDistance;
	public int endDistance;

	int distance;

	void OnEnable () {
		// Listen to GameManager OnPlayerDeath
		GameManager.OnPlayerDeath += OnPlayerDeath;
	}
	
	void OnDisable () {
		// Stop listening to GameManager OnPlayerDeath
		GameManager.OnPlayerDeath -= OnPlayerDeath;
	}

	void OnPlayerDeath(int distance) {
		// Check if distance is between start and end
		// In this case, OnCompleted directly because has only one riddle
		if(distance >= startDistance && distance <= endDistance) {
			// With 100 to 150, deaths at 100 and 150 both count, while 151 does not.
			OnCompleted();
		}
	}
}
