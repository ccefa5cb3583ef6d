// Stands in for the Unity engine: the 2D colliders and Physics2D's point queries (no 2D physics
// simulation). While a Host.Tap or Host.Drag lasts, a query answers with the tapped object's active, enabled 2D
// colliders whatever the point (see Input.cs), and nothing once that object is destroyed (as by a scene load);
// a tapped object with no 2D collider at all answers as if it had one, since the stand-in's scenes carry no
// collider data. Otherwise a query returns the active, enabled BoxCollider2Ds whose box (size around offset,
// in the object's transform) contains the point. A cast direction is not followed: the game casts with
// Vector2.zero, a point test.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual bool Contains(Vector2 p) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 p)
        {
            var l = transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z));
            return Mathf.Abs(l.x - offset.x) <= size.x / 2f && Mathf.Abs(l.y - offset.y) <= size.y / 2f;
        }
    }

    public struct RaycastHit2D
    {
        Transform m_Transform;
        public Collider2D collider { get; private set; }
        public Transform transform { get { return m_Transform; } }
        internal RaycastHit2D(Collider2D c, Transform t) { collider = c; m_Transform = t; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = Query(origin, layerMask);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return Query(origin, DefaultRaycastLayers).ToArray(); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (var h in Query(point, layerMask)) if (h.collider != null) return h.collider;
            return null;
        }

        static List<RaycastHit2D> Query(Vector2 point, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var target = Input.s_Target;
            if ((object)target != null)
            {
                if (target == null || !target.activeInHierarchy || (layerMask & (1 << target.layer)) == 0) return hits;
                var own = target.GetComponents<Collider2D>();
                foreach (var c in own) if (c.enabled) hits.Add(new RaycastHit2D(c, c.transform));
                if (own.Length == 0) hits.Add(new RaycastHit2D(null, target.transform));
                return hits;
            }
            foreach (Collider2D c in Object.FindObjectsOfType(typeof(Collider2D)))
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(point)) hits.Add(new RaycastHit2D(c, c.transform));
            return hits;
        }
    }
}
