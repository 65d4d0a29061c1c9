// Stand-in for the Prime31 TransitionKit package (Prime31.TransitionKit), written from this project's calls.
using System;
using System.Collections;
using UnityEngine;

namespace Prime31.TransitionKit
{
    public interface TransitionKitDelegate
    {
        float duration { get; }
    }

    // Squares cover the screen, then uncover it; nothing is drawn here.
    public class SquaresTransition : TransitionKitDelegate
    {
        public float duration { get; set; } = 0.5f;
        public Vector2 squareSize;
        public Color squareColor;
    }

    public class TransitionKit : MonoBehaviour
    {
        public static event Action onScreenObscured;

        private static TransitionKit _instance;

        public static TransitionKit instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject kit = new GameObject("TransitionKit");
                    DontDestroyOnLoad(kit);
                    _instance = kit.AddComponent<TransitionKit>();
                }
                return _instance;
            }
        }

        public void transitionWithDelegate(TransitionKitDelegate transition)
        {
            StartCoroutine(Play(transition.duration));
        }

        // The screen is covered half-way through, at the earliest on the next frame.
        private IEnumerator Play(float duration)
        {
            float start = Time.time;
            do
            {
                yield return null;
            }
            while (Time.time - start < duration / 2f - 0.0001f);
            if (onScreenObscured != null)
                onScreenObscured();
            while (Time.time - start < duration - 0.0001f)
                yield return null;
        }

        internal static void HostReset()
        {
            onScreenObscured = null;
            _instance = null;
        }
    }
}
