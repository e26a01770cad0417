// Stand-in for Unity's 2D physics, kept plain: box and circle colliders as axis-aligned boxes (a
// circle counts as its bounding square), a rigidbody that falls and comes to rest on top of a solid
// box, contact messages between objects of different hierarchies, and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal abstract Vector2 Half { get; }
        internal Vector2 Center => (Vector2)transform.position + offset;
        internal Vector2 Min => Center - Half;
        internal Vector2 Max => Center + Half;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 Half => size * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Half => new Vector2(radius, radius);
    }

    public class Rigidbody2D : Behaviour
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        /// <summary>A force acts for one fixed step of 0.02 s on a mass of 1.</summary>
        public void AddForce(Vector2 force) => velocity = velocity + force * 0.02f;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> Live() =>
            EngineHost.behaviours.OfType<Collider2D>().Where(c => c.enabled && c.gameObject.Live).ToList();

        private static bool Overlap(Collider2D a, Collider2D b) =>
            a.Min.x < b.Max.x && b.Min.x < a.Max.x && a.Min.y < b.Max.y && b.Min.y < a.Max.y;

        /// <summary>Moves the bodies, then sends enter, stay and exit messages for the overlaps.</summary>
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Live();
            foreach (Rigidbody2D rb in EngineHost.behaviours.OfType<Rigidbody2D>().Where(r => r.enabled && r.gameObject.Live).ToList())
            {
                rb.velocity = rb.velocity + gravity * (rb.gravityScale * dt);
                BoxCollider2D feet = rb.GetComponent<BoxCollider2D>();
                float before = feet != null ? feet.Min.y : 0f;
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
                if (feet == null || feet.isTrigger || !feet.enabled) continue;
                // Only a landing from above onto the top of another solid box pushes the body out.
                // Bodies meeting a box from the side or from below pass through, unlike in Unity,
                // which resolves overlaps in every direction.
                foreach (Collider2D floor in colliders.Where(c => c is BoxCollider2D && !c.isTrigger && c.transform.root != rb.transform.root))
                {
                    bool across = feet.Min.x < floor.Max.x && floor.Min.x < feet.Max.x;
                    if (across && feet.Min.y < floor.Max.y && before >= floor.Max.y - 0.0001f)
                    {
                        rb.transform.position = rb.transform.position + new Vector3(0f, floor.Max.y - feet.Min.y);
                        if (rb.velocity.y < 0f) rb.velocity = new Vector2(rb.velocity.x, 0f);
                    }
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two overlapping colliders with different roots get messages here, even when
            // neither has a Rigidbody2D. Unity needs one on the pair for a contact.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.transform.root == b.transform.root || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (a.isTrigger || b.isTrigger) Send(a, b, contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                    else if (!contacts.Contains((a, b))) Send(a, b, "OnCollisionEnter2D");
                }
            // Solid pairs send only OnCollisionEnter2D, never the OnCollisionStay2D or
            // OnCollisionExit2D that Unity sends.
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
                if (a.isTrigger || b.isTrigger) Send(a, b, "OnTriggerExit2D");
            contacts = now;
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            bool collision = message == "OnCollisionEnter2D";
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (m.enabled && m.gameObject.Live)
                        EngineHost.Call(m, message, collision ? new Collision2D { collider = other } : (object)other);
        }

        /// <summary>The nearest solid collider that the segment runs through for some length, so
        /// a collider the ray only starts on the edge of is not hit.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // On a miss the distance stays float.MaxValue, whereas Unity's empty hit reads 0.
            var nearest = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Live().Where(c => !c.isTrigger))
            {
                float enter = 0f, exit = distance;
                foreach (var (o, d, min, max) in new[] { (origin.x, direction.x, c.Min.x, c.Max.x), (origin.y, direction.y, c.Min.y, c.Max.y) })
                {
                    if (Math.Abs(d) < 1e-6f)
                    {
                        if (o <= min || o >= max) exit = -1f;
                        continue;
                    }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (exit > enter + 1e-5f && enter < nearest.distance) nearest = new RaycastHit2D { collider = c, distance = enter };
            }
            return nearest;
        }
    }
}
