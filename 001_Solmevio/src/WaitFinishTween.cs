using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waits until none of the given tweens is still running.
/// </summary>
public class WaitFinishTween<T> : CustomYieldInstruction where T : UITweener
{
	protected List<T> m_lTweens;

	public WaitFinishTween(List<T> lTweens)
	{
		m_lTweens = lTweens ?? new List<T>();
	}

	public override bool keepWaiting
	{
		get { return m_lTweens.Exists(t => t != null && t.enabled && t.gameObject.activeInHierarchy); }
	}
}
