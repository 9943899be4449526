// Stand-in for UnityEngine's 2D physics: bodies, box-like colliders, contacts and their messages, OverlapArea, BoxCast, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        /// <summary>
        /// Nothing here ever turns a body, so FreezeRotation has no effect, while Unity uses it to
        /// stop angular motion; the enum also lacks Unity's FreezeAll.
        /// </summary>
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;
        public void AddForce(Vector2 f) => force += f; // mass 1: the force is applied over the next fixed step
    }

    public class Collider2D : Behaviour
    {
        static int count;
        [NonSerialized] internal int id = ++count;
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 HalfSize => Vector2.zero;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b;
                return null;
            }
        }

        // World-space axis-aligned box: the shape scaled by lossy scale, turned by rotation, then boxed.
        public Bounds bounds
        {
            get
            {
                var t = transform;
                Vector3 s = t.lossyScale, h = HalfSize;
                var r = t.rotation;
                var c = t.position + r * new Vector3(offset.x * s.x, offset.y * s.y, 0);
                Vector3 ex = r * new Vector3(h.x * Math.Abs(s.x), 0, 0), ey = r * new Vector3(0, h.y * Math.Abs(s.y), 0);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x), Math.Abs(ex.y) + Math.Abs(ey.y), 0) * 2);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize => size * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Circles act as squares of side twice the radius, scaled on each axis apart, while Unity
        /// collides a true circle and scales the radius by the larger of the x and y scale.
        /// </summary>
        internal override Vector2 HalfSize => new Vector2(radius, radius);
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    /// <summary>
    /// Unlike Unity's, this has no point, centroid or fraction and no conversion to bool, so a miss
    /// shows only as a null collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 normal;
        public float distance;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only these names are known, so NameToLayer gives -1 for Unity's built-in TransparentFX,
        /// Ignore Raycast and Water, which Unity puts at layers 1, 2 and 4.
        /// </summary>
        static readonly string[] names = { "Default", "", "", "", "", "UI", "", "", "tiles", "platform", "platformFly", "obstacles" };
        public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
    }

    public static class Physics2D
    {
        const float Eps = 1e-4f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { gravity = new Vector2(0, -9.81f); contacts = new HashSet<(Collider2D, Collider2D)>(); }

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is Collider2D col && col.enabled && !col.destroyed) list.Add(col);
            return list;
        }

        // Strict overlap of two boxes (touching does not count) with a small tolerance.
        static bool Overlap(Bounds a, Bounds b, float tol = -Eps)
            => Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x + tol && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y + tol;

        internal static void Simulate(float dt)
        {
            var cols = Colliders();
            int n = cols.Count;
            var owner = new Rigidbody2D[n];
            var box = new Bounds[n];
            for (int i = 0; i < n; i++) { owner[i] = cols[i].attachedRigidbody; box[i] = cols[i].bounds; }
            // Kinematic bodies are left out, so a velocity set on one never moves it here, while
            // Unity moves a kinematic Rigidbody2D by its velocity, without gravity or collision
            // response.
            foreach (var body in owner.Where(b => b != null && !b.isKinematic).Distinct().ToList())
            {
                var v = body.velocity + (gravity * body.gravityScale + body.force) * dt;
                body.force = Vector2.zero;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                body.velocity = v;
                // Moves along x, then y, pushing back out of whatever that move entered; this keeps a body
                // sliding over a row of tiles from catching on their seams.
                Move(body, cols, owner, box, 0, v.x * dt);
                Move(body, cols, owner, box, 1, body.velocity.y * dt);
                for (int i = 0; i < n; i++) if (ReferenceEquals(owner[i], body)) box[i] = cols[i].bounds;
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < n; i++)
            {
                if (owner[i] is null) continue;
                for (int j = 0; j < n; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (ReferenceEquals(owner[j], owner[i]) || !Overlap(box[i], box[j], Eps)) continue;
                    if (!a.isTrigger && !b.isTrigger && owner[i].isKinematic && (owner[j] is null || owner[j].isKinematic)) continue;
                    now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            var old = contacts;
            contacts = now;
            foreach (var p in now) if (!old.Contains(p)) Notify(p, true);
            foreach (var p in old) if (!now.Contains(p)) Notify(p, false);
        }

        static void Move(Rigidbody2D body, List<Collider2D> cols, Rigidbody2D[] owner, Bounds[] box, int axis, float d)
        {
            var t = body.transform;
            var p = t.position;
            if (axis == 0) p.x += d; else p.y += d;
            t.position = p;
            for (int i = 0; i < cols.Count; i++)
            {
                if (!ReferenceEquals(owner[i], body) || cols[i].isTrigger) continue;
                Bounds before = box[i], a = cols[i].bounds;
                for (int j = 0; j < cols.Count; j++)
                {
                    var b = box[j];
                    if (ReferenceEquals(owner[j], body) || cols[j].isTrigger || !Overlap(a, b)) continue;
                    // A sideways push only for what this move ran into, not for something already overlapped.
                    if (axis == 0 && Math.Abs(before.center.x - b.center.x) < before.extents.x + b.extents.x - Eps) continue;
                    float ca = axis == 0 ? a.center.x : a.center.y, cb = axis == 0 ? b.center.x : b.center.y;
                    float pen = (axis == 0 ? a.extents.x + b.extents.x : a.extents.y + b.extents.y) - Math.Abs(ca - cb);
                    float sign = ca >= cb ? 1 : -1;
                    p = t.position;
                    var v = body.velocity;
                    if (axis == 0) { p.x += sign * pen; if (v.x * sign < 0) v.x = 0; }
                    else { p.y += sign * pen; if (v.y * sign < 0) v.y = 0; }
                    t.position = p;
                    body.velocity = v;
                    a = cols[i].bounds;
                }
                box[i] = a;
            }
        }

        static void Notify((Collider2D a, Collider2D b) p, bool enter)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            // No OnCollisionExit2D, and no Stay message of either kind, is ever sent, while Unity
            // sends them when contacts end or persist.
            if (!trigger && !enter) return;
            Send(p.a, p.b, trigger, enter);
            Send(p.b, p.a, trigger, enter);
        }

        static void Send(Collider2D self, Collider2D other, bool trigger, bool enter)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            object arg = trigger ? other : new Collision2D { collider = other };
            string msg = trigger ? (enter ? "OnTriggerEnter2D" : "OnTriggerExit2D") : "OnCollisionEnter2D";
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour m && m.live && !m.destroyed) Messages.Send(m, msg, arg);
        }

        static IEnumerable<Collider2D> InMask(int layerMask) => Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var area = new Bounds((pointA + pointB) * 0.5f, new Vector3(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y), 0));
            return InMask(layerMask).FirstOrDefault(c => Overlap(area, c.bounds, Eps));
        }

        // Sweeps an axis-aligned box (angle ignored) and returns the nearest hit; the normal is the face it reaches.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var d = len > 0 ? direction / len : Vector2.zero;
            var best = new RaycastHit2D { distance = float.MaxValue };
            var self = new Bounds(origin, size);
            foreach (var c in InMask(layerMask))
            {
                var b = c.bounds;
                Vector2 e = (Vector2)(b.extents + self.extents), min = (Vector2)b.center - e, max = (Vector2)b.center + e;
                float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
                Vector2 n = Vector2.zero;
                bool miss = false;
                for (int i = 0; i < 2; i++)
                {
                    float o = i == 0 ? origin.x : origin.y, di = i == 0 ? d.x : d.y, lo = i == 0 ? min.x : min.y, hi = i == 0 ? max.x : max.y;
                    if (di == 0) { if (o <= lo + Eps || o >= hi - Eps) miss = true; continue; }
                    float t1 = (lo - o) / di, t2 = (hi - o) / di;
                    if (Math.Min(t1, t2) > tIn) { tIn = Math.Min(t1, t2); n = i == 0 ? new Vector2(-Math.Sign(di), 0) : new Vector2(0, -Math.Sign(di)); }
                    tOut = Math.Min(tOut, Math.Max(t1, t2));
                }
                if (miss || tIn > tOut || tIn > distance || tOut <= Eps) continue;
                if (tIn < 0)
                {
                    // Started inside: report the face nearest the caster's centre.
                    tIn = 0;
                    float dx = origin.x - b.center.x, dy = origin.y - b.center.y;
                    n = e.x - Math.Abs(dx) < e.y - Math.Abs(dy) ? new Vector2(Math.Sign(dx), 0) : new Vector2(0, Math.Sign(dy));
                }
                if (tIn >= best.distance) continue;
                best = new RaycastHit2D { collider = c, normal = n, distance = tIn };
            }
            return best.collider == null ? default : best;
        }
    }
}
