// Stand-in for the game engine's physics (UnityEngine.Physics, colliders, Rigidbody, trigger messages), written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        internal bool Live => m_Enabled && !destroyed && !gameObject.destroyed && gameObject.activeInHierarchy;
        internal virtual (Vector3 min, Vector3 max) Box() => (transform.position, transform.position);
    }

    /// The world shape is an axis-aligned box: the transform's rotation is ignored.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) Box()
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(center, s), e = Vector3.Scale(size, s) / 2;
            e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
            return (c - e, c + e);
        }
    }

    /// Unit inertia: a torque changes angularVelocity directly.
    public class Rigidbody : Component
    {
        /// <summary>
        /// Only rotation is simulated: no velocity, gravity or collision response, unlike Unity,
        /// where a body that is not kinematic falls and is pushed by contacts.
        /// </summary>
        public bool isKinematic;
        public float angularDrag = 0.05f, maxAngularVelocity = 7;

        public Vector3 angularVelocity { get; set; }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 w = angularVelocity + (mode is ForceMode.Impulse or ForceMode.VelocityChange ? torque : torque * Time.deltaTime);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }

        internal void Spin(float dt)
        {
            angularVelocity *= 1 / (1 + angularDrag * dt);
            float speed = angularVelocity.magnitude;
            if (speed > 0) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    /// Queries see the enabled colliders (triggers too) on active objects whose layer is in the mask.
    public static class Physics
    {
        internal static Collider[] Colliders(int mask) =>
            Host.Objects.Where(g => !g.destroyed && g.activeInHierarchy && (mask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<Collider>().Where(c => c.Live)).ToArray();

        internal static bool Touch((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c =>
            {
                var (lo, hi) = c.Box();
                var near = new Vector3(Math.Clamp(position.x, lo.x, hi.x), Math.Clamp(position.y, lo.y, hi.y), Math.Clamp(position.z, lo.z, hi.z));
                return (near - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        /// The orientation is ignored: the query box is axis-aligned, like the colliders.
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1) =>
            Colliders(layerMask).Where(c => Touch(c.Box(), (center - halfExtents, center + halfExtents))).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1) => OverlapSphere(position, radius, layerMask).Length > 0;

        /// <summary>
        /// The default layerMask of -1 takes every layer here, while Unity's default for Raycast
        /// and CheckSphere leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// The nearest box wins; a box that holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0) return false;
            foreach (Collider c in Colliders(layerMask))
            {
                var (lo, hi) = c.Box();
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                if (Slab(origin.x, d.x, lo.x, hi.x, ref near, ref far) && Slab(origin.y, d.y, lo.y, hi.y, ref near, ref far)
                    && Slab(origin.z, d.z, lo.z, hi.z, ref near, ref far) && near >= 0 && near <= maxDistance
                    && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }

        /// Two colliders on different bodies meet as triggers when their boxes touch, one is a trigger and one
        /// of the objects (or a parent) has a Rigidbody.
        internal static bool Triggers(Collider a, Collider b)
        {
            if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Touch(a.Box(), b.Box())) return false;
            Rigidbody ra = a.GetComponentInParent<Rigidbody>(), rb = b.GetComponentInParent<Rigidbody>();
            return (ra != null || rb != null) && ra != rb;
        }
    }

    public static partial class Host
    {
        static readonly List<(Collider a, Collider b)> touching = new List<(Collider, Collider)>();

        static partial void ResetPhysics() => touching.Clear();

        /// Spins the bodies, then sends OnTriggerExit for the pairs that parted and OnTriggerEnter for the new ones.
        /// A pair whose collider was disabled, deactivated or destroyed is dropped without a message.
        static partial void StepPhysics()
        {
            foreach (Rigidbody body in Objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>())
                .Where(r => !r.destroyed && !r.isKinematic).ToArray())
                body.Spin(Time.deltaTime);
            Collider[] all = Physics.Colliders(-1);
            var now = new List<(Collider a, Collider b)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (Physics.Triggers(all[i], all[j])) now.Add((all[i], all[j]));
            var exits = touching.Except(now).Where(p => p.a.Live && p.b.Live).ToArray();
            // No OnTriggerStay is sent for pairs that keep touching, unlike Unity, which sends it
            // each physics step.
            var enters = now.Except(touching).ToArray();
            touching.Clear();
            touching.AddRange(now);
            foreach (var (a, b) in exits) { Tell(a, b, "OnTriggerExit"); Tell(b, a, "OnTriggerExit"); }
            foreach (var (a, b) in enters) { Tell(a, b, "OnTriggerEnter"); Tell(b, a, "OnTriggerEnter"); }
        }

        static void Tell(Collider to, Collider other, string message)
        {
            // Only scripts on the collider's own object hear it, unlike Unity, which also tells
            // the scripts on the object of the Rigidbody the collider is attached to.
            foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (!m.destroyed) Call(m, message, other);
        }
    }
}
