/*
 * Responds to Unity's renderer visibility callbacks by firing an animation trigger or Spine
 * animation name, an optional sound, and the OnVisible or OnInvisible event. The visible flag
 * stops a repeated visible callback from replaying all this, while the invisible path runs on
 * every callback.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class BecameVisible : MonoBehaviour {

	#region Properties
	bool visible = false;
	public bool Visible { get {return visible; } }
	#endregion

	[Header("Animation")]
	public string OnVisibleTrigger = "OnVisible";
	public string OnInvisibleTrigger = "OnInvisible";

	[SerializeField]
	public string OnVisibleSound;
	public Animator m_Animator;
	public SkeletonAnimation m_SpineAnimation;

	#region Events
	public event Action OnVisible;
	public event Action OnInvisible;
	#endregion

	protected void OnBecameVisible(){
		if( visible ){ return; }
		BecameVisibleOnce();
	}
	
	protected void OnBecameInvisible(){
		BecameInvisibleOnce();
	}

	public virtual void CancelAnimation(){

	}
	
	protected virtual void BecameVisibleOnce(){

		SetAnimation(OnVisibleTrigger);
		visible = true;
		if (!string.IsNullOrEmpty(OnVisibleSound)) FXManager.PlaySound(OnVisibleSound);
		if (OnVisible != null) OnVisible();
	}

	protected virtual void BecameInvisibleOnce(){

		SetAnimation(OnInvisibleTrigger);
		visible = false;
		if (OnInvisible != null) OnInvisible();

	}

	protected void SetAnimation(string sName){
		// An empty name is skipped. The Animator takes precedence, and the Spine skeleton is used
		// only when no Animator is assigned.
		if( string.IsNullOrEmpty(sName) ){ return; }
		if( m_Animator != null ){
			m_Animator.SetTrigger(sName);
		}else if( m_SpineAnimation != null ){
			m_SpineAnimation.AnimationName = sName;
		}
	}
}
