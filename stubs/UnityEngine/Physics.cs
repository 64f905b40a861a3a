// Stand-in for the Unity engine: colliders, Rigidbody, trigger enter/exit and raycasts over world AABBs (no simulation).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center;
        internal abstract Vector3 Half(Vector3 absScale);
        /// <summary>
        /// The box is axis-aligned and ignores the transform's rotation, and both trigger overlaps
        /// and raycasts use it; in Unity a BoxCollider turns with its transform.
        /// </summary>
        internal (Vector3 lo, Vector3 hi) Box()
        {
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(center, s);
            var h = Half(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return (c - h, c + h);
        }
    }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; internal override Vector3 Half(Vector3 s) => Vector3.Scale(size, s) / 2; }
    /// <summary>
    /// Treated as a cube whose half-size is the radius times the largest absolute scale; Unity
    /// tests a true sphere, so points near the cube's corners overlap here but not in Unity.
    /// </summary>
    public class SphereCollider : Collider { public float radius = 0.5f; internal override Vector3 Half(Vector3 s) => Vector3.one * radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); }
    public class Rigidbody : Component { public bool isKinematic; }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        /// <summary>
        /// Always the collider's transform here; Unity gives the attached Rigidbody's transform
        /// when there is one.
        /// </summary>
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> contacts = new();
        static List<Collider> Live() => EngineHost.comps.OfType<Collider>().Where(c => c.enabled && !c.dead && c.gameObject.activeInHierarchy).ToList();

        // One fixed step: pairs that overlap, with a trigger among them and a Rigidbody behind at least one
        // (colliders under the same Rigidbody never pair), get OnTriggerEnter once and OnTriggerExit when they part.
        internal static void Step()
        {
            var all = Live().Select(c => (c, rb: c.GetComponentInParent<Rigidbody>(), b: c.Box())).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in all)
                if (a.rb is not null)
                    foreach (var b in all)
                        if (a.rb != b.rb && (a.c.isTrigger || b.c.isTrigger) && Overlap(a.b, b.b)) now.Add(a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c));
            var gone = contacts.Where(p => !now.Contains(p)).ToList();
            var added = now.Where(p => !contacts.Contains(p)).ToList();
            contacts = now;
            foreach (var (x, y) in gone) { Tell(x, "OnTriggerExit", y); Tell(y, "OnTriggerExit", x); }
            foreach (var (x, y) in added) { Tell(x, "OnTriggerEnter", y); Tell(y, "OnTriggerEnter", x); }
        }
        static bool Overlap((Vector3 lo, Vector3 hi) a, (Vector3 lo, Vector3 hi) b) =>
            a.lo.x <= b.hi.x && b.lo.x <= a.hi.x && a.lo.y <= b.hi.y && b.lo.y <= a.hi.y && a.lo.z <= b.hi.z && b.lo.z <= a.hi.z;
        static void Tell(Collider c, string msg, Collider other)
        {
            if (c.gameObject.activeInHierarchy) foreach (var m in c.gameObject.comps.OfType<MonoBehaviour>().ToArray()) if (!m.dead) EngineHost.Send(m, msg, other);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity) => Raycast(origin, direction, out _, maxDistance);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        // Nearest collider on the ray (triggers included), leaving out those that contain the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = default;
            var d = direction.normalized;
            if (d == Vector3.zero) return false;
            foreach (var c in Live())
            {
                var (lo, hi) = c.Box();
                float t0 = 0, t1 = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float o = origin[i], v = d[i];
                    inside &= o >= lo[i] && o <= hi[i];
                    if (Mathf.Abs(v) < 1e-9f) { if (o < lo[i] || o > hi[i]) t1 = -1; }
                    else { float a = (lo[i] - o) / v, b = (hi[i] - o) / v; t0 = Mathf.Max(t0, Mathf.Min(a, b)); t1 = Mathf.Min(t1, Mathf.Max(a, b)); }
                }
                if (!inside && t0 <= t1 && (hitInfo.collider is null || t0 < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + d * t0, distance = t0, collider = c };
            }
            return hitInfo.collider is not null;
        }
    }
}
