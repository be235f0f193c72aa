/*
 * An NGUI button that takes its state colours, sprite names and scales from a SpriteStyle looked
 * up by name in SpriteStyleManager, and mirrors each state onto an attached label. Each SetState
 * call goes through ApplyStyleState: the base button changes state, then ApplyStyleIndex records
 * the latest index, restyles the label and rescales the tween target. While rescaling, it resizes
 * the BoxCollider against the scale. Clicks also run an optional eval string and fire a trigger
 * event.
 */
using UnityEngine;
using Solmevio;
using Solmevio.UI;

[AddComponentMenu("NGUI/Solmevio/RenrenorButton")]
public class UIRenrenorButton : UIButton, IStyledSprite {
	[SerializeField][HideInInspector] private string			m_sStyleName = "ButtonDefault";
	[SerializeField] private SpriteStyle				m_pSpriteStyle;
	[SerializeField] public UIRenrenorLabel					m_pTextLabel;
	[SerializeField] protected string					m_sOnClickEval;

	/// <summary>
	/// Last style index applied; ApplyStyleIndex returns early when asked for it again, so SetStyle
	/// clears it to force a reapply.
	/// </summary>
	protected int? 										m_iLatestState;
	/// <summary>
	/// Collider size at scale one, kept as the base that UpdateStateScale divides by the state
	/// scale.
	/// </summary>
	protected Vector3?									m_vColliderSize;
	protected Transform									m_tTweenTransform;
	protected BoxCollider								m_pCollider;

	protected override void OnInit ()
	{
		base.OnInit ();
		
		SetStyle(GetStyleName());
		if (m_pSpriteStyle != null){
			UpdateStateColors(m_pSpriteStyle);
			UpdateSpriteNames(m_pSpriteStyle);
		}		
	}
	
	public override void SetState (UIButtonColor.State state, bool immediate)
	{
		ApplyStyleState(state, immediate);
	}
	
	protected override void OnClick ()
	{
		base.OnClick ();
		
		if (!string.IsNullOrEmpty(m_sOnClickEval)){
			RenrenorEval.Eval(m_sOnClickEval);
		}
		
		// fire solmevio's trigger event
		Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(RenrenorNGUI_TRIGGER.EVENT_ON_CLICK_BUTTON, this);
	}
	
	/// <summary>
	/// In play mode the last index is cleared and then reapplied, so the same-index check does not
	/// skip the new style; in edit mode, index 0 is applied.
	/// </summary>
	public void SetStyle(string sTyle)
	{
		m_sStyleName = sTyle;
		m_pSpriteStyle = SpriteStyleManager.GetInstance().GetStyle(m_sStyleName);
		
		if (Application.isPlaying){
			if (m_iLatestState != null){
				int iIndexCopy = m_iLatestState.Value;
				m_iLatestState = null;
				ApplyStyleIndex(iIndexCopy);
			}else{
				m_iLatestState = null;
			}			
		}else{
			m_iLatestState = null;
			ApplyStyleIndex(0);
		}	
		
		UpdateStateColors(m_pSpriteStyle);
		UpdateSpriteNames(m_pSpriteStyle);
	}
	
	public string GetStyleName(){
		return m_sStyleName;
	}
	
	public bool HasStyleName()
	{
		return !string.IsNullOrEmpty(GetStyleName());
	}
	
	/// <summary>
	/// Returns null when no manager exists, unlike SetStyle, which calls GetInstance unchecked.
	/// </summary>
	protected SpriteStyle GetSpriteStyle()
	{
		if (SpriteStyleManager.HasInstance()){
			return SpriteStyleManager.GetInstance().GetStyle(m_sStyleName);
		}
		return null;
	}

	public virtual void ApplyStyleState(UIButtonColor.State eState, bool bImmediate=false)
	{
		base.SetState(eState,bImmediate);
		
		// Must follow base.SetState, since StateToIndex reads the current state property.
		ApplyStyleIndex(StateToIndex());
		
		// change style info of the TextLabel
		ApplyStyleStateToLabel(state);
	}
	
	protected virtual void ApplyStyleStateToLabel(UIButtonColor.State eState)
	{
		if (m_pTextLabel != null ){
			m_pTextLabel.ApplyStyleIndex(StateToIndex(eState));
		}		
	}
	
	/// <summary>
	/// iIndex only decides whether anything runs; the label and scale follow the current state
	/// property.
	/// </summary>
	public virtual void ApplyStyleIndex(int iIndex)
	{
		if (string.IsNullOrEmpty(m_sStyleName)){
			return;
		}
		
		if (m_iLatestState != null && m_iLatestState.Value == iIndex) {
			return;
		}
		
		//save the latest state
		m_iLatestState = iIndex;
		
		//update the label
		ApplyStyleStateToLabel(state);
		
		// On entering Pressed, the collider size is saved before scaling, so the divide in
		// UpdateStateScale starts from the unscaled size.
		if(state == State.Pressed && m_tTweenTransform != null)
		{
			BoxCollider collider = GetTargetCollider();
			if (collider != null){
				m_vColliderSize = collider.size;
			}
		}
		
		//update the Transform scale
		UpdateStateScale(m_pSpriteStyle);
	}
	
