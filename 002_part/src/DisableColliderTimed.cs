/*
 * Switches on every collider of the object whenever the component is enabled; after duration
 * seconds it disables itself, which switches them off again.
 */
using UnityEngine;
using System.Linq;

public class DisableColliderTimed : MonoBehaviour {

	private float timer;

	public float duration = 0.1f;

	void OnEnable() {

		GetComponents<Collider>().ToList().ForEach(m => m.enabled = true);
		timer = duration;
	}

	void OnDisable() {

		GetComponents<Collider>().ToList().ForEach(m => m.enabled = false);
	}

	void Update() {

		timer -= Time.deltaTime;
		// With duration 0.1 at 60 frames per second, this fires after about seven frames.
		if (timer < 0) {
			enabled = false;
		}

	}
}
