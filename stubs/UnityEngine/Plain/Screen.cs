// Stand-in for Unity's Screen and Resolution (UnityEngine), written for this project's scripts: a virtual display with a short list of modes.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        private static readonly Resolution[] modes =
        {
            new Resolution(1280, 720),
            new Resolution(1366, 768),
            new Resolution(1600, 900),
            new Resolution(1920, 1080),
            new Resolution(2560, 1440),
        };

        public static Resolution[] resolutions => (Resolution[])modes.Clone();
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }

        /// <summary>
        /// Width, height and fullScreen change at once here; Unity applies a new resolution only
        /// when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void HostReset()
        {
            Resolution native = modes[modes.Length - 1];
            SetResolution(native.width, native.height, true);
            Cursor.HostReset();
        }

        static Screen()
        {
            HostReset();
        }
    }

    [Serializable]
    public struct Resolution
    {
        public int width;
        public int height;

        public Resolution(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
