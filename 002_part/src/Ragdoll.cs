/*
 * Swaps a visible avatar's playable object for its ragdoll. StartRagdoll looks for the first entry
 * whose playable is active and swaps it only if its renderer is visible.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour {

	[System.Serializable]
	public class AvatarMeshes
	{
		public GameObject playable;
		public GameObject ragdoll;
	}

	public AvatarMeshes[] avatarMeshes;

	public void StartRagdoll () {

		foreach(AvatarMeshes avatar in avatarMeshes)
		{
			if(!avatar.playable.activeSelf)
				continue;

			if(avatar.playable.GetComponent<Renderer>().isVisible)
			{
				avatar.playable.SetActive(false);
				avatar.ragdoll.SetActive(true);
			}
			
			// The loop stops at the first active playable whether or not it was swapped, so later
			// entries are never touched.
			break;
		}

	}
}
