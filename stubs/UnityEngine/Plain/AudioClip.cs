// Stand-in for Unity's AudioClip (UnityEngine), written for this project's scripts: a named asset.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }
}
