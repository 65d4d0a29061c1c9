// Stand-in for Unity's Time (UnityEngine), written for this project's scripts: a fixed 0.02 s frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;

        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float time
        {
            get { return (float)timeD; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            timeD = frameCount * 0.02;
        }

        internal static void Reset()
        {
            frameCount = 0;
            timeD = 0;
        }
    }
}
