// Stand-in for the Unity engine's physics: colliders as boxes (world-aligned) or capsules/spheres, triggers, gravity with resting contacts, ray and sphere casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World shape: a box (min..max) or, when capsule is set, the segment a..b swept by radius.
        internal struct Geo { public bool capsule; public Vector3 min, max, a, b; public float radius; }
        internal abstract Geo Shape();

        /// <summary>
        /// A rotated box is replaced by the world-aligned box that encloses it, so it can reach
        /// further than in Unity, where a BoxCollider keeps its rotation for every contact and
        /// query.
        /// </summary>
        internal static Geo Box(Transform t, Vector3 center, Vector3 size)
        {
            var c = t.TransformPoint(center);
            var q = t.rotation;
            var h = Vector3.Scale(t.lossyScale, size / 2f);
            var x = q * new Vector3(h.x, 0f, 0f);
            var y = q * new Vector3(0f, h.y, 0f);
            var z = q * new Vector3(0f, 0f, h.z);
            var e = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            return new Geo { min = c - e, max = c + e };
        }

        internal static Geo Capsule(Vector3 a, Vector3 b, float r)
        {
            var e = Vector3.one * r;
            return new Geo { capsule = true, a = a, b = b, radius = r, min = Vector3.Min(a, b) - e, max = Vector3.Max(a, b) + e };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Geo Shape() { return Box(transform, center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Geo Shape()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(center);
            return Capsule(c, c, radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Geo Shape()
        {
            var s = transform.lossyScale;
            var axis = Vector3.zero;
            axis[direction] = 1f;
            float r = radius * Mathf.Max(Mathf.Abs(s[(direction + 1) % 3]), Mathf.Abs(s[(direction + 2) % 3]));
            float half = Mathf.Max(0f, height * Mathf.Abs(s[direction]) / 2f - r);
            var c = transform.TransformPoint(center);
            var d = transform.TransformDirection(axis).normalized * half;
            return Capsule(c - d, c + d, r);
        }
    }

    /// <summary>
    /// Only velocity and gravity move a body here: there is no mass, drag or force API, and
    /// angularVelocity is kept but never applied, whereas Unity integrates rotation and uses mass
    /// in collisions.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    /// <summary>
    /// Carries only the other collider; Unity's Collision also gives contact points, impulse and
    /// relative velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> _triggers = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
            if (ignore) _ignored.Add(key); else _ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return _ignored.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2))); }

        internal static void Clear() { _triggers.Clear(); _contacts.Clear(); }

        static bool Live(Collider c) { return !c.destroyed && c.enabled && !c.gameObject.IsAsset && c.gameObject.activeInHierarchy; }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var go in GameObject.All) foreach (var c in go.components) if (c is Collider col && Live(col)) list.Add(col);
            return list;
        }

        static bool Collide(Collider a, Collider b) { return !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer); }

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var rbOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var solids = colliders.Where(c => !c.isTrigger).ToArray();
            var solidGeo = solids.Select(c => c.Shape()).ToArray();
            var solidRb = solids.Select(c => rbOf[c]).ToArray();
            var contacts = new HashSet<(Collider, Collider)>();
            foreach (var rb in rbOf.Values.Where(r => r != null && !r.isKinematic).Distinct().ToList()) Move(rb, dt, solids, solidGeo, solidRb, contacts);
            // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay while a contact
            // lasts and OnCollisionExit when it ends.
            foreach (var p in contacts.Where(p => !_contacts.Contains(p)).ToList())
            {
                Tell(p.Item1, "OnCollisionEnter", new Collision { collider = p.Item2 });
                Tell(p.Item2, "OnCollisionEnter", new Collision { collider = p.Item1 });
            }
            _contacts = contacts;

            var geo = colliders.ToDictionary(c => c, c => c.Shape());
            var triggers = new HashSet<(Collider, Collider)>();
            var sorted = colliders.OrderBy(c => geo[c].min.x).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                var a = sorted[i];
                var ga = geo[a];
                for (int j = i + 1; j < sorted.Count; j++)
                {
                    var b = sorted[j];
                    var gb = geo[b];
                    if (gb.min.x > ga.max.x) break;
                    // Trigger pairs are found with no rigidbody on either side, while in Unity at
                    // least one of the two colliders needs a Rigidbody for trigger messages to be
                    // sent.
                    if (!a.isTrigger && !b.isTrigger || !Collide(a, b) || rbOf[a] != null && rbOf[a] == rbOf[b]) continue;
                    if (Overlap(ga, gb)) triggers.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            var old = _triggers;
            _triggers = triggers;
            foreach (var p in old) if (!triggers.Contains(p) && Live(p.Item1) && Live(p.Item2)) Pair(p, "OnTriggerExit");
            foreach (var p in triggers) Pair(p, old.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static void Pair((Collider, Collider) p, string message)
        {
            Tell(p.Item1, message, p.Item2);
            Tell(p.Item2, message, p.Item1);
        }

        // A message about a collider goes to its object's scripts and to those of its rigidbody's object.
        static void Tell(Collider c, string message, object arg)
        {
            if (!Live(c)) return;
            var targets = new List<GameObject> { c.gameObject };
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var comp in go.components.ToList())
                    if (comp is MonoBehaviour m && m.awoken && !m.destroyed) EngineLoop.Send(m, message, arg);
        }

        // Gravity and velocity, one axis at a time; a move into a solid collider it was not already inside stops at its face.
        static void Move(Rigidbody rb, float dt, Collider[] solids, Collider.Geo[] geo, Rigidbody[] rbs, HashSet<(Collider, Collider)> contacts)
        {
            // Unlike Unity's solver, a blocked body simply stops: its velocity on that axis
            // becomes zero, with no bounce, friction or push given to the body it met.
            if (rb.useGravity) rb.velocity += gravity * dt;
            var own = Enumerable.Range(0, solids.Length).Where(k => ReferenceEquals(rbs[k], rb)).ToList();
            foreach (int axis in new[] { 1, 0, 2 })
            {
                float step = rb.velocity[axis] * dt;
                if (step == 0f) continue;
                var p = rb.transform.position;
                p[axis] += step;
                rb.transform.position = p;
                float push = 0f;
                foreach (int i in own)
                {
                    var before = geo[i];
                    var now = geo[i] = solids[i].Shape();
                    for (int k = 0; k < solids.Length; k++)
                    {
                        if (ReferenceEquals(rbs[k], rb) || !BoxOverlap(now, geo[k], 1e-4f) || BoxOverlap(before, geo[k], 1e-4f) || !Collide(solids[i], solids[k])) continue;
                        float back = step < 0f ? geo[k].max[axis] - now.min[axis] : geo[k].min[axis] - now.max[axis];
                        if (Mathf.Abs(back) > Mathf.Abs(push)) push = back;
                        contacts.Add((solids[i], solids[k]));
                    }
                }
                if (push == 0f) continue;
                p[axis] += push;
                rb.transform.position = p;
                foreach (int i in own) geo[i] = solids[i].Shape();
                var v = rb.velocity;
                v[axis] = 0f;
                rb.velocity = v;
            }
        }

        static bool BoxOverlap(in Collider.Geo a, in Collider.Geo b, float margin)
        {
            return a.max.x > b.min.x + margin && b.max.x > a.min.x + margin && a.max.y > b.min.y + margin && b.max.y > a.min.y + margin
                && a.max.z > b.min.z + margin && b.max.z > a.min.z + margin;
        }

        static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max) { return Vector3.Max(min, Vector3.Min(max, p)); }

        static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        // Closest points by alternating projection (both shapes are convex): boxes are clamped to, capsules reduced to their segment.
        static bool Overlap(Collider.Geo a, Collider.Geo b)
        {
            if (!BoxOverlap(a, b, 0f)) return false;
            if (!a.capsule && !b.capsule) return true;
            if (!a.capsule) { var t = a; a = b; b = t; }
            var pa = (a.a + a.b) / 2f;
            var pb = pa;
            for (int i = 0; i < 12; i++)
            {
                pb = b.capsule ? OnSegment(pa, b.a, b.b) : Clamp(pa, b.min, b.max);
                pa = OnSegment(pb, a.a, a.b);
            }
            return (pa - pb).magnitude < a.radius + (b.capsule ? b.radius : 0f);
        }

        // Signed distance from p to a shape grown by radius.
        static float Distance(Collider.Geo g, Vector3 p, float radius)
        {
            if (g.capsule) return (p - OnSegment(p, g.a, g.b)).magnitude - g.radius - radius;
            var c = (g.min + g.max) / 2f;
            var h = (g.max - g.min) / 2f;
            var q = new Vector3(Mathf.Abs(p.x - c.x) - h.x, Mathf.Abs(p.y - c.y) - h.y, Mathf.Abs(p.z - c.z) - h.z);
            return Vector3.Max(q, Vector3.zero).magnitude + Mathf.Min(Mathf.Max(q.x, Mathf.Max(q.y, q.z)), 0f) - radius;
        }

        static Vector3 Normal(Collider.Geo g, Vector3 p, float radius)
        {
            const float e = 1e-3f;
            var n = new Vector3();
            for (int i = 0; i < 3; i++)
            {
                var d = Vector3.zero;
                d[i] = e;
                n[i] = Distance(g, p + d, radius) - Distance(g, p - d, radius);
            }
            return n.normalized;
        }

        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit>();
            if (float.IsInfinity(maxDistance)) maxDistance = 1e5f;
            var end = origin + direction * maxDistance;
            var reach = new Collider.Geo { min = Vector3.Min(origin, end) - Vector3.one * radius, max = Vector3.Max(origin, end) + Vector3.one * radius };
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var g = c.Shape();
                if (!BoxOverlap(g, reach, -1e-4f)) continue;
                float t = 0f, d = Distance(g, origin, radius);
                if (d <= 0f)
                {
                    // A sphere cast that starts overlapping a collider reports point = origin and
                    // a normal from the shape here; Unity reports distance 0 with a zero point and
                    // a normal opposite the sweep.
                    if (radius > 0f) hits.Add(new RaycastHit { collider = c, point = origin, distance = 0f, normal = Normal(g, origin, radius) });
                    continue;
                }
                for (int i = 0; i < 128 && t <= maxDistance; i++)
                {
                    d = Distance(g, origin + direction * t, radius);
                    if (d < 1e-4f)
                    {
                        var p = origin + direction * t;
                        var n = Normal(g, p, radius);
                        hits.Add(new RaycastHit { collider = c, point = p - n * radius, normal = n, distance = t });
                        break;
                    }
                    t += d;
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, 0f, direction, maxDistance, layerMask).Count > 0; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = Cast(origin, 0f, direction, maxDistance, layerMask).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, 0f, direction, maxDistance, layerMask).ToArray(); }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, radius, direction, maxDistance, layerMask).ToArray(); }
    }
}
