using System;
using UnityEngine;

/// <summary>
/// Forwards animator state callbacks as static events carrying state short-name hashes. layerIndex
/// is ignored throughout.
/// </summary>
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
            // Enter reports layer 0's current state read from the animator. Exit and Move report
            // the stateInfo passed in.
            OnStateMachineEnterEvt(animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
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
