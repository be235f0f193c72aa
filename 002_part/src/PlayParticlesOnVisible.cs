/*
 * Hooks into becameVisible.OnVisible from Awake and unhooks in OnDestroy. Each visibility event
 * waits delay seconds, then emits a single particle from this object's ParticleSystem.
 */
using UnityEngine;
using System.Collections;

public class PlayParticlesOnVisible : MonoBehaviour 
{
	public BecameVisible becameVisible;

	public float delay = 1.0f;

	void Awake () 
	{
		becameVisible.OnVisible += OnVisible;		
	}

	void OnDestroy()
	{
		becameVisible.OnVisible -= OnVisible;	
	}	

	private void OnVisible()
	{
		StartCoroutine (WaitAndPlay());		
	}

	IEnumerator WaitAndPlay ()
	{
		yield return new WaitForSeconds(delay);

		GetComponent<ParticleSystem>().Emit(1);
	}
}
