// Stand-in for Unity's 2D physics, plain and top-down: Rigidbody2D (velocity, drag, forces), BoxCollider2D as a
// (rotated, scaled) box, push-out of solid colliders, trigger Enter/Stay/Exit messages, Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float drag;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        [NonSerialized] internal Vector2 v, force;

        public Vector2 velocity
        {
            get => v;
            set => v = value;
        }

        public Vector2 position
        {
            get => transform.position;
            // The transform moves at once; in Unity, setting Rigidbody2D.position moves the body
            // and the transform follows after the next physics step.
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // Force: velocity change F/mass per second, applied in the next fixed step. Impulse: F/mass at once.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                // An impulse changes velocity whatever the body type, whereas Unity's AddForce has
                // no effect on kinematic or static bodies.
                v += force / mass;
            }
            else
            {
                this.force += force;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The nearest Rigidbody2D on this object or above it.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t is not null; t = t.par)
                {
                    var rb = t.go.GetComponent<Rigidbody2D>();
                    if (rb is not null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // World corners of the shape (a convex polygon), or null when it has none.
        internal virtual Vector2[] Shape() => null;

        // Like Unity, a disabled collider (or one on an inactive object) has no shape to contain the point.
        public bool OverlapPoint(Vector2 point) => Live && Physics2D.Inside(Shape(), point);

        internal bool Live => on && !destroyed && go.activeInHierarchy && go.InScene;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2[] Shape()
        {
            float x = size.x / 2f, y = size.y / 2f;
            var t = transform;
            Vector2 P(float dx, float dy) => t.TransformPoint(new Vector3(offset.x + dx, offset.y + dy, 0f));
            return new[] { P(-x, -y), P(x, -y), P(x, y), P(-x, y) };
        }
    }

    /// <summary>
    /// No normal, fraction or rigidbody is reported, unlike Unity's RaycastHit2D.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider is not null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static Dictionary<(int, int), (Collider2D a, Collider2D b)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        internal static void Clear() => contacts.Clear();

        // A live collider with its world polygon, bounding box and body for this step.
        sealed class Shaped
        {
            internal Collider2D c;
            internal Rigidbody2D body;
            internal Vector2[] shape;
            internal Vector2 lo, hi;

            internal void Update()
            {
                shape = c.Shape();
                (lo, hi) = Box(shape);
            }

            internal bool Near(Shaped o) => lo.x < o.hi.x && o.lo.x < hi.x && lo.y < o.hi.y && o.lo.y < hi.y;
        }

        static List<Shaped> Colliders()
        {
            var list = new List<Shaped>();
            foreach (var c in StandIn.comps)
            {
                if (c is Collider2D col && col.Live)
                {
                    var s = new Shaped { c = col, body = col.attachedRigidbody };
                    s.Update();
                    if (Area(s.shape) > 1e-8f)
                    {
                        list.Add(s);
                    }
                }
            }
            return list;
        }

        // One physics step: move bodies, push dynamic ones out of solid colliders, then trigger messages.
        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody2D>();
            foreach (var c in StandIn.comps)
            {
                if (c is Rigidbody2D rb && !rb.destroyed && rb.go.activeInHierarchy && rb.go.InScene && rb.bodyType != RigidbodyType2D.Static)
                {
                    bodies.Add(rb);
                }
            }
            foreach (var rb in bodies)
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    // Velocity changes only through added forces and drag; there is no gravity,
                    // unlike Unity, where dynamic bodies fall under Physics2D.gravity scaled by
                    // gravityScale.
                    rb.v += rb.force / rb.mass * dt;
                    rb.v *= 1f / (1f + rb.drag * dt);
                }
                rb.force = Vector2.zero;
                // Only position moves: these bodies have no rotation or angular velocity, while in
                // Unity contacts can spin a body unless its rotation is frozen.
                rb.transform.position += (Vector3)(rb.v * dt);
            }
            var cols = Colliders();
            var solid = cols.FindAll(s => !s.c.isTrigger);
            foreach (var mine in solid)
            {
                var rb = mine.body;
                if (rb is null || rb.bodyType != RigidbodyType2D.Dynamic)
                {
                    continue;
                }
                // Layers are not consulted, so every pair of solid colliders can collide, unlike
                // Unity's layer collision matrix.
                foreach (var other in solid)
                {
                    if (ReferenceEquals(other.body, rb) || !mine.Near(other) || !Overlap(mine.shape, other.shape, out var push))
                    {
                        continue;
                    }
                    var ob = other.body;
                    if (ob is not null && ob.bodyType == RigidbodyType2D.Dynamic)
                    {
                        // The overlap is split in half whatever the masses, where Unity's solver
                        // weighs the response by mass.
                        push /= 2f;
                        ob.transform.position -= (Vector3)push;
                    }
                    rb.transform.position += (Vector3)push;
                    Vector2 n = push.normalized;
                    float into = Vector2.Dot(rb.v, n);
                    if (into < 0f)
                    {
                        // Only the approaching part of the velocity is removed, with no bounce or
                        // friction, and the other body's velocity is not changed here; Unity
                        // applies physics materials and an impulse to both dynamic bodies.
                        rb.v -= n * into;
                    }
                    cols.ForEach(s =>
                    {
                        if (ReferenceEquals(s.body, rb) || ob is not null && ReferenceEquals(s.body, ob))
                        {
                            s.Update();
                        }
                    });
                }
            }
            // Only trigger messages are sent; touching solid colliders produce no
            // OnCollisionEnter2D, Stay or Exit messages, unlike Unity.
            Triggers(cols);
        }

        static void Triggers(List<Shaped> cols)
        {
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b)>();
            cols = cols.FindAll(s => true);
            cols.Sort((p, q) => p.lo.x.CompareTo(q.lo.x)); // sweep along x
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count && cols[j].lo.x <= cols[i].hi.x; j++)
                {
                    Shaped x = cols[i], y = cols[j];
                    Collider2D a = x.c, b = y.c;
                    if ((a.isTrigger || b.isTrigger) && (x.body is not null || y.body is not null)
                        && !ReferenceEquals(x.body, y.body) && x.Near(y) && Overlap(x.shape, y.shape, out _))
                    {
                        now[a.id < b.id ? (a.id, b.id) : (b.id, a.id)] = a.id < b.id ? (a, b) : (b, a);
                    }
                }
            }
            var before = contacts;
            contacts = now;
            foreach (var kv in before)
            {
                if (!now.ContainsKey(kv.Key))
                {
                    Tell(kv.Value.a, kv.Value.b, "OnTriggerExit2D");
                }
            }
            foreach (var kv in now)
            {
                Tell(kv.Value.a, kv.Value.b, before.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        // Both sides, each to its collider's object and its rigidbody's object; disabled behaviours too.
        static void Tell(Collider2D a, Collider2D b, string msg)
        {
            Deliver(a, b, msg);
            Deliver(b, a, msg);
        }

        static void Deliver(Collider2D self, Collider2D other, string msg)
        {
            if (self.destroyed)
            {
                return;
            }
            var rb = self.attachedRigidbody;
            foreach (var g in rb is null || ReferenceEquals(rb.go, self.go) ? new[] { self.go } : new[] { self.go, rb.go })
            {
                if (g.destroyed || !g.activeInHierarchy || !g.InScene)
                {
                    continue;
                }
                foreach (var c in g.comps.ToArray())
                {
                    if (!c.destroyed && c.awoken)
                    {
                        StandIn.Send(c, msg, other, true);
                    }
                }
            }
        }

        // ---- queries ----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return best;
            }
            Vector2 d = direction.normalized;
            float bestT = float.PositiveInfinity;
            foreach (var s in Colliders())
            {
                var c = s.c;
                if ((layerMask & (1 << c.go.layer)) == 0)
                {
                    continue;
                }
                if (Ray(s.shape, origin, d, distance, out float t) && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
                }
            }
            return best;
        }

        // ---- convex polygon geometry ----

        static Vector2 Center(Vector2[] p)
        {
            Vector2 s = Vector2.zero;
            foreach (var v in p)
            {
                s += v;
            }
            return s / p.Length;
        }

        internal static (Vector2 lo, Vector2 hi) Box(Vector2[] p)
        {
            Vector2 lo = p[0], hi = p[0];
            foreach (var v in p)
            {
                lo = new Vector2(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y));
                hi = new Vector2(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y));
            }
            return (lo, hi);
        }

        static float Area(Vector2[] p)
        {
            float a = 0f;
            for (int i = 0; p is not null && i < p.Length; i++)
            {
                Vector2 u = p[i], w = p[(i + 1) % p.Length];
                a += u.x * w.y - w.x * u.y;
            }
            return Math.Abs(a) / 2f;
        }

        // Outward unit normal of edge i, or zero for a degenerate edge.
        static Vector2 Normal(Vector2[] p, int i, Vector2 center)
        {
            Vector2 e = p[(i + 1) % p.Length] - p[i];
            if (e.sqrMagnitude < 1e-12f)
            {
                return Vector2.zero;
            }
            Vector2 n = new Vector2(e.y, -e.x).normalized;
            return Vector2.Dot(n, center - p[i]) > 0f ? -n : n;
        }

        // Separating axis test; push moves a out of b along the shallowest axis. Flat shapes never overlap.
        internal static bool Overlap(Vector2[] a, Vector2[] b, out Vector2 push)
        {
            push = Vector2.zero;
            if (a is null || b is null)
            {
                return false;
            }
            float best = float.PositiveInfinity;
            Vector2 ca = Center(a), cb = Center(b);
            foreach (var (poly, c) in new[] { (a, ca), (b, cb) })
            {
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 n = Normal(poly, i, c);
                    if (n == Vector2.zero)
                    {
                        continue;
                    }
                    Project(a, n, out float a0, out float a1);
                    Project(b, n, out float b0, out float b1);
                    float o = Math.Min(a1, b1) - Math.Max(a0, b0);
                    if (o <= 1e-5f)
                    {
                        return false;
                    }
                    if (o < best)
                    {
                        best = o;
                        push = (Vector2.Dot(ca - cb, n) < 0f ? -n : n) * o;
                    }
                }
            }
            return !float.IsInfinity(best);
        }

        static void Project(Vector2[] p, Vector2 n, out float lo, out float hi)
        {
            lo = float.PositiveInfinity;
            hi = float.NegativeInfinity;
            foreach (var v in p)
            {
                float d = Vector2.Dot(v, n);
                lo = Math.Min(lo, d);
                hi = Math.Max(hi, d);
            }
        }

        internal static bool Inside(Vector2[] p, Vector2 point)
        {
            if (p is null)
            {
                return false;
            }
            Vector2 c = Center(p);
            bool any = false;
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 n = Normal(p, i, c);
                any |= n != Vector2.zero;
                if (Vector2.Dot(n, point - p[i]) > 1e-6f)
                {
                    return false;
                }
            }
            return any;
        }

        // Ray against a convex polygon (clipped by each edge's half-plane); t = 0 when the origin is inside.
        static bool Ray(Vector2[] p, Vector2 o, Vector2 d, float max, out float t)
        {
            float enter = 0f, exit = max;
            t = 0f;
            Vector2 c = Center(p);
            bool any = false;
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 n = Normal(p, i, c);
                if (n == Vector2.zero)
                {
                    continue;
                }
                any = true;
                float den = Vector2.Dot(n, d), num = Vector2.Dot(n, p[i] - o);
                if (Math.Abs(den) < 1e-9f)
                {
                    if (num < 0f)
                    {
                        return false;
                    }
                    continue;
                }
                float s = num / den;
                if (den < 0f)
                {
                    if (s > enter)
                    {
                        enter = s;
                    }
                }
                else
                {
                    exit = Math.Min(exit, s);
                }
                if (enter > exit)
                {
                    return false;
                }
            }
            t = enter;
            return any;
        }
    }
}
