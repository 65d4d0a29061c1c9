// Stand-in for Unity's Input and KeyCode (UnityEngine), written for this project's scripts: the host sets the keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // Down until the end of the next frame that runs.
        internal static void HostKeyDown(KeyCode key) => keysDown.Add(key);
        internal static void HostSetMousePosition(Vector3 position) => mousePosition = position;
        internal static void HostEndFrame() => keysDown.Clear();

        internal static void HostReset()
        {
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }
}
