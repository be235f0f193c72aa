using UnityEngine;

/// <summary>
/// Waits until none of the given play tweens is still playing.
/// </summary>
public class WaitFinishPlayTween : CustomYieldInstruction
{
	protected UIPlayTween[] m_vTweens;

	public WaitFinishPlayTween(UIPlayTween[] vTweens)
	{
		m_vTweens = vTweens ?? new UIPlayTween[0];
	}

	public override bool keepWaiting
	{
		get { return System.Array.Exists(m_vTweens, t => t != null && t.isPlaying); }
	}
}
