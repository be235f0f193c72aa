/*
 * Mission that counts double jumps, reporting count over doubleJumps as progress until the count
 * reaches doubleJumps, then completing.
 */
using UnityEngine;

public class DoubleJumper : Mission{
	
	public int doubleJumps;
	
	private int count;
	
	void OnEnable(){
		GameManager.OnDoubleJump += OnDoubleJump;
	}
	
	void OnDisable(){
		GameManager.OnDoubleJump -= OnDoubleJump;
	}
	
	private void OnDoubleJump(){
		
		count++;
		
		if(count < doubleJumps){
			Percentage = (float)count/(float)doubleJumps;
			OnPartialCompleted();
		} else {
			OnCompleted();
		}
	}
}
