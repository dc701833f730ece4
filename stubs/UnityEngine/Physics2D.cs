// Stand-in for the Unity engine: plain 2D physics of axis-aligned boxes, bodies moved by their velocity, no gravity or collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Only the origin point is tested, unlike Unity, which casts a ray along the direction
            // up to the distance.
            return BoxCast(origin, Vector2.zero, 0f, direction, distance, layerMask);
        }

        /// <summary>With no distance, as the game calls it: the first active collider in the mask that the box overlaps.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            var box = new Bounds(origin, size);
            // Angle, direction and distance are ignored, unlike Unity, which sweeps the rotated
            // box along the direction.
            return new RaycastHit2D { collider = Engine.Active<Collider2D>().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(box, c.bounds)) };
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return Math.Abs(a.center.x - b.center.x) < (a.size.x + b.size.x) / 2f && Math.Abs(a.center.y - b.center.y) < (a.size.y + b.size.y) / 2f;
        }

        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>())
            {
                Vector3 position = body.transform.position;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) == 0)
                    position.x += body.velocity.x * deltaTime;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) == 0)
                    position.y += body.velocity.y * deltaTime;
                body.transform.position = position;
            }

            var colliders = Engine.Active<Collider2D>().ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i].bounds, colliders[j].bounds))
                    {
                        touching.Add((colliders[i], colliders[j]));
                        if (!s_Touching.Contains((colliders[i], colliders[j])))
                        {
                            // Sent for every new overlap with no trigger flag or Rigidbody2D
                            // needed, unlike Unity, which needs a trigger collider and a
                            // Rigidbody2D in the pair.
                            TriggerEnter(colliders[i], colliders[j]);
                            TriggerEnter(colliders[j], colliders[i]);
                        }
                    }
            s_Touching = touching;
        }

        static void TriggerEnter(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.live)
                    Engine.Call(b, "OnTriggerEnter2D", other);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents { get { return size * 0.5f; } }
    }

    public struct LayerMask
    {
        static List<string> s_Names = new List<string> { "Default" };
        int m_Mask;

        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        /// <summary>Each name gets its own layer number, always the same.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets a new layer here, unlike Unity, which returns -1.
            if (!s_Names.Contains(layerName))
                s_Names.Add(layerName);
            return s_Names.IndexOf(layerName);
        }
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask, useTriggers;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask layerMask) { this.layerMask = layerMask; useLayerMask = true; }
    }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
    }

    /// <summary>Every collider is an axis-aligned box at its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one, offset;

        public Bounds bounds { get { return new Bounds((Vector2)transform.position + offset, size); } }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D other in Engine.Active<Collider2D>())
                if (other != this && count < results.Length && (!contactFilter.useLayerMask || (contactFilter.layerMask & 1 << other.gameObject.layer) != 0) && Physics2D.Overlap(bounds, other.bounds))
                    results[count++] = other;
            return count;
        }
    }

    public class BoxCollider2D : Collider2D { }
}
