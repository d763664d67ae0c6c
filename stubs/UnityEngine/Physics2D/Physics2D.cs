// Stand-in for Unity's 2D physics: bodies move by velocity and gravity each fixed step; circle and box colliders are
// overlap-tested in world space with layer filtering; dynamic bodies bounce along the contact normal; enter messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        static Rigidbody2D() { Physics2D.Hook(); }
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1, drag, mass = 1;
        public RigidbodyType2D bodyType;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
    }

    public class Collider2D : Behaviour
    {
        static Collider2D() { Physics2D.Hook(); }
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public Vector2 relativeVelocity;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly uint[] ignored = new uint[32];
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Hook() { if (Engine.PhysicsStep == null) Engine.PhysicsStep = Simulate; }
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignored[a] |= 1u << b; ignored[b] |= 1u << a; } else { ignored[a] &= ~(1u << b); ignored[b] &= ~(1u << a); }
        }
        public static bool GetIgnoreLayerCollision(int a, int b) => (ignored[a] & (1u << b)) != 0;

        static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = new List<Rigidbody2D>(); var cols = new List<Collider2D>();
            foreach (var r in Engine.Roots.ToArray()) Collect(r.transform, bodies, cols);
            foreach (var b in bodies)
            {
                if (b.bodyType == RigidbodyType2D.Static) continue;
                if (b.bodyType == RigidbodyType2D.Dynamic) b.velocity = (b.velocity + gravity * (b.gravityScale * dt)) * (1 / (1 + dt * b.drag));
                b.transform.position += (Vector3)(b.velocity * dt);
                if (b.angularVelocity != 0) b.transform.Rotate(0, 0, b.angularVelocity * dt);
            }
            var now = new HashSet<(int, int)>();
            var sends = new List<(Collider2D, string, object)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (ra == rb || !trigger && Inv(ra) + Inv(rb) == 0 || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!Overlap(a, b, out var n, out var depth)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID(); var key = (Mathf.Min(ia, ib), Mathf.Max(ia, ib));
                    now.Add(key);
                    var rel = V(rb) - V(ra);
                    if (!trigger) Resolve(ra, rb, n, depth);
                    if (touching.Contains(key)) continue;
                    if (trigger) { sends.Add((a, "OnTriggerEnter2D", b)); sends.Add((b, "OnTriggerEnter2D", a)); continue; }
                    sends.Add((a, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a, rigidbody = rb, otherRigidbody = ra, relativeVelocity = rel }));
                    sends.Add((b, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b, rigidbody = ra, otherRigidbody = rb, relativeVelocity = -rel }));
                }
            touching = now;
            foreach (var (self, msg, arg) in sends)
            {
                var rbGo = self.attachedRigidbody?.gameObject;
                foreach (var go in rbGo == null || rbGo == self.gameObject ? new[] { self.gameObject } : new[] { self.gameObject, rbGo })
                    foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Messages.Send(mb, msg, arg, false);
            }
        }

        static void Collect(Transform t, List<Rigidbody2D> bodies, List<Collider2D> cols)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.components)
                if (c.destroyed) continue;
                else if (c is Rigidbody2D rb) bodies.Add(rb);
                else if (c is Collider2D col && col.enabled) cols.Add(col);
            foreach (var ch in t.children) Collect(ch, bodies, cols);
        }

        static float Inv(Rigidbody2D r) => r != null && r.bodyType == RigidbodyType2D.Dynamic && r.mass > 0 ? 1 / r.mass : 0;
        static Vector2 V(Rigidbody2D r) => r != null ? r.velocity : Vector2.zero;

        // n points from b to a; each dynamic side bounces (elastic impulse) and is pushed out by its mass share.
        static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Vector2 n, float depth)
        {
            float ia = Inv(ra), ib = Inv(rb), s = ia + ib, vn = Vector2.Dot(V(ra) - V(rb), n);
            if (vn < 0) { float j = -2 * vn / s; if (ia > 0) ra.velocity += n * (j * ia); if (ib > 0) rb.velocity -= n * (j * ib); }
            if (ia > 0) ra.transform.position += (Vector3)(n * (depth * ia / s));
            if (ib > 0) rb.transform.position -= (Vector3)(n * (depth * ib / s));
        }

        static float Radius(CircleCollider2D c) { var s = c.transform.lossyScale; return c.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        static Vector2 Half(Collider2D c)
        {
            if (c is CircleCollider2D k) return Vector2.one * Radius(k);
            var s = c.transform.lossyScale; var z = (c as BoxCollider2D)?.size ?? Vector2.zero;
            return new Vector2(z.x * Mathf.Abs(s.x), z.y * Mathf.Abs(s.y)) / 2;
        }

        static bool Overlap(Collider2D a, Collider2D b, out Vector2 n, out float depth)
        {
            n = Vector2.up; depth = 0;
            if (a is BoxCollider2D && b is CircleCollider2D) { bool hit = Overlap(b, a, out n, out depth); n = -n; return hit; }
            Vector2 d = (Vector2)a.transform.TransformPoint(a.offset) - (Vector2)b.transform.TransformPoint(b.offset);
            if (a is CircleCollider2D ca)
            {
                float r = Radius(ca), m;
                Vector2 e = d;
                if (b is CircleCollider2D cb) r += Radius(cb);
                else { var h = Half(b); e = d - new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y)); }
                m = e.magnitude;
                if (m >= r) return false;
                if (m > 1e-6f) { n = e / m; depth = r - m; return true; }
                if (b is CircleCollider2D) { depth = r; return true; }
            }
            Vector2 ha = Half(a), hb = Half(b);
            float ox = ha.x + hb.x - Mathf.Abs(d.x), oy = ha.y + hb.y - Mathf.Abs(d.y);
            if (ox <= 0 || oy <= 0) return false;
            if (ox < oy) { n = new Vector2(Mathf.Sign(d.x), 0); depth = ox; } else { n = new Vector2(0, Mathf.Sign(d.y)); depth = oy; }
            return true;
        }
    }
}
