/*
 * Attached to Animator states, this forwards state enter, exit and move callbacks to static events
 * and passes each state's short name hash.
 */
using System;
using UnityEngine;

public class RunnerPlayerAnimatorBehaviour : StateMachineBehaviour
{
    #region Delegates & Events

    public static event Action<int> OnStateMachineExitEvt;
    public static event Action<int> OnStateMachineEnterEvt;
    public static event Action<int> OnStateMachineMoveEvt;

    #endregion


    #region StateMachineBehaviour

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnStateMachineEnterEvt != null)
        {
            // Because the events are static, listeners hear from every animator that uses this
            // behaviour, and they receive only the hash, not the animator or the layer.
            OnStateMachineEnterEvt(stateInfo.shortNameHash);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnStateMachineExitEvt != null)
        {
            OnStateMachineExitEvt(stateInfo.shortNameHash);
        }
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnStateMachineMoveEvt != null)
        {
            OnStateMachineMoveEvt(stateInfo.shortNameHash);
        }
    }

    #endregion
}
