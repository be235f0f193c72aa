// Stand-in for Spine's runtime (Spine.Unity.SkeletonAnimator): passes the events the host fires on
// to the AnimationEvent handlers.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimator : MonoBehaviour
    {
        public delegate void AnimationEventDelegate(Spine.Event firedEvent, float weight);

        public event AnimationEventDelegate AnimationEvent;

        public void FireEvent(Spine.Event pEvent, float fWeight)
        {
            if (AnimationEvent != null)
            {
                AnimationEvent(pEvent, fWeight);
            }
        }
    }
}
