// Plain stand-in for Unity's 2D physics: Physics2D.Raycast against circle and axis-aligned box
// colliders of active objects, and Rigidbody2D.velocity (moved each fixed step, no collision response).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector3 center { get { return transform.TransformPoint(offset); } }
        public abstract Bounds bounds { get; }
        /// <summary>Distance along the unit direction d to the first contact, or -1; a start inside hits at 0.</summary>
        internal abstract float Cast(Vector2 o, Vector2 d, out Vector2 normal);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        public override Bounds bounds { get { return new Bounds(center, Vector3.one * worldRadius * 2f); } }

        internal override float Cast(Vector2 o, Vector2 d, out Vector2 normal)
        {
            Vector2 c = center, m = o - c;
            float r = worldRadius, b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - r * r;
            normal = -d;
            if (cc <= 0f) return 0f;
            float disc = b * b - cc;
            if (b > 0f || disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            normal = ((o + d * t) - c).normalized;
            return t;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; return new Bounds(center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f)); }
        }

        internal override float Cast(Vector2 o, Vector2 d, out Vector2 normal)
        {
            // The box is tested as an unrotated rectangle of its scaled size around its centre,
            // whatever the transform's angle. In Unity a BoxCollider2D turns with its transform,
            // so rays against rotated boxes can hit or miss differently here.
            Bounds b = bounds;
            normal = -d;
            if (o.x >= b.min.x && o.x <= b.max.x && o.y >= b.min.y && o.y <= b.max.y) return 0f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float od = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y;
                float min = axis == 0 ? b.min.x : b.min.y, max = axis == 0 ? b.max.x : b.max.y;
                if (Mathf.Abs(dd) < 1e-8f) { if (od < min || od > max) return -1f; continue; }
                float t1 = (min - od) / dd, t2 = (max - od) / dd;
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > enter)
                {
                    enter = near;
                    float sign = dd > 0 ? -1f : 1f;
                    n = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign);
                }
                exit = Mathf.Min(exit, far);
            }
            if (enter > exit || exit < 0f) return -1f;
            normal = n;
            return enter;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest hit among enabled colliders of active objects in the mask's layers.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return best;
            best.distance = float.PositiveInfinity;
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                {
                    Collider2D col = c as Collider2D;
                    if (col == null || !col.enabled) continue;
                    Vector2 normal;
                    float t = col.Cast(origin, d, out normal);
                    if (t < 0f || t > distance || t >= best.distance) continue;
                    best = new RaycastHit2D { collider = col, point = origin + d * t, normal = normal, distance = t };
                }
            }
            if (best.collider == null) best.distance = 0f;
            return best;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }
}
