using UnityEngine;

/// <summary>
/// Distance checks on transforms, used by enemies and projectiles.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// True when the transform lies within range of the position, the edge included. Squared
    /// lengths are compared, so no square root is taken.
    /// </summary>
    public static bool IsInRange(this Transform transform, Vector3 position, float range)
    {
        return (transform.position - position).sqrMagnitude <= range * range;
    }
}
