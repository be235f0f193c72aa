/*
 * Destroys its own GameObject at Start, so it lasts only until then.
 */
using UnityEngine;

public class DestroyOnStart : MonoBehaviour {

	void Start () {
		Destroy(gameObject);
	}
}
