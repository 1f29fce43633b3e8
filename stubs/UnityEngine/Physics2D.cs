// Stand-in for the Unity engine's 2D physics, kept plain: dynamic bodies integrate forces, gravity and
// velocity each fixed step; overlapping circle and box colliders (axis-aligned) give
// OnTriggerEnter2D/Stay2D/Exit2D or OnCollisionEnter2D to the collider's and its rigidbody's object.
// Two solid (non-trigger) colliders that overlap after a step are pushed apart the shortest way, only
// the dynamic side moving (two dynamic bodies share it), and lose their velocity into the contact;
// they stay in contact while within Unity's contact offset of each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal float torque;

        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        public void AddForce(Vector2 f)
        {
            if (bodyType == RigidbodyType2D.Dynamic) force += f;
        }

        public void AddTorque(float t)
        {
            if (bodyType == RigidbodyType2D.Dynamic) torque += t;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// Holds no shape here, so it takes part in no contact.
    public class PolygonCollider2D : Collider2D { }

    public class HingeJoint2D : Behaviour { }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static List<Collider2D> colliders = new List<Collider2D>();
        internal static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        const float contactOffset = 0.01f;

        internal static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            contacts.Clear();
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in bodies.ToArray())
            {
                if (rb.destroyed || rb.bodyType == RigidbodyType2D.Static || !rb.gameObject.activeInHierarchy) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity += (rb.force / rb.mass + gravity * rb.gravityScale) * dt;
                    rb.angularVelocity += rb.torque / rb.mass * Mathf.Rad2Deg * dt;
                }
                rb.force = Vector2.zero;
                rb.torque = 0;
                if (rb.velocity != Vector2.zero) rb.position += rb.velocity * dt;
                if (rb.angularVelocity != 0) rb.transform.rotation = rb.transform.rotation * Quaternion.Euler(0, 0, rb.angularVelocity * dt);
            }
            FindContacts();
        }

        static bool Takes(Collider2D c) => !c.destroyed && c.isEnabled && c.gameObject.activeInHierarchy && !(c is PolygonCollider2D);

        static void FindContacts()
        {
            List<Collider2D> all = colliders.FindAll(Takes);
            Rigidbody2D[] bodyOf = new Rigidbody2D[all.Count];
            Shape[] shapes = new Shape[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                bodyOf[i] = all[i].attachedRigidbody;
                shapes[i] = ShapeOf(all[i]);
            }
            Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    bool trigger = all[i].isTrigger || all[j].isTrigger;
                    if ((bodyOf[i] == null && bodyOf[j] == null) || bodyOf[i] == bodyOf[j]
                        || !Overlap(shapes[i], shapes[j], trigger ? 0 : contactOffset, out Vector2 exit)) continue;
                    now[(all[i], all[j])] = trigger;
                    if (trigger || exit.magnitude <= contactOffset) continue;
                    // Solid and overlapping: push apart to touching, the dynamic sides only.
                    exit -= exit.normalized * contactOffset;
                    bool iMoves = Moves(bodyOf[i]), jMoves = Moves(bodyOf[j]);
                    if (iMoves) Push(bodyOf[i], iMoves && jMoves ? exit / 2 : exit, all, bodyOf, shapes);
                    if (jMoves) Push(bodyOf[j], iMoves && jMoves ? -exit / 2 : -exit, all, bodyOf, shapes);
                }
            Dictionary<(Collider2D, Collider2D), bool> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in now)
            {
                bool old = before.Remove(pair.Key);
                if (pair.Value) Notify(pair.Key, old ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                else if (!old) Notify(pair.Key, "OnCollisionEnter2D");
            }
            // Pairs that ended because a side was destroyed, disabled or deactivated end without a message.
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in before)
                if (pair.Value && Takes(pair.Key.Item1) && Takes(pair.Key.Item2)) Notify(pair.Key, "OnTriggerExit2D");
        }

        static bool Moves(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        /// Moves a body out of a contact and takes away its velocity into it; its colliders' shapes follow.
        static void Push(Rigidbody2D rb, Vector2 by, List<Collider2D> all, Rigidbody2D[] bodyOf, Shape[] shapes)
        {
            rb.position += by;
            for (int k = 0; k < all.Count; k++)
                if (bodyOf[k] == rb) shapes[k].center += by;
            Vector2 normal = by.normalized;
            float into = rb.velocity.x * normal.x + rb.velocity.y * normal.y;
            if (into < 0) rb.velocity -= normal * into;
        }

        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        static void Tell(Collider2D self, Collider2D other, string message)
        {
            if (!Takes(self) || !Takes(other)) return;
            object arg = message == "OnCollisionEnter2D" ? new Collision2D { collider = other, otherCollider = self } : (object)other;
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.SendToObject(rb.gameObject, message, arg);
        }

        /// A collider in world space, axis-aligned: a circle (radius) or a box (half extents).
        struct Shape
        {
            public bool circle;
            public Vector2 center, half;
            public float radius;
        }

        static Shape ShapeOf(Collider2D c)
        {
            Vector3 s = c.transform.lossyScale;
            Shape shape = new Shape { center = c.transform.TransformPoint(c.offset) };
            if (c is CircleCollider2D circle)
            {
                shape.circle = true;
                shape.radius = circle.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
            else
            {
                Vector2 size = ((BoxCollider2D)c).size;
                shape.half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            }
            return shape;
        }

        /// Whether a, grown by skin, overlaps b, and the shortest way out for a (as grown).
        static bool Overlap(Shape a, Shape b, float skin, out Vector2 exit)
        {
            Vector2 d = a.center - b.center;
            exit = Vector2.zero;
            if (a.circle && b.circle)
            {
                float depth = a.radius + b.radius + skin - d.magnitude;
                if (depth <= 0) return false;
                exit = (d.normalized == Vector2.zero ? new Vector2(0, 1) : d.normalized) * depth;
                return true;
            }
            if (!a.circle && !b.circle) return Out(d, a.half.x + b.half.x + skin, a.half.y + b.half.y + skin, out exit);
            if (!a.circle)
            {
                bool overlap = Overlap(b, a, skin, out exit);
                exit = -exit;
                return overlap;
            }
            // A circle and a box: from the box's closest point, or, with the centre inside the box, out by the nearest side.
            Vector2 outside = d - new Vector2(Mathf.Clamp(d.x, -b.half.x, b.half.x), Mathf.Clamp(d.y, -b.half.y, b.half.y));
            if (outside.sqrMagnitude == 0) return Out(d, b.half.x + a.radius + skin, b.half.y + a.radius + skin, out exit);
            float gap = a.radius + skin - outside.magnitude;
            if (gap <= 0) return false;
            exit = outside.normalized * gap;
            return true;
        }

        /// A centre d from another, overlapping while |d| is within reach on both axes; out by the nearer side.
        static bool Out(Vector2 d, float reachX, float reachY, out Vector2 exit)
        {
            float x = reachX - Math.Abs(d.x), y = reachY - Math.Abs(d.y);
            exit = x < y ? new Vector2(d.x < 0 ? -x : x, 0) : new Vector2(0, d.y < 0 ? -y : y);
            return x > 0 && y > 0;
        }
    }
}
