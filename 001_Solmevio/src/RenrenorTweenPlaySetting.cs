/*
 * Spreads start delays and, optionally, one shared duration across an ordered list of play-tween
 * components, writing into every UITweener found under each one's tween target. OnValidate calls
 * UpdateValues on each inspector edit, so changes reach the tweeners at once in the editor.
 */
using UnityEngine;
using System;

public class RenrenorTweenPlaySetting : MonoBehaviour {
	
	[Tooltip("")]
	[SerializeField]protected UIPlayTween[] m_vTweenOrder;
	
	[Delayed][SerializeField]protected float m_fInterval;
	[Delayed][Tooltip("Shared duration for all tweens. when >0, all tweens will have same duration")]
	[SerializeField]protected float m_fSharedDuration;
	
	[SerializeField][Tooltip("When true, references in tween that are NULL or has no tweeners will not affect the delay function")]
	protected bool m_bIgnoreNull=true;
	
	protected void OnValidate ()
	{
		UpdateValues();
	}
	
	/// <summary>
	/// Updates the tween delay and duration base on RenrenorTweenPlaySetting's member variable
	/// </summary>
	public void UpdateValues()
	{
		int iFoundValidTween = 0;
		for (int i = 0 ; i < m_vTweenOrder.Length ; ++i){
			UIPlayTween tween = m_vTweenOrder[i];
			bool bIsInvalid = true;
			
			if (tween != null && tween.tweenTarget != null)
			{
				UITweener[] vTweener = tween.tweenTarget.GetComponentsInChildren<UITweener>(true);
				if (vTweener.Length > 0){
					bIsInvalid = false;
					
					if (m_fInterval > 0){
						float fDelay = iFoundValidTween * m_fInterval;
						
						Array.ForEach(vTweener, pTweener => { pTweener.delay = fDelay; });
					}
					
					
					if (m_fSharedDuration > 0){
						Array.ForEach(vTweener, pTweener => { pTweener.duration = m_fSharedDuration; });
					}
				}
			}
						
			// With ignoring on, an invalid slot cancels the increment below, so the next valid
			// tween reuses the same step: interval 0.5 with slots valid, null, valid gives delays
			// 0 and 0.5, or 0 and 1.0 with ignoring off.
			if (bIsInvalid && m_bIgnoreNull){
				--iFoundValidTween;
			}
			++iFoundValidTween;
		}
	}
}
