// Stand-in for Unity's 2D physics queries and trigger messages over axis-aligned box colliders.
// Not Unity's code; written from the calls that the project makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box ignores the transform's rotation and scale, which Unity's bounds include.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, new Vector3(size.x, size.y, 0));
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        private static IEnumerable<Collider2D> Colliders()
            => Engine.LiveComponents().OfType<Collider2D>().Where(c => c.isActiveAndEnabled);

        private static bool Overlaps(Bounds a, Bounds b)
            => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        /// <summary>Every collider the ray crosses, nearest first; a ray starting inside a box hits it at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
        {
            var hits = new List<RaycastHit2D>();
            float length = direction.magnitude;
            if (length == 0f) return hits.ToArray();
            var dir = direction * (1f / length);
            foreach (var c in Colliders()) {
                var b = c.bounds;
                float near = 0f, far = distance;
                bool missed = false;
                foreach (var (o, d, min, max) in new[] { (origin.x, dir.x, b.min.x, b.max.x), (origin.y, dir.y, b.min.y, b.max.y) }) {
                    if (Math.Abs(d) < 1e-7f) {
                        if (o <= min || o >= max) missed = true;
                        continue;
                    }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!missed && near <= far)
                    hits.Add(new RaycastHit2D { collider = c, distance = near, point = origin + dir * near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Colliders whose box shares area with the given box; touching edges don't count.</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
        {
            // The angle argument is ignored, so the box is never rotated as Unity's OverlapBoxAll
            // would rotate it.
            var box = new Bounds(point, size);
            return Colliders().Where(c => Overlaps(box, c.bounds)).ToArray();
        }

        /// <summary>OnTriggerEnter2D / OnTriggerExit2D for pairs, one of them a trigger, that start or stop sharing area.</summary>
        internal static void SendTriggerMessages()
        {
            var all = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Pairs need no Rigidbody2D here and no OnTriggerStay2D is sent, unlike Unity, where
            // one of the pair must have a Rigidbody2D.
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && Overlaps(all[i].bounds, all[j].bounds)) now.Add((all[i], all[j]));
            foreach (var pair in Engine.touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit2D");
            foreach (var pair in now.Where(p => !Engine.touching.Contains(p)).ToList()) Send(pair, "OnTriggerEnter2D");
            Engine.touching.Clear();
            Engine.touching.UnionWith(now);
        }

        private static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            // Disabled scripts get no message here, while Unity also sends trigger messages to
            // disabled MonoBehaviours.
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (self != null && !self.gameObject.destroyed)
                    foreach (var m in self.gameObject.GetComponents<MonoBehaviour>())
                        if (m.isActiveAndEnabled) Messages.Send(m, message, other);
        }
    }
}
