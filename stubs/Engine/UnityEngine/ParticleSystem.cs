// Stand-in for Unity's ParticleSystem component: nothing is emitted; a system plays for its
// duration after it is made, and one whose stop action is Destroy then removes its GameObject.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
            }

            public ParticleSystemStopAction stopAction
            {
                get { return system.stopAction; }
                set
                {
                    system.stopAction = value;
                    if (value == ParticleSystemStopAction.Destroy)
                    {
                        Destroy(system.gameObject, system.duration);
                    }
                }
            }
        }

        private float duration = 5;
        private ParticleSystemStopAction stopAction;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>Set once Play is called; nothing is emitted.</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy,
        Callback,
    }
}
