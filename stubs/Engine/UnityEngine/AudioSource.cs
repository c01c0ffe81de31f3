// Stand-in for Unity's AudioSource: it holds its clip, volume and loop flag and plays silently; a
// clip that does not loop is playing until its length has passed in unscaled time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
