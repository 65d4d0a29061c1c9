// Stand-in for Unity's ParticleSystem (UnityEngine), written for this project's scripts: it remembers whether it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        private float duration = 5f;
        private bool playing;

        public bool isPlaying => playing;

        public MainModule main => new MainModule(this);

        // As Unity's default, children play and stop with their parent.
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.playing = false;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get => system.duration;
                set => system.duration = value;
            }
        }
    }
}
