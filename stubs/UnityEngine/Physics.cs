// Stand-in for UnityEngine physics: colliders with bounds from their transform, Rigidbody (holds its state),
// Physics.Raycast / OverlapSphere on collider bounds, trigger messages each frame, Ray, RaycastHit, Plane, Bounds, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public abstract partial class Collider : Component
    {
        static Collider() { Engine.PhysicsStep += Physics.StepTriggers; }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>World-space axis-aligned box around the collider.</summary>
        public abstract Bounds bounds { get; }
        internal virtual bool HasShape => true;
        internal bool Queryable => !destroyed && enabled && HasShape && gameObject.activeInHierarchy;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // The base Cast tests the world axis-aligned bounds box rather than the collider's
            // real shape as Unity does. Spheres, capsules and rotated boxes are therefore hit on
            // their box faces, with an axis-aligned normal.
            if (!Cast(ray, out float distance, out Vector3 normal) || distance > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = distance, point = ray.GetPoint(distance), normal = normal };
            return true;
        }
        /// <summary>Entry distance of the ray into the collider's bounds; a ray starting inside does not hit.</summary>
        internal virtual bool Cast(Ray ray, out float distance, out Vector3 normal) => bounds.Entry(ray, out distance, out normal);

        /// <summary>AABB of a local box (center, size) under the transform.</summary>
        protected Bounds LocalBoxBounds(Vector3 center, Vector3 size)
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => LocalBoxBounds(center, size);
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
            }
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        public override Bounds bounds
        {
            get
            {
                var size = Vector3.one * (2 * radius);
                size[direction] = Mathf.Max(height, 2 * radius);
                return LocalBoxBounds(center, size);
            }
        }
    }

    public partial class MeshCollider : Collider
    {
        Mesh mesh;
        /// <summary>The mesh collided with; unset, the MeshFilter's mesh on the same object.</summary>
        public Mesh sharedMesh { get => mesh != null ? mesh : GetComponent<MeshFilter>()?.sharedMesh; set => mesh = value; }
        internal override bool HasShape => sharedMesh != null;
        public override Bounds bounds { get { var m = sharedMesh; return m == null ? new Bounds(transform.position, Vector3.zero) : LocalBoxBounds(m.bounds.center, m.bounds.size); } }
    }

    public partial class Rigidbody : Component
    {
        /// <summary>
        /// Only these flags are stored and the body is never moved. Gravity and forces have no
        /// effect here, unlike Unity's simulated Rigidbody.
        /// </summary>
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
        public override string ToString() => $"Origin: {origin}, Dir: {dir}";
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
        /// <summary>Distance along the ray to the plane; false when parallel or behind the origin (enter then negative).</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(along) < 1e-6f) { enter = 0; return false; }
            enter = -GetDistanceToPoint(ray.origin) / along;
            return enter > 0;
        }
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get => extents * 2; set => extents = value * 0.5f; }
        public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
        public Vector3 max { get => center + extents; set => SetMinMax(min, value); }
        public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
        public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
        public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
        public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;
        /// <summary>Slab test: distance at which a ray from outside enters the box, and the face normal there.</summary>
        internal bool Entry(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tNear) { tNear = t1; axis = i; }
                tFar = Mathf.Min(tFar, t2);
            }
            if (axis < 0 || tNear > tFar || tNear < 0) return false;
            distance = tNear;
            var n = Vector3.zero; n[axis] = d[axis] > 0 ? -1 : 1; normal = n;
            return true;
        }
        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        static readonly string[] names = new string[32];
        static LayerMask() { Engine.Resetting += ResetNames; ResetNames(); }
        static void ResetNames()
        {
            Array.Clear(names, 0, names.Length);
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }
        /// <summary>Host: names a user layer (8..31), as the project's tag manager would; Engine.Reset restores the built-in table.</summary>
        public static void SetLayerName(int layer, string name) => names[layer] = name;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static bool queriesHitTriggers { get; set; } = true;
        static Physics() { Engine.Resetting += () => { queriesHitTriggers = true; pairs.Clear(); }; }

        /// <summary>Live colliders in scene order that a query with this mask and trigger rule sees.</summary>
        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var go in Engine.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.Live.OfType<Collider>().ToList())
                    if (c.Queryable && (triggers || !c.isTrigger)) yield return c;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            if (ray.direction == Vector3.zero) return false;
            bool found = false;
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
                if (c.Raycast(ray, out var h, maxDistance) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// Overlap is measured to each collider's bounds box, so the corners of a sphere's or
        /// capsule's box count as touching. Unity tests the real shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Candidates(layerMask, queryTriggerInteraction).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            foreach (var c in OverlapSphere(position, radius, layerMask, queryTriggerInteraction))
            {
                if (n == results.Length) break;
                results[n++] = c;
            }
            return n;
        }

        // ---- trigger messages: a trigger's bounds overlapping another collider's ----
        static readonly List<(Collider a, Collider b)> pairs = new List<(Collider, Collider)>();

        internal static void StepTriggers()
        {
            var all = Candidates(AllLayers, QueryTriggerInteraction.Collide).ToList();
            var now = new List<(Collider a, Collider b)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is required here, so two static colliders, one of them a
                    // trigger, still exchange trigger messages. Unity sends these messages only
                    // when at least one collider of the pair has a Rigidbody.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    var ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            var before = pairs.ToList();
            pairs.Clear(); pairs.AddRange(now);
            // A pair whose collider was destroyed, disabled or deactivated leaves silently, as in Unity.
            foreach (var p in before)
                if (!now.Contains(p) && p.a.Queryable && p.b.Queryable) Send(p, "OnTriggerExit");
            foreach (var p in now)
                Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static void Send((Collider a, Collider b) p, string message)
        {
            foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
            {
                if (!self.Queryable) continue;
                Engine.Send(self.gameObject, message, other);
                var rb = self.attachedRigidbody;
                if (rb != null && rb.gameObject != self.gameObject) Engine.Send(rb.gameObject, message, other);
            }
        }
    }
}
