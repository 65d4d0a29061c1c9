// Stand-in for the LeanTween tweening package (LeanTween, LTDescr, LeanTweenType), written from this project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInOutBounce
}

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal float elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action<float> apply;
    internal bool done;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
            default: return t;
        }
    }

    private static float BounceOut(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}

public static class LeanTween
{
    private static List<LTDescr> tweens = new List<LTDescr>();

    private static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        LTDescr tween = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return scale(gameObject.transform, to, time);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return scale((Transform)rectTransform, to, time);
    }

    private static LTDescr scale(Transform transform, Vector3 to, float time)
    {
        Vector3 from = transform.localScale;
        return Add(transform.gameObject, time, f => transform.localScale = from + (to - from) * f);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.position;
        return Add(gameObject, time, f => transform.position = from + (to - from) * f);
    }

    public static LTDescr move(RectTransform rectTransform, Vector2 to, float time)
    {
        Vector2 from = rectTransform.anchoredPosition;
        return Add(rectTransform.gameObject, time, f => rectTransform.anchoredPosition = new Vector2(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f));
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        // Start angles are read within (-180, 180] so that a near-zero angle does not turn a whole way round.
        Vector3 e = transform.eulerAngles;
        Vector3 from = new Vector3(Half(e.x), Half(e.y), Half(e.z));
        return Add(gameObject, time, f => transform.eulerAngles = from + (to - from) * f);
    }

    private static float Half(float angle)
    {
        angle %= 360f;
        return angle > 180f ? angle - 360f : angle <= -180f ? angle + 360f : angle;
    }

    // Turns the object about its own position, around a world axis.
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float degrees, float time)
    {
        Transform transform = gameObject.transform;
        Quaternion from = transform.rotation;
        return Add(gameObject, time, f => transform.rotation = Quaternion.AngleAxis(degrees * f, axis) * from);
    }

    // Turns the object about its own position, around an axis in its own space.
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float degrees, float time)
    {
        Transform transform = gameObject.transform;
        Quaternion from = transform.localRotation;
        return Add(gameObject, time, f => transform.localRotation = from * Quaternion.AngleAxis(degrees * f, axis));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, f => callOnUpdate(from + (to - from) * f));
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        float from = canvasGroup.alpha;
        return Add(canvasGroup.gameObject, time, f => canvasGroup.alpha = from + (to - from) * f);
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens)
        {
            if (ReferenceEquals(tween.target, gameObject))
                tween.done = true;
        }
        tweens.RemoveAll(t => t.done);
    }

    public static bool isTweening(GameObject gameObject)
    {
        return tweens.Exists(t => ReferenceEquals(t.target, gameObject) && !t.done && t.target != null);
    }

    // Once a frame: every tween moves on by Time.deltaTime and lands on its target at its end.
    internal static void HostUpdate()
    {
        // Tweens move on only when the host calls this, whereas LeanTween itself ticks them each
        // frame from an object it creates in the scene.
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.done)
                continue;
            if (tween.target == null)
            {
                tween.done = true;
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float t = tween.elapsed >= tween.time - 0.0001f ? 1f : tween.elapsed / tween.time;
            tween.done = t >= 1f;
            tween.apply(t >= 1f ? 1f : tween.Eased(t));
        }
        tweens.RemoveAll(t => t.done);
    }

    internal static void HostReset()
    {
        foreach (LTDescr tween in tweens)
            tween.done = true;
        tweens.Clear();
    }
}
