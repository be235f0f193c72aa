/*
 * Launches the player along a cubic Bezier curve when it enters this spring's trigger. A coroutine
 * pauses the player's normal movement. Each physics step it then moves the body to the next curve
 * point, from the spring's position towards m_ReachPosition, with the two Bezier markers as
 * control points. When the curve ends, or the player taps after the first steps, CancelSpringJump
 * stops the coroutine and restores normal movement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class SpringBehaviour : PlatformInteractionObject
{
    #region Delegates & Events

    public static event Action 					OnSpringJumpStart;
    public static event Action 					OnSpringJumpCancel;

    #endregion


    #region Public Properties

    [Header("Trampoline (Overridable)")]
    [Tooltip("This force can be changed in the pickup by overriding Vector3Value ")]
    public Transform m_ReachPosition;
    public Transform m_BezierStartPosition;
    public Transform m_BezierFinishPosition;

    public GameObject m_GOReachPosition;
    public GameObject m_GOBezierStartPosition;
    public GameObject m_GOBezierFinishPosition;

    [Header("Considering 10 as a main velocity. It decreases on higher velocity")]
    public float m_Time;

    public string JumpAnimationName = "Jump_01";
    public SkeletonAnimation m_SkeletonAnimation;

    #endregion


    #region Private Properties

    private RunnerPlayer m_pPlayer;
    private bool 		m_bSpringJumping = false;
    private bool 		m_bCanCancelSpringJump = false;
    private Coroutine 	m_pJumpCoroutine = null;

    #endregion


    #region MonoBehaviour

    public void Start()
    {
        // The three marker objects are hidden at start; the curve reads its positions from the
        // separate Transform fields.
        m_GOReachPosition		.SetActive(false);
        m_GOBezierStartPosition		.SetActive(false);
        m_GOBezierFinishPosition	.SetActive(false);
    }

    public void Update()
    {
        // A tap cancels only while the coroutine is running and after its second step. Listeners
        // hear about the cancel before the player is restored.
        if( IsJumpingOnSpring() && m_bCanCancelSpringJump && InputController.GetInstance().TouchBegan() )
        {
            if(OnSpringJumpCancel != null)
            {
                OnSpringJumpCancel();
            }

            CancelSpringJump();
        }
    }

    #endregion

    #region PlatformInteractionObject

    public override System.Type GetPickupDataType() { return typeof(PickupDataWithArrayV3Reference); }

    public override void OnCreate(PlatformPosition pPlatform, PickupData pData,List<PlatformInteractionObject> pPlatformInteractionObject, int iIdx)
    {
        base.OnCreate(pPlatform, pData, pPlatformInteractionObject, iIdx);

        if( pData is PickupDataWithArrayV3Reference)
        {
            PickupDataWithArrayV3Reference pDataPickup = (PickupDataWithArrayV3Reference)pData;
            // Pickup data overrides the layout by list position. Entries 0 to 2 set the reach
            // point and the two control points, and the x of entry 3 sets m_Time, so the list
            // needs at least four entries.
            m_ReachPosition.localPosition = pDataPickup.Vector3List[0].m_Vector3;
            m_BezierStartPosition.localPosition = pDataPickup.Vector3List[1].m_Vector3;
            m_BezierFinishPosition.localPosition = pDataPickup.Vector3List[2].m_Vector3;
            m_Time = pDataPickup.Vector3List[3].m_Vector3.x;
        }
    }

    protected override void OnColliderTriggerEnter(Collider pCol)
    {
        base.OnColliderTriggerEnter (pCol);

        m_SkeletonAnimation.AnimationName = JumpAnimationName;
        m_SkeletonAnimation.state.GetCurrent(0).Time = 0.2f;

        RunnerPlayer pPlayer = pCol.GetComponent<RunnerPlayer>();

        if( pPlayer )
        {
            m_pPlayer = pPlayer;
            StartSpringJump();
        }
    }

    #endregion


    #region Public Methods

    public void StartSpringJump()
    {
        m_bCanCancelSpringJump = false;
        // StartCoroutine runs JumpToPosition up to its first yield before returning, so the player
        // is already paused when the handle is stored and OnSpringJumpStart fires.
        m_pJumpCoroutine = StartCoroutine( JumpToPosition() );
        FXManager.PlaySound("trampoline");
        CancelJump();

        if(OnSpringJumpStart != null)
        {
            OnSpringJumpStart();
        }
    }

    public void CancelSpringJump()
    {
        if( m_pJumpCoroutine != null ) StopCoroutine(m_pJumpCoroutine);
        m_pPlayer.MoveController.RestorePlayer();
        m_bCanCancelSpringJump = false;
        m_pJumpCoroutine = null;
        m_bSpringJumping = false;
    }

    public bool IsJumpingOnSpring()
    {
        return m_bSpringJumping && m_pJumpCoroutine != null;
    }

    #endregion


    #region Private Methods

    private IEnumerator JumpToPosition()
    {
        m_bSpringJumping = true;
        m_pPlayer.MoveController.PausePlayer();
        m_pPlayer.MovementMotor.Body.velocity = Vector3.zero;
        yield return null;

        int iCountSteps = 1;

        Vector3 vReachPosition = m_ReachPosition.position;
        int iSubdivision = SubdivisionTimeForSpeed( m_pPlayer.MovementMotor.Speed );
        Vector3 vStartPosition = cachedTransform.position;
        while( iCountSteps < iSubdivision )
        {
            Vector3 vBezierValue = BezierCurveValue(vStartPosition, vReachPosition, m_BezierStartPosition.position, m_BezierFinishPosition.position, iSubdivision, iCountSteps++);
            m_pPlayer.MovementMotor.Body.MovePosition(vBezierValue);

            // iCountSteps was incremented in the call above, so it equals 3 after the second curve
            // point has been applied, and cancelling is possible from then on.
            if( iCountSteps == 3 )
            {
                m_bCanCancelSpringJump = true;
            }

            yield return new WaitForFixedUpdate();
        }

        // The loop stops before the index reaches iSubdivision, so the last point applied is at t
        // = (n - 1) / n; with n 50, that is t 0.98.
        CancelSpringJump();
    }

    private int SubdivisionTimeForSpeed(float fSpeed)
    {
        // Flight time scales with 10 over speed. With m_Time 1, speed 10 and a fixed step of 0.02,
        // the jump takes 1 second and 50 steps; at speed 20 it takes 0.5 seconds and 25 steps.
        float fIdxTime = m_Time * 10f / fSpeed;
        return (int)( fIdxTime / Time.fixedDeltaTime);
    }

    public void CancelJump()
    {
        m_pPlayer.MoveController.ResetJumpIdx();
    }

    public Vector3 BezierCurveValue( Vector3 vStartPosition, Vector3 vEndPosition, Vector3 vStartTangent, Vector3 vEndTangent, int iSubdivisions, int iIndex )
    {
        // Cubic Bezier with Bernstein weights: index 25 of 50 gives t 0.5 and weights 0.125,
        // 0.375, 0.375 and 0.125 on the start, the two tangents and the end.
        float t  = (float)iIndex / (float)iSubdivisions;
        float it = 1.0f - t;

        return vStartPosition * (it * it * it)  
             + vStartTangent  * (3.0f * it * it * t)
             + vEndTangent    * (3.0f * it * t * t)
             + vEndPosition   * (t  * t  * t);
    }

    #endregion
}
