// Stand-in for Unity's AudioClip: a clip from a bundle of blank art is silent and zero seconds long.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }
    }
}
