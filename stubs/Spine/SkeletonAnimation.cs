// Stand-in for Spine's runtime (Spine.Unity.SkeletonAnimation): holds the animation name and an
// animation state whose tracks keep their time; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public readonly AnimationState state = new AnimationState();

        private string m_sAnimationName;

        /// <summary>Setting a name starts it on track 0 from time 0.</summary>
        public string AnimationName
        {
            get { return m_sAnimationName; }
            set
            {
                m_sAnimationName = value;
                state.SetAnimation(0, value);
            }
        }
    }
}
