// Stand-in for NGUI's UIScrollView (outside code): moves its content up and down. A scroll moves
// it at once and leaves momentum, which keeps it coasting on the frames after and dies away;
// nothing is clipped or drawn.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>Share of the momentum kept from one frame to the next.</summary>
	public float momentumDamping = 0.9f;

	protected Vector3 mMomentum = Vector3.zero;
	protected bool mShouldMove;
	protected int mScrollFrame = -1;
	protected Vector3? mStartPosition;
	protected UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>The widgets under the view, in the view's own space.</summary>
	public Bounds bounds
	{
		get
		{
			bool bFirst = true;
			Bounds pBounds = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget pWidget in GetComponentsInChildren<UIWidget>())
			{
				Vector3 vCenter = transform.InverseTransformPoint(pWidget.transform.position);
				Vector3 vSize = Vector3.Scale(pWidget.GetSize(), pWidget.transform.lossyScale);
				Bounds pOne = new Bounds(vCenter, vSize);
				if (bFirst)
				{
					pBounds = pOne;
					bFirst = false;
				}
				else
				{
					pBounds.Encapsulate(pOne);
				}
			}
			return pBounds;
		}
	}

	protected virtual void Awake()
	{
		mStartPosition = transform.localPosition;
	}

	/// <summary>Moves the content up by the amount; it coasts at that speed from the next frame on.</summary>
	public void Scroll(float delta)
	{
		transform.localPosition = transform.localPosition + new Vector3(0f, delta, 0f);
		mMomentum = new Vector3(0f, delta, 0f);
		mShouldMove = true;
		mScrollFrame = Time.frameCount;
	}

	/// <summary>Puts the content back where it started and stops it.</summary>
	public void ResetPosition()
	{
		if (mStartPosition.HasValue)
		{
			transform.localPosition = mStartPosition.Value;
		}
		mMomentum = Vector3.zero;
	}

	protected virtual void LateUpdate()
	{
		if (!mShouldMove || mScrollFrame == Time.frameCount)
		{
			return;
		}
		transform.localPosition = transform.localPosition + mMomentum;
		mMomentum *= momentumDamping;
		if (mMomentum.sqrMagnitude < 0.0001f)
		{
			mMomentum = Vector3.zero;
			mShouldMove = false;
		}
	}
}
