// Stand-in for Unity's physics engine, kept plain: bodies fall and move by their velocity, impulses change velocity and the
// spin about z, colliders overlap as boxes and send trigger and collision messages. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void MovePosition(Vector3 p) => transform.position = p;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += force / mass;
        }

        /// <summary>
        /// Only the spin about z changes here: the z part of the offset crossed with the velocity
        /// change, divided by the box moment from Inertia. Unity instead turns the body about all
        /// three axes through its inertia tensor.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 worldPoint, ForceMode mode)
        {
            if (isKinematic) return;
            Vector3 dv = force / mass;
            velocity += dv;
            Vector3 r = worldPoint - worldCenterOfMass;
            float torque = r.x * dv.y - r.y * dv.x;
            angularVelocity += new Vector3(0, 0, torque / Inertia());
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        // Moment about z per unit mass, from the body's box collider (a unit box when it has none).
        float Inertia()
        {
            Vector3 s = Vector3.one;
            BoxCollider box = GetComponentInChildren<BoxCollider>(true);
            if (box != null) s = Vector3.Scale(box.size, box.transform.lossyScale);
            float i = (s.x * s.x + s.y * s.y) / 12f;
            return i > 1e-4f ? i : 1e-4f;
        }

        internal void Step(float dt)
        {
            Vector3 v = velocity;
            // Only the y part of Physics.gravity is applied, so x and z gravity are ignored,
            // unlike Unity, which applies the whole gravity vector.
            if (useGravity) v.y += Physics.gravity.y * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            velocity = v;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += v * dt;
            if (angularVelocity.z != 0) transform.rotation = Quaternion.Euler(0, 0, angularVelocity.z * dt * Mathf.Rad2Deg) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                Quaternion q = transform.rotation;
                Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
                Vector3 ext = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }
    }

    /// <summary>
    /// Carries no data here, unlike Unity's Collision, which gives the other collider, the contact
    /// points and the relative velocity.
    /// </summary>
    public class Collision
    {
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching = new HashSet<(Collider, Collider)>();

        static bool Works(Collider c) => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Sends only the Enter messages, on the first step a pair overlaps. Unity also sends the
        /// Stay and Exit trigger and collision messages.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> colliders = new List<Collider>(Engine.Live<Collider>());
            foreach (Rigidbody rb in Engine.Live<Rigidbody>())
            {
                if (!rb.isKinematic && rb.gameObject.activeInHierarchy) rb.Step(dt);
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders)
            {
                if (!Works(a)) continue;
                Rigidbody ra = a.attachedRigidbody;
                if (ra == null) continue;
                foreach (Collider b in colliders)
                {
                    if (a == b || !Works(b)) continue;
                    Rigidbody rb = b.attachedRigidbody;
                    if (rb == ra) continue;
                    // Each pair once: a body against a static collider, or two bodies in creation order.
                    if (rb != null && ((GameObject)ra.gameObject).serial > rb.gameObject.serial) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra.isKinematic && (rb == null || rb.isKinematic)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (trigger)
                    {
                        Notify(a, "OnTriggerEnter", b, ra);
                        Notify(b, "OnTriggerEnter", a, rb);
                    }
                    else
                    {
                        Notify(a, "OnCollisionEnter", new Collision(), ra);
                        Notify(b, "OnCollisionEnter", new Collision(), rb);
                    }
                }
            }
            touching = now;
        }

        static void Notify(Collider self, string message, object arg, Rigidbody body)
        {
            if (self.destroyed) return;
            Engine.SendPhysics(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject) Engine.SendPhysics(body.gameObject, message, arg);
        }
    }
}
