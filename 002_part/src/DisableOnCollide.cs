/*
 * On any physics collision, turns off the linked behaviour and plays a named animation;
 * re-enabling this component turns that behaviour back on.
 */
using UnityEngine;
using Spine.Unity;

public class DisableOnCollide : MonoBehaviour 
{
    public string OnCollideAnimationName;
    public MonoBehaviour BehaviourToDisable;
    public Animator Animator;
    public SkeletonAnimation m_SpineAnimation;

    public void OnCollisionEnter (Collision pCollision)
    {
        if (BehaviourToDisable != null)
        {
            BehaviourToDisable.enabled = false;
        }

        SetAnimation(OnCollideAnimationName);
    }

    void OnEnable()
    {
        if (BehaviourToDisable != null)
        {
            BehaviourToDisable.enabled = true;
        }
    }

    void OnDisable()
    {

    }

    protected void SetAnimation(string sName)
    {
        if (string.IsNullOrEmpty(sName))
        {
            return;
        }

        // An Animator takes priority and receives the name as a trigger; the Spine skeleton is
        // used only when no Animator is set.
        if(Animator)
        {
            Animator.SetTrigger(sName);
        }
        else if(m_SpineAnimation != null)
        {
            m_SpineAnimation.AnimationName = sName;
        }
    }
}
