// Stand-in for Unity's ParticleSystem component: nothing is emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>Set once Play is called; nothing is emitted.</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
