// Stand-in for the Unity engine (not Unity itself): plain 2D physics. Colliders are taken as
// boxes; bodies fall, drag, move and stop against solid colliders; contacts send the trigger and
// collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public bool isKinematic;
        public float mass = 1f;
        public float gravityScale = 1f;
        public float angularVelocity;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal float torque;

        /// <summary>Unity's default force mode: applied over the next fixed step.</summary>
        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = go.tr; t != null; t = t.parentT)
                {
                    var rb = t.go.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>
        /// Every collider is taken as an axis-aligned box of this size, with circles and polygons
        /// included and rotation ignored; Unity tests the real shapes.
        /// </summary>
        internal virtual Vector2 Size => Vector2.zero;
        internal virtual Vector2 Center => offset;

        internal (Vector2 min, Vector2 max) Bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 c = (Vector2)transform.position + new Vector2(Center.x * s.x, Center.y * s.y);
                Vector2 h = new Vector2(Math.Abs(Size.x * s.x) / 2, Math.Abs(Size.y * s.y) / 2);
                return (c - h, c + h);
            }
        }

        internal bool Live => !destroyed && enabledFlag && go.live && go.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size => new Vector2(radius * 2, radius * 2);
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2 Size => new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y));
        internal override Vector2 Center => offset + new Vector2(points.Max(p => p.x) + points.Min(p => p.x), points.Max(p => p.y) + points.Min(p => p.y)) / 2;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics2D
    {
        const float Gravity = -9.81f, Touch = 0.01f, Skin = 1e-4f;
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();
        static readonly Dictionary<Collider2D, int> ids = new Dictionary<Collider2D, int>();

        internal static void Reset() { contacts.Clear(); ids.Clear(); }

        static int Id(Collider2D c) { if (!ids.TryGetValue(c, out int id)) ids[c] = id = ids.Count; return id; }

        static IEnumerable<T> LiveComponents<T>() where T : Component =>
            World.objects.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();

        /// <summary>The first collider in a layer of the mask that the circle touches, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in LiveComponents<Collider2D>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var (min, max) = c.Bounds;
                float dx = Math.Max(min.x - point.x, Math.Max(0, point.x - max.x));
                float dy = Math.Max(min.y - point.y, Math.Max(0, point.y - max.y));
                if (dx * dx + dy * dy <= radius * radius) return c;
            }
            return null;
        }

        static bool Overlap(Collider2D a, Collider2D b, float margin)
        {
            var (amin, amax) = a.Bounds; var (bmin, bmax) = b.Bounds;
            return amin.x < bmax.x + margin && amax.x > bmin.x - margin && amin.y < bmax.y + margin && amax.y > bmin.y - margin;
        }

        internal static void Step(float dt)
        {
            var colliders = LiveComponents<Collider2D>().Where(c => c.Live).ToList();
            foreach (Rigidbody2D rb in LiveComponents<Rigidbody2D>())
            {
                if (!rb.isKinematic)
                {
                    rb.velocity += rb.force * (dt / rb.mass) + new Vector2(0, Gravity * rb.gravityScale * dt);
                    rb.velocity *= 1f / (1f + dt * rb.drag);
                    // Angular velocity builds up but never turns the transform, unlike Unity.
                    rb.angularVelocity += rb.torque * dt / rb.mass;
                }
                rb.force = Vector2.zero; rb.torque = 0;
                Move(rb, colliders, 0, rb.velocity.x * dt);
                Move(rb, colliders, 1, rb.velocity.y * dt);
            }
            UpdateContacts(colliders);
        }

        /// <summary>Moves a body along one axis; a dynamic one stops against solid colliders of other bodies.</summary>
        static void Move(Rigidbody2D rb, List<Collider2D> colliders, int axis, float d)
        {
            if (d == 0) return;
            Vector3 p = rb.transform.position;
            if (axis == 0) p.x += d; else p.y += d;
            rb.transform.position = p;
            if (rb.isKinematic) return;
            // A blocked body just stops on that axis: the other body isn't pushed and nothing
            // bounces, whereas Unity resolves the contact with both bodies' mass and velocity.
            foreach (Collider2D mine in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToList())
                foreach (Collider2D other in colliders)
                {
                    if (other.isTrigger || other.attachedRigidbody == rb || !Overlap(mine, other, -Skin)) continue;
                    var (mmin, mmax) = mine.Bounds; var (omin, omax) = other.Bounds;
                    float back = axis == 0 ? (d > 0 ? omin.x - mmax.x : omax.x - mmin.x) : (d > 0 ? omin.y - mmax.y : omax.y - mmin.y);
                    Vector3 q = rb.transform.position;
                    if (axis == 0) { q.x += back; rb.velocity = new Vector2(0, rb.velocity.y); }
                    else { q.y += back; rb.velocity = new Vector2(rb.velocity.x, 0); }
                    rb.transform.position = q;
                }
        }

        /// <summary>Begins and ends contacts: a trigger pair needs a body on one side, a collision pair
        /// a dynamic body on one side; both sides get the message with the other's collider.</summary>
        static void UpdateContacts(List<Collider2D> colliders)
        {
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb && ra != null || ra == null && rb == null || a.gameObject == b.gameObject) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
                    if (!Overlap(a, b, trigger ? 0 : Touch)) continue;
                    now[(Id(a), Id(b))] = (a, b, trigger);
                }
            foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key)).ToList())
            {
                contacts.Remove(pair.Key);
                // Only trigger pairs get an exit message; Unity also sends OnCollisionExit2D, and
                // sends OnTriggerStay2D and OnCollisionStay2D while a contact lasts.
                if (pair.Value.trigger) SendPair(pair.Value.a, pair.Value.b, "OnTriggerExit2D");
            }
            foreach (var pair in now.Where(p => !contacts.ContainsKey(p.Key)).ToList())
            {
                contacts[pair.Key] = pair.Value;
                SendPair(pair.Value.a, pair.Value.b, pair.Value.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
            }
        }

        /// <summary>An object being destroyed leaves its contacts at once, while the other side can still read it.</summary>
        internal static void Leave(GameObject root)
        {
            var gone = new HashSet<GameObject>(World.Subtree(root));
            foreach (var pair in contacts.Where(p => gone.Contains(p.Value.a.go) || gone.Contains(p.Value.b.go)).ToList())
            {
                contacts.Remove(pair.Key);
                if (pair.Value.trigger) SendPair(pair.Value.a, pair.Value.b, "OnTriggerExit2D");
            }
        }

        static void SendPair(Collider2D a, Collider2D b, string message)
        {
            Vector2 point = Vector2.zero;
            if (message == "OnCollisionEnter2D")
            {
                var (amin, amax) = a.Bounds; var (bmin, bmax) = b.Bounds;
                // One contact point at the middle of the overlapping boxes, where Unity reports
                // the points its solver finds.
                point = new Vector2((Math.Max(amin.x, bmin.x) + Math.Min(amax.x, bmax.x)) / 2, (Math.Max(amin.y, bmin.y) + Math.Min(amax.y, bmax.y)) / 2);
            }
            Deliver(a, b, message, point);
            Deliver(b, a, message, point);
        }

        static void Deliver(Collider2D self, Collider2D other, string message, Vector2 point)
        {
            object arg = other;
            if (message == "OnCollisionEnter2D")
                arg = new Collision2D { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint2D { point = point } } };
            World.SendToObject(self.go, message, arg);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.go != self.go) World.SendToObject(body.go, message, arg);
        }
    }
}
