// Stand-in for the Unity engine (Camera, Ray, RaycastHit, Physics, Collider, BoxCollider, LayerMask): orthographic picking of boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// There is no setter here, so only the serialized field decides it, unlike Unity, where a
        /// collider is switched on and off through enabled.
        /// </summary>
        public bool enabled => m_Enabled;
        internal override bool IsEnabled => m_Enabled;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        // Nearest enabled BoxCollider on an active object in the mask; boxes are axis-aligned (rotation ignored).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Engine.components)
            {
                if (!(c is BoxCollider b) || b.m_Destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << b.gameObject.layer)) == 0) continue;
                var t = b.transform;
                var s = Vector3.Scale(b.size, t.lossyScale);
                var ctr = t.position + t.rotation * Vector3.Scale(b.center, t.lossyScale);
                if (Slab(ray, ctr, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f, out float d) && d <= best)
                {
                    best = d; found = true;
                    hitInfo = new RaycastHit { collider = b };
                }
            }
            return found;
        }
        static bool Slab(Ray r, Vector3 c, Vector3 half, out float dist)
        {
            // Because tmin starts at 0, a ray whose origin lies inside a box hits it at distance
            // 0, unlike Unity, whose raycasts do not report colliders that contain the origin.
            float tmin = 0f, tmax = float.PositiveInfinity;
            dist = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = c[i] - half[i], hi = c[i] + half[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }

    /// <summary>
    /// Only orthographic projection exists here; Unity's Camera also has perspective projection.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// The aspect ratio is read-only here and always follows Screen, unlike Unity, where it can
        /// be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        // Screen pixels to world through the orthographic box; the camera's rotation turns screen right/up/depth.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float x = (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float y = (p.y / Screen.height - 0.5f) * 2f * orthographicSize;
            var t = transform;
            return t.position + t.rotation * new Vector3(x, y, p.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
    }
}
