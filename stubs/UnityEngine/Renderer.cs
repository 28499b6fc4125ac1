// Stand-in for Unity's renderers (Unity engine): Renderer, MeshRenderer, SpriteRenderer, LineRenderer
// and MeshFilter. Nothing is drawn; they keep what code sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        private Material[] _materials;
        private bool _instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// Unlike Unity, whose bounds enclose the drawn mesh or sprite, this is a box at the
        /// transform sized by its lossy scale.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);

        private Material[] Shared => _materials ?? (_materials = new[] { new Material(Shader.Find("Standard")) });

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

        public Material[] sharedMaterials
        {
            get => (Material[])Shared.Clone();
            set
            {
                _materials = value ?? new Material[0];
                _instanced = false;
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

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        // A new LineRenderer has two points, as in Unity.
        private readonly List<Vector3> _positions = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };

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
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Unlike Unity, which copies an assigned shared mesh on first read, this returns
            // sharedMesh itself; a blank mesh made here stays out of sharedMesh.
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
