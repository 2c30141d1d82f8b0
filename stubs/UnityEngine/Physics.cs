// Stands in for Unity's engine: plain physics. Spheres, upright capsules and axis-aligned boxes at their
// object's position plus center; rigidbodies that move by their velocity and stop where their path meets a
// collider; trigger entries. No rotation dynamics or friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        /// <summary>An axis-aligned core box grown by a radius.</summary>
        internal virtual (Vector3 min, Vector3 max, float r) Shape { get { var c = transform.position + center; return (c, c, 0); } }
        internal bool Live => enabled && go.activeInHierarchy;
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override (Vector3, Vector3, float) Shape { get { var c = transform.position + center; return (c, c, radius); } }
    }
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        internal override (Vector3, Vector3, float) Shape
        {
            get
            {
                var c = transform.position + center;
                // The capsule always stands along the y axis here, unlike Unity, whose capsule
                // follows its direction setting (X, Y or Z) and the object's rotation.
                var h = new Vector3(0, Math.Max(0, height / 2 - radius), 0);
                return (c - h, c + h, radius);
            }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override (Vector3, Vector3, float) Shape { get { var c = transform.position + center; return (c - size / 2, c + size / 2, 0); } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// Always the collider's own transform here, unlike Unity, which gives the transform of the
        /// attached Rigidbody when there is one.
        /// </summary>
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true, isKinematic;
        internal Collider lastHit;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// Velocity changes at once here, unlike Unity, where a force added in the default mode is
        /// applied at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity = velocity + force / mass * Time.fixedDeltaTime;
        /// <summary>
        /// Moves the transform at once here, unlike Unity, which applies MovePosition during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int All = ~0;

        /// <summary>
        /// Trigger colliders are never returned by these queries, unlike Unity, whose queries hit
        /// triggers by default.
        /// </summary>
        static IEnumerable<Collider> Colliders(int mask) =>
            Host.Objects.Where(g => (mask & (1 << g.layer)) != 0 && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.isTrigger);

        static Vector3 Gap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) => new Vector3(
            Math.Max(0, Math.Max(amin.x - bmax.x, bmin.x - amax.x)),
            Math.Max(0, Math.Max(amin.y - bmax.y, bmin.y - amax.y)),
            Math.Max(0, Math.Max(amin.z - bmax.z, bmin.z - amax.z)));

        static bool Overlaps((Vector3 min, Vector3 max, float r) a, (Vector3 min, Vector3 max, float r) b) =>
            Gap(a.min, a.max, b.min, b.max).magnitude <= a.r + b.r;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = All) =>
            Colliders(layerMask).Where(c => Overlaps(c.Shape, (position, position, radius))).ToArray();

        /// <summary>
        /// The orientation argument is ignored, so the box stays axis-aligned, unlike Unity, which
        /// rotates it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = All) =>
            Colliders(layerMask).Where(c => Overlaps(c.Shape, (center - halfExtents, center + halfExtents, 0))).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = All) =>
            Cast(Colliders(layerMask), origin, direction, maxDistance, 0, out hit);

        /// <summary>The nearest collider that a ray meets, each grown by extra; one that holds the origin is passed over.</summary>
        static bool Cast(IEnumerable<Collider> colliders, Vector3 origin, Vector3 direction, float maxDistance, float extra, out RaycastHit hit)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var c in colliders)
            {
                var s = c.Shape;
                float t = RayDistance(s.min, s.max, s.r + extra, origin, d);
                if (t > best) continue;
                best = t;
                found = true;
                Vector3 p = origin + d * t;
                Vector3 core = new Vector3(Mathf.Clamp(p.x, s.min.x, s.max.x), Mathf.Clamp(p.y, s.min.y, s.max.y), Mathf.Clamp(p.z, s.min.z, s.max.z));
                Vector3 n = (p - core).normalized;
                hit = new RaycastHit { point = p, distance = t, collider = c, normal = n == Vector3.zero ? -d : n };
            }
            return found;
        }

        static float RayDistance(Vector3 min, Vector3 max, float r, Vector3 o, Vector3 d)
        {
            const float none = float.MaxValue;
            var inside = Gap(o, o, min, max).magnitude;
            if (r > 0 ? inside < r - 1e-3f : inside == 0 && o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z)
                return none;
            if (r > 0 && min.x == max.x && min.z == max.z)
            {
                // An upright capsule: its side, then its end spheres.
                float best = none;
                float a = d.x * d.x + d.z * d.z, ox = o.x - min.x, oz = o.z - min.z;
                float b = 2 * (ox * d.x + oz * d.z), c = ox * ox + oz * oz - r * r, disc = b * b - 4 * a * c;
                if (a > 1e-9f && disc >= 0)
                {
                    float t = (-b - MathF.Sqrt(disc)) / (2 * a), y = o.y + t * d.y;
                    if (t >= -1e-3f && y >= min.y && y <= max.y) best = Math.Max(t, 0);
                }
                foreach (var end in new[] { min, max })
                {
                    Vector3 oc = o - end;
                    float bb = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r, dd = bb * bb - cc;
                    if (dd < 0) continue;
                    float t = -bb - MathF.Sqrt(dd);
                    if (t >= -1e-3f) best = Math.Min(best, Math.Max(t, 0));
                }
                return best;
            }
            var g = new Vector3(r, r, r);
            Vector3 lo = min - g, hi = max + g;
            float t0 = float.MinValue, t1 = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < los[i] || os[i] > his[i]) return none;
                    continue;
                }
                float ta = (los[i] - os[i]) / ds[i], tb = (his[i] - os[i]) / ds[i];
                t0 = Math.Max(t0, Math.Min(ta, tb));
                t1 = Math.Min(t1, Math.Max(ta, tb));
            }
            return t0 <= t1 && t0 >= -1e-3f ? Math.Max(t0, 0) : none;
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<Collider> joined = new HashSet<Collider>();
        internal static void Reset() { touching.Clear(); joined.Clear(); }

        /// <summary>
        /// One step: bodies move and collide, then new trigger overlaps are told to both sides. A collider takes part
        /// in triggers from the step after the one in which it first appears, as its scripts have started by then.
        /// </summary>
        internal static void Step(float dt)
        {
            var all = Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            foreach (var rb in Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic).ToList())
            {
                if (!rb.go.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity = rb.velocity + gravity * dt;
                Vector3 move = rb.velocity * dt;
                float length = move.magnitude;
                if (length < 1e-7f) continue;
                var own = rb.GetComponentsInTree();
                var others = all.Where(c => !c.isTrigger && c.Live && !own.Contains(c)).ToList();
                float best = float.MaxValue;
                Collider met = null;
                foreach (var mine in own.Where(c => !c.isTrigger && c.enabled))
                {
                    var s = mine.Shape;
                    float extra = s.r + Math.Max(s.max.x - s.min.x, s.max.z - s.min.z) / 2;
                    foreach (var from in new[] { new Vector3((s.min.x + s.max.x) / 2, s.min.y, (s.min.z + s.max.z) / 2), (s.min + s.max) / 2, new Vector3((s.min.x + s.max.x) / 2, s.max.y, (s.min.z + s.max.z) / 2) })
                        if (Cast(others, from, move, length, extra, out RaycastHit h) && h.distance < best) { best = h.distance; met = h.collider; }
                }
                if (met == null)
                {
                    rb.position = rb.position + move;
                    rb.lastHit = null;
                    continue;
                }
                rb.position = rb.position + move / length * best;
                rb.velocity = Vector3.zero;
                if (met == rb.lastHit) continue;
                rb.lastHit = met;
                var mineHit = own.FirstOrDefault(c => !c.isTrigger);
                Host.SendAll(rb.go, "OnCollisionEnter", new Collision { collider = met });
                Host.SendAll(met.go, "OnCollisionEnter", new Collision { collider = mineHit });
            }
            var live = all.Where(c => c.Live && !joined.Add(c)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in live.Where(c => c.isTrigger))
                foreach (var other in live)
                {
                    if (other == trigger || other.transform.Root() == trigger.transform.Root() || !Overlaps(trigger.Shape, other.Shape)) continue;
                    if (other.isTrigger && now.Contains((other, trigger))) continue;
                    var pair = (trigger, other);
                    now.Add(pair);
                    if (touching.Contains(pair) || touching.Contains((other, trigger))) continue;
                    if (!trigger.Live || !other.Live) continue;
                    // Trigger entries go to any two overlapping colliders here, unlike Unity,
                    // which needs a Rigidbody on at least one of them.
                    Host.SendAll(trigger.go, "OnTriggerEnter", other);
                    Host.SendAll(other.go, "OnTriggerEnter", trigger);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static List<Collider> GetComponentsInTree(this Component c)
        {
            var list = new List<Collider>();
            void Walk(Transform t) { list.AddRange(t.gameObject.components.OfType<Collider>()); t.children.ForEach(Walk); }
            Walk(c.transform);
            return list;
        }

        static Transform Root(this Transform t) { while (t.parent != null) t = t.parent; return t; }
    }
}

