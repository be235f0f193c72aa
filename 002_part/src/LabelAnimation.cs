/*
 * Counts a UILabel up from an old integer to a new one in fixed steps, one every delta seconds,
 * while Skip jumps straight to the final value.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LabelAnimation : IAnimation {

	public UILabel label;

	private int oldValue;
	private int newValue;

	/// <summary>
	/// Shows oldValue, clears done, and returns this object so the caller can start Animate on it.
	/// </summary>
	public IAnimation Update(int oldValue, int newValue)
    {
		this.oldValue = oldValue;
		this.newValue = newValue;
		label.text = oldValue.ToString();
        done = false;
		return this;
	}
	
	public override IEnumerator Animate() {
		int currentValue = oldValue;
		// The division is integer division. Example: 0 to 1000 over 2 seconds gives 500 × 0.02 =
		// 10 per step, and the step never drops below 1.
		int increment = Mathf.Max((int)((newValue - oldValue) / updateSeconds * delta), 1);
        while(currentValue<newValue)
		{
			 currentValue+= increment;
			 label.text= currentValue.ToString();
			 yield return new WaitForSeconds(delta);
        }
        // Replaces any overshoot from the last step; counting by 10 from 0 toward 95 reaches 100,
        // which is shown as 95.
        if (currentValue >= newValue)
        {
            label.text = newValue.ToString();
        }
        done = true;
	}

    public override void Skip()
    {
        label.text = newValue.ToString();
        done = true;
    }
}
