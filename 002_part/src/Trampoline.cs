/*
 * Bounces the player when it enters this trampoline's trigger. The player's y and z velocity are
 * cleared while x is kept, then m_Force is applied in m_ForceMode. Pickup data can replace the
 * force for each placement, and OnCreate restores the inspector force when no override is given.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine.Unity;

public class Trampoline : PlatformInteractionObject
{
    #region Delegates & Events

    public static event Action 					OnTrampolineJump;

    #endregion


	#region Public Properties

	[Header("Trampoline (Overridable)")]
	[Tooltip("This force can be changed in the pickup by overriding Vector3Value ")]
	public Vector3 	                            m_Force;
    public ForceMode                            m_ForceMode = ForceMode.Impulse;

	public string JumpAnimationName = "Jump_01";
	public SkeletonAnimation m_SkeletonAnimation;

	#endregion


	#region Private Properties

	private RunnerPlayer 	m_pPlayer;
	Vector3 				m_OriginalForce = Vector3.zero;

	#endregion


	#region PlatformInteractionObject

	protected override void OnColliderTriggerEnter(Collider pCol)
	{
		base.OnColliderTriggerEnter (pCol);

		m_SkeletonAnimation.AnimationName = JumpAnimationName;
		m_SkeletonAnimation.state.GetCurrent(0).Time = 0.2f;

		m_pPlayer = pCol.GetComponent<RunnerPlayer>();

		if( m_pPlayer )
		{
			// Zeroing y and z first makes every bounce start from the same vertical speed,
			// whatever the player was doing when it landed.
			m_pPlayer.MovementMotor.Body.velocity = new Vector3(m_pPlayer.MovementMotor.Body.velocity.x, 0.0f, 0.0f);
			m_pPlayer.MovementMotor.Body.AddForce( m_Force, m_ForceMode );
			FXManager.PlaySound("trampoline");
			CancelJump();
		}

		// This is raised for any collider that enters the trigger, not only the player.
		if(OnTrampolineJump != null)
		{
			OnTrampolineJump();
		}
	}

    public void CancelJump()
    {
        m_pPlayer.MoveController.ResetJumpIdx();
    }

	public override void OnCreate(PlatformPosition pPlatform, PickupData pData,List<PlatformInteractionObject> pPlatformInteractionObject, int iIdx)
	{
		base.OnCreate(pPlatform, pData, pPlatformInteractionObject, iIdx);

		// A zero vector means no original force has been captured yet, so the first call stores
		// the inspector value for later calls to fall back on.
		if(m_OriginalForce == Vector3.zero)
		{
			m_OriginalForce = m_Force;
		}

		if( pData is PickupDataWithVector3Reference)
		{
			m_Force = ((PickupDataWithVector3Reference)pData).Vector3ValueV3;
		}
		else
		{
			m_Force = m_OriginalForce;
		}
	}

	public override Type GetPickupDataType(){ return typeof(PickupDataWithVector3Reference);}
	
	#endregion
}
