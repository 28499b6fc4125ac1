// Stand-in for Unity's art assets (Unity engine): Texture, Texture2D, RenderTexture, Sprite, Material, Mesh, Shader.
// Blank assets that keep the values code sets on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public abstract class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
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

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
            this.format = format;
        }

        private Texture2D() : this(1, 1)
        {
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public static Texture2D whiteTexture => new Texture2D(1, 1);

        public Color GetPixel(int x, int y) => _pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => _pixels[Index(x, y)] = color;
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void SetPixels(Color[] colors) => _pixels = (Color[])colors.Clone();

        public void Apply()
        {
        }

        public void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color[Math.Max(1, w * h)];
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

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

        public bool Create() => true;

        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        private Texture2D _texture;

        public Texture2D texture => _texture ?? (_texture = new Texture2D(1, 1));
        public Rect rect { get; private set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0f));
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { _texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id)) _ids[name] = id = _ids.Count + 1;
            return id;
        }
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
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        private T Get<T>(string key, T fallback) => _values.TryGetValue(key, out object v) && v is T t ? t : fallback;
        private static string Key(int id) => "#" + id;

        public bool HasProperty(string name) => _values.ContainsKey(name);
        public bool HasProperty(int id) => _values.ContainsKey(Key(id));
        public void SetColor(string name, Color value) => _values[name] = value;
        public void SetColor(int id, Color value) => _values[Key(id)] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int id) => Get(Key(id), Color.white);
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetFloat(int id, float value) => _values[Key(id)] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => Get(Key(id), 0f);
        public void SetInt(string name, int value) => _values[name] = value;
        public int GetInt(string name) => Get(name, 0);
        public void SetVector(string name, Vector4 value) => _values[name] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => _values[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => _values[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => _values[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public void SetTexture(int id, Texture value) => _values[Key(id)] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => Get<Texture>(Key(id), null);

        public void EnableKeyword(string keyword) => _values["kw:" + keyword] = true;
        public void DisableKeyword(string keyword) => _values.Remove("kw:" + keyword);
        public bool IsKeywordEnabled(string keyword) => _values.ContainsKey("kw:" + keyword);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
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

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }
}
