// Stands in for the UnityEngine physics types: rigidbodies, box and mesh colliders, ray casts, layers.
// Plain motion: each fixed step a body moves by its velocity and turns by its angular velocity (gravity,
// drag); colliders are boxes and rays hit them. After the motion, the boxes of a body that overlap other
// boxes send the trigger and collision messages, and solid ones are pushed apart.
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

        // The overlapping pairs of the last step, to tell a new touch from a lasting one and an ended one.
        // Two solid boxes in touch stay in touch, without a new OnCollisionEnter, until they are Skin apart.
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private const float Skin = 0.05f;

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
            Touch();
        }

        // Each pair of overlapping boxes of which at least one belongs to a rigidbody (on its object or above),
        // compared in the frame of the one without a body if there is one: with a trigger, OnTriggerEnter on the
        // first step of the overlap and OnTriggerExit after its last, each side given the other collider; two
        // solid ones are pushed apart along the axis of least overlap, lose their speed into each other and get
        // OnCollisionEnter on the first step of the touch, OnCollisionStay after, with the other's body object,
        // the middle of the overlap and the normal pointing to themselves.
        private static void Touch()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (c.enabled)
                {
                    colliders.Add(c);
                }
            }
            Rigidbody[] bodies = colliders.ConvertAll(BodyOf).ToArray();
            Bounds[] world = colliders.ConvertAll(c => c.bounds).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool was = touching.Contains((a, b));
                    if (ra == rb || !Overlap(world[i], Grown(world[j], was ? Skin : 0f), out Vector3 lo, out Vector3 hi))
                    {
                        continue;
                    }
                    if (ra == null)
                    {
                        (a, b, ra, rb) = (b, a, rb, ra);
                    }
                    Transform frame = b.transform;
                    Bounds box = b.LocalBox();
                    Bounds other = InFrame(a, frame);
                    bool solid = !a.isTrigger && !b.isTrigger;
                    if (!Overlap(other, Grown(box, was && solid ? Skin : 0f), out lo, out hi))
                    {
                        continue;
                    }
                    now.Add((colliders[i], colliders[j]));
                    if (!solid)
                    {
                        if (!was)
                        {
                            Send(a, ra, "OnTriggerEnter", b);
                            Send(b, rb, "OnTriggerEnter", a);
                        }
                        continue;
                    }
                    Vector3 depth = hi - lo;
                    Vector3 axis = depth.x < depth.y && depth.x < depth.z ? new Vector3(depth.x, 0f, 0f)
                        : depth.y < depth.z ? new Vector3(0f, depth.y, 0f) : new Vector3(0f, 0f, depth.z);
                    Vector3 middle = (lo + hi) * 0.5f;
                    Vector3 push = frame.TransformPoint(middle + axis * System.Math.Sign(Vector3.Dot(other.center - box.center, axis))) - frame.TransformPoint(middle);
                    Vector3 normal = push.normalized;
                    // A lasting touch was measured Skin further out.
                    float distance = System.Math.Max(0f, push.magnitude - (was ? Skin : 0f));
                    Separate(ra, normal, rb == null ? distance : distance / 2f);
                    Separate(rb, -normal, distance / 2f);
                    string message = was ? "OnCollisionStay" : "OnCollisionEnter";
                    Vector3 point = frame.TransformPoint(middle);
                    Send(a, ra, message, new Collision { gameObject = ObjectOf(b, rb), contacts = new[] { new ContactPoint { point = point, normal = normal } } });
                    Send(b, rb, message, new Collision { gameObject = ObjectOf(a, ra), contacts = new[] { new ContactPoint { point = point, normal = -normal } } });
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && colliders.Contains(a) && colliders.Contains(b))
                {
                    Send(a, BodyOf(a), "OnTriggerExit", b);
                    Send(b, BodyOf(b), "OnTriggerExit", a);
                }
            }
            touching = now;
        }

        // The common part of two boxes; false when they do not overlap.
        private static bool Overlap(Bounds a, Bounds b, out Vector3 lo, out Vector3 hi)
        {
            lo = new Vector3(System.Math.Max(a.min.x, b.min.x), System.Math.Max(a.min.y, b.min.y), System.Math.Max(a.min.z, b.min.z));
            hi = new Vector3(System.Math.Min(a.max.x, b.max.x), System.Math.Min(a.max.y, b.max.y), System.Math.Min(a.max.z, b.max.z));
            return lo.x < hi.x && lo.y < hi.y && lo.z < hi.z;
        }

        // The box grown by the distance on each side.
        private static Bounds Grown(Bounds box, float by)
        {
            return new Bounds(box.center, box.size + Vector3.one * 2f * by);
        }

        // The collider's box seen in the frame of t: the box around its corners there.
        private static Bounds InFrame(Collider collider, Transform t)
        {
            Bounds box = collider.LocalBox();
            Vector3 e = box.extents;
            Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 hi = -lo;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = t.InverseTransformPoint(collider.transform.TransformPoint(box.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                lo = new Vector3(System.Math.Min(lo.x, p.x), System.Math.Min(lo.y, p.y), System.Math.Min(lo.z, p.z));
                hi = new Vector3(System.Math.Max(hi.x, p.x), System.Math.Max(hi.y, p.y), System.Math.Max(hi.z, p.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        private static Rigidbody BodyOf(Collider collider)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<Rigidbody>() != null)
                {
                    return t.GetComponent<Rigidbody>();
                }
            }
            return null;
        }

        // Moves the body out along the normal and takes away its speed against it.
        private static void Separate(Rigidbody body, Vector3 normal, float distance)
        {
            if (body == null)
            {
                return;
            }
            body.transform.position += normal * distance;
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0f)
            {
                body.velocity -= normal * into;
            }
        }

        private static GameObject ObjectOf(Collider collider, Rigidbody body)
        {
            return body != null ? body.gameObject : collider.gameObject;
        }

        // A message goes to the collider's object and to its body's object.
        private static void Send(Collider collider, Rigidbody body, string message, object value)
        {
            collider.gameObject.SendMessage(message, value);
            if (body != null && body.gameObject != collider.gameObject)
            {
                body.gameObject.SendMessage(message, value);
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
