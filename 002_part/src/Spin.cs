/*
 * Turns the transform by spin degrees per second on each local Euler axis. When becameVisible is
 * assigned it pauses while that reports not visible; without one it always spins.
 */
using UnityEngine;

	public class Spin : MonoBehaviour {
		public BecameVisible becameVisible;
		public Vector3 spin;
		protected Transform _cachedTransform;

		public Transform cachedTransform {

			get {
				
				// The transform is looked up once and then reused from the cached field.
				if(_cachedTransform == null)
				{
					_cachedTransform = transform;
				}
				
				return _cachedTransform;
				
			}
			
			
		}

		void Update () {
			
			if(becameVisible && !becameVisible.Visible)
				return;
			cachedTransform.localEulerAngles += spin * Time.deltaTime;
		}
	}
