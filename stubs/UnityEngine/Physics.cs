// Stands in for the Unity engine (UnityEngine.dll): 3D rigid bodies, colliders, collisions and the
// Physics queries, as plain physics with no solver. Forces change a body's velocity as the engine
// would; each fixed step (Simulate, after FixedUpdate) moves the non-kinematic bodies by their
// velocity, then sends OnTriggerEnter/Exit or OnCollisionEnter/Exit once when two enabled
// BoxColliders' boxes (their world bounds) start or stop overlapping and one has a Rigidbody (a
// trigger pair: OnTrigger*; else a non-kinematic body: OnCollision*). Raycast and SphereCast hit
// BoxColliders (the ray against the box in the collider's own transform) on the layers of the mask.
// No gravity, rotation by angular velocity, resting contact, solver, friction or joints; other
// collider shapes are never hit.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool isKinematic, useGravity = true;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Force and Acceleration act over one fixed step; Impulse and VelocityChange at once. An
        // explosion pushes as a force (mass and fixed step), whatever the mode: the game's blasts
        // (100000 on a car of mass 1000) are sized for that.
        static Vector3 Change(Vector3 f, ForceMode mode, float mass) => mode switch
        {
            ForceMode.Force => f / mass * Time.fixedDeltaTime,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f,
        };
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode, mass); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            var d = position - explosionPosition;
            float dist = d.magnitude;
            if (dist > explosionRadius && explosionRadius > 0) return;
            var dir = (dist > 0 ? d / dist : Vector3.up) + Vector3.up * upwardsModifier;
            AddForce(dir.normalized * explosionForce * (explosionRadius > 0 ? 1 - dist / explosionRadius : 1), ForceMode.Force);
        }
        public void MovePosition(Vector3 position) => this.position = position;
        public void MoveRotation(Quaternion rot) => rotation = rot;
        public void Sleep() { velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal Rigidbody Body()
        {
            for (var t = transform; t != null; t = t.m_Parent) { var rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; }
            return null;
        }

        /// <summary>The world bounds of the box (min, max).</summary>
        internal (Vector3, Vector3) Bounds()
        {
            Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                var p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                for (int k = 0; k < 3; k++) { min[k] = Mathf.Min(min[k], p[k]); max[k] = Mathf.Max(max[k], p[k]); }
            }
            return (min, max);
        }

        /// <summary>Where the ray first meets the box grown by radius, within maxDistance along the normalized direction.</summary>
        internal bool Cast(Vector3 origin, Vector3 dir, float radius, float maxDistance, out float distance)
        {
            var o = transform.InverseTransformPoint(origin);
            var d = transform.InverseTransformPoint(origin + dir) - o;
            var scale = transform.lossyScale;
            float near = 0, far = maxDistance;
            for (int k = 0; k < 3; k++)
            {
                float half = Mathf.Abs(size[k]) * 0.5f + (scale[k] != 0 ? radius / Mathf.Abs(scale[k]) : 0);
                float lo = center[k] - half - o[k], hi = center[k] + half - o[k];
                if (Mathf.Abs(d[k]) < 1e-7f) { if (lo > 0 || hi < 0) { distance = 0; return false; } continue; }
                float t1 = lo / d[k], t2 = hi / d[k];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class SphereCollider : Collider { }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, 0, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction.normalized, 0, out hitInfo, maxDistance, layerMask);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask);

        static List<BoxCollider> Live()
        {
            var l = new List<BoxCollider>();
            foreach (BoxCollider c in Host.LiveComponents(typeof(BoxCollider))) if (c.enabled) l.Add(c);
            return l;
        }

        /// <summary>The nearest enabled BoxCollider on a layer of the mask that the ray (swept by radius) meets.</summary>
        static bool Cast(Vector3 origin, Vector3 dir, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (var c in Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast(origin, dir, radius, best, out float d))
                {
                    best = d;
                    hitInfo.collider = c;
                    hitInfo.point = origin + dir * d;
                }
            return hitInfo.collider != null;
        }

        static readonly HashSet<(BoxCollider, BoxCollider)> s_Touching = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>One fixed step: bodies move by their velocity, then overlaps that begin or end send their messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Host.LiveComponents(typeof(Rigidbody)))
                if (!rb.isKinematic) rb.transform.position += rb.velocity * dt;
            var live = Live();
            var bounds = live.ConvertAll(c => c.Bounds());
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    BoxCollider a = live[i], b = live[j];
                    Rigidbody ra = a.Body(), rb = b.Body();
                    if (ra == rb || !Overlap(bounds[i], bounds[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger || (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)) now.Add((a, b));
                }
            foreach (var p in now) if (!s_Touching.Contains(p)) Send(p, "Enter");
            foreach (var p in s_Touching) if (!now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)) Send(p, "Exit");
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static bool Overlap((Vector3, Vector3) a, (Vector3, Vector3) b)
        {
            for (int k = 0; k < 3; k++) if (a.Item1[k] > b.Item2[k] || b.Item1[k] > a.Item2[k]) return false;
            return true;
        }

        static void Send((BoxCollider, BoxCollider) p, string phase)
        {
            var (a, b) = p;
            if (a.isTrigger || b.isTrigger)
            {
                Deliver(a, "OnTrigger" + phase, b);
                Deliver(b, "OnTrigger" + phase, a);
                return;
            }
            var point = (a.transform.position + b.transform.position) * 0.5f;
            Deliver(a, "OnCollision" + phase, new Collision { collider = b, contacts = new[] { new ContactPoint { point = point, normal = (a.transform.position - b.transform.position).normalized } } });
            Deliver(b, "OnCollision" + phase, new Collision { collider = a, contacts = new[] { new ContactPoint { point = point, normal = (b.transform.position - a.transform.position).normalized } } });
        }

        /// <summary>The message goes to the collider's object and, when it is another, to its body's object.</summary>
        static void Deliver(BoxCollider to, string message, object arg)
        {
            if (to.m_Destroyed || !to.gameObject.activeInHierarchy) return;
            var targets = new List<Component>(to.gameObject.m_Components);
            var body = to.Body();
            if (body != null && body.gameObject != to.gameObject) targets.AddRange(body.gameObject.m_Components);
            Host.SendToAll(targets, message, arg);
        }

        internal static void Reset() { s_Touching.Clear(); }
    }
}
