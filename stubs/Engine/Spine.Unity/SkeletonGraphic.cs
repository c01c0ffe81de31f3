// Stand-in for the Spine runtime's UI skeleton: its AnimationState records the animations set and
// queued on each track; nothing is drawn or animated.
using System.Collections.Generic;
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        public string animationName;
        public bool loop;
        public float delay;
    }

    public class AnimationState
    {
        /// <summary>Each track's current animation first, then those queued after it.</summary>
        public readonly Dictionary<int, List<TrackEntry>> tracks = new Dictionary<int, List<TrackEntry>>();

        public void ClearTracks()
        {
            tracks.Clear();
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = new List<TrackEntry>();
            return AddAnimation(trackIndex, animationName, loop, 0);
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (!tracks.ContainsKey(trackIndex))
            {
                tracks[trackIndex] = new List<TrackEntry>();
            }
            TrackEntry entry = new TrackEntry { animationName = animationName, loop = loop, delay = delay };
            tracks[trackIndex].Add(entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : Graphic
    {
        public AnimationState AnimationState { get; } = new AnimationState();
    }
}
