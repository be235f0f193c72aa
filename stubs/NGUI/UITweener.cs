// Stand-in for NGUI's UITweener (outside code): moves a value from "from" to "to" over duration
// seconds after delay seconds, forward or back, and turns itself off when it is done. It raises
// RenrenorNGUI_TRIGGER.EVENT_ON_TWEEN_STARTED when it starts moving, for the game's sound effects.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public int tweenGroup;

	protected float mFactor;
	protected float mDirection = 1f;
	protected bool mStarted;
	protected float mStartTime;

	/// <summary>How far the tween is, 0 at "from" and 1 at "to".</summary>
	public float tweenFactor
	{
		get { return mFactor; }
	}

	/// <summary>True once the tween stopped at its end in the direction it played.</summary>
	public bool isFinished
	{
		get { return !enabled && mFactor == (mDirection > 0f ? 1f : 0f); }
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mStarted = false;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection > 0f ? 0f : 1f;
		Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime)
		{
			return;
		}
		if (mFactor == (mDirection > 0f ? 0f : 1f))
		{
			Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(RenrenorNGUI_TRIGGER.EVENT_ON_TWEEN_STARTED, this);
		}
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		bool bDone = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, bDone);
		if (bDone)
		{
			enabled = false;
		}
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
