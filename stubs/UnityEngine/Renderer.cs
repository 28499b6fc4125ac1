// Stand-in for Unity's renderers (Unity engine): Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer,
// LineRenderer, TrailRenderer, and MeshFilter. Nothing is drawn; they keep what code sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        private Material[] _materials;
        private bool _instanced;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);

        public Material[] sharedMaterials
        {
            get => (Material[])Shared.Clone();
            set
            {
                _materials = value ?? new Material[0];
                _instanced = false;
            }
        }

        private Material[] Shared => _materials ?? (_materials = new[] { new Material(Shader.Find("Standard")) });

        public Material sharedMaterial
        {
            get => Shared.Length > 0 ? Shared[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    _materials = Array.ConvertAll(Shared, m => m == null ? null : new Material(m));
                    _instanced = true;
                }

                return (Material[])_materials.Clone();
            }
            set
            {
                _materials = value ?? new Material[0];
                _instanced = true;
            }
        }

        public Material material
        {
            get
            {
                Material[] m = materials;
                return m.Length > 0 ? m[0] : null;
            }
            set => materials = new[] { value };
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        // A new LineRenderer has two points, as in Unity.
        private readonly List<Vector3> _positions = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }

        public int positionCount
        {
            get => _positions.Count;
            set
            {
                while (_positions.Count < value) _positions.Add(Vector3.zero);
                if (_positions.Count > value) _positions.RemoveRange(value, _positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];

        public void SetPositions(Vector3[] positions)
        {
            positionCount = positions.Length;
            for (int i = 0; i < positions.Length; i++) _positions[i] = positions[i];
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, _positions.Count);
            for (int i = 0; i < n; i++) positions[i] = _positions[i];
            return n;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void Clear()
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get => _mesh ?? (_mesh = sharedMesh ?? new Mesh());
            set
            {
                _mesh = value;
                sharedMesh = value;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
