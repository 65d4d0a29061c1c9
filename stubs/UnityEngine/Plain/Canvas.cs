// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine), written for this project's scripts.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
