using System;
using System.IO;
using System.Text;
using Example;
using UnityEngine;

namespace Tests
{
    // Drives the console start as a player would: a fresh run with its own save folder and seed.
    public static class Play
    {
        public static void Start(int seed = 1)
        {
            string saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saves);
            Host.SetPersistentDataPath(saves);
            Commands.Start(seed);
        }

        public static string Run(params string[] lines)
        {
            StringBuilder printed = new StringBuilder();
            foreach (string line in lines) printed.Append(Commands.Run(line));
            return printed.ToString();
        }

        // From the title to a level whose countdown has ended: play is unfrozen.
        public static void ToLevel(string character = "Soldier", int seed = 1, Action before = null)
        {
            Start(seed);
            if (before != null) before();
            Run("wait 6", "click Play", "wait 1", "click " + character, "wait 2");
            for (int i = 0; i < 600 && GlobalManager.instance.gameplayFrozen; i++) Host.Frame();
        }
    }
}
