/*
 * Component whose Awake is empty, so it has no effect at runtime.
 */
using UnityEngine;

public class DestroyObjectOnIOS : MonoBehaviour {

	void Awake () {
	}
}
