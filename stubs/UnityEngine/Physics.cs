// Stand-in for the Unity engine, written for this project: plain physics. Colliders are axis-aligned
// boxes; rigidbodies move by their velocity, slowed by their drag (no gravity, no pushing apart);
// overlapping pairs get trigger or collision messages; rays hit the nearest box they do not start
// inside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        /// <summary>
        /// Simulate never turns a body, so this flag and the FreezeRotation bits of constraints
        /// change nothing here, unlike Unity, where they hold the body's angular motion still.
        /// </summary>
        public bool freezeRotation;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(float x, float y, float z)
        {
            AddForce(new Vector3(x, y, z), ForceMode.Force);
        }

        /// <summary>
        /// The change goes into velocity at once, and Force and Acceleration are scaled by
        /// Time.deltaTime; Unity gathers forces for the next physics step and scales them by the
        /// fixed timestep. Example: force (10,0,0), mass 2 and deltaTime 0.02 in Force mode add 10
        /// * 0.02 / 2 = 0.1 to velocity.x.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force * (Time.deltaTime / mass);
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.deltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2f;
            min = c - half;
            max = c + half;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + _direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public static class Physics
    {
        /// <summary>Objects on this layer are skipped by rays, as on the engine's "Ignore Raycast" layer.</summary>
        public const int IgnoreRaycastLayer = 2;

        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            contacts = new HashSet<(Collider, Collider)>();
        }

        private static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.enabled)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.Objects())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic || !go.activeInHierarchy)
                {
                    continue;
                }
                body.velocity *= Math.Max(0f, 1f - body.drag * dt);
                Vector3 v = body.velocity;
                if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0)
                {
                    v.x = 0f;
                }
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0)
                {
                    v.y = 0f;
                }
                if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0)
                {
                    v.z = 0f;
                }
                go.transform.position += v * dt;
            }

            List<Collider> all = Colliders();
            Vector3[] mins = new Vector3[all.Count];
            Vector3[] maxs = new Vector3[all.Count];
            Rigidbody[] bodies = new Rigidbody[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                all[i].WorldBox(out mins[i], out maxs[i]);
                bodies[i] = all[i].attachedRigidbody;
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, bool)> events = new List<(Collider, Collider, bool)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    // A pair is tested when at least one side has a rigidbody, kinematic or not,
                    // and the two do not share the same one; Unity sends no non-trigger collision
                    // messages unless a non-kinematic body is involved, which this test does not
                    // check.
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && (object)bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    if (!Overlap(mins[i], maxs[i], mins[j], maxs[j]))
                    {
                        continue;
                    }
                    (Collider, Collider) pair = (all[i], all[j]);
                    now.Add(pair);
                    events.Add((all[i], all[j], contacts.Contains(pair)));
                }
            }
            foreach ((Collider, Collider) pair in contacts)
            {
                // Only pairs with a trigger get an exit message here; colliding pairs that come
                // apart get no OnCollisionExit, unlike Unity.
                if (!now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger) && pair.Item1 && pair.Item2)
                {
                    SendPair(pair.Item1, pair.Item2, "OnTriggerExit", true);
                }
            }
            contacts = now;
            foreach ((Collider a, Collider b, bool stay) in events)
            {
                if (!a || !b || !a.enabled || !b.enabled)
                {
                    continue;
                }
                bool trigger = a.isTrigger || b.isTrigger;
                string message = (trigger ? "OnTrigger" : "OnCollision") + (stay ? "Stay" : "Enter");
                SendPair(a, b, message, trigger);
            }
        }

        private static void SendPair(Collider a, Collider b, string message, bool trigger)
        {
            SendOne(a, b, message, trigger);
            if (a && b)
            {
                SendOne(b, a, message, trigger);
            }
        }

        private static void SendOne(Collider self, Collider other, string message, bool trigger)
        {
            object arg = trigger ? (object)other : new Collision { collider = other, rigidbody = other.attachedRigidbody };
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.SendToObject(body.gameObject, message, arg);
            }
        }

        private static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider col in Colliders())
            {
                if (col.gameObject.layer == IgnoreRaycastLayer)
                {
                    continue;
                }
                Vector3 min, max;
                col.WorldBox(out min, out max);
                float distance;
                Vector3 normal;
                if (Enter(ray, min, max, out distance, out normal) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = col };
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        // Slab test for a ray that starts outside the box: the distance and face normal where it enters.
        private static bool Enter(Ray ray, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] > lo[i] && o[i] < hi[i];
            }
            if (inside)
            {
                return false;
            }
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                    sign = s;
                }
                tFar = Math.Min(tFar, t2);
            }
            if (axis < 0 || tNear > tFar || tNear < 0f)
            {
                return false;
            }
            distance = tNear;
            normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            return true;
        }
    }
}
