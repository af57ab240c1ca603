// Stand-in for Unity physics, plain and small: box colliders of their transforms, gravity, contacts, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal Vector3 Min => transform.position - Half;
        internal Vector3 Max => transform.position + Half;
        /// <summary>
        /// Every collider is an axis-aligned box centred on its transform, sized by the absolute
        /// lossy scale. Rotation is ignored and there is no center or size setting, unlike Unity's
        /// BoxCollider.
        /// </summary>
        internal Vector3 Half { get { var s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f; } }
    }
    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool useGravity = true, isKinematic;
        public Vector3 velocity;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider a, Collider b, bool trigger)> contacts = new HashSet<(Collider, Collider, bool)>();
        const float Eps = 1e-3f;

        static bool Live(Component c) => !c.destroyed && !c.gameObject.prefab && c.gameObject.activeInHierarchy;
        static List<Collider> Colliders() => Player.comps.OfType<Collider>().Where(c => c.enabled && Live(c)).ToList();

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            foreach (var r in Player.comps.OfType<Rigidbody>().Where(r => Live(r) && !r.isKinematic).ToList())
            {
                if (r.useGravity) r.velocity += gravity * dt;
                r.transform.position += r.velocity * dt;
            }
            var cols = Colliders();
            var bodies = cols.Select(c => c.attachedRigidbody).ToList();
            var lo = cols.Select(c => c.Min).ToArray();
            var hi = cols.Select(c => c.Max).ToArray();
            var now = new HashSet<(Collider, Collider, bool)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger, da = ra && !ra.isKinematic, db = rb && !rb.isKinematic;
                    if ((!ra && !rb) || (ra && ra == rb) || (!trigger && !da && !db) || !Overlap(lo[i], hi[i], lo[j], hi[j])) continue;
                    // Land below only separates overlapping solids when a body comes down onto the
                    // top face of another. Bodies that meet from the side, or a body moving
                    // upward, keep overlapping, unlike Unity, which pushes them apart.
                    if (!trigger)
                    {
                        if (da) { Land(ra, a, b); lo[i] = a.Min; hi[i] = a.Max; }
                        if (db) { Land(rb, b, a); lo[j] = b.Min; hi[j] = b.Max; }
                    }
                    now.Add((a, b, trigger));
                }
            foreach (var p in now.Where(p => !contacts.Contains(p)).ToList()) Notify(p, "Enter");
            foreach (var p in contacts.Where(p => !now.Contains(p)).ToList())
                if (p.a.enabled && p.b.enabled && Live(p.a) && Live(p.b)) Notify(p, "Exit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static bool Overlap(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
        {
            return a0.x <= b1.x + Eps && b0.x <= a1.x + Eps && a0.y <= b1.y + Eps && b0.y <= a1.y + Eps && a0.z <= b1.z + Eps && b0.z <= a1.z + Eps;
        }

        // A falling body that reaches the top face of a solid collider stops on it.
        static void Land(Rigidbody r, Collider mine, Collider other)
        {
            if (r.velocity.y > 0 || other.isTrigger) return;
            float depth = other.Max.y - mine.Min.y;
            if (depth < -Eps || depth > mine.Half.y) return;
            if (depth > 0) r.transform.position += new Vector3(0, depth, 0);
            r.velocity = new Vector3(r.velocity.x, 0, r.velocity.z);
        }

        static void Notify((Collider a, Collider b, bool trigger) p, string phase)
        {
            if (p.trigger) { Tell(p.a, "OnTrigger" + phase, p.b); Tell(p.b, "OnTrigger" + phase, p.a); }
            else { Tell(p.a, "OnCollision" + phase, new Collision { collider = p.b }); Tell(p.b, "OnCollision" + phase, new Collision { collider = p.a }); }
        }
        static void Tell(Collider self, string message, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            var r = self.attachedRigidbody;
            if (r && r.gameObject != self.gameObject) targets.Add(r.gameObject);
            foreach (var g in targets)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed)
                    {
                        var m = Player.Methods(b.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 1) ?? Player.Methods(b.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 0);
                        if (m != null) Player.Call(b, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
                    }
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders())
            {
                Vector3 lo = c.Min, hi = c.Max;
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                int axis = 0; bool ok = true;
                for (int k = 0; k < 3 && ok; k++)
                {
                    float o = k == 0 ? ray.origin.x : k == 1 ? ray.origin.y : ray.origin.z;
                    float d = k == 0 ? ray.direction.x : k == 1 ? ray.direction.y : ray.direction.z;
                    float l = k == 0 ? lo.x : k == 1 ? lo.y : lo.z, h = k == 0 ? hi.x : k == 1 ? hi.y : hi.z;
                    if (Math.Abs(d) < 1e-9f) { ok = o >= l && o <= h; continue; }
                    float u = (l - o) / d, v = (h - o) / d;
                    if (u > v) (u, v) = (v, u);
                    if (u > t0) { t0 = u; axis = k; }
                    if (v < t1) t1 = v;
                    ok = t0 <= t1;
                }
                // A ray that starts inside a collider does not hit it.
                if (!ok || t0 < 0 || t0 > best) continue;
                best = t0; found = true;
                var n = Vector3.zero;
                float sign = -(axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z) > 0 ? 1 : -1;
                if (axis == 0) n.x = sign; else if (axis == 1) n.y = sign; else n.z = sign;
                hit = new RaycastHit { point = ray.GetPoint(t0), distance = t0, normal = n, collider = c };
            }
            return found;
        }
    }
}
