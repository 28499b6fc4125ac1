// Stand-in for UnityEngine.Gradient (Unity engine): color and alpha keys, linear blend.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    /// <summary>
    /// Unlike Unity's Gradient, there is no SetKeys, colorKeys or alphaKeys, so keys come only from
    /// the defaults or serialized data; with the defaults, Evaluate gives opaque white at every
    /// time.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public Color Evaluate(float time)
        {
            Color c = Blend(_colorKeys.Select(k => (k.time, k.color)).ToArray(), time, Color.white);
            Color a = Blend(_alphaKeys.Select(k => (k.time, new Color(0f, 0f, 0f, k.alpha))).ToArray(), time, Color.white);
            c.a = a.a;
            return c;
        }

        private Color Blend((float time, Color value)[] keys, float t, Color fallback)
        {
            if (keys.Length == 0) return fallback;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (t > keys[i].time) continue;
                if (mode == GradientMode.Fixed) return keys[i].value;
                float dt = keys[i].time - keys[i - 1].time;
                return Color.Lerp(keys[i - 1].value, keys[i].value, dt <= 0f ? 1f : (t - keys[i - 1].time) / dt);
            }

            return keys[keys.Length - 1].value;
        }
    }
}
