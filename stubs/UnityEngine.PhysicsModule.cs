// Stand-in for UnityEngine's physics module: not Unity itself. Sphere and axis-aligned box colliders,
// raycasts and trigger messages, with the layer collision matrix and the layer-name table the host fills.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        /// <summary>Names a layer, as the project's tag and layer settings do.</summary>
        public static void SetLayerName(int layer, string layerName) => names[layer] = layerName;

        internal static void reset()
        {
            Array.Clear(names);
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }
    }

    public struct Ray
    {
        private Vector3 dir;
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }
        /// <summary>Normalised when set, as in Unity.</summary>
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        /// <summary>
        /// This stub always gives the collider's transform, while Unity gives the attached
        /// Rigidbody's transform when there is one and the collider's only otherwise.
        /// </summary>
        public Transform transform => collider?.transform;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal Vector3 worldCenter => transform.TransformPoint(center);
        internal abstract (Vector3 min, Vector3 max) box { get; }
        internal abstract bool contains(Vector3 point);
        internal abstract bool raycast(Ray ray, out float distance);
        internal abstract Vector3 closestPoint(Vector3 point);

        internal bool overlaps(Collider other)
        {
            if (this is SphereCollider a) return Vector3.Distance(other.closestPoint(a.worldCenter), a.worldCenter) <= a.worldRadius;
            if (other is SphereCollider) return other.overlaps(this);
            var (amin, amax) = box;
            var (bmin, bmax) = other.box;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
        internal override (Vector3 min, Vector3 max) box => (worldCenter - Vector3.one * worldRadius, worldCenter + Vector3.one * worldRadius);
        internal override bool contains(Vector3 point) => Vector3.Distance(point, worldCenter) < worldRadius;
        internal override Vector3 closestPoint(Vector3 point)
        {
            Vector3 offset = point - worldCenter;
            return offset.magnitude <= worldRadius ? point : worldCenter + offset.normalized * worldRadius;
        }
        internal override bool raycast(Ray ray, out float distance)
        {
            Vector3 toCenter = worldCenter - ray.origin;
            float along = Vector3.Dot(toCenter, ray.direction);
            float gap = toCenter.sqrMagnitude - along * along;
            float r2 = worldRadius * worldRadius;
            distance = along - Mathf.Sqrt(Mathf.Max(0, r2 - gap));
            return gap <= r2 && distance >= 0;
        }
    }

    /// <summary>An axis-aligned box: the object's rotation is not applied.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override (Vector3 min, Vector3 max) box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
                return (worldCenter - half, worldCenter + half);
            }
        }
        internal override bool contains(Vector3 point)
        {
            var (min, max) = box;
            return point.x > min.x && point.x < max.x && point.y > min.y && point.y < max.y && point.z > min.z && point.z < max.z;
        }
        internal override Vector3 closestPoint(Vector3 point)
        {
            var (min, max) = box;
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
        }
        internal override bool raycast(Ray ray, out float distance)
        {
            var (min, max) = box;
            float near = 0, far = float.MaxValue;
            distance = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly bool[,] ignored = new bool[32, 32];
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];

        private static List<Collider> liveColliders() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>The nearest collider on the mask within distance; colliders the ray starts inside are not hit, as in Unity.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Ray ray = new Ray(origin, direction);
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in liveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.contains(origin)) continue;
                if (c.raycast(ray, out float distance) && distance <= best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>One physics step: OnTriggerEnter/Exit to both objects as trigger pairs start or stop overlapping.</summary>
        internal static void step()
        {
            List<Collider> colliders = liveColliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is required here, unlike Unity, where a trigger pair only
                    // reports when one of the two objects has one; OnTriggerStay is also never
                    // sent, while Unity sends it on each step the pair keeps overlapping.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    if (a.overlaps(b)) now.Add((a, b));
                }
            }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) sendPair(a, b, "OnTriggerEnter");
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToList())
                sendPair(a, b, "OnTriggerExit");
            touching = now;
        }

        private static void sendPair(Collider a, Collider b, string message)
        {
            // Components whose isEnabled is false are skipped here, while Unity delivers trigger
            // messages to disabled MonoBehaviours too.
            foreach (Component c in a.gameObject.GetComponents<Component>()) if (c.isEnabled && a && b) Engine.send(c, message, b);
            foreach (Component c in b.gameObject.GetComponents<Component>()) if (c.isEnabled && a && b) Engine.send(c, message, a);
        }

        internal static void reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }
    }
}
