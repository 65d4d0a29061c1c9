// Stand-in for Unity's Debug (UnityEngine), written for this project's scripts: each message is a line on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
    }
}
