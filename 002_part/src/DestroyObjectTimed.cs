/*
 * Removes objectToDestroy timeOut seconds after Awake through an Invoke; OnCancel drops the
 * pending call.
 */
using UnityEngine;

public class DestroyObjectTimed : MonoBehaviour {

	public GameObject objectToDestroy;
	public bool detachChildren;
	
	public float timeOut = 1.0f;
	
	void Awake () {
		Invoke ("DestroyNow", timeOut);
	}
	
	void DestroyNow () {
		
		
		// Detaching first lets the children stay in the scene after the object is removed.
		if (detachChildren) {
			objectToDestroy.transform.DetachChildren();
		}
		Spawner.Destroy (objectToDestroy);
	}
	
	void OnCancel () {
		CancelInvoke ("DestroyNow");
	}
	
}
