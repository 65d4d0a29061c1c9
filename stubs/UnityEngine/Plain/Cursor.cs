// Stand-in for Unity's Cursor and CursorLockMode (UnityEngine), written for this project's scripts.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }

        // Called by Screen.HostReset.
        internal static void HostReset()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }

    public enum CursorLockMode
    {
        None,
        Confined = 2
    }
}
