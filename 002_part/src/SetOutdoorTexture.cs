/*
 * On enable, sets the main texture of the renderer's second material to the texture from
 * OutdoorManager.Get().
 */
using UnityEngine;

public class SetOutdoorTexture : MonoBehaviour {

	void OnEnable() {
		GetComponent<Renderer>().materials[1].mainTexture = OutdoorManager.Get();
    }
}
