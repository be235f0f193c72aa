using UnityEngine;

/// <summary>
/// Keeps the first instance alive across scene loads and destroys any later copy.
/// </summary>
public class PersistentObject : MonoBehaviour {
	
	/// <summary>
	/// The static flag outlives scene reloads, so only the first Awake in the app session keeps its
	/// object.
	/// </summary>
	private static bool created = false;

	// Use this for initialization
	void Awake () {
		if(!created) {
			// this is the first instance - make it persist
			DontDestroyOnLoad(this.gameObject);
			created = true;
		} else {
			// this must be a duplicate from a scene reload - DESTROY!
			Destroy(this.gameObject);
		}
	}
}
