// Stand-in for NGUI's UIPlayTween (outside code): plays, from their beginning, the tweens of one
// group on a target and its children.
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;

	protected UITweener[] GetTweeners()
	{
		GameObject pTarget = tweenTarget != null ? tweenTarget : gameObject;
		return System.Array.FindAll(pTarget.GetComponentsInChildren<UITweener>(true), t => t.tweenGroup == tweenGroup);
	}

	public void Play(bool forward)
	{
		foreach (UITweener pTween in GetTweeners())
		{
			pTween.Play(forward);
			pTween.ResetToBeginning();
		}
	}

	/// <summary>True while one of its tweens still runs.</summary>
	public bool isPlaying
	{
		get { return System.Array.Exists(GetTweeners(), t => t.enabled && t.gameObject.activeInHierarchy); }
	}
}
