// A stand-in for the Unity engine's 2D physics, not the engine: bodies integrate their velocity,
// with linear drag, and turn their object; area queries test collider shapes, and contacts are
// the ones a host reports.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public bool isKinematic;

        /// <summary>
        /// The object's angle about z, in degrees: setting one turns the other.
        /// </summary>
        public float rotation
        {
            get { Quaternion q = transform.rotation; return (float)(2 * Math.Atan2(q.z, q.w) * 180 / Math.PI); }
            set { transform.rotation = Quaternion.AngleAxis(value, Vector3.forward); }
        }

        /// <summary>
        /// Mass 1: the force acts for one fixed step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity = velocity + force * Physics2D.FixedStep; }

        /// <summary>
        /// Inertia 1: the torque, in radians, acts for one fixed step on the speed in degrees.
        /// </summary>
        public void AddTorque(float torque) { angularVelocity += torque * Physics2D.FixedStep * 180 / (float)Math.PI; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal bool Active { get { return enabled && gameObject.activeInHierarchy; } }

        /// <summary>
        /// Whether a contact the host reported, and has not parted, joins this collider to an
        /// active collider on one of the layers.
        /// </summary>
        public bool IsTouchingLayers(int layerMask)
        {
            foreach (var (a, b) in Physics2D.contacts)
            {
                Collider2D other = a == this ? b : b == this ? a : null;
                if (other != null && other.Active && (layerMask & (1 << other.gameObject.layer)) != 0) return true;
            }
            return false;
        }

        internal virtual bool Meets(Vector2 low, Vector2 high)
        {
            Bounds b = bounds;
            return b.min.x <= high.x && b.max.x >= low.x && b.min.y <= high.y && b.max.y >= low.y;
        }

        /// <summary>
        /// The smallest box around the points.
        /// </summary>
        internal static Bounds Around(List<Vector2> points)
        {
            Vector2 low = points[0], high = points[0];
            foreach (Vector2 p in points)
            {
                low = new Vector2(Math.Min(low.x, p.x), Math.Min(low.y, p.y));
                high = new Vector2(Math.Max(high.x, p.x), Math.Max(high.y, p.y));
            }
            return new Bounds((Vector3)(low + high) * 0.5f, high - low);
        }

        internal override void Deactivated()
        {
            Physics2D.ignored.RemoveAll(pair => pair.Item1 == this || pair.Item2 == this);
            Physics2D.contacts.RemoveAll(pair => pair.a == this || pair.b == this);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                List<Vector2> corners = new List<Vector2>();
                for (int corner = 0; corner < 4; corner++)
                {
                    corners.Add(transform.TransformPoint(new Vector3(size.x * ((corner & 1) - 0.5f), size.y * ((corner >> 1) - 0.5f), 0)));
                }
                return Around(corners);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                return new Bounds(transform.position, new Vector3(2 * r, 2 * r, 0));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[][] paths = new Vector2[0][];

        /// <summary>
        /// Sets a path in the collider's local space, as the editor would; a host's entry.
        /// </summary>
        public void SetPath(int index, Vector2[] points)
        {
            if (index >= paths.Length) Array.Resize(ref paths, index + 1);
            paths[index] = points;
        }

        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }

        private IEnumerable<(Vector2, Vector2)> Edges()
        {
            foreach (Vector2[] path in paths)
            {
                for (int i = 0; i < path.Length; i++)
                {
                    yield return (transform.TransformPoint(path[i]), transform.TransformPoint(path[(i + 1) % path.Length]));
                }
            }
        }

        public override Bounds bounds
        {
            get
            {
                List<Vector2> points = new List<Vector2>();
                foreach ((Vector2 p, Vector2 _) in Edges()) points.Add(p);
                return Around(points);
            }
        }

        /// <summary>
        /// The paths are filled even-odd: the rectangle meets the shape when an edge crosses it or
        /// when it lies inside the filled part.
        /// </summary>
        internal override bool Meets(Vector2 low, Vector2 high)
        {
            bool inside = false;
            foreach ((Vector2 a, Vector2 b) in Edges())
            {
                if (SegmentMeets(a, b, low, high)) return true;
                if ((a.y > low.y) != (b.y > low.y) && low.x < a.x + (low.y - a.y) * (b.x - a.x) / (b.y - a.y)) inside = !inside;
            }
            return inside;
        }

        private static bool SegmentMeets(Vector2 a, Vector2 b, Vector2 low, Vector2 high)
        {
            float t0 = 0, t1 = 1;
            float[] p = { a.x - b.x, b.x - a.x, a.y - b.y, b.y - a.y };
            float[] q = { a.x - low.x, high.x - a.x, a.y - low.y, high.y - a.y };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0) { if (q[i] < 0) return false; continue; }
                float t = q[i] / p[i];
                if (p[i] < 0) t0 = Math.Max(t0, t); else t1 = Math.Min(t1, t);
            }
            return t0 <= t1;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public const float FixedStep = Engine.FrameTime;

        internal static readonly List<(Collider2D, Collider2D)> ignored = new List<(Collider2D, Collider2D)>();
        internal static readonly List<(Collider2D a, Collider2D b)> contacts = new List<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b) { ignored.Add((a, b)); }

        public static Collider2D OverlapArea(Vector2 a, Vector2 b, int layerMask)
        {
            Collider2D[] found = OverlapAreaAll(a, b, layerMask);
            return found.Length > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b, int layerMask = -1)
        {
            Vector2 low = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)), high = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
            List<Collider2D> found = new List<Collider2D>();
            foreach (GameObject obj in Engine.objects)
            {
                if (!obj.activeInHierarchy || (layerMask & (1 << obj.layer)) == 0) continue;
                foreach (Component component in obj.components)
                {
                    if (component is Collider2D collider && collider.enabled && collider.Meets(low, high)) found.Add(collider);
                }
            }
            return found.ToArray();
        }

        internal static void Simulate()
        {
            foreach (GameObject obj in Engine.objects.ToArray())
            {
                Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
                if (body == null || !obj.activeInHierarchy) continue;
                body.velocity = body.velocity * (1 / (1 + FixedStep * body.drag));
                obj.transform.position = obj.transform.position + (Vector3)(body.velocity * FixedStep);
                if (body.angularVelocity != 0) body.rotation += body.angularVelocity * FixedStep;
            }
        }

        /// <summary>
        /// Reports that two colliders touch (or part): both objects get OnCollisionEnter2D (Exit2D)
        /// or, when either is a trigger, OnTriggerEnter2D (Exit2D); a host's entry. Returns whether
        /// anything was sent.
        /// </summary>
        public static bool Contact(Collider2D a, Collider2D b, bool touching)
        {
            foreach (Collider2D c in new[] { a, b })
            {
                if (c == null || !c.Active) return false;
            }
            if (ignored.Contains((a, b)) || ignored.Contains((b, a))) return false;
            contacts.RemoveAll(pair => (pair.a == a && pair.b == b) || (pair.a == b && pair.b == a));
            if (touching) contacts.Add((a, b));
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + (touching ? "Enter2D" : "Exit2D");
            a.gameObject.SendMessage(message, trigger ? (object)b : new Collision2D { collider = b });
            b.gameObject.SendMessage(message, trigger ? (object)a : new Collision2D { collider = a });
            return true;
        }
    }
}
