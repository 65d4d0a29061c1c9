// Stand-in for Unity's RectTransformUtility (UnityEngine), written for this project's scripts: a flat screen with one unit a pixel.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // The screen point relative to the rect's world position; the camera is not used.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect != null ? screenPoint - (Vector2)rect.position : screenPoint;
            return true;
        }
    }
}
