/*
 * Extends UICenterOnChild to resolve an audio name at Awake, preferring the result of an eval
 * expression over a raw default. It also remembers the most recently centred object, but only
 * while an audio name is set.
 */
using UnityEngine;
using Solmevio;


public class UIRenrenorCenterOnChild : UICenterOnChild {
	[Tooltip("eval c# name of audio to play, based on AudioList. Has priority over raw name.")]
	[SerializeField]protected string 	m_sAudioOnCenterEval;
	[Tooltip("raw name of audio to play, based on AudioList")]
	[SerializeField]protected string 	m_sAudioOnCenterDefault;
	
	protected GameObject				m_pLatest;
	
	protected string m_sAudioOnCenter;

	protected void Awake (){
		UpdateAudioOnCenterEval();
		
		onCenter += OnCenterObject;
	}
	
	protected void OnCenterObject(GameObject centeredObject)
	{
		if (string.IsNullOrEmpty(m_sAudioOnCenter)){
			return;
		}
		
		m_pLatest = centeredObject;
	}
	
	/// <summary>
	/// call this to update audio onCenter eval, m_sAudioOnCenterEval
	/// </summary>
	public void UpdateAudioOnCenterEval()
	{
		m_sAudioOnCenter = m_sAudioOnCenterDefault;
		if (!string.IsNullOrEmpty(m_sAudioOnCenterEval)){
			object pResult = RenrenorEval.Eval(m_sAudioOnCenterEval);
			// A non-string result, including null, keeps the raw default name.
			if (pResult is string){
				m_sAudioOnCenter = pResult.ToString();
			}
		}
	}
}
