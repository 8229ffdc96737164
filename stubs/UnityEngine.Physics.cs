// Stand-in for Unity's physics (PhysicsModule, Physics2DModule, VehiclesModule): Rigidbody,
// Collider, BoxCollider, WheelCollider, Collider2D, CircleCollider2D, BoxCollider2D, RaycastHit,
// Physics.Raycast. Plain model: a 3D collider is the axis-aligned box around its (rotated, scaled)
// box, a 2D collider a circle or an axis-aligned box in x,y. Each physics step moves every
// non-kinematic body by its velocity with gravity until it rests on a solid box below it (its
// grounded wheels driving it along their heading), then sends the trigger messages of the pairs
// that started, go on or ended overlapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public RigidbodyConstraints constraints;
        Vector3 m_Velocity;
        Vector3 m_CenterOfMass;

        public Rigidbody() { PhysicsWorld.Touch(); }

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        // Kept for the caller; the plain model has no rotation dynamics.
        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { PhysicsWorld.Touch(); }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The world axis-aligned box of the shape; false for shapes not modelled (wheels).
        internal virtual bool GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool GetBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion q = t.rotation;
            Vector3 h = Abs(Vector3.Scale(size, s)) * 0.5f;
            Vector3 c = t.position + q * Vector3.Scale(center, s);
            // Half extents of the rotated box along the world axes.
            Vector3 e = Abs(q * Vector3.right) * h.x + Abs(q * Vector3.up) * h.y + Abs(q * Vector3.forward) * h.z;
            min = c - e;
            max = c + e;
            return true;
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    // A wheel takes no part in raycasts or triggers; while the ground is under it, its motorTorque
    // drives its body along the wheel's heading (see PhysicsWorld.Move).
    public class WheelCollider : Collider
    {
        public float motorTorque;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Collider2D() { PhysicsWorld.Touch(); }

        // World shape in x,y: a circle (ext.x = radius) or an axis-aligned box (ext = half size).
        internal virtual bool GetShape(out Vector2 center, out Vector2 ext)
        {
            center = ext = Vector2.zero;
            return false;
        }

        internal Vector2 WorldOffset()
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool GetShape(out Vector2 center, out Vector2 ext)
        {
            Vector3 s = transform.lossyScale;
            center = WorldOffset();
            ext = new Vector2(radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), 0);
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool GetShape(out Vector2 center, out Vector2 ext)
        {
            Vector3 s = transform.lossyScale;
            center = WorldOffset();
            ext = new Vector2(Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f);
            return true;
        }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider collider { get; }
        public Vector3 point { get; }
        public float distance { get; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return PhysicsWorld.Cast(origin, direction, maxDistance, null, out _);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return PhysicsWorld.Cast(ray.origin, ray.direction, maxDistance, null, out hitInfo);
        }
    }

    internal static class PhysicsWorld
    {
        // How far above a body its ground ray starts (as high as a ledge it can step onto).
        const float Skin = 0.5f;
        // Unity's default wheel radius and suspension distance: a wheel touches ground this far below it.
        const float WheelRadius = 0.5f, WheelReach = 0.8f;

        static HashSet<(Collider, Collider)> pairs3D = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider2D, Collider2D)> pairs2D = new HashSet<(Collider2D, Collider2D)>();

        static PhysicsWorld() { EngineLoop.Physics += Step; }

        internal static void Touch() { }

        static void Step()
        {
            float dt = Time.deltaTime;
            if (dt > 0)
            {
                foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                {
                    if (rb != null && !rb.isKinematic && rb.gameObject.activeInHierarchy)
                    {
                        Move(rb, dt);
                    }
                }
            }
            Triggers3D();
            Triggers2D();
        }

        static void Move(Rigidbody rb, float dt)
        {
            RigidbodyConstraints f = rb.constraints;
            bool freezeY = (f & RigidbodyConstraints.FreezePositionY) != 0;
            Vector3 v = rb.velocity;
            if (rb.useGravity && !freezeY)
            {
                v += Physics.gravity * dt;
            }
            // A grounded wheel pushes its body along its heading with force motorTorque / radius.
            foreach (WheelCollider w in rb.GetComponentsInChildren<WheelCollider>())
            {
                if (w.motorTorque == 0 || !Live(w) || !Cast(w.transform.position, Vector3.down, WheelReach, rb, out _)) continue;
                Vector3 heading = w.transform.forward;
                heading.y = 0;
                v += heading.normalized * (w.motorTorque / WheelRadius / rb.mass * dt);
            }
            if ((f & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if (freezeY) v.y = 0;
            if ((f & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;

            Transform t = rb.transform;
            Vector3 p = t.position;
            Vector3 next = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z + v.z * dt);
            // Falling (or held down by gravity): a solid box under the new spot stops the fall and
            // the body rests on its top.
            if (!freezeY && v.y <= 0 && (rb.useGravity || v.y < 0))
            {
                Vector3 from = new Vector3(next.x, p.y + Skin, next.z);
                if (Cast(from, Vector3.down, Skin + (p.y - next.y) + 0.001f, rb, out RaycastHit hit))
                {
                    next.y = hit.point.y;
                    v.y = 0;
                }
            }
            rb.velocity = v;
            if (next.x != p.x || next.y != p.y || next.z != p.z)
            {
                t.position = next;
            }
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
        static bool Live(Collider2D c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // Nearest solid (non-trigger) box along the ray, skipping the colliders of `ignore` and,
        // as in Unity, any collider the ray starts inside.
        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, Rigidbody ignore, out RaycastHit hit)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0) return false;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Live(c) || c.isTrigger || !c.GetBox(out Vector3 min, out Vector3 max)) continue;
                if (ignore != null && c.attachedRigidbody == ignore) continue;
                if (Slab(origin, d, min, max, out float dist) && dist <= best)
                {
                    best = dist;
                    hit = new RaycastHit(c, origin + d * dist, dist);
                    found = true;
                }
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float dist)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi) { dist = 0; return false; }
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
            }
            dist = near;
            return near <= far && near >= 0;
        }

        static bool Has<T>(HashSet<(T, T)> set, T a, T b) => set.Contains((a, b)) || set.Contains((b, a));

        static void Triggers3D()
        {
            var boxes = new List<(Collider c, Rigidbody rb, Vector3 min, Vector3 max)>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (Live(c) && c.GetBox(out Vector3 min, out Vector3 max))
                {
                    boxes.Add((c, c.attachedRigidbody, min, max));
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in boxes)
            {
                if (a.rb == null) continue;
                foreach (var b in boxes)
                {
                    if (a.c == b.c || !(a.c.isTrigger || b.c.isTrigger)) continue;
                    if (b.rb == a.rb || Has(now, a.c, b.c)) continue;
                    if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y
                        && a.min.z < b.max.z && b.min.z < a.max.z)
                    {
                        now.Add((a.c, b.c));
                    }
                }
            }
            Dispatch(pairs3D, now, "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit");
            pairs3D = now;
        }

        static void Triggers2D()
        {
            var shapes = new List<(Collider2D c, bool box, Vector2 center, Vector2 ext)>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (Live(c))
                {
                    bool box = c.GetShape(out Vector2 center, out Vector2 ext);
                    shapes.Add((c, box, center, ext));
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    var a = shapes[i];
                    var b = shapes[j];
                    if (!(a.c.isTrigger || b.c.isTrigger)) continue;
                    if (Overlap2D(a.box, a.center, a.ext, b.box, b.center, b.ext))
                    {
                        now.Add((a.c, b.c));
                    }
                }
            }
            Dispatch(pairs2D, now, "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D");
            pairs2D = now;
        }

        static bool Overlap2D(bool boxA, Vector2 ca, Vector2 ea, bool boxB, Vector2 cb, Vector2 eb)
        {
            if (!boxA && !boxB)
            {
                float r = ea.x + eb.x;
                return (ca - cb).sqrMagnitude < r * r;
            }
            if (boxA && boxB)
            {
                return Math.Abs(ca.x - cb.x) < ea.x + eb.x && Math.Abs(ca.y - cb.y) < ea.y + eb.y;
            }
            if (boxA)
            {
                (ca, ea, cb, eb) = (cb, eb, ca, ea);
            }
            // Circle (ca, radius ea.x) against box (cb, half size eb): nearest point of the box.
            float nx = Math.Clamp(ca.x, cb.x - eb.x, cb.x + eb.x);
            float ny = Math.Clamp(ca.y, cb.y - eb.y, cb.y + eb.y);
            float dx = ca.x - nx, dy = ca.y - ny;
            return dx * dx + dy * dy < ea.x * ea.x;
        }

        // Ended pairs first (a destroyed collider ends silently), then started ones, then every
        // pair that overlaps this step, the new ones included, gets the stay message.
        static void Dispatch<T>(HashSet<(T, T)> before, HashSet<(T, T)> now, string enter, string stay, string exit)
            where T : Component
        {
            foreach (var p in before)
            {
                if (!Has(now, p.Item1, p.Item2) && p.Item1 != null && p.Item2 != null)
                {
                    Send(p.Item1, exit, p.Item2);
                    Send(p.Item2, exit, p.Item1);
                }
            }
            foreach (var p in now)
            {
                if (!Has(before, p.Item1, p.Item2))
                {
                    Send(p.Item1, enter, p.Item2);
                    Send(p.Item2, enter, p.Item1);
                }
            }
            foreach (var p in now)
            {
                Send(p.Item1, stay, p.Item2);
                Send(p.Item2, stay, p.Item1);
            }
        }

        // To the collider's object and, for a 3D collider on a child of its body, to the body's too.
        static void Send(Component c, string message, Component other)
        {
            if (c == null || other == null) return;
            GameObject go = c.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (c is Collider col)
            {
                Rigidbody rb = col.attachedRigidbody;
                if (rb != null && rb.gameObject != go)
                {
                    rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
