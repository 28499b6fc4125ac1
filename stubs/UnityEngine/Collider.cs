// Stand-in for Unity's colliders (Unity engine): Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider,
// Collider2D, BoxCollider2D. Plain shapes with world bounds, used by Physics queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal static readonly List<Collider> Active = new List<Collider>();
        private bool _enabledFlag = true;

        private void OnEnable() => Active.Add(this);
        private void OnDisable() => Active.Remove(this);

        public bool enabled
        {
            get => _enabledFlag;
            set => _enabledFlag = value;
        }

        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// These bounds ignore enabled and the object's active state, while Unity gives an empty
        /// box for a disabled collider or an inactive object.
        /// </summary>
        public virtual Bounds bounds => WorldBox(Vector3.zero, Vector3.one);

        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 e = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            }

            return b;
        }

        protected float MaxScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => WorldBox(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * MaxScale));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * (2f * radius);
                size[direction] = Math.Max(height, 2f * radius);
                return WorldBox(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sharedMesh == null || sharedMesh.vertexCount == 0) return base.bounds;
                Bounds m = sharedMesh.bounds;
                return WorldBox(m.center, m.size);
            }
        }
    }

    /// <summary>
    /// Collider2D here has no shape, bounds or trigger flag, unlike Unity's.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }
}
