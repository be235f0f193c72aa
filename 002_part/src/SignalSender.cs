/*
 * Fires a group of ReceiverItem entries together. SendSignals starts each receiver's SendWithDelay
 * coroutine on the sender, with or without a value. With onlyOnce, only the first send goes
 * through until Reset clears hasFired.
 */
using UnityEngine;

[System.Serializable]
public class SignalSender 
{
	public ReceiverItem[] receivers;
	public bool onlyOnce;

	bool hasFired;
	
	public SignalSender(GameObject go, bool onlyOnce){
		ReceiverItem item = new ReceiverItem(go);
		receivers = new ReceiverItem[]{item};
		this.onlyOnce = onlyOnce;

	}

	public SignalSender(ReceiverItem receiver, bool onlyOnce){
		receivers = new ReceiverItem[]{receiver};
		this.onlyOnce = onlyOnce;
	}

	public SignalSender(ReceiverItem[] receivers, bool onlyOnce){
		this.receivers = receivers;
		this.onlyOnce = onlyOnce;
	}
	
	public void SendSignals(MonoBehaviour sender){
		// Passes when nothing has fired yet, or always when onlyOnce is false.
		if(!hasFired || !onlyOnce){
			for(int i = 0; i < receivers.Length; i++){
				// Coroutines start only while the sender's GameObject is active, since an inactive
				// object cannot run them.
				if(sender.gameObject.active)
					sender.StartCoroutine(receivers[i].SendWithDelay(sender));
			}
			// Set even when the sender was inactive, so with onlyOnce such a send still uses up
			// the single firing.
			hasFired = true;
		}
	}

	public void SendSignals(MonoBehaviour sender, object val){
		if(!hasFired || !onlyOnce){
			for(int i = 0; i < receivers.Length; i++){
				if(sender.gameObject.active)
					sender.StartCoroutine(receivers[i].SendWithDelay(sender, val));
			}
			hasFired = true;
		}
	}

	public void Reset(){
		hasFired = false;
	}
}
