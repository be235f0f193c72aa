/*
 * Mission that counts broken obstacles, reports partial progress on each break, and completes once
 * the count reaches obstaclesBroken.
 */
using UnityEngine;

public class BreakingBad : Mission {
	
	public int obstaclesBroken;
	
	private int currentValue;
	
	void OnEnable(){
		GameManager.OnObstacleBroken += OnObstacleBroken;
		
	}
	
	void OnDisable(){
		GameManager.OnObstacleBroken -= OnObstacleBroken;
	}
	
	private void OnObstacleBroken(){
		currentValue++;
		OnPartialCompleted();
		if(currentValue >= obstaclesBroken) OnCompleted();
		
	}
}
