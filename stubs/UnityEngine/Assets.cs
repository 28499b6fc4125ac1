// Stand-in for Unity's art assets (Unity engine): Texture, Texture2D, RenderTexture, Sprite, Material, Mesh, Shader.
// Blank assets that keep the values code sets on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[Math.Max(1, width * height)];
        }

        private Texture2D() : this(1, 1)
        {
        }

        public void SetPixel(int x, int y, Color color) => _pixels[Index(x, y)] = color;
        public Color[] GetPixels() => (Color[])_pixels.Clone();

        public void Apply()
        {
        }

        /// <summary>
        /// ReadPixels copies nothing here, so the texture keeps its pixels; Unity reads the active
        /// render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        /// <summary>
        /// Neither encoder makes a PNG or JPEG here. Both give width and height as 4-byte ints and
        /// then each pixel's r, g, b, a bytes, and quality is ignored.
        /// </summary>
        public byte[] EncodeToPNG() => Encode();
        public byte[] EncodeToJPG(int quality = 75) => Encode();

        private byte[] Encode()
        {
            var bytes = new byte[8 + _pixels.Length * 4];
            BitConverter.GetBytes(width).CopyTo(bytes, 0);
            BitConverter.GetBytes(height).CopyTo(bytes, 4);
            for (int i = 0; i < _pixels.Length; i++)
            {
                Color32 c = _pixels[i];
                bytes[8 + i * 4] = c.r;
                bytes[9 + i * 4] = c.g;
                bytes[10 + i * 4] = c.b;
                bytes[11 + i * 4] = c.a;
            }

            return bytes;
        }

        private int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        private RenderTexture() : this(256, 256, 24)
        {
        }

        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        private Texture2D _texture;

        public Rect rect { get; private set; } = new Rect(0f, 0f, 1f, 1f);
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { _texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Shader.Find returns a new shader for any name here, where Unity returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source._values) _values[p.Key] = p.Value;
        }

        private Material()
        {
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        private T Get<T>(string key, T fallback) => _values.TryGetValue(key, out object v) && v is T t ? t : fallback;

        public void SetColor(string name, Color value) => _values[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => _values[name + "_ST.offset"] = value;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public int vertexCount => vertices.Length;

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }
    }
}
