// A stand-in for the Unity engine, not Unity itself: plain 2D physics of axis-aligned boxes, with
// gravity, push-out, collision and trigger messages, and the queries that the scripts make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Bounds here are just the size centred on the position, ignoring offset, rotation and
        /// scale, unlike Unity, whose bounds follow the collider's offset and the transform.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, size);
    }

    /// <summary>
    /// The hit carries only collider and point here, unlike Unity, which also gives distance,
    /// normal and fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        const float Gravity = 9.81f, Skin = 0.001f;
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore)
                ignored.Add(Pair(a, b));
            else
                ignored.Remove(Pair(a, b));
        }

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) =>
            RuntimeHelpers.GetHashCode(a) < RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);

        static List<T> Live<T>() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        static List<Collider2D> Colliders(int mask = ~0) => Live<Collider2D>().Where(c => c.enabled && (1 << c.gameObject.layer & mask) != 0).ToList();

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x - Skin && a.max.x > b.min.x + Skin && a.min.y < b.max.y - Skin && a.max.y > b.min.y + Skin;

        static bool Collides(Collider2D a, Collider2D b) =>
            a.transform.root != b.transform.root && !ignored.Contains(Pair(a, b)) && Overlap(a.bounds, b.bounds);

        internal static void Step()
        {
            float dt = Time.deltaTime;
            List<Collider2D> all = Colliders(), solid = all.Where(c => !c.isTrigger).ToList();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                if (body.isKinematic)
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                    continue;
                }
                // Gravity is a fixed 9.81 downward with no gravity scale, unlike Unity, which uses
                // Physics2D.gravity scaled per body.
                body.velocity.y -= Gravity * dt;
                List<Collider2D> own = solid.Where(c => c.gameObject == body.gameObject).ToList();
                Move(body, own, solid, new Vector3(body.velocity.x * dt, 0, 0), contacts);
                Move(body, own, solid, new Vector3(0, body.velocity.y * dt, 0), contacts);
            }
            // Only OnCollisionEnter2D is sent, and below only OnTriggerStay2D, unlike Unity, which
            // also sends collision stay and exit and trigger enter and exit.
            foreach (var (a, b) in contacts.Where(p => !touching.Contains(p)))
            {
                a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b }, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a }, SendMessageOptions.DontRequireReceiver);
            }
            touching = contacts;
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponentInParent<Rigidbody2D>() != null || b.GetComponentInParent<Rigidbody2D>() != null) && Collides(a, b))
                    {
                        a.gameObject.SendMessage("OnTriggerStay2D", b, SendMessageOptions.DontRequireReceiver);
                        b.gameObject.SendMessage("OnTriggerStay2D", a, SendMessageOptions.DontRequireReceiver);
                    }
                }
        }

        // Moves a body along one axis and pushes it back out of what it then overlaps.
        static void Move(Rigidbody2D body, List<Collider2D> own, List<Collider2D> solid, Vector3 step, HashSet<(Collider2D, Collider2D)> contacts)
        {
            body.transform.position += step;
            foreach (Collider2D c in own)
                foreach (Collider2D o in solid.Where(o => Collides(c, o)))
                {
                    Bounds a = c.bounds, b = o.bounds;
                    if (step.x != 0)
                    {
                        body.transform.position += new Vector3(step.x > 0 ? b.min.x - a.max.x : b.max.x - a.min.x, 0, 0);
                        body.velocity.x = 0;
                    }
                    else
                    {
                        body.transform.position += new Vector3(0, step.y > 0 ? b.min.y - a.max.y : b.max.y - a.min.y, 0);
                        body.velocity.y = 0;
                    }
                    contacts.Add(Pair(c, o));
                }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = ~0) =>
            CircleCast(origin, 0, direction, distance, layerMask);

        // The nearest collider on the mask that the ray meets, against boxes grown by the radius;
        // a ray that starts inside a box hits it at distance 0.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, b.min.x - radius, b.max.x + radius, ref near, ref far)
                    && Slab(origin.y, d.y, b.min.y - radius, b.max.y + radius, ref near, ref far) && near < nearest)
                {
                    nearest = near;
                    hit = new RaycastHit2D { collider = c, point = origin + d * near };
                }
            }
            return hit;
        }

        static bool Slab(float start, float dir, float min, float max, ref float near, ref float far)
        {
            if (dir == 0)
                return start >= min && start <= max;
            float t1 = (min - start) / dir, t2 = (max - start) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>
        /// The angle is ignored here, unlike Unity, which rotates the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c => Overlap(c.bounds, new Bounds(point, size)));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                var nearest = new Vector2(Math.Clamp(point.x, b.min.x, b.max.x), Math.Clamp(point.y, b.min.y, b.max.y));
                return Vector3.Distance(nearest, point) <= radius;
            }).ToArray();
    }
}