	/// <summary>
	/// Entry 0 goes straight onto the widget colour and entries 1 to 3 onto hover, pressed and
	/// disabled; missing entries become white.
	/// </summary>
	private void UpdateStateColors(SpriteStyle pStyle)
	{
		if (pStyle == null){
			return;
		}
		
		if (pStyle.HasDuration()){
			duration = pStyle.GetDuration();
		}
		
		if (mWidget != null){
			mWidget.color = pStyle.GetColor(0);
		}
				
		hover = pStyle.GetColor(1);
		
		pressed = pStyle.GetColor(2);

		disabledColor = pStyle.GetColor(3);
	}
	
	protected void UpdateSpriteNames(SpriteStyle pStyle)
	{
		if (pStyle == null){
			return;
		}
		
		if (mWidget != null && mWidget is UISprite){
			UISprite mySprite = (UISprite)mWidget;
			
			if (pStyle.HasSpriteName(0)){
				mySprite.spriteName = pStyle.GetSpriteName(0);
				
				// normalSprite is only written while playing, so edit-mode styling changes only
				// the displayed sprite.
				if (Application.isPlaying){
					normalSprite = mySprite.spriteName;
				}
				
			}
			
			if (pStyle.HasSpriteName(1)){
				hoverSprite = pStyle.GetSpriteName(1);
			}
			
			if (pStyle.HasSpriteName(2)){
				pressedSprite = pStyle.GetSpriteName(2);
			}
			
			if (pStyle.HasSpriteName(3)){
				disabledSprite = pStyle.GetSpriteName(3);
			}
		}
	}
	
	protected void UpdateStateScale(SpriteStyle pStyle){
		if (pStyle == null){
			return;
		}
		
		if (tweenTarget == null)
		{
			return;
		}
		
		int iState = StateToIndex();
		
		Vector3 vScale = Vector3.one;
		if (pStyle.HasScale(iState)){
			vScale = pStyle.GetScale(iState);
		}
		
		//update the scale of tween target
		if (m_tTweenTransform == null){
			m_tTweenTransform = tweenTarget.transform;
		}
		
		if (m_tTweenTransform != null){
			
			BoxCollider collider = GetTargetCollider();
			
			//use the collider size to allow bigger touch area even after scaling
			if(collider != null)
			{
				if(vScale == Vector3.one){
					//just change back to the original save size
					if(m_vColliderSize != null){
						collider.size = m_vColliderSize.Value;
					}else{
						m_vColliderSize = collider.size;
					}
				}else{
					if(m_vColliderSize != null){ 
						Vector3 vSize = m_vColliderSize.Value;
						// Only x and y are divided: saved size (100,40,0) with scale 1.2 becomes
						// (83.3,33.3,0), so the scaled touch area stays 100 by 40.
						for(int i = 0 ; i < 2 ; i++){
							vSize[i] /= vScale[i];
						}
						collider.size = vSize;
					}
				}
			}
			
			m_tTweenTransform.localScale = vScale;
		}
	}
	
	protected int StateToIndex(){
		return StateToIndex(state);
	}
	
	/// <summary>
	/// Index order matches SpriteStyle's state order; unknown states fall back to 0.
	/// </summary>
	protected int StateToIndex(State eState)
	{
		switch(eState)
		{
		case State.Normal:			return 0;
		case State.Hover:			return 1;
		case State.Pressed:			return 2;
		case State.Disabled:		return 3;
		default: return 0;
		}
	}
	
	public BoxCollider GetTargetCollider()
	{
		// Prefers a collider on the tween transform, then this object's own; a null result is not
		// kept, so the search repeats until one is found.
		if (m_pCollider == null){
			BoxCollider pCollider = null;
			if (m_tTweenTransform != null){
				pCollider = m_tTweenTransform.GetComponent<BoxCollider>();
			}
			
			if (pCollider == null){
				pCollider = GetComponent<BoxCollider>();
			}
			m_pCollider = pCollider;
		}
		return m_pCollider;
	}

	public string text {
		get {
			if (m_pTextLabel != null){
				return m_pTextLabel.text;
			}else{
				return null;
			}
		}
		set {
			if ( m_pTextLabel != null ){
				m_pTextLabel.text = value;
			}
		}
	}

	/// <summary>
	/// Assigning a name reloads and reapplies the style through SetStyle.
	/// </summary>
	public string SpriteStyleName {
		get{ return m_sStyleName; }
		set{ SetStyle(value); }
	}

	public string OnClickEval {
		get { return m_sOnClickEval;}
		set { m_sOnClickEval = value;}
	}
}
