// Stand-in for the Unity engine: plain 2D physics. Bodies move by their velocity; colliders that start
// to overlap get trigger or collision messages, and a dynamic body stops at a contact.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
    }

    /// <summary>A 3D collider: a type only, nothing here uses 3D physics.</summary>
    public class Collider : Component
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }

        /// <summary>The other collider of the contact.</summary>
        private Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    internal static class Physics2DWorld
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            // Each body moves by its velocity only: there is no gravity, and angularVelocity is
            // never applied, unlike Unity's 2D physics.
            foreach (Rigidbody2D body in Engine.Find<Rigidbody2D>().Reverse().ToList())
            {
                if (body.bodyType != RigidbodyType2D.Static && body.velocity != Vector2.zero && !body.destroyed)
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                }
            }
            List<Collider2D> colliders = Engine.Find<Collider2D>().Where(c => c.enabled).Reverse().ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((IsDynamic(a) || IsDynamic(b)) && Overlap(a, b))
                    {
                        touching.Add((a, b));
                        if (!contacts.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            // Only entering is reported: a pair that stops overlapping just drops out of the set,
            // with no Exit or Stay messages as Unity sends.
            contacts = touching;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.destroyed || b.destroyed || !a.enabled || !b.enabled)
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                    continue;
                }
                foreach (Rigidbody2D body in new[] { BodyOf(a), BodyOf(b) })
                {
                    if (body != null && body.bodyType == RigidbodyType2D.Dynamic)
                    {
                        // A dynamic body simply stops, with no bounce or separation, so it stays
                        // overlapped; Unity resolves the contact and pushes the bodies apart.
                        body.velocity = Vector2.zero;
                    }
                }
                Send(a, "OnCollisionEnter2D", new Collision2D(b));
                Send(b, "OnCollisionEnter2D", new Collision2D(a));
            }
        }

        private static void Send(Collider2D to, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.destroyed)
                {
                    Engine.Call(behaviour, message, argument);
                }
            }
        }

        /// <summary>The body a collider moves with: on its own object or the nearest parent.</summary>
        private static Rigidbody2D BodyOf(Collider2D collider)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        private static bool IsDynamic(Collider2D collider) => BodyOf(collider)?.bodyType == RigidbodyType2D.Dynamic;

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = Radius(ca) + Radius(cb);
                return (ca.transform.position - cb.transform.position).sqrMagnitude <= r * r;
            }
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                return Overlap(b, a);
            }
            if (a is CircleCollider2D circle && b is BoxCollider2D box)
            {
                Vector3 local = new Quaternion(-box.transform.rotation.angle) * (circle.transform.position - box.transform.position);
                Vector2 half = HalfSize(box);
                Vector2 nearest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
                float r = Radius(circle);
                return ((Vector2)local - nearest).magnitude <= r;
            }
            Vector2[] first = Corners((BoxCollider2D)a), second = Corners((BoxCollider2D)b);
            return !new[] { first[1] - first[0], first[3] - first[0], second[1] - second[0], second[3] - second[0] }
                .Any(axis => Separates(axis, first, second));
        }

        private static float Radius(CircleCollider2D c) => c.radius * Mathf.Max(Mathf.Abs(c.transform.lossyScale.x), Mathf.Abs(c.transform.lossyScale.y));

        private static Vector2 HalfSize(BoxCollider2D box) =>
            new Vector2(box.size.x * Mathf.Abs(box.transform.lossyScale.x), box.size.y * Mathf.Abs(box.transform.lossyScale.y)) / 2;

        private static Vector2[] Corners(BoxCollider2D box)
        {
            Vector2 h = HalfSize(box);
            Quaternion q = box.transform.rotation;
            Vector3 c = box.transform.position;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(p => (Vector2)(c + q * p)).ToArray();
        }

        private static bool Separates(Vector2 axis, Vector2[] first, Vector2[] second)
        {
            float Dot(Vector2 p) => p.x * axis.x + p.y * axis.y;
            return first.Max(Dot) < second.Min(Dot) || second.Max(Dot) < first.Min(Dot);
        }
    }
}
