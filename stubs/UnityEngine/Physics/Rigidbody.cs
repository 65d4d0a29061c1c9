// Stand-in for Unity's physics Rigidbody and its enums (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public Vector3 angularVelocity = Vector3.zero;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints = RigidbodyConstraints.None;
        public CollisionDetectionMode collisionDetectionMode = CollisionDetectionMode.Discrete;
        internal bool moveRequested;
        internal Vector3 moveTarget;

        // Forces act on the velocity at once; a kinematic body ignores them, as in Unity.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.deltaTime / m); break;
                case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }

        // The push comes from a point upwardsModifier below the explosion (the lift) and falls
        // off linearly to nothing at explosionRadius (no falloff with a radius of 0).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 at = transform.position;
            float dist = (at - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            Vector3 dir = at - (explosionPosition - Vector3.up * upwardsModifier);
            if (dir.magnitude < 1e-6f) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(dir.normalized * (explosionForce * scale), mode);
        }

        // Takes effect at the next physics step.
        public void MovePosition(Vector3 position)
        {
            moveRequested = true;
            moveTarget = position;
        }

        internal Vector3 Frozen(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }
    }
}
