// Stand-in for Unity's physics: Physics, RaycastHit and Collision (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Queries test a ray or a sphere against the world shapes of enabled colliders whose layer is
    /// in the mask. The step first applies pending MovePosition targets. It then moves each
    /// non-kinematic body by gravity and velocity, pushing it out of solid colliders, and compares
    /// this step's trigger and collision pairs with the last step's to pick the messages. Bodies
    /// share one push-out by mass but no momentum passes between them, where Unity's solver would
    /// exchange impulses.
    /// </summary>
    public struct RaycastHit
    {
        internal Vector3 pointField, normalField;
        internal Collider colliderField;

        public Vector3 point { get { return pointField; } }
        public Vector3 normal { get { return normalField; } }

        // The rigidbody's transform when the collider belongs to one, as in Unity.
        public Transform transform
        {
            get { return Collision.Owner(colliderField); }
        }
    }

    public class Collision
    {
        public readonly Collider collider;
        public readonly Rigidbody rigidbody;

        internal Collision(Collider other, Rigidbody body)
        {
            collider = other;
            rigidbody = body;
        }

        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }

        internal static Transform Owner(Collider c)
        {
            if (c == null) return null;
            Rigidbody b = c.attachedRigidbody;
            return b != null ? b.transform : c.transform;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal const float Slop = 1e-4f, ContactOffset = 0.01f, Friction = 0.6f;
        const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
        const int MaxSubsteps = 128;

        static PairSet lastTriggers = new PairSet(), lastCollisions = new PairSet();

        // ---- Queries (triggers count; a collider holding the ray's origin is not hit) ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 d = direction / len;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Live(layerMask))
            {
                float t;
                Vector3 n;
                if (c.WorldShape().Ray(origin, d, out t, out n) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { pointField = origin + d * t, normalField = n, colliderField = c };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var list = new List<Collider>();
            Shape sphere = Shape.Capsule(position, radius, 0f);
            foreach (Collider c in Live(layerMask))
                if (Touches(sphere, c.WorldShape())) list.Add(c);
            return list.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            Shape sphere = Shape.Capsule(position, radius, 0f);
            foreach (Collider c in Live(layerMask))
                if (Touches(sphere, c.WorldShape())) return true;
            return false;
        }

        static bool Touches(Shape a, Shape b)
        {
            Vector3 n;
            return a.Near(b, 0f) && Shape.Depth(a, b, out n) >= 0f;
        }

        static IEnumerable<Collider> Live(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0) yield return c;
        }

        // ---- Host hooks ----

        // The project's layer collision matrix: the host ignores pairs of layers.
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        static bool Ignored(Entry a, Entry b)
        {
            return ignoredLayers[a.col.gameObject.layer, b.col.gameObject.layer];
        }

        internal static void HostReset()
        {
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            lastTriggers = new PairSet();
            lastCollisions = new PairSet();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        // One step: MovePosition requests, then for each non-kinematic body gravity, its velocity
        // swept in sub-steps with push-out from solid colliders, then the trigger/collision messages.
        internal static void HostStep()
        {
            // Only positions and velocities change in this step. No contact ever turns a body,
            // unlike Unity, where an off-centre hit makes a rigidbody spin.
            float dt = Time.deltaTime;
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody rb in bodies)
            {
                if (!rb.moveRequested) continue;
                rb.moveRequested = false;
                rb.transform.position = rb.moveTarget;
            }

            var all = new List<Entry>();
            var owned = new Dictionary<Rigidbody, List<Entry>>(RefEq<Rigidbody>.Instance);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                var e = new Entry { col = c, rb = c.attachedRigidbody, shape = c.WorldShape(), trigger = c.isTrigger, index = all.Count };
                all.Add(e);
                if (ReferenceEquals(e.rb, null)) continue;
                List<Entry> mine;
                if (!owned.TryGetValue(e.rb, out mine)) owned[e.rb] = mine = new List<Entry>();
                mine.Add(e);
            }

            var triggers = new PairSet();
            var collisions = new PairSet();
            foreach (Rigidbody rb in bodies)
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity = rb.Frozen(rb.velocity);
                List<Entry> mine;
                if (!owned.TryGetValue(rb, out mine)) mine = new List<Entry>();
                Move(rb, mine, all, owned, dt, triggers, collisions);
            }

            foreach (Entry e in all)
                if (!ReferenceEquals(e.rb, null)) e.shape = e.col.WorldShape();
            foreach (Entry a in all)
            {
                if (ReferenceEquals(a.rb, null)) continue;
                foreach (Entry b in all)
                {
                    if (ReferenceEquals(a, b) || (!ReferenceEquals(b.rb, null) && b.index < a.index)) continue;
                    if (!ReferenceEquals(a.rb, b.rb)) Detect(a, b, triggers, collisions);
                }
            }

            PairSet oldTriggers = lastTriggers, oldCollisions = lastCollisions;
            lastTriggers = triggers;
            lastCollisions = collisions;
            foreach (Pair p in triggers.list) SendTrigger(p, oldTriggers.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (Pair p in oldTriggers.list)
                if (!triggers.Contains(p)) SendTrigger(p, "OnTriggerExit");
            // Only OnCollisionEnter is sent, and only for pairs that were not touching in the last
            // step. Unity also sends OnCollisionStay while contact lasts and OnCollisionExit when
            // it ends, and neither ever arrives here.
            foreach (Pair p in collisions.list)
            {
                if (oldCollisions.Contains(p)) continue;
                Send(p.a, p.ra, "OnCollisionEnter", new Collision(p.b, p.rb));
                Send(p.b, p.rb, "OnCollisionEnter", new Collision(p.a, p.ra));
            }
        }

        static void Detect(Entry a, Entry b, PairSet triggers, PairSet collisions)
        {
            if (Ignored(a, b) || !a.shape.Near(b.shape, ContactOffset)) return;
            Vector3 n;
            float depth = Shape.Depth(a.shape, b.shape, out n);
            if (a.trigger || b.trigger)
            {
                if (depth > 0f) triggers.Add(a, b);
            }
            else if ((Dynamic(a.rb) || Dynamic(b.rb)) && depth > -ContactOffset) collisions.Add(a, b);
        }

        static bool Dynamic(Rigidbody rb)
        {
            return !ReferenceEquals(rb, null) && !rb.isKinematic;
        }

        // Sub-steps of at most half the body's smallest extent, so nothing thin is tunnelled;
        // each sub-step moves along Y, then Z, then X, pushing out after each. Triggers passed through
        // between sub-steps count; the end position is checked with everything else after the moves.
        static void Move(Rigidbody rb, List<Entry> mine, List<Entry> all, Dictionary<Rigidbody, List<Entry>> owned, float dt, PairSet triggers, PairSet collisions)
        {
            Vector3 start = rb.transform.position;
            Vector3 delta = rb.velocity * dt;
            if (mine.Count == 0)
            {
                rb.transform.position = start + delta;
                return;
            }
            float smallest = float.MaxValue, smallestAny = float.MaxValue;
            foreach (Entry e in mine)
            {
                smallestAny = Math.Min(smallestAny, e.shape.Smallest);
                if (!e.trigger) smallest = Math.Min(smallest, e.shape.Smallest);
            }
            if (smallest == float.MaxValue) smallest = smallestAny;
            int steps = (int)Math.Ceiling(delta.magnitude / Math.Max(smallest * 0.5f, 0.005f));
            steps = Math.Max(1, Math.Min(MaxSubsteps, steps));

            Shape swept = mine[0].shape;
            foreach (Entry e in mine) swept = Shape.Union(swept, e.shape);
            swept = Shape.Union(swept, Shape.Box(swept.c + delta, swept.h));
            var near = new List<Entry>();
            foreach (Entry o in all)
                if (!ReferenceEquals(o.rb, rb) && swept.Near(o.shape, ContactOffset)) near.Add(o);

            Vector3 moved = Vector3.zero;
            // Each sub-step moves the body along one axis at a time and resolves contacts between
            // moves, unlike Unity, which moves a body along its whole velocity at once. Near a
            // corner, a diagonal move can therefore slide or stop differently than in Unity.
            for (int k = 0; k < steps; k++)
            {
                for (int axis = 1; axis < 4; axis++)
                {
                    int i = axis % 3;
                    float step = Shape.Get(rb.velocity, i) * dt / steps;
                    Vector3 shift = Shape.Axis(i, step);
                    foreach (Entry e in mine) e.shape.c = e.shape.c + shift;
                    moved += shift;
                    moved += Resolve(rb, mine, near, owned, i, step, collisions);
                }
                if (k == steps - 1) continue;
                foreach (Entry e in mine)
                    foreach (Entry o in near)
                        if ((e.trigger || o.trigger) && !Ignored(e, o) && Overlap(e.shape, o.shape)) triggers.Add(e, o);
            }
            rb.transform.position = start + moved;
        }

        // Pushes the body's solid colliders out of the solid colliders near it and drops its velocity
        // into them (with friction); against another moving body both take a share by mass, and
        // no momentum passes (a bullet does not fling its target). Records the contacts.
        static Vector3 Resolve(Rigidbody rb, List<Entry> mine, List<Entry> near, Dictionary<Rigidbody, List<Entry>> owned, int axis, float step, PairSet collisions)
        {
            Vector3 total = Vector3.zero;
            for (int pass = 0; pass < 3; pass++)
            {
                bool pushed = false;
                foreach (Entry e in mine)
                {
                    if (e.trigger) continue;
                    foreach (Entry o in near)
                    {
                        if (o.trigger || Ignored(e, o) || !e.shape.Near(o.shape, ContactOffset)) continue;
                        Vector3 n;
                        float depth = e.shape.box && o.shape.box
                            ? Shape.BoxBox(e.shape, o.shape, axis, step, out n)
                            : Shape.Depth(e.shape, o.shape, out n);
                        if (depth <= -ContactOffset) continue;
                        collisions.Add(e, o);
                        if (depth <= Slop) continue;
                        float share = 1f;
                        if (Dynamic(o.rb))
                        {
                            float ms = Math.Max(rb.mass, 1e-4f), mo = Math.Max(o.rb.mass, 1e-4f);
                            share = mo / (ms + mo);
                            Vector3 back = o.rb.Frozen(n * (-depth * (1f - share)));
                            o.rb.transform.position = o.rb.transform.position + back;
                            foreach (Entry m in owned[o.rb]) m.shape.c = m.shape.c + back;
                            float towards = Shape.Dot(o.rb.velocity, n);
                            if (towards > 0f) o.rb.velocity = o.rb.Frozen(o.rb.velocity - n * towards);
                        }
                        Vector3 fix = rb.Frozen(n * (depth * share));
                        foreach (Entry m in mine) m.shape.c = m.shape.c + fix;
                        total += fix;
                        float into = Shape.Dot(rb.velocity, n);
                        if (into < 0f) rb.velocity = rb.Frozen(Rub(rb.velocity - n * (into * share), n, -into * share));
                        pushed = pushed || fix.magnitude > Slop;
                    }
                }
                if (!pushed) break;
            }
            return total;
        }

        // Coulomb friction: the sliding speed drops by Friction times the speed lost into the surface.
        static Vector3 Rub(Vector3 v, Vector3 n, float lost)
        {
            Vector3 slide = v - n * Shape.Dot(v, n);
            float speed = slide.magnitude, drop = Friction * lost;
            return speed > drop ? v - slide * (drop / speed) : v - slide;
        }

        static bool Overlap(Shape a, Shape b)
        {
            Vector3 n;
            return a.Near(b, 0f) && Shape.Depth(a, b, out n) > 0f;
        }

        static void SendTrigger(Pair p, string message)
        {
            Send(p.a, p.ra, message, p.b);
            Send(p.b, p.rb, message, p.a);
        }

        // To the collider's object and, when a rigidbody on a parent owns it, to the rigidbody's.
        static void Send(Collider c, Rigidbody body, string message, object arg)
        {
            GameObject go = c.gameObject;
            if (!ReferenceEquals(go, null)) go.SendMessageToComponents(message, arg);
            if (!ReferenceEquals(body, null) && !ReferenceEquals(body.gameObject, go) && !ReferenceEquals(body.gameObject, null))
                body.gameObject.SendMessageToComponents(message, arg);
        }

        class Entry
        {
            public Collider col;
            public Rigidbody rb;
            public Shape shape;
            public bool trigger;
            public int index;
        }

        class Pair
        {
            public Collider a, b;
            public Rigidbody ra, rb;
        }

        // Unordered collider pairs, kept in the order they were found.
        class PairSet
        {
            public readonly List<Pair> list = new List<Pair>();
            readonly HashSet<(Collider, Collider)> keys = new HashSet<(Collider, Collider)>(new KeyEq());

            public void Add(Entry x, Entry y)
            {
                if (keys.Add((x.col, y.col))) list.Add(new Pair { a = x.col, b = y.col, ra = x.rb, rb = y.rb });
            }

            public bool Contains(Pair p)
            {
                return keys.Contains((p.a, p.b));
            }
        }

        class KeyEq : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider, Collider) k)
            {
                return RuntimeHelpers.GetHashCode(k.Item1) ^ RuntimeHelpers.GetHashCode(k.Item2);
            }
        }

        class RefEq<T> : IEqualityComparer<T> where T : class
        {
            public static readonly RefEq<T> Instance = new RefEq<T>();
            public bool Equals(T x, T y) { return ReferenceEquals(x, y); }
            public int GetHashCode(T o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
