// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): rigidbodies, colliders, raycasts, triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Only a reference here: the floor's friction is fixed.</summary>
    public sealed class PhysicMaterial : Object
    {
    }

    /// <summary>
    /// A plain body: each frame a non-kinematic one integrates its velocity (gravity when useGravity,
    /// AddForce as force over one fixed step of 0.02 s), then stops on the floor at y = 0.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        internal Vector3 force;

        Vector3 linearVelocity;
        bool kinematic;

        /// <summary>A kinematic body has no velocity of its own: it reads zero and writes are ignored.</summary>
        public Vector3 velocity
        {
            get { return kinematic ? Vector3.zero : linearVelocity; }
            set { if (!kinematic) linearVelocity = value; }
        }
        public bool useGravity { get; set; } = true;
        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; if (value) linearVelocity = Vector3.zero; }
        }
        public float mass { get; } = 1f;

        public void AddForce(Vector3 force) { this.force += force; }
    }

    /// <summary>Axis-aligned bounds.</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    /// <summary>A 3D collider. Not a Behaviour in Unity, but it has its own enabled flag.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        /// <summary>The nearest Rigidbody on this object or above it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parentTransform)
                {
                    Rigidbody body = t.owner.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        internal bool Live { get { return enabled && !destroyed && owner.activeInHierarchy; } }

        /// <summary>Local box centre and size; a plain collider is a point.</summary>
        internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
        internal virtual Vector3 BoxSize { get { return Vector3.zero; } }

        /// <summary>The 8 world corners of the box.</summary>
        internal Vector3[] Corners()
        {
            var corners = new Vector3[8];
            Vector3 c = BoxCenter, h = BoxSize * 0.5f;
            for (int i = 0; i < 8; i++)
                corners[i] = transform.TransformPoint(c + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
            return corners;
        }

        public Bounds bounds { get { return Physics.BoundsOf(Corners()); } }
    }

    /// <summary>An oriented box: centre and size in the object's local space.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 BoxCenter { get { return center; } }
        internal override Vector3 BoxSize { get { return size; } }
    }

    /// <summary>A 2D collider: what the touch input hits (through the Physics2DRaycaster).</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    /// <summary>A 2D box in the object's local XY plane.</summary>
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }
    }

    /// <summary>A ray; the direction is kept normalized.</summary>
    public struct Ray
    {
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    /// <summary>One raycast hit; the default value has a null collider.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    /// <summary>
    /// The plain physics: raycasts against enabled box colliders, the per-frame body step with a floor
    /// at y = 0 and friction, and trigger enter/exit between overlapping boxes.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        /// <summary>Deceleration factor of a body sliding on the floor (times g).</summary>
        const float floorFriction = 0.6f;
        /// <summary>The engine applies a force over one fixed physics step, whatever the frame's length.</summary>
        const float fixedDeltaTime = 0.02f;
        static readonly Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        internal static void Clear() { touching.Clear(); }

        /// <summary>
        /// Intersects the ray with every enabled BoxCollider on an active object whose layer is in the
        /// mask; hits sorted by distance fill the array; returns how many. Rays starting inside a box miss it.
        /// </summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if (!(c is BoxCollider) || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (IntersectBox(ray, c, out float distance) && distance <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
                results[i] = hits[i];
            return count;
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Host.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled)
                        list.Add(col);
                }
            }
            return list;
        }

        /// <summary>Slab test in the box's local space (the affine map keeps the ray parameter).</summary>
        static bool IntersectBox(Ray ray, Collider c, out float distance)
        {
            distance = 0f;
            Transform t = c.transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - c.BoxCenter;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - c.BoxCenter - o;
            Vector3 h = c.BoxSize * 0.5f;
            double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (o[i] < -h[i] || o[i] > h[i])
                        return false;
                    continue;
                }
                double t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                    return false;
            }
            if (tMin < 0 || axis < 0)
                return false;
            distance = (float)tMin;
            return true;
        }

        /// <summary>One physics frame: integrate, floor, friction, then trigger enter/exit.</summary>
        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (GameObject go in Host.objects)
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null && !body.isKinematic && go.activeInHierarchy)
                    bodies.Add(body);
            }
            foreach (Rigidbody body in bodies)
                StepBody(body, dt);
            UpdateTriggers();
        }

        static void StepBody(Rigidbody body, float dt)
        {
            Vector3 v = body.velocity + body.force / Math.Max(body.mass, 1e-6f) * fixedDeltaTime;
            body.force = Vector3.zero;
            if (body.useGravity)
                v += gravity * dt;
            Transform t = body.transform;
            t.position += v * dt;
            float lowest = Lowest(body);
            if (lowest <= 1e-4f)
            {
                if (lowest < 0f)
                    t.position += new Vector3(0f, -lowest, 0f);
                if (v.y < 0f)
                    v.y = 0f;
                var slide = new Vector3(v.x, 0f, v.z);
                float speed = slide.magnitude, brake = floorFriction * 9.81f * dt;
                slide = speed <= brake ? Vector3.zero : slide * ((speed - brake) / speed);
                v = new Vector3(slide.x, v.y, slide.z);
            }
            body.velocity = v;
        }

        /// <summary>The lowest world y of the body's solid box colliders, else its position.</summary>
        static float Lowest(Rigidbody body)
        {
            float lowest = float.PositiveInfinity;
            foreach (BoxCollider box in body.GetComponentsInChildren<BoxCollider>())
            {
                if (box.isTrigger || !box.enabled || box.attachedRigidbody != body)
                    continue;
                foreach (Vector3 p in box.Corners())
                    lowest = Math.Min(lowest, p.y);
            }
            return float.IsPositiveInfinity(lowest) ? body.transform.position.y : lowest;
        }

        /// <summary>
        /// Pairs with a trigger, at least one body, and not on the same body, get OnTriggerEnter when their
        /// boxes start to overlap and OnTriggerExit when they stop. A pair whose collider is disabled,
        /// deactivated or destroyed is dropped without OnTriggerExit, as in Unity.
        /// </summary>
        static void UpdateTriggers()
        {
            List<Collider> live = Colliders();
            int n = live.Count;
            var corners = new Vector3[n][];
            var boxes = new Bounds[n];
            var bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                corners[i] = live[i].Corners();
                boxes[i] = BoundsOf(corners[i]);
                bodies[i] = live[i].attachedRigidbody;
            }
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((!a.isTrigger && !b.isTrigger) || (bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j]))
                        continue;
                    Vector3 minA = boxes[i].min, maxA = boxes[i].max, minB = boxes[j].min, maxB = boxes[j].max;
                    if (maxA.x < minB.x || maxB.x < minA.x || maxA.y < minB.y || maxB.y < minA.y || maxA.z < minB.z || maxB.z < minA.z)
                        continue;
                    if (Overlap(corners[i], corners[j]))
                        now[Key(a, b)] = (a, b);
                }
            }
            var exited = new List<(Collider, Collider)>();
            foreach (var pair in touching)
            {
                if (!now.ContainsKey(pair.Key) && pair.Value.Item1.Live && pair.Value.Item2.Live)
                    exited.Add(pair.Value);
            }
            var entered = new List<(Collider, Collider)>();
            foreach (var pair in now)
            {
                if (!touching.ContainsKey(pair.Key))
                    entered.Add(pair.Value);
            }
            touching.Clear();
            foreach (var pair in now)
                touching[pair.Key] = pair.Value;
            foreach (var (a, b) in exited)
                SendPair("OnTriggerExit", a, b);
            foreach (var (a, b) in entered)
                SendPair("OnTriggerEnter", a, b);
        }

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        internal static Bounds BoundsOf(Vector3[] corners)
        {
            Vector3 min = corners[0], max = corners[0];
            foreach (Vector3 p in corners)
            {
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Each side's object gets the message with the other collider, and so does its body's object.</summary>
        static void SendPair(string message, Collider a, Collider b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                Host.SendToObject(self.gameObject, message, other);
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject)
                    Host.SendToObject(body.gameObject, message, other);
            }
        }

        /// <summary>Separating axis test between two oriented boxes.</summary>
        static bool Overlap(Vector3[] ca, Vector3[] cb)
        {
            Vector3[] ea = { ca[1] - ca[0], ca[2] - ca[0], ca[4] - ca[0] }, eb = { cb[1] - cb[0], cb[2] - cb[0], cb[4] - cb[0] };
            var axes = new List<Vector3>();
            foreach (Vector3[] e in new[] { ea, eb })
            {
                axes.AddRange(e);
                for (int k = 0; k < 3; k++)
                    axes.Add(Vector3.Cross(e[k], e[(k + 1) % 3]));
            }
            foreach (Vector3 u in ea)
            {
                foreach (Vector3 w in eb)
                    axes.Add(Vector3.Cross(u, w));
            }
            foreach (Vector3 axis in axes)
            {
                if (axis.sqrMagnitude < 1e-12f)
                    continue;
                Project(ca, axis, out float minA, out float maxA);
                Project(cb, axis, out float minB, out float maxB);
                if (maxA < minB || maxB < minA)
                    return false;
            }
            return true;
        }

        static void Project(Vector3[] corners, Vector3 axis, out float min, out float max)
        {
            min = float.PositiveInfinity;
            max = float.NegativeInfinity;
            foreach (Vector3 p in corners)
            {
                float d = Vector3.Dot(p, axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }
    }
}
