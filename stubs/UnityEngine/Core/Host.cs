// Host calls for the console start and the tests (not Unity's API): they stand in for the Unity editor and player driving this project's scripts.
using System;

namespace UnityEngine
{
    public static class Host
    {
        public static void Reset(int seed = 1)
        {
            Engine.Reset();
            Random.InitState(seed);
            Input.HostReset();
            Screen.HostReset();
            QualitySettings.HostReset();
            Application.HostReset();
            Physics.HostReset();
            MovementEffects.Timing.HostReset();
            global::LeanTween.HostReset();
            PathologicalGames.PoolManager.HostReset();
            global::SoundManager.HostReset();
            Rewired.ReInput.HostReset();
            Prime31.TransitionKit.TransitionKit.HostReset();
        }

        public static void RegisterScene(int buildIndex, Action builder)
        {
            Engine.builders[buildIndex] = builder;
        }

        public static void LoadScene(int buildIndex)
        {
            Engine.LoadSceneNow(buildIndex);
        }

        public static void MarkPrefab(GameObject root)
        {
            Transform.MarkPrefab(root);
            Engine.SyncTree(root);
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Frame();
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / 0.02 - 1e-6));
        }

        public static void KeyDown(KeyCode key)
        {
            Input.HostKeyDown(key);
        }

        public static void SetMousePosition(Vector3 p)
        {
            Input.HostSetMousePosition(p);
        }

        public static void Press(string action)
        {
            Rewired.ReInput.HostPress(action);
        }

        public static void Hold(string action)
        {
            Rewired.ReInput.HostHold(action);
        }

        public static void Release(string action)
        {
            Rewired.ReInput.HostRelease(action);
        }

        public static void SetAxis(string action, float value)
        {
            Rewired.ReInput.HostSetAxis(action, value);
        }

        public static void SetPersistentDataPath(string folder)
        {
            Application.HostSetPersistentDataPath(folder);
        }

        public static bool QuitRequested
        {
            get { return Application.HostQuitRequested; }
        }
    }
}
