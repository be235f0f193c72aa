using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;

	void OnEnable()
	{
		// Started by name so it can be stopped by name. It restarts on every enable.
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		while(true) 
		{
			yield return new WaitForSeconds(0.5f);
			// Polls every 0.5 s, counting child systems. With OnlyDeactivate set, the object is
			// switched off instead of destroyed.
			if(!GetComponent<ParticleSystem>().IsAlive(true)) 
			{
				if(!OnlyDeactivate)
					GameObject.Destroy(gameObject);
				else
					gameObject.SetActive(false);
				
				break;
			}
		}
	}

}
