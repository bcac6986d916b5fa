// Stand-in for the Unity engine (UnityEngine): 2D physics. Bodies move under gravity and
// velocity, a dynamic body stops on solid colliders (one free to turn slides off what it rests on
// once its centre lies beyond that collider's edge), trigger overlaps send
// OnTriggerEnter2D/Stay2D/Exit2D to both objects' scripts; OverlapPoint and Linecast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;

        public void AddForce(Vector2 f) => force += f;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return transform.position + transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0);
            }
        }

        /// <summary>The half extents of the axis-aligned box around the collider.</summary>
        internal abstract Vector2 HalfExtents { get; }

        internal bool Active => enabled && !destroyed && !pendingDestroy && gameObject.activeInHierarchy && !gameObject.destroyed;
        internal Rigidbody2D Body => GetComponent<Rigidbody2D>() is Rigidbody2D b && !b.destroyed ? b : null;

        /// <summary>
        /// This stub tests the axis-aligned bounding box, so a rotated box also contains points in
        /// that box's corners. Unity tests the collider's actual shape.
        /// </summary>
        internal virtual bool Contains(Vector2 p)
        {
            Vector2 c = Center, h = HalfExtents;
            return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Quaternion r = transform.rotation;
                float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2, ex = 0, ey = 0;
                foreach (var (cx, cy) in new[] { (hx, hy), (hx, -hy) })
                {
                    Vector3 corner = r * new Vector3(cx, cy, 0);
                    ex = Math.Max(ex, Math.Abs(corner.x));
                    ey = Math.Max(ey, Math.Abs(corner.y));
                }
                return new Vector2(ex, ey);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);

        internal override bool Contains(Vector2 p) => (p - Center).magnitude <= WorldRadius;
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public const float Gravity = -9.81f;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.Active) list.Add(col);
            return list;
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            // Of several colliders under the point, the one whose centre is nearest wins.
            return Colliders().Where(c => c.Contains(point)).OrderBy(c => (c.Center - point).magnitude).FirstOrDefault();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Collider2D best = null;
            float bestT = float.MaxValue;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Circles and rotated boxes are hit as their axis-aligned bounding boxes, and the
                // hit holds only the collider. Unity's RaycastHit2D tests exact shapes and also
                // gives point, normal and distance.
                if (SegmentHits(start, end, c.Center, c.HalfExtents, out float t) && t < bestT) { bestT = t; best = c; }
            }
            return new RaycastHit2D { collider = best };
        }

        static bool SegmentHits(Vector2 a, Vector2 b, Vector2 c, Vector2 h, out float tmin)
        {
            tmin = 0;
            float tmax = 1;
            float[] o = { a.x, a.y }, d = { b.x - a.x, b.y - a.y }, lo = { c.x - h.x, c.y - h.y }, hi = { c.x + h.x, c.y + h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            return true;
        }

        /// <summary>
        /// Box pairs, and the box in a circle-box pair, are tested as axis-aligned boxes. Rotated
        /// boxes therefore overlap by their bounding boxes, where Unity uses their exact shapes.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center - cb.Center).magnitude < ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                CircleCollider2D circle = a as CircleCollider2D ?? (CircleCollider2D)b;
                Collider2D box = circle == a ? b : a;
                Vector2 c = circle.Center, bc = box.Center, h = box.HalfExtents;
                var nearest = new Vector2(Math.Clamp(c.x, bc.x - h.x, bc.x + h.x), Math.Clamp(c.y, bc.y - h.y, bc.y + h.y));
                return (c - nearest).magnitude < circle.WorldRadius;
            }
            Vector2 d = a.Center - b.Center, ha = a.HalfExtents, hb = b.HalfExtents;
            return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y;
        }

        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Colliders();
            var bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy && go.GetComponent<Rigidbody2D>() is Rigidbody2D b && !b.pendingDestroy) bodies.Add(b);

            foreach (Rigidbody2D b in bodies)
            {
                if (!b.isKinematic)
                {
                    b.velocity += b.force * dt;
                    b.velocity.y += Gravity * dt;
                }
                b.force = Vector2.zero;
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) b.velocity.x = 0;
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) b.velocity.y = 0;
                b.transform.position = b.transform.position + (Vector3)(b.velocity * dt);
            }

            // Dynamic bodies stop on solid colliders, lowest first so that stacks settle: a body
            // gives way only to what lies below it, or to colliders without a dynamic body.
            foreach (Rigidbody2D b in bodies.Where(b => !b.isKinematic).OrderBy(b => b.transform.position.y))
                foreach (Collider2D own in colliders.Where(c => c.gameObject == b.gameObject && !c.isTrigger))
                    foreach (Collider2D other in colliders)
                        if (other.gameObject != b.gameObject && !other.isTrigger && Overlap(own, other)
                            && (other.Body == null || other.Body.isKinematic || other.Center.y <= own.Center.y)) PushOut(b, own, other);

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], c = colliders[j];
                    if (a.gameObject == c.gameObject || !(a.isTrigger || c.isTrigger) || (a.Body == null && c.Body == null)) continue;
                    if (Overlap(a, c)) now.Add((a, c));
                }
            var previous = touching;
            touching = now;
            foreach (var pair in now.ToArray())
            {
                if (!pair.Item1.Active || !pair.Item2.Active) continue;
                Send(pair, previous.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in previous)
                if (!now.Contains(pair)) Send(pair, "OnTriggerExit2D");
        }

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            Notify(pair.a, pair.b, message);
            Notify(pair.b, pair.a, message);
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self.gameObject.destroyed || self.gameObject.pendingDestroy) return;
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, message, other);
        }

        /// <summary>
        /// Contact is resolved by shifting the body out along one axis and zeroing its velocity
        /// into the other collider. Unity's solver also applies mass, friction, bounciness and
        /// rotation.
        /// </summary>
        static void PushOut(Rigidbody2D body, Collider2D own, Collider2D other)
        {
            Vector2 d = own.Center - other.Center, ho = own.HalfExtents, hx = other.HalfExtents;
            float px = ho.x + hx.x - Math.Abs(d.x), py = ho.y + hx.y - Math.Abs(d.y);
            if (px <= 0 || py <= 0) return;
            bool freezeX = (body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0;
            bool freezeY = (body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0;
            if (freezeX && freezeY) return;
            bool alongY = freezeX || (!freezeY && py <= px);
            // A body free to turn is not held up by what is under it once its centre lies beyond
            // that body's top edge: it slides off that side.
            bool freeToTurn = (body.constraints & RigidbodyConstraints2D.FreezeRotation) == 0;
            // This stub never turns a body, where Unity would rotate one that is free to turn.
            // FreezeRotation only decides this sideways slide.
            if (alongY && d.y >= 0 && freeToTurn && !freezeX && Math.Abs(d.x) > hx.x) alongY = false;
            Vector3 p = body.transform.position;
            if (alongY)
            {
                float dir = d.y >= 0 ? 1 : -1;
                body.transform.position = new Vector3(p.x, p.y + dir * py, p.z);
                if (body.velocity.y * dir < 0) body.velocity.y = 0;
            }
            else
            {
                float dir = d.x >= 0 ? 1 : -1;
                body.transform.position = new Vector3(p.x + dir * px, p.y, p.z);
                if (body.velocity.x * dir < 0) body.velocity.x = 0;
            }
        }
    }
}
