// Stand-in for NGUI's TweenPosition (outside code): tweens the local position.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public void SetStartToCurrentValue()
	{
		from = value;
	}

	public void SetEndToCurrentValue()
	{
		to = value;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Vector3.Lerp(from, to, factor);
	}
}
