// Stand-in for Unity's 2D physics: no gravity and no pushing. Bodies move by their velocity each
// fixed step; overlapping collider bounds send trigger or collision messages once per contact;
// raycasts find the nearest collider that a segment touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        [SerializeField] private float m_Mass = 1f;

        /// <summary>
        /// Velocity changes at once by force / mass × fixedDeltaTime. For example, a force of (10,
        /// 0) with mass 1 and a 0.02 s step adds (0.2, 0). Unity instead applies added force during
        /// its next physics step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force / m_Mass * Time.fixedDeltaTime;
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        internal Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        /// <summary>
        /// The bounds are centred on the transform with no offset and no rotation, so every shape
        /// is an axis-aligned box here. Unity applies the collider's offset and rotation.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Extents() * 2f);

        internal abstract Vector3 Extents();

        internal virtual bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override Vector3 Extents()
        {
            Vector3 scale = transform.lossyScale;
            return new Vector3(Math.Abs(m_Size.x * scale.x), Math.Abs(m_Size.y * scale.y), 0f) / 2f;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        private float WorldRadius => m_Radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override Vector3 Extents() => new Vector3(WorldRadius, WorldRadius, 0f);

        /// <summary>
        /// Only point tests use the true circle. Contacts and raycasts go by bounds, so there a
        /// circle acts as its enclosing square, unlike in Unity.
        /// </summary>
        internal override bool OverlapPoint(Vector2 point) => Vector2.Distance(point, bounds.center) <= WorldRadius;
    }

    /// <summary>Keeps its points only: it takes part in no contact, click or raycast.</summary>
    public sealed class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points
        {
            get => (Vector2[])m_Points.Clone();
            set => m_Points = (Vector2[])value.Clone();
        }

        internal override Vector3 Extents() => Vector3.zero;
        internal override bool OverlapPoint(Vector2 point) => false;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => contacts = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> Colliders()
        {
            var result = new List<Collider2D>();
            foreach (Collider2D c in Engine.Alive<Collider2D>())
                if (c.enabled && !(c is EdgeCollider2D)) result.Add(c);
            return result;
        }

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.Alive<Rigidbody2D>())
            {
                Vector2 move = body.velocity * Time.fixedDeltaTime;
                body.transform.position += new Vector3(move.x, move.y, 0f);
            }

            List<Collider2D> colliders = Colliders();
            Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();
            bool[] bodies = colliders.ConvertAll(c => c.attachedRigidbody != null).ToArray();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(bodies[i] || bodies[j]) || !Overlap(bounds[i], bounds[j]) || ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b))) entered.Add((a, b));
                }
            }
            contacts = touching;

            // Only enter messages are sent. A pair that stays in contact or separates sends no
            // Stay or Exit message, which Unity would send. The layer collision matrix is not
            // consulted either.
            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        private static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        /// <summary>The collider under a point that is nearest the camera (lowest z).</summary>
        internal static Collider2D TopmostAt(Vector2 point)
        {
            Collider2D best = null;
            foreach (Collider2D c in Colliders())
                if (c.OverlapPoint(point) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            direction = direction.normalized;
            var hit = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (SegmentEnters(c.bounds, origin, direction, distance, out float enter) && enter < nearest)
                {
                    nearest = enter;
                    hit = new RaycastHit2D { collider = c };
                }
            }
            return hit;
        }

        private static bool SegmentEnters(Bounds b, Vector2 origin, Vector2 direction, float length, out float enter)
        {
            float from = 0f, to = length;
            enter = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                float min = axis == 0 ? b.min.x : b.min.y, max = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                from = Math.Max(from, Math.Min(t1, t2));
                to = Math.Min(to, Math.Max(t1, t2));
                if (from > to) return false;
            }
            enter = from;
            return true;
        }
    }
}
