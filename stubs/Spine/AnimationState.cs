// Stand-in for Spine's runtime (Spine.AnimationState and its track entries): the animation playing
// on each track and its time.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> m_dTracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName)
        {
            TrackEntry pEntry = new TrackEntry { AnimationName = animationName };
            m_dTracks[trackIndex] = pEntry;
            return pEntry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry pEntry;
            m_dTracks.TryGetValue(trackIndex, out pEntry);
            return pEntry;
        }
    }

    public class TrackEntry
    {
        public string AnimationName;
        public float Time;
    }
}
