// Stand-in for the EZ-style animation helpers' shared part (outside code): the modes and the
// easing functions that the Do(...) factories take.
using UnityEngine;

public abstract class EZAnimation : MonoBehaviour
{
	public enum ANIM_MODE
	{
		/// <summary>From the given start value to the given end value.</summary>
		To,
	}

	/// <summary>Maps the share of time gone (0 to 1) to the share of the way gone.</summary>
	public delegate float Easing(float t);

	/// <summary>Overshoots the end a little, then settles on it.</summary>
	public static float backOut(float t)
	{
		const float s = 1.70158f;
		t -= 1f;
		return t * t * ((s + 1f) * t + s) + 1f;
	}

	/// <summary>Pulls back a little before moving to the end.</summary>
	public static float backIn(float t)
	{
		const float s = 1.70158f;
		return t * t * ((s + 1f) * t - s);
	}

	protected Easing m_dEasing;
	protected float m_fDuration;
	protected float m_fDelay;
	protected float m_fTime;
	protected System.Action m_dOnStart;
	protected System.Action m_dOnEnd;

	protected void Setup(Easing dEasing, float fDuration, float fDelay, System.Action dOnStart, System.Action dOnEnd)
	{
		m_dEasing = dEasing;
		m_fDuration = fDuration;
		m_fDelay = fDelay;
		m_dOnStart = dOnStart;
		m_dOnEnd = dOnEnd;
		m_fTime = 0f;
	}

	protected void Update()
	{
		if (m_fTime == 0f && m_dOnStart != null)
		{
			m_dOnStart();
		}
		m_fTime += Time.deltaTime;
		float fShare = m_fDuration > 0f ? Mathf.Clamp01((m_fTime - m_fDelay) / m_fDuration) : 1f;
		if (m_fTime < m_fDelay)
		{
			return;
		}
		Apply(m_dEasing != null ? m_dEasing(fShare) : fShare);
		if (fShare >= 1f)
		{
			enabled = false;
			Destroy(this);
			if (m_dOnEnd != null)
			{
				m_dOnEnd();
			}
		}
	}

	protected abstract void Apply(float fShare);
}
