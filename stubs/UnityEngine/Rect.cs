// Stand-in for UnityEngine.Rect (Unity engine): 2D rectangle.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public float width { get => _width; set => _width = value; }
        public float height { get => _height; set => _height = value; }
        public Vector2 position { get => new Vector2(_x, _y); set { _x = value.x; _y = value.y; } }
        public Vector2 size { get => new Vector2(_width, _height); set { _width = value.x; _height = value.y; } }
        public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }
        public float xMin { get => Math.Min(_x, _x + _width); set { float m = xMax; _x = value; _width = m - value; } }
        public float yMin { get => Math.Min(_y, _y + _height); set { float m = yMax; _y = value; _height = m - value; } }
        public float xMax { get => Math.Max(_x, _x + _width); set => _width = value - _x; }
        public float yMax { get => Math.Max(_y, _y + _height); set => _height = value - _y; }

        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
        /// <summary>
        /// Unlike Unity's Rect.Equals, which compares fields with float.Equals, this uses ==, so a
        /// rect with a NaN field never equals itself.
        /// </summary>
        public bool Equals(Rect o) => _x == o._x && _y == o._y && _width == o._width && _height == o._height;
        public override bool Equals(object o) => o is Rect r && Equals(r);
        public override int GetHashCode() => _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1);
        public override string ToString() => $"(x:{_x:F2}, y:{_y:F2}, width:{_width:F2}, height:{_height:F2})";
    }
}
