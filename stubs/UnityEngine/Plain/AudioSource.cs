// Stand-in for Unity's AudioSource (UnityEngine), written for this project's scripts: it remembers whether it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private bool playing;

        public bool isPlaying => playing;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
