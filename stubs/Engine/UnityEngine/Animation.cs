// Stand-in for Unity's legacy Animation component and its clips: it records what is played and
// queued; nothing is animated, and a clip it was not given is a blank one of no length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        /// <summary>The clip playing first, then those queued after it.</summary>
        public readonly List<string> played = new List<string>();

        public bool Play(string animation)
        {
            played.Clear();
            played.Add(animation);
            return true;
        }

        /// <summary>Stops every clip: nothing plays or is queued.</summary>
        public void Stop()
        {
            played.Clear();
        }

        public void PlayQueued(string animation)
        {
            played.Add(animation);
        }

        public AnimationClip GetClip(string name)
        {
            return new AnimationClip { name = name };
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return state == name;
        }
    }
}
