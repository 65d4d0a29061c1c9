// Stand-in for Unity's physics colliders (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Collider shapes are reduced to two world forms that the queries and the step test against
    /// each other: an axis-aligned box, or a capsule whose segment stays on world Y (a sphere when
    /// that segment is 0). Unity instead keeps boxes and capsules oriented with the transform. So
    /// in this stub, a box's rotation only enlarges its box, and a capsule's rotation has no
    /// effect. Contacts between box and capsule pairs are measured on these simplified forms, so
    /// depths and normals can differ from Unity's near rotated edges.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Bounds bounds
        {
            get
            {
                // Empty for a collider outside the physics scene: a prefab's, an inactive or a disabled one
                if (!enabled || gameObject.prefab || !gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
                Shape s = WorldShape();
                return new Bounds(s.c, s.h * 2f);
            }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal virtual Shape WorldShape()
        {
            return Shape.Box(transform.position, Vector3.zero);
        }

        internal static float MaxAbs(float a, float b)
        {
            return Math.Max(Math.Abs(a), Math.Abs(b));
        }
    }

    // The world shape is the axis-aligned box around the rotated, scaled box (exact at right angles).
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Collisions, overlaps and raycasts all use this enlarged axis-aligned box. For a box
        /// turned 45 degrees, they therefore hit empty space near its corners, unlike Unity, which
        /// tests the oriented box itself.
        /// </summary>
        internal override Shape WorldShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion q = t.rotation;
            float ex = Math.Abs(size.x * s.x * 0.5f), ey = Math.Abs(size.y * s.y * 0.5f), ez = Math.Abs(size.z * s.z * 0.5f);
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z, xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            Vector3 h = new Vector3(
                Math.Abs(1f - 2f * (yy + zz)) * ex + Math.Abs(2f * (xy - wz)) * ey + Math.Abs(2f * (xz + wy)) * ez,
                Math.Abs(2f * (xy + wz)) * ex + Math.Abs(1f - 2f * (xx + zz)) * ey + Math.Abs(2f * (yz - wx)) * ez,
                Math.Abs(2f * (xz - wy)) * ex + Math.Abs(2f * (yz + wx)) * ey + Math.Abs(1f - 2f * (xx + yy)) * ez);
            return Shape.Box(t.TransformPoint(center), h);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            return Shape.Capsule(t.TransformPoint(center), radius * MaxAbs(MaxAbs(s.x, s.y), s.z), 0f);
        }
    }

    // Always upright: a segment along world Y plus the radius.
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>
        /// The transform's rotation is never read here, so a tilted or lying capsule still collides
        /// as a standing one. Unity has a direction setting and turns the capsule with its
        /// transform.
        /// </summary>
        internal override Shape WorldShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float r = Math.Abs(radius) * MaxAbs(s.x, s.z);
            float half = Math.Max(Math.Abs(height * s.y) * 0.5f, r);
            return Shape.Capsule(t.TransformPoint(center), r, half - r);
        }
    }

    // A world shape: an axis-aligned box, or a vertical capsule (a sphere when its segment is 0).
    internal struct Shape
    {
        public bool box;
        public Vector3 c, h;   // centre and half extents of the axis-aligned bounds
        public float r, s;     // capsule radius and half segment along Y

        public static Shape Box(Vector3 c, Vector3 h)
        {
            return new Shape { box = true, c = c, h = h };
        }

        public static Shape Capsule(Vector3 c, float r, float s)
        {
            return new Shape { box = false, c = c, r = r, s = s, h = new Vector3(r, s + r, r) };
        }

        // The box around both shapes' bounds.
        public static Shape Union(Shape a, Shape b)
        {
            Vector3 mn = new Vector3(Math.Min(a.c.x - a.h.x, b.c.x - b.h.x), Math.Min(a.c.y - a.h.y, b.c.y - b.h.y), Math.Min(a.c.z - a.h.z, b.c.z - b.h.z));
            Vector3 mx = new Vector3(Math.Max(a.c.x + a.h.x, b.c.x + b.h.x), Math.Max(a.c.y + a.h.y, b.c.y + b.h.y), Math.Max(a.c.z + a.h.z, b.c.z + b.h.z));
            return Box((mn + mx) * 0.5f, (mx - mn) * 0.5f);
        }

        public bool Near(in Shape o, float pad)
        {
            return Math.Abs(c.x - o.c.x) <= h.x + o.h.x + pad && Math.Abs(c.y - o.c.y) <= h.y + o.h.y + pad
                && Math.Abs(c.z - o.c.z) <= h.z + o.h.z + pad;
        }

        public float Smallest
        {
            get { return box ? Math.Min(h.x, Math.Min(h.y, h.z)) : r; }
        }

        // Penetration depth of a into b (negative: the gap) and the normal n pointing from b to a.
        public static float Depth(in Shape a, in Shape b, out Vector3 n)
        {
            if (a.box && b.box) return BoxBox(a, b, -1, 0f, out n);
            if (b.box) return CapBox(a, b, out n);
            if (a.box)
            {
                float d = CapBox(b, a, out n);
                n = -n;
                return d;
            }
            return CapCap(a, b, out n);
        }

        // With axis >= 0 and the boxes apart on that axis before a move of 'moved' along it,
        // they are pushed apart along that axis (so a box sliding over flush tiles never snags).
        public static float BoxBox(in Shape a, in Shape b, int axis, float moved, out Vector3 n)
        {
            float best = float.MaxValue;
            int bestAxis = 1;
            for (int i = 0; i < 3; i++)
            {
                float o = Get(a.h, i) + Get(b.h, i) - Math.Abs(Get(a.c, i) - Get(b.c, i));
                if (o < best) { best = o; bestAxis = i; }
            }
            if (axis >= 0 && best > 0f)
            {
                float before = Get(a.c, axis) - moved - Get(b.c, axis);
                float o = Get(a.h, axis) + Get(b.h, axis) - Math.Abs(Get(a.c, axis) - Get(b.c, axis));
                if (Get(a.h, axis) + Get(b.h, axis) - Math.Abs(before) <= Physics.Slop)
                {
                    n = Axis(axis, before >= 0f ? 1f : -1f);
                    return o;
                }
            }
            n = Axis(bestAxis, Get(a.c, bestAxis) - Get(b.c, bestAxis) >= 0f ? 1f : -1f);
            return best;
        }

        static float CapBox(in Shape a, in Shape b, out Vector3 n)
        {
            Vector3 mn = b.c - b.h, mx = b.c + b.h;
            float y0 = a.c.y - a.s, y1 = a.c.y + a.s;
            float lo = Math.Max(y0, mn.y), hi = Math.Min(y1, mx.y);
            float py = lo <= hi ? (lo + hi) * 0.5f : (y1 < mn.y ? y1 : y0);
            Vector3 p = new Vector3(a.c.x, py, a.c.z);
            Vector3 d = p - Clamp(p, mn, mx);
            float len = d.magnitude;
            if (len > 1e-6f)
            {
                n = d / len;
                return a.r - len;
            }
            return BoxBox(a, b, -1, 0f, out n);
        }

        static float CapCap(in Shape a, in Shape b, out Vector3 n)
        {
            float lo = Math.Max(a.c.y - a.s, b.c.y - b.s), hi = Math.Min(a.c.y + a.s, b.c.y + b.s);
            float ya, yb;
            if (lo <= hi) { ya = yb = (lo + hi) * 0.5f; }
            else if (a.c.y < b.c.y) { ya = a.c.y + a.s; yb = b.c.y - b.s; }
            else { ya = a.c.y - a.s; yb = b.c.y + b.s; }
            Vector3 d = new Vector3(a.c.x - b.c.x, ya - yb, a.c.z - b.c.z);
            float len = d.magnitude;
            n = len > 1e-6f ? d / len : Vector3.up;
            return a.r + b.r - len;
        }

        // Nearest hit of the ray (unit direction d) at t >= 0; none when the origin is inside.
        public bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            return box ? RayBox(o, d, out t, out n) : RayCapsule(o, d, out t, out n);
        }

        bool RayBox(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity, inside = float.MaxValue;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), mn = Get(c, i) - Get(h, i), mx = Get(c, i) + Get(h, i);
                inside = Math.Min(inside, Math.Min(oi - mn, mx - oi));
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < mn || oi > mx) return false;
                    continue;
                }
                float t1 = (mn - oi) / di, t2 = (mx - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > near) { near = t1; axis = i; sign = di > 0f ? -1f : 1f; }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (far < 0f || axis < 0 || inside > Physics.Slop) return false;
            t = Math.Max(near, 0f);
            n = Axis(axis, sign);
            return true;
        }

        bool RayCapsule(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = float.PositiveInfinity;
            n = Vector3.zero;
            float y0 = c.y - s, y1 = c.y + s;
            if ((o - OnSegment(o)).magnitude < r - Physics.Slop) return false;
            if (s > 0f)
            {
                float ox = o.x - c.x, oz = o.z - c.z;
                float a = d.x * d.x + d.z * d.z, b = ox * d.x + oz * d.z, k = ox * ox + oz * oz - r * r;
                float disc = b * b - a * k;
                if (a > 1e-12f && disc >= 0f)
                {
                    float q = (float)Math.Sqrt(disc), t1 = (-b - q) / a, t2 = (-b + q) / a;
                    float tc = t1 >= 0f ? t1 : (t2 >= 0f ? 0f : -1f);
                    float y = o.y + d.y * tc;
                    if (tc >= 0f && y >= y0 && y <= y1) t = tc;
                }
            }
            RaySphere(o, d, new Vector3(c.x, y0, c.z), ref t);
            RaySphere(o, d, new Vector3(c.x, y1, c.z), ref t);
            if (float.IsPositiveInfinity(t)) return false;
            Vector3 p = o + d * t;
            Vector3 away = p - OnSegment(p);
            n = away.magnitude > 1e-6f ? away.normalized : -d;
            return true;
        }

        void RaySphere(Vector3 o, Vector3 d, Vector3 p, ref float t)
        {
            Vector3 oc = o - p;
            float b = Dot(oc, d), k = Dot(oc, oc) - r * r, disc = b * b - k;
            if (disc < 0f) return;
            float q = (float)Math.Sqrt(disc), t1 = -b - q, t2 = -b + q;
            float tc = t1 >= 0f ? t1 : (t2 >= 0f ? 0f : -1f);
            if (tc >= 0f && tc < t) t = tc;
        }

        Vector3 OnSegment(Vector3 p)
        {
            return new Vector3(c.x, Math.Max(c.y - s, Math.Min(c.y + s, p.y)), c.z);
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : (i == 1 ? v.y : v.z);
        }

        public static Vector3 Axis(int i, float v)
        {
            return new Vector3(i == 0 ? v : 0f, i == 1 ? v : 0f, i == 2 ? v : 0f);
        }

        static Vector3 Clamp(Vector3 p, Vector3 mn, Vector3 mx)
        {
            return new Vector3(Math.Max(mn.x, Math.Min(mx.x, p.x)), Math.Max(mn.y, Math.Min(mx.y, p.y)), Math.Max(mn.z, Math.Min(mx.z, p.z)));
        }
    }
}
