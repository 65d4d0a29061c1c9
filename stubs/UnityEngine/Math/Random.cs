// Stand-in for Unity's Random (UnityEngine), written for this project's scripts.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(1);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // 0 to 1, both ends included.
        public static float value => generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // min included, max excluded; max <= min gives min.
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        // min and max both included.
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
