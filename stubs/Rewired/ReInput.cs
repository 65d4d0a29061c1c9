// Stand-in for the Rewired input package (Rewired.ReInput, Player), written from this project's calls; the host sets the state.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerList players = new PlayerList();

        private static HashSet<string> down = new HashSet<string>();
        private static HashSet<string> pressed = new HashSet<string>();
        private static HashSet<string> held = new HashSet<string>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static bool GetButtonDown(string action)
        {
            return down.Contains(action);
        }

        internal static bool GetButton(string action)
        {
            return pressed.Contains(action) || held.Contains(action);
        }

        internal static float GetAxis(string action)
        {
            float value;
            return axes.TryGetValue(action, out value) ? value : 0f;
        }

        // Down and held for the next frame only.
        internal static void HostPress(string action)
        {
            down.Add(action);
            pressed.Add(action);
        }

        // Down on the next frame, then held until released.
        internal static void HostHold(string action)
        {
            if (!held.Contains(action))
                down.Add(action);
            held.Add(action);
        }

        internal static void HostRelease(string action)
        {
            held.Remove(action);
        }

        internal static void HostSetAxis(string action, float value)
        {
            axes[action] = value;
        }

        internal static void HostEndFrame()
        {
            down.Clear();
            pressed.Clear();
        }

        internal static void HostReset()
        {
            HostEndFrame();
            held.Clear();
            axes.Clear();
        }
    }

    public class PlayerList
    {
        private readonly Player player = new Player();

        public Player GetPlayer(int playerId)
        {
            // Every player id gives back this one Player, so all ids share one input state, unlike
            // Rewired, which keeps a separate Player for each id.
            return player;
        }
    }

    public class Player
    {
        public bool GetButtonDown(string actionName)
        {
            return ReInput.GetButtonDown(actionName);
        }

        public bool GetButton(string actionName)
        {
            return ReInput.GetButton(actionName);
        }

        public float GetAxis(string actionName)
        {
            return ReInput.GetAxis(actionName);
        }
    }
}
