// Stand-in for UnityEngine.Physics and the colliders (Box, Sphere, Mesh): ray casts against the
// colliders of the scene, hitting their outside as Unity's do (not from inside, mesh faces one-sided).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        /// <summary>The world box around the collider.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Casts a ray at this collider only.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!LocalHit(ray, out var point, out var normal)) return false;
            var distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance) return false;
            hitInfo = new RaycastHit { point = point, normal = normal, distance = distance, collider = this };
            return true;
        }

        /// <summary>The first hit of the ray on the collider's outside, in world space.</summary>
        internal bool LocalHit(Ray worldRay, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            var toLocal = transform.worldToLocalMatrix;
            var origin = toLocal.MultiplyPoint3x4(worldRay.origin);
            var direction = toLocal.MultiplyVector(worldRay.direction);
            if (direction.sqrMagnitude < 1E-20f || !HitLocal(new Ray(origin, direction), out var localPoint, out var localNormal)) return false;
            point = transform.TransformPoint(localPoint);
            normal = transform.localToWorldMatrix.inverse.transpose.MultiplyVector(localNormal).normalized;
            return true;
        }

        /// <summary>The hit in the collider's local space.</summary>
        internal virtual bool HitLocal(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            return false;
        }

        protected Bounds WorldBox(Bounds local)
        {
            var min = local.min;
            var max = local.max;
            var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (var i = 1; i < 8; i++)
            {
                world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
            }
            return world;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds => WorldBox(new Bounds(center, size));

        internal override bool HitLocal(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            var box = new Bounds(center, size);
            if (box.Contains(ray.origin) || !box.IntersectRay(ray, out var t)) return false;
            point = ray.GetPoint(t);
            var d = point - center;
            var half = size * 0.5f;
            var best = -1f;
            for (var i = 0; i < 3; i++)
            {
                var closeness = half[i] == 0f ? 1f : Mathf.Abs(d[i]) / half[i];
                if (closeness <= best) continue;
                best = closeness;
                normal = Vector3.zero;
                var n = normal;
                n[i] = Mathf.Sign(d[i]);
                normal = n;
            }
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds => WorldBox(new Bounds(center, Vector3.one * radius * 2f));

        internal override bool HitLocal(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            // The ray is tested in the collider's local space, so a non-uniform scale turns this
            // sphere into an ellipsoid; Unity keeps a true sphere whose radius is scaled by the
            // largest absolute scale component.
            var oc = ray.origin - center;
            var b = Vector3.Dot(oc, ray.direction);
            var c = oc.sqrMagnitude - radius * radius;
            if (c < 0f) return false; // inside
            var disc = b * b - c;
            if (disc < 0f) return false;
            var t = -b - Mathf.Sqrt(disc);
            if (t < 0f) return false;
            point = ray.GetPoint(t);
            normal = (point - center).normalized;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds => sharedMesh == null ? base.bounds : WorldBox(sharedMesh.bounds);

        /// <summary>The nearest front face (clockwise seen from the front, as in Unity) that the ray meets.</summary>
        internal override bool HitLocal(Ray ray, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            if (sharedMesh == null) return false;
            // The mesh's current vertices are read on every cast, so later edits to the assigned
            // mesh move the hit surface at once; in Unity the collider keeps its cooked copy until
            // sharedMesh is assigned again.
            var v = sharedMesh.VertexArray;
            var tri = sharedMesh.TriangleArray;
            var best = float.PositiveInfinity;
            for (var i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], b = v[tri[i + 1]], c = v[tri[i + 2]];
                var n = Vector3.Cross(b - a, c - a);
                if (Vector3.Dot(n, ray.direction) >= 0f) continue; // back face
                var e1 = b - a;
                var e2 = c - a;
                var p = Vector3.Cross(ray.direction, e2);
                var det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1E-12f) continue;
                var s = ray.origin - a;
                var u = Vector3.Dot(s, p) / det;
                if (u < 0f || u > 1f) continue;
                var q = Vector3.Cross(s, e1);
                var w = Vector3.Dot(ray.direction, q) / det;
                if (w < 0f || u + w > 1f) continue;
                var t = Vector3.Dot(e2, q) / det;
                if (t < 0f || t >= best) continue;
                best = t;
                point = ray.GetPoint(t);
                normal = n.normalized;
            }
            return best < float.PositiveInfinity;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);

        /// <summary>Every hit of the ray on enabled colliders of active objects in the mask, in no particular order.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (collider.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            }
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>The nearest hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(ray, maxDistance, layerMask).Length > 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
    }
}
