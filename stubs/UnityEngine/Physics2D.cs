// Stand-in for Unity's 2D physics: Rigidbody2D velocity moves the transform; overlapping
// circle/box colliders send OnCollision*2D to both objects. No forces, no bounce.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates 2D physics by moving each non-static body by velocity times the step, then testing
    /// pairs of enabled colliders on different bodies for overlap. Comparing this step's pairs with
    /// the last step's picks Enter, Stay or Exit for each pair.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Static = 2 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public float gravityScale { get; set; } = 1;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        internal float Scale { get { var s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        internal Vector2 Center { get { var s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
        internal abstract Vector2 Extents { get; }
        // Nearest point of the shape to p (p itself when inside).
        internal abstract Vector2 Closest(Vector2 p);
        public bool OverlapPoint(Vector2 point) => (Closest(point) - point).sqrMagnitude < 1e-10f;
        public Vector2 ClosestPoint(Vector2 position) => Closest(position);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float R => radius * Scale;
        internal override Vector2 Extents => new Vector2(R, R);
        internal override Vector2 Closest(Vector2 p)
        {
            var d = p - Center;
            return d.magnitude <= R ? p : Center + d.normalized * R;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// Boxes stay axis aligned here whatever the rotation, whereas Unity turns the box with its
        /// transform.
        /// </summary>
        internal override Vector2 Extents { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2; } }
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = Center, e = Extents;
            return new Vector2(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y));
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<T> Active<T>() where T : Component =>
            StandIn.objs.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Active<Collider2D>().Where(c => c.enabled && c.OverlapPoint(point)).ToArray();

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return (b.Closest(ca.Center) - ca.Center).magnitude < ca.R;
            if (b is CircleCollider2D cb) return (a.Closest(cb.Center) - cb.Center).magnitude < cb.R;
            Vector2 d = a.Center - b.Center, e = a.Extents + b.Extents;
            return Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) < e.y;
        }

        internal static void Simulate(float dt)
        {
            foreach (var rb in Active<Rigidbody2D>().ToArray())
                if (rb.bodyType != RigidbodyType2D.Static)
                {
                    var t = rb.transform;
                    t.position += (Vector3)(rb.velocity * dt);
                    if (rb.angularVelocity != 0) t.Rotate(0, 0, rb.angularVelocity * dt);
                }
            var cols = Active<Collider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            foreach (var p in now) Contact(p.Item1, p.Item2, touching.Contains(p) ? "Stay" : "Enter");
            foreach (var p in touching) if (!now.Contains(p) && p.Item1 != null && p.Item2 != null) Contact(p.Item1, p.Item2, "Exit");
            touching = now;
        }

        static void Contact(Collider2D a, Collider2D b, string phase)
        {
            // Pairs with a trigger get no message here, whereas Unity sends them OnTrigger
            // messages instead.
            if (a.isTrigger || b.isTrigger) return;
            Vector2 pt = (a.Closest(b.Center) + b.Closest(a.Center)) / 2;
            Tell(a, "OnCollision" + phase + "2D", Hit(b, pt));
            Tell(b, "OnCollision" + phase + "2D", Hit(a, pt));
        }
        static Collision2D Hit(Collider2D other, Vector2 pt)
        {
            var cp = new ContactPoint2D { point = pt };
            return new Collision2D { collider = other, contacts = new[] { cp } };
        }
        static void Tell(Collider2D c, string msg, object arg)
        {
            if (c == null) return;
            StandIn.SendAll(c.gameObject, msg, arg);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) StandIn.SendAll(rb.gameObject, msg, arg);
        }
    }
}
