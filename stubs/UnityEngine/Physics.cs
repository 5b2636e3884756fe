// Stand-in for the Unity engine, written for this project: not Unity.
// Plain geometry queries against enabled box (axis-aligned) and sphere colliders of active objects; no physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual float? hit(Ray ray) => null;
        internal virtual bool overlaps(Vector3 point, float radius) => false;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override float? hit(Ray ray)
        {
            Vector3 c = transform.TransformPoint(center), h = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] e = { Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (Math.Abs(o[i]) > e[i]) return null;
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // Near starts at 0, so a ray starting inside a box hits at distance 0; in Unity, a
            // raycast does not detect a collider it starts inside.
            return near <= far ? near : null;
        }

        internal override bool overlaps(Vector3 point, float radius)
        {
            Vector3 c = transform.TransformPoint(center), h = Vector3.Scale(transform.lossyScale, size) * 0.5f, p = point - c;
            var closest = new Vector3(Mathf.Clamp(p.x, -Math.Abs(h.x), Math.Abs(h.x)), Mathf.Clamp(p.y, -Math.Abs(h.y), Math.Abs(h.y)), Mathf.Clamp(p.z, -Math.Abs(h.z), Math.Abs(h.z)));
            return (p - closest).sqrMagnitude <= radius * radius;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Max(Math.Abs(transform.lossyScale.y), Math.Abs(transform.lossyScale.z)));

        internal override float? hit(Ray ray)
        {
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - worldRadius * worldRadius, disc = b * b - c;
            if (disc < 0) return null;
            float t = -b - (float)Math.Sqrt(disc);
            // From inside a sphere this returns the exit point, where Unity reports no hit.
            if (t < 0) t = -b + (float)Math.Sqrt(disc);
            return t >= 0 ? t : null;
        }

        internal override bool overlaps(Vector3 point, float r) => (point - transform.TransformPoint(center)).magnitude <= r + worldRadius;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static IEnumerable<Collider> colliders() => StandIn.find<Collider>(false).Where(c => c.enabled);

        static IEnumerable<RaycastHit> hits(Ray ray, float maxDistance, int layerMask) =>
            colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => (c, t: c.hit(ray))).Where(h => h.t != null && h.t <= maxDistance)
                .Select(h => new RaycastHit { collider = h.c, distance = h.t.Value, point = ray.origin + ray.direction * h.t.Value })
                .OrderBy(h => h.distance);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // A mask of ~0 includes the Ignore Raycast layer, which Unity's default mask leaves
            // out.
            List<RaycastHit> all = hits(ray, maxDistance, ~0).ToList();
            hitInfo = all.FirstOrDefault();
            return all.Count > 0;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask)
        {
            int n = 0;
            // Results come nearest first; Unity leaves their order undefined.
            foreach (RaycastHit h in hits(ray, maxDistance, layerMask).Take(results.Length)) results[n++] = h;
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => colliders().Where(c => c.overlaps(position, radius)).ToArray();

        public static void SyncTransforms() { }
    }
}
