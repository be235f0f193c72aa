/*
 * Removes this object through Spawner.Destroy when it collides with a collider tagged targetTag;
 * other tags are ignored.
 */
using UnityEngine;

public class DestroyObjectOnCollision : MonoBehaviour {

	public string targetTag;

	void OnCollisionEnter(Collision other) {
		if(other.collider.tag != targetTag)
			return;
		
		Spawner.Destroy(gameObject);
	}
}
