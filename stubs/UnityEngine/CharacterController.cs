// Stand-in for UnityEngine.CharacterController (Unity engine): Move moves the transform; the character stands on
// the top of the highest collider below it, else on the plane y = GroundHeight (stand-in setting).
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        CollidedSides = 1,
        Above = 2,
        CollidedAbove = 2,
        Below = 4,
        CollidedBelow = 4
    }

    public class CharacterController : Collider
    {
        public static float GroundHeight = 0f;

        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        public override Bounds bounds => WorldBox(center, new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius));

        private float FeetOffset => center.y - Math.Max(height, 2f * radius) * 0.5f;

        // The highest top below the feet at their highest on the way (a fall does not pass through a floor).
        private float Ground(Vector3 pos, float fromY)
        {
            float feet = Math.Max(pos.y, fromY) + FeetOffset, best = float.NegativeInfinity;
            foreach (Collider c in Collider.Active.ToArray())
            {
                if (c == this || c._destroyed || !c.enabled || c.isTrigger || c.transform.IsChildOf(transform)) continue;
                Bounds b = c.bounds;
                if (pos.x < b.min.x || pos.x > b.max.x || pos.z < b.min.z || pos.z > b.max.z) continue;
                if (b.max.y <= feet + stepOffset + 1e-4f && b.max.y > best) best = b.max.y;
            }

            return float.IsNegativeInfinity(best) ? GroundHeight : best;
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            Vector3 pos = transform.position + motion;
            float ground = Ground(pos, transform.position.y);
            collisionFlags = CollisionFlags.None;
            if (pos.y + FeetOffset <= ground + 1e-4f)
            {
                pos.y = ground - FeetOffset;
                collisionFlags = CollisionFlags.Below;
            }

            isGrounded = collisionFlags == CollisionFlags.Below;
            Vector3 before = transform.position;
            transform.position = pos;
            velocity = Time.deltaTime > 0f ? (pos - before) / Time.deltaTime : Vector3.zero;
            return collisionFlags;
        }
    }
}
