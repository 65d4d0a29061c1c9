// Stand-in for Unity's QualitySettings (UnityEngine), written for this project's scripts: Unity's six default levels.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int level = levels.Length - 1;

        public static string[] names => (string[])levels.Clone();

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index)
        {
            level = Mathf.Clamp(index, 0, levels.Length - 1);
        }

        internal static void HostReset()
        {
            level = levels.Length - 1;
        }
    }
}
