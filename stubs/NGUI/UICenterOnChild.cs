// Stand-in for NGUI's UICenterOnChild (outside code): moves the scroll view above so that a child
// sits at its centre, and reports the centred child.
using System;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Called with the child that was centred.</summary>
	public Action<GameObject> onCenter;

	protected GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	public void CenterOn(Transform target)
	{
		if (target == null)
		{
			return;
		}
		UIScrollView pView = GetComponentInParent<UIScrollView>();
		if (pView != null)
		{
			Vector3 vOffset = pView.transform.InverseTransformPoint(target.position);
			pView.transform.localPosition = pView.transform.localPosition - Vector3.Scale(vOffset, pView.transform.localScale);
		}
		mCenteredObject = target.gameObject;
		if (onCenter != null)
		{
			onCenter(mCenteredObject);
		}
	}
}
