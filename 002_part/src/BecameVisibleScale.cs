/*
 * Grows m_Root from zero to a uniform ScaleTo along m_Curve over AnimTime seconds each time the
 * object becomes visible. Becoming invisible stops the growth where it is, and CancelAnimation
 * jumps straight to the final scale.
 */
using UnityEngine;
using System.Collections;

public class BecameVisibleScale : BecameVisible
{
	[Header("mover")]
	public Transform m_Root = null;

	bool m_bIsAnimating = false;
	public AnimationCurve m_Curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	public float AnimTime = 0.4f;
	public float ScaleTo = 1;



	protected override void BecameVisibleOnce()
	{
		base.BecameVisibleOnce();
		StartCoroutine(Scalling());
	}	



	protected override void BecameInvisibleOnce()
	{
		base.BecameInvisibleOnce();
		StopAllCoroutines();
		m_bIsAnimating = false;
	}	



	IEnumerator Scalling()
	{
		m_bIsAnimating = true;
		Vector3 vStartScale = Vector3.zero;
		Vector3 vFinishtScale = new Vector3(ScaleTo,ScaleTo,ScaleTo);
		Vector3 vDiff = vFinishtScale - vStartScale;
		float fStartTime = Time.time;

		m_Root.localScale = Vector3.zero;

		while(m_bIsAnimating)
		{
			// With AnimTime 0.4 and 0.2 s elapsed, t is 0.5; a linear curve then gives a scale of
			// ScaleTo * 0.5 on each axis.
			float fInterpolation = (Time.time-fStartTime)/AnimTime;
			fInterpolation = fInterpolation>1 ? 1 : fInterpolation;

			m_Root.localScale = vDiff * (m_Curve.Evaluate(fInterpolation));

			// The final value is written before breaking, so the scale ends exactly at m_Curve(1)
			// times ScaleTo.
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
		m_Root.localScale = new Vector3(ScaleTo,ScaleTo,ScaleTo);
	}
}
