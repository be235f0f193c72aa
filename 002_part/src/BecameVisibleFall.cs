using UnityEngine;
using System.Collections;

public class BecameVisibleFall : BecameVisible
{
	[Header("mover")]
	public Transform m_Root = null;

	bool m_bIsAnimating = false;
	public AnimationCurve m_Curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	public float AnimTime = 0.4f;
	public float StartPositionOffset = 4;



	protected override void BecameVisibleOnce()
	{
		base.BecameVisibleOnce();
		StartCoroutine(FallOnPosition());
	}	



	protected override void BecameInvisibleOnce()
	{
		base.BecameInvisibleOnce();
		StopAllCoroutines();
		m_bIsAnimating = false;
	}	



	/// <summary>
	/// Each frame m_Root.localPosition falls from (0, StartPositionOffset, 0) to the origin along
	/// m_Curve(t), where t runs from 0 to 1 over AnimTime seconds. For example, with offset 4 and a
	/// curve value of 0.5, y is 2.
	/// </summary>
	IEnumerator FallOnPosition()
	{
		m_bIsAnimating = true;
		Vector3 vStartPos = new Vector3(0,StartPositionOffset,0);
		Vector3 vFinishtPos = Vector3.zero;
		Vector3 vDiff = vFinishtPos - vStartPos;
		float fStartTime = Time.time;

		m_Root.localPosition = vStartPos;

		while(m_bIsAnimating)
		{
			float fInterpolation = (Time.time-fStartTime)/AnimTime;
			// Clamping t to 1 means the last frame samples the exact curve end and then exits the
			// loop.
			fInterpolation = fInterpolation>1 ? 1 : fInterpolation;

			m_Root.localPosition = vStartPos + vDiff * (m_Curve.Evaluate(fInterpolation));

			if(fInterpolation>=1)
				break;
			
			yield return null;
		}

		m_bIsAnimating = false;
	}
	public override void CancelAnimation()
	{
		base.CancelAnimation();
		StopAllCoroutines();
		m_bIsAnimating = false;
		// Cancelling snaps to where the fall ends.
		m_Root.localPosition = Vector3.zero;
	}
}
