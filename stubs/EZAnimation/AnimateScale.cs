// Stand-in for the EZ-style AnimateScale helper (outside code): scales an object from one value
// to another over a time, then calls back.
using UnityEngine;

public class AnimateScale : EZAnimation
{
	protected Vector3 m_vFrom;
	protected Vector3 m_vTo;

	public static AnimateScale Do(GameObject pTarget, ANIM_MODE eMode, Vector3 vFrom, Vector3 vTo, Easing dEasing, float fDuration, float fDelay, System.Action dOnStart, System.Action dOnEnd)
	{
		AnimateScale pAnim = pTarget.AddComponent<AnimateScale>();
		pAnim.m_vFrom = vFrom;
		pAnim.m_vTo = vTo;
		pAnim.Setup(dEasing, fDuration, fDelay, dOnStart, dOnEnd);
		pTarget.transform.localScale = vFrom;
		return pAnim;
	}

	protected override void Apply(float fShare)
	{
		transform.localScale = Vector3.LerpUnclamped(m_vFrom, m_vTo, fShare);
	}
}
