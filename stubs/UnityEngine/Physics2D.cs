// Stand-in for Unity's 2D physics (UnityEngine): gravity and velocity integration, box overlap
// tests and enter messages only; no collision response. Plain C#.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Collider id pairs that overlapped at the last step.
        static HashSet<(int, int)> overlaps = new HashSet<(int, int)>();

        internal static void ResetState()
        {
            gravity = new Vector2(0f, -9.81f);
            overlaps.Clear();
        }

        // A collider that goes off counts as not overlapping when it comes back.
        internal static void Forget(Collider2D c)
        {
            overlaps.RemoveWhere(p => p.Item1 == c.id || p.Item2 == c.id);
        }

        internal static void Step(float dt)
        {
            var cols = new List<Collider2D>();
            foreach (Component c in Engine.components.ToArray())
            {
                if (c is Rigidbody2D rb && !rb.destroyed && rb.go.activeInHierarchy && !rb.isKinematic)
                {
                    rb.velocity += gravity * (rb.gravityScale * dt);
                    Transform t = rb.transform;
                    t.position = t.position + (Vector3)(rb.velocity * dt);
                    if (rb.angularVelocity != 0f)
                    {
                        Vector3 e = t.eulerAngles;
                        t.eulerAngles = new Vector3(e.x, e.y, e.z + rb.angularVelocity * dt);
                    }
                }
                else if (c is Collider2D col && col.Live)
                {
                    cols.Add(col);
                }
            }

            int n = cols.Count;
            var bodies = new Rigidbody2D[n];
            var boxes = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = cols[i].attachedRigidbody;
                boxes[i] = cols[i].bounds;
            }
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if ((bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j]))
                    {
                        continue;
                    }
                    if (!Overlap(boxes[i], boxes[j]))
                    {
                        continue;
                    }
                    Collider2D a = cols[i], b = cols[j];
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now.Add(key);
                    if (!overlaps.Contains(key))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            overlaps = now;

            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (!a.Live || !b.Live)
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter2D", new Collision2D(b));
                    Tell(b, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return System.Math.Abs(a.center.x - b.center.x) * 2f < a.size.x + b.size.x
                && System.Math.Abs(a.center.y - b.center.y) * 2f < a.size.y + b.size.y;
        }

        // To every awake script on the collider's object, enabled or not (as Unity does).
        static void Tell(Collider2D target, string message, object arg)
        {
            GameObject go = target.go;
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && !mb.dying)
                {
                    Engine.Send(mb, message, arg);
                }
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        // Kinematic bodies neither fall nor move.
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Force mode changes velocity at once by force times Time.deltaTime over mass; Unity
            // stores the force and applies it during the next physics step.
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.deltaTime / mass);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // Unity divides torque by the body's rotational inertia, not by its mass.
            angularVelocity += mode == ForceMode2D.Impulse ? torque / mass : torque * Time.deltaTime / mass;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal bool Live
        {
            get { return enabled && !destroyed && !dying && go.activeInHierarchy; }
        }

        internal virtual Vector2 LocalSize
        {
            get { return Vector2.zero; }
        }

        // The first body on this object or an ancestor.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is object; t = t.parentT)
                {
                    Rigidbody2D rb = t.go.GetComponent<Rigidbody2D>();
                    if (rb is object && !rb.destroyed)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // World box: centre = position + offset * lossyScale, size = size * |lossyScale|.
        public Bounds bounds
        {
            get
            {
                // Rotation does not enter this box, whereas Unity's bounds enclose the rotated
                // shape.
                Transform t = transform;
                Vector3 p = t.position, s = t.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
                    new Vector3(size.x * System.Math.Abs(s.x), size.y * System.Math.Abs(s.y), 0f));
            }
        }

        internal override void Refresh()
        {
            if (!Live)
            {
                Physics2D.Forget(this);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 LocalSize
        {
            get { return size; }
        }
    }

    // What a collision tells each side: the other's object and collider.
    public class Collision2D
    {
        public Collider2D collider { get; }

        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }
}
