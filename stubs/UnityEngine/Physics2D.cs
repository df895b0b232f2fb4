// Stand-in for Unity (UnityEngine): plain 2D physics. Bodies move in fixed steps, colliders are
// axis-aligned boxes; beginning and ending overlaps raise the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [Serializable]
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        /// <summary>
        /// An unknown name is given a new layer here instead of Unity's -1; with only "Default"
        /// known, the first new name gets 1 + 7 = 8, so GetMask also counts names Unity would leave
        /// out.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = layers.Count + 7;
            return layer;
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    [Serializable]
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
        public bool useTriggers;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Rigidbody2D rigidbody;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool simulated = true;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && (!attachedRigidbody || attachedRigidbody.simulated);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D rb in EngineLoop.objects.Where(g => g.activeInHierarchy).ToList()
                         .Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null && r.simulated))
            {
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            var live = colliders.Where(c => c.Live).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((!ra && !rb) || ra == rb || !Overlap(a.bounds, b.bounds, -0.001f)) continue;
                    // Only a solid pair where one side lacks a rigidbody is pushed apart, so two
                    // bodies that both have rigidbodies pass through each other here, unlike
                    // Unity, which separates them.
                    if (!a.isTrigger && !b.isTrigger && (!ra || !rb)) PushOut(ra ? a : b, ra ? b : a);
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
                }
            }
            var exited = touching.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList();
            touching = now;

            foreach (var (a, b) in entered)
            {
                if (!a.Live || !b.Live) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Notify(a, "OnTriggerEnter2D", b);
                    Notify(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Notify(a, "OnCollisionEnter2D", Contact(a, b));
                    Notify(b, "OnCollisionEnter2D", Contact(b, a));
                }
            }
            // Only trigger exits are sent; this stub never raises OnCollisionExit2D or the Stay
            // messages, which Unity sends as well.
            foreach (var (a, b) in exited.Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
            {
                Notify(a, "OnTriggerExit2D", b);
                Notify(b, "OnTriggerExit2D", a);
            }
        }

        // the message goes to the collider's object and to its rigidbody's object
        static void Notify(Collider2D self, string msg, object arg)
        {
            EngineLoop.Send(self.gameObject, msg, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb && rb.gameObject != self.gameObject) EngineLoop.Send(rb.gameObject, msg, arg);
        }

        static bool Overlap(Bounds a, Bounds b, float skin) =>
            a.min.x < b.max.x - skin && b.min.x < a.max.x - skin && a.min.y < b.max.y - skin && b.min.y < a.max.y - skin;

        // the normal points from the other collider toward self
        static Vector2 Normal(Bounds self, Bounds other, out float depth)
        {
            float dx = Math.Min(self.max.x, other.max.x) - Math.Max(self.min.x, other.min.x);
            float dy = Math.Min(self.max.y, other.max.y) - Math.Max(self.min.y, other.min.y);
            depth = Math.Min(dx, dy);
            return dx < dy
                ? new Vector2(self.center.x >= other.center.x ? 1 : -1, 0)
                : new Vector2(0, self.center.y >= other.center.y ? 1 : -1);
        }

        static Collision2D Contact(Collider2D self, Collider2D other)
        {
            Bounds a = self.bounds, b = other.bounds;
            var point = new Vector2((Math.Max(a.min.x, b.min.x) + Math.Min(a.max.x, b.max.x)) / 2, (Math.Max(a.min.y, b.min.y) + Math.Min(a.max.y, b.max.y)) / 2);
            return new Collision2D
            {
                gameObject = other.gameObject,
                rigidbody = other.attachedRigidbody,
                contacts = new[] { new ContactPoint2D { point = point, normal = Normal(a, b, out _) } }
            };
        }

        // a body is pushed back out of a collider that has no rigidbody
        static void PushOut(Collider2D body, Collider2D wall)
        {
            Vector2 n = Normal(body.bounds, wall.bounds, out float depth);
            Rigidbody2D rb = body.attachedRigidbody;
            rb.transform.position += (Vector3)(n * Math.Max(depth, 0f));
            if (Vector2Dot(rb.velocity, n) < 0) rb.velocity -= n * Vector2Dot(rb.velocity, n);
        }

        static float Vector2Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        static bool Passes(Collider2D c, int layerMask, bool useMask, bool useTriggers) =>
            c.Live && (!useMask || (layerMask & 1 << c.gameObject.layer) != 0) && (useTriggers || !c.isTrigger);

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in colliders.Where(c => Passes(c, contactFilter.layerMask, contactFilter.useLayerMask, contactFilter.useTriggers)))
            {
                Bounds b = c.bounds;
                Vector2 min = (Vector2)b.min - new Vector2(radius, radius), max = (Vector2)b.max + new Vector2(radius, radius);
                // the swept circle against the box grown by the radius
                float enter = 0f, exit = Math.Max(distance, 0f);
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (Math.Abs(d) < 1e-6f)
                    {
                        hit = o >= lo && o <= hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    hit = enter <= exit;
                }
                if (!hit) continue;
                Vector2 center = origin + dir * enter;
                var point = new Vector2(Mathf.Clamp(center.x, b.min.x, b.max.x), Mathf.Clamp(center.y, b.min.y, b.max.y));
                Vector2 normal = (center - point).sqrMagnitude > 1e-8f ? (center - point).normalized : -dir;
                hits.Add(new RaycastHit2D { point = point, normal = normal, distance = enter, rigidbody = c.attachedRigidbody });
            }
            int count = 0;
            foreach (RaycastHit2D h in hits.OrderBy(h => h.distance).Take(results.Length)) results[count++] = h;
            return count;
        }

        /// <summary>
        /// The angle argument is ignored and the box stays axis-aligned, whereas Unity rotates the
        /// box by it; triggers are always included here.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            var box = new Bounds(point, size);
            return colliders.FirstOrDefault(c => Passes(c, layerMask, true, true) && Overlap(box, c.bounds, 0f));
        }
    }
}
