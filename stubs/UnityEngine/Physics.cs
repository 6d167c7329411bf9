// Stands in for the UnityEngine physics types: rigidbodies, box and mesh colliders, ray casts, layers.
// Plain motion: each fixed step a body moves by its velocity and turns by its angular velocity (gravity,
// drag); colliders are boxes and rays hit them. Contacts and trigger messages are not made yet.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange
    }

    public enum RigidbodyConstraints
    {
        None,
        FreezeAll
    }

    public enum Space
    {
        World,
        Self
    }

    public class Rigidbody : Component
    {
        // The engine steps the bodies once there is one.
        static Rigidbody()
        {
            Engine.PhysicsStep = Physics.Step;
        }

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;
        public bool useGravity = true;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }

        // The push is taken through the centre of mass: it changes the velocity, not the turning.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            velocity += force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Bounds bounds
        {
            get { return Bounds.World(transform, LocalBox()); }
        }

        // The box in the object's own space: the mesh's bounds (a unit box without a mesh).
        internal virtual Bounds LocalBox()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
        }

        // Distance along the unit direction to where the ray enters the box; a ray that starts inside misses.
        internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            Transform t = transform;
            Bounds box = LocalBox();
            Vector3 o = t.InverseTransformPoint(origin);
            Vector3 d = t.InverseTransformPoint(origin + direction) - o;
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            distance = 0f;
            float far = maxDistance;
            return Slab(o.x, d.x, lo.x, hi.x, ref distance, ref far) && Slab(o.y, d.y, lo.y, hi.y, ref distance, ref far)
                && Slab(o.z, d.z, lo.z, hi.z, ref distance, ref far) && distance > 0f;
        }

        private static bool Slab(float origin, float direction, float lo, float hi, ref float near, ref float far)
        {
            if (Mathf.Abs(direction) < 1e-9f)
            {
                return origin >= lo && origin <= hi;
            }
            float t1 = (lo - origin) / direction;
            float t2 = (hi - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox()
        {
            return new Bounds(center, size);
        }
    }

    public class MeshCollider : Collider
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        // The project's layer names by number, as its settings give them: the host names the layers the game uses.
        public static readonly string[] names = new string[32];

        // -1 for a name that is not in the table.
        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }
    }

    public static class Physics
    {
        private static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // One fixed step of every live body.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                if (body.constraints == RigidbodyConstraints.FreezeAll)
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += gravity * dt;
                }
                body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
                body.angularVelocity *= Mathf.Clamp01(1f - body.angularDrag * dt);
                Transform t = body.transform;
                t.position += body.velocity * dt;
                float turn = body.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (turn > 0f)
                {
                    Quaternion q = Quaternion.AngleAxis(turn, body.angularVelocity);
                    Vector3 pivot = t.position + t.rotation * body.centerOfMass;
                    t.rotation = q * t.rotation;
                    t.position = pivot + q * (t.position - pivot);
                }
            }
        }

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
        }

        // The nearest hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Hits(origin, direction, distance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            return Hits(origin, direction, distance, -1).ToArray();
        }

        private static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (Collider collider in Engine.Live<Collider>())
            {
                float distance;
                if (collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0 && collider.Raycast(origin, d, maxDistance, out distance))
                {
                    hits.Add(new RaycastHit { point = origin + d * distance, distance = distance, collider = collider });
                }
            }
            return hits;
        }
    }
}
