/*
 * Mission that counts platform-extension uses, reset to zero in Init, and completes once
 * extensions is reached.
 */
using UnityEngine;

public class EasyLanding : Mission {
	
	public int extensions;
	
	private int currentValue;
	
	void OnEnable(){
		GameManager.OnPlatformExtensionUsed += OnPlatformExtensionUsed;
	}
	
	void OnDisable(){
		GameManager.OnPlatformExtensionUsed -= OnPlatformExtensionUsed;
	}
	
	public override void Init(){
		base.Init();
		currentValue = 0;
	}
	
	private void OnPlatformExtensionUsed(){
		currentValue++;
		// Computed before the completion check, so the final use reports 1; e.g. 3 of 4 gives
		// 0.75.
		Percentage = (float)currentValue/(float)extensions;
		OnPartialCompleted();
		if(currentValue >= extensions) OnCompleted();
		
	}
}
