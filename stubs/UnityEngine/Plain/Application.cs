// Stand-in for Unity's Application (UnityEngine), written for this project's scripts.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // A 1x1 transparent PNG: the screenshot placeholder.
        private static readonly byte[] blankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
            0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x60, 0x00, 0x02, 0x00,
            0x00, 0x05, 0x00, 0x01, 0x7A, 0x5E, 0xAB, 0x3F, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
            0xAE, 0x42, 0x60, 0x82
        };

        private static string persistentFolder = Path.Combine(Path.GetTempPath(), "unity-stand-in", "persistentData");

        public static int targetFrameRate { get; set; } = -1;

        // The project folder is the current directory; its assets live in "Assets".
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentFolder);
                return persistentFolder;
            }
        }

        // Written at once; a relative name is taken from the current directory, as in the project folder.
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            try
            {
                File.WriteAllBytes(Path.GetFullPath(filename), blankPng);
            }
            catch (IOException e)
            {
                Debug.LogError("Screenshot not written: " + e.Message);
            }
        }

        public static void Quit()
        {
            HostQuitRequested = true;
        }

        internal static bool HostQuitRequested { get; set; }

        internal static void HostSetPersistentDataPath(string folder)
        {
            persistentFolder = Path.GetFullPath(folder);
        }

        // The persistent folder is kept: saved data outlives a reset, as it outlives a run.
        internal static void HostReset()
        {
            targetFrameRate = -1;
            HostQuitRequested = false;
        }
    }
}
