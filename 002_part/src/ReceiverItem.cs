/*
 * Sends one signal to one target after a wait; each SendWithDelay is a coroutine, so a
 * MonoBehaviour must run it with StartCoroutine, and sender only names the object in the warning.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One target of a SignalSender: the message `action` goes to `receiver` after `delay` seconds.
/// </summary>
[System.Serializable]
public class ReceiverItem
{
	public GameObject receiver;
	public string action = "OnSignal";
	public float delay;

	public ReceiverItem(GameObject go)
	{
		receiver = go;
	}

	public IEnumerator SendWithDelay(MonoBehaviour sender)
	{
		yield return new WaitForSeconds(delay);
		// A destroyed or unassigned receiver tests false here, so the message is dropped and a
		// warning is logged instead.
		if (receiver)
			receiver.SendMessage(action);
		else
			Debug.LogWarning("No receiver of signal \"" + action + "\" on object " + sender.name);
	}

	/// <summary>
	/// Same as the overload above, but value is passed as the message's argument.
	/// </summary>
	public IEnumerator SendWithDelay(MonoBehaviour sender, object value)
	{
		yield return new WaitForSeconds(delay);
		if (receiver)
			receiver.SendMessage(action, value);
		else
			Debug.LogWarning("No receiver of signal \"" + action + "\" on object " + sender.name);
	}
}
