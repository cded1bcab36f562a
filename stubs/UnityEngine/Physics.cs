// Stand-in for Unity's engine, not Unity: sphere colliders, the one shape here, with the ray and
// overlap queries over them. There are no rigid bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest sphere that the ray enters within maxDistance, among colliders whose
        /// GameObject.layer is in layerMask; a ray that starts inside a sphere does not hit it.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            bool hit = false;
            foreach (SphereCollider c in Engine.colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 centre = c.WorldCenter;
                float r = c.WorldRadius;
                Vector3 toCentre = centre - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float squareMiss = toCentre.sqrMagnitude - along * along;
                if (squareMiss > r * r) continue;
                float enter = along - (float)Math.Sqrt(r * r - squareMiss);
                if (enter < 0f || enter > nearest) continue;
                nearest = enter;
                Vector3 point = ray.GetPoint(enter);
                hitInfo = new RaycastHit { collider = c, point = point, normal = (point - centre).normalized };
                hit = true;
            }

            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (SphereCollider c in Engine.colliders)
                if (c.Live && Vector3.Distance(c.WorldCenter, position) <= c.WorldRadius + radius)
                    found.Add(c);
            return found.ToArray();
        }
    }
}
