// Stand-in for Unity's RuntimeAnimatorController: the clips an Animator's controller holds; none unless given.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return clips; }
        }
    }
}
