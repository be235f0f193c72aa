/*
 * When a collider tagged targetTag enters the trigger, either deactivates this object or removes
 * it, or its parent, through Spawner.Destroy.
 */
using UnityEngine;

public class DestroyObjectOnTrigger : MonoBehaviour {

	public bool destroyParent;

	public string targetTag;

	[Tooltip("Do not destroy, just disable it!")]
	public bool DisableOnly;

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag != targetTag)
			return;
		if(DisableOnly)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// destroyParent relies on this object having a parent transform.
			Spawner.Destroy(destroyParent ? transform.parent.gameObject : gameObject);
		}
	}
}
