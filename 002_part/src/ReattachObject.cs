/*
 * When disabled, puts each non-null object in objectsToReattach back under this transform, which
 * is cached in Awake.
 */
using UnityEngine;

public class ReattachObject : MonoBehaviour {

	
	public GameObject[] objectsToReattach;
	
	Transform tr;
	
	void Awake() {
		tr = transform;
	}

	void OnDisable() {
		foreach(GameObject go in objectsToReattach) {
			if(go)
				go.transform.parent = tr ;
		}
	}
}
