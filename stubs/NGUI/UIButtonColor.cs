// Stand-in for NGUI's UIButtonColor (outside code): tints the target widget per button state.
// The colour is set at once; no transition is played.
using UnityEngine;

/// <summary>
/// Tints the target widget for each state; duration and the instant argument go unused in this
/// stub, while NGUI fades between colours with TweenColor over duration seconds unless instant is
/// set.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.gray;
	public Color disabledColor = Color.gray;
	public float duration = 0.2f;

	protected Color mDefaultColor = Color.white;
	protected UIWidget mWidget;
	protected State mState = State.Normal;
	protected bool mInitDone;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set { mDefaultColor = value; }
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void Awake()
	{
		if (!mInitDone)
		{
			OnInit();
		}
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null)
		{
			mDefaultColor = mWidget.color;
		}
	}

	protected virtual void OnEnable()
	{
		SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled)
		{
			SetState(isOver ? State.Hover : State.Normal, false);
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			SetState(isPressed ? State.Pressed : State.Normal, false);
		}
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone)
		{
			OnInit();
		}
		if (mWidget == null)
		{
			mState = state;
			return;
		}
		// The colour the widget has while normal is the one it returns to.
		if (mState == State.Normal)
		{
			mDefaultColor = mWidget.color;
		}
		mState = state;
		switch (state)
		{
			case State.Hover:		mWidget.color = hover; break;
			case State.Pressed:		mWidget.color = pressed; break;
			case State.Disabled:	mWidget.color = disabledColor; break;
			default:				mWidget.color = mDefaultColor; break;
		}
	}
}
