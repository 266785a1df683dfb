// Part of the stand-in for Unity: 2D physics. Box colliders (axis-aligned), queries with layer
// masks, bodies moved each physics step and stopped by solid colliders, and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's 2D physics using axis-aligned boxes. Queries read collider bounds through
    /// Colliders. Step, run by the engine each physics step, moves every body one axis at a time
    /// against colliders that have no body. It then compares the overlapping trigger pairs with the
    /// last step's set to send enter and exit messages.
    /// </summary>
    public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>
    /// This class is empty here, so OnCollisionEnter2D gets no contact, collider or velocity data,
    /// unlike Unity's Collision2D.
    /// </summary>
    public class Collision2D { }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool trigger;
        [SerializeField] Vector2 offsetValue;
        public bool isTrigger { get { return trigger; } set { trigger = value; } }
        public Vector2 offset { get { return offsetValue; } set { offsetValue = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // World bounds; a box is taken as axis-aligned whatever its rotation.
        internal virtual void Bounds(out Vector2 min, out Vector2 max) { min = max = transform.position; }

        // The point of the collider nearest to position (position itself when inside).
        public Vector2 ClosestPoint(Vector2 position)
        {
            Bounds(out Vector2 min, out Vector2 max);
            return new Vector2(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 sizeValue = Vector2.one;
        public Vector2 size { get { return sizeValue; } set { sizeValue = value; } }

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector2 center = transform.TransformPoint(offset);
            Vector3 scale = transform.lossyScale;
            Vector2 half = new Vector2(Mathf.Abs(sizeValue.x * scale.x), Mathf.Abs(sizeValue.y * scale.y)) * 0.5f;
            min = center - half;
            max = center + half;
        }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] Vector2 velocityValue;
        [SerializeField] float gravity = 1;
        [SerializeField] RigidbodyConstraints2D constraintsValue;
        internal Vector2? moveTarget;
        internal readonly HashSet<Collider2D> contacts = new HashSet<Collider2D>();
        internal bool velocitySet;

        public Vector2 velocity { get { return velocityValue; } set { velocityValue = value; velocitySet = true; } }
        public float gravityScale { get { return gravity; } set { gravity = value; } }
        public RigidbodyConstraints2D constraints { get { return constraintsValue; } set { constraintsValue = value; } }

        // Mass 1: the force over the step.
        public void AddForce(Vector2 force) { velocityValue += force * Time.fixedDeltaTime; }

        // The body goes there in the next physics step.
        public void MovePosition(Vector2 p) { moveTarget = p; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        /// <summary>
        /// Gravity is fixed in this stub. In Unity, Physics2D.gravity has the same default but can
        /// be set.
        /// </summary>
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();
        static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        internal static void Reset()
        {
            ignoredLayerPairs.Clear();
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignoredLayerPairs.Add(key); else ignoredLayerPairs.Remove(key);
        }

        static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayerPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Engine.FindObjects(typeof(Collider2D)).Cast<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        // ---- queries ----
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, 0, direction, distance, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, radius, direction, distance, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, radius, direction, distance, layerMask).ToArray();
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// The angle argument is ignored here, so the box stays axis-aligned, whereas Unity rotates
        /// it.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            Vector2 half = new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y)) * 0.5f;
            return Colliders(layerMask).Where(c => Overlaps(c, point - half, point + half))
                .OrderBy(c => (c.ClosestPoint(point) - point).sqrMagnitude).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => (c.ClosestPoint(point) - point).sqrMagnitude <= radius * radius)
                .OrderBy(c => (c.ClosestPoint(point) - point).sqrMagnitude).ToArray();
        }

        static bool Overlaps(Collider2D c, Vector2 min, Vector2 max)
        {
            c.Bounds(out Vector2 cmin, out Vector2 cmax);
            return cmin.x <= max.x && cmax.x >= min.x && cmin.y <= max.y && cmax.y >= min.y;
        }

        // A ray (radius 0) or a circle swept against each box grown by the radius, nearest first.
        // A cast starting inside a collider hits it at distance 0.
        static IEnumerable<RaycastHit2D> CastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                c.Bounds(out Vector2 min, out Vector2 max);
                min -= Vector2.one * radius;
                max += Vector2.one * radius;
                float enter = 0, exit = distance;
                Vector2 normal = -dir;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > enter)
                    {
                        enter = t1;
                        normal = axis == 0 ? new Vector2(-Mathf.Sign(d), 0) : new Vector2(0, -Mathf.Sign(d));
                    }
                    exit = Mathf.Min(exit, t2);
                    miss = enter > exit;
                }
                if (miss) continue;
                Vector2 centre = origin + dir * enter;
                hits.Add(new RaycastHit2D { collider = c, distance = enter, point = enter == 0 ? origin : centre - normal * radius });
            }
            return hits.OrderBy(h => h.distance);
        }

        // ---- the physics step ----
        internal static void Step()
        {
            List<Collider2D> all = Colliders(~0).ToList();
            foreach (Rigidbody2D body in Engine.FindObjects(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList())
            {
                Move(body, all);
                body.velocitySet = false;
            }
            Triggers(all);
        }

        static void Move(Rigidbody2D body, List<Collider2D> all)
        {
            float dt = Time.fixedDeltaTime;
            bool driven = body.velocitySet;
            if (body.moveTarget.HasValue)
            {
                body.transform.position = body.moveTarget.Value;
                body.moveTarget = null;
                return;
            }
            if (body.constraints == RigidbodyConstraints2D.FreezeAll)
            {
                body.velocity = Vector2.zero;
                return;
            }
            List<Collider2D> own = body.GetComponentsInChildren<Collider2D>().Where(c => c.enabled && !c.isTrigger).ToList();
            // Only colliders with no body block movement here, so two bodies pass through each
            // other. In Unity, dynamic bodies collide with each other.
            List<Collider2D> solids = all.Where(s => !s.isTrigger && s.attachedRigidbody == null && !own.Contains(s)
                && !GetIgnoreLayerCollision(s.gameObject.layer, body.gameObject.layer)).ToList();
            var hits = new HashSet<Collider2D>();
            Depenetrate(body, own, solids, hits);
            body.velocity += gravity * body.gravityScale * dt;
            Vector2 v = body.velocity;
            if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            // Velocity into a contact is zeroed.
            if (Sweep(body, own, solids, true, v.x * dt, hits)) body.velocity = new Vector2(0, body.velocity.y);
            if (Sweep(body, own, solids, false, v.y * dt, hits))
            {
                // Resting on a solid, Unity's default friction (0.4) slows the slide for the next
                // step, unless a script set the velocity for this one (as a controller does each step).
                float slow = v.y < 0 && !driven ? 0.4f * -gravity.y * body.gravityScale * dt : 0;
                body.velocity = new Vector2(Mathf.MoveTowards(body.velocity.x, 0, slow), 0);
            }
            foreach (Collider2D hit in hits.Where(h => !body.contacts.Contains(h)).ToList())
            {
                // Here, only the moving body's scripts get OnCollisionEnter2D, and no stay or exit
                // message follows. Unity sends enter, stay and exit to the scripts on both
                // objects.
                foreach (Component c in body.gameObject.GetComponents<MonoBehaviour>()) Engine.SendMessage(c, "OnCollisionEnter2D", new Collision2D());
            }
            body.contacts.Clear();
            body.contacts.UnionWith(hits);
        }

        // A body left inside a solid (MovePosition puts it anywhere) is pushed out the shortest way.
        static void Depenetrate(Rigidbody2D body, List<Collider2D> own, List<Collider2D> solids, HashSet<Collider2D> hits)
        {
            foreach (Collider2D mine in own)
            {
                foreach (Collider2D s in solids)
                {
                    mine.Bounds(out Vector2 bmin, out Vector2 bmax);
                    s.Bounds(out Vector2 smin, out Vector2 smax);
                    float[] pushes = { smax.y - bmin.y, smin.y - bmax.y, smax.x - bmin.x, smin.x - bmax.x };
                    if (pushes[0] <= 1e-4f || pushes[1] >= -1e-4f || pushes[2] <= 1e-4f || pushes[3] >= -1e-4f) continue;
                    float push = pushes.OrderBy(Mathf.Abs).First();
                    bool vertical = push == pushes[0] || push == pushes[1];
                    Vector2 v = body.velocity;
                    body.transform.position += vertical ? new Vector3(0, push, 0) : new Vector3(push, 0, 0);
                    if (push * (vertical ? v.y : v.x) < 0) body.velocity = vertical ? new Vector2(v.x, 0) : new Vector2(0, v.y);
                    hits.Add(s);
                }
            }
        }

        // Moves the body along one axis as far as the solids allow; true when a solid stopped it.
        static bool Sweep(Rigidbody2D body, List<Collider2D> own, List<Collider2D> solids, bool xAxis, float delta, HashSet<Collider2D> hits)
        {
            const float eps = 1e-4f;
            float allowed = delta;
            Collider2D blocker = null;
            foreach (Collider2D mine in own)
            {
                mine.Bounds(out Vector2 bmin, out Vector2 bmax);
                foreach (Collider2D s in solids)
                {
                    s.Bounds(out Vector2 smin, out Vector2 smax);
                    float lo = xAxis ? bmin.x : bmin.y, hi = xAxis ? bmax.x : bmax.y;
                    float slo = xAxis ? smin.x : smin.y, shi = xAxis ? smax.x : smax.y;
                    bool across = xAxis ? bmin.y < smax.y - eps && bmax.y > smin.y + eps : bmin.x < smax.x - eps && bmax.x > smin.x + eps;
                    if (!across) continue;
                    if (delta >= 0 && hi <= slo + eps && slo - hi <= allowed)
                    {
                        allowed = Mathf.Max(0, slo - hi);
                        blocker = s;
                    }
                    else if (delta <= 0 && lo >= shi - eps && shi - lo >= allowed)
                    {
                        allowed = Mathf.Min(0, shi - lo);
                        blocker = s;
                    }
                }
            }
            body.transform.position += xAxis ? new Vector3(allowed, 0, 0) : new Vector3(0, allowed, 0);
            if (blocker != null) hits.Add(blocker);
            return blocker != null;
        }

        static void Triggers(List<Collider2D> all)
        {
            // Overlaps are rebuilt each step only to send enter and exit messages.
            // OnTriggerStay2D, which Unity sends every step, is never sent here.
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
            {
                all[i].Bounds(out Vector2 amin, out Vector2 amax);
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    // Only pairs with a body, and not two parts of the same body.
                    if (a.attachedRigidbody == b.attachedRigidbody || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    b.Bounds(out Vector2 bmin, out Vector2 bmax);
                    if (amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y) now.Add(Pair(a, b));
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(pair);
                if (pair.Item1 && pair.Item2) Send(pair, "OnTriggerExit2D");
            }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                touching.Add(pair);
                Send(pair, "OnTriggerEnter2D");
            }
        }

        static Tuple<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? Tuple.Create(a, b) : Tuple.Create(b, a);
        }

        // Sent to every script on each object, disabled ones too, as Unity does.
        static void Send(Tuple<Collider2D, Collider2D> pair, string message)
        {
            foreach (Component c in pair.Item1.gameObject.GetComponents<MonoBehaviour>()) Engine.SendMessage(c, message, pair.Item2);
            foreach (Component c in pair.Item2.gameObject.GetComponents<MonoBehaviour>()) Engine.SendMessage(c, message, pair.Item1);
        }
    }
}
