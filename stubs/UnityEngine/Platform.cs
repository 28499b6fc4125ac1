// Stand-in for Unity's device and platform helpers (Unity engine): SystemInfo, Handheld, ColorUtility, Gizmos,
// WWW (reads file:// URLs), AndroidJavaClass/AndroidJavaObject (no Java here: calls are logged no-ops),
// ISerializationCallbackReceiver, TextAsset.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName => "Headless";
        public static string deviceModel => "Headless";
        public static string deviceName => "Headless";
        public static string deviceUniqueIdentifier => "00000000-0000-0000-0000-000000000000";
        public static string operatingSystem => "Android OS 10 / API-29";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int processorCount => 8;
        public static bool supportsVibration => true;
    }

    public static class Handheld
    {
        public static int VibrationCount { get; private set; }

        public static void Vibrate() => VibrationCount++;
    }

    public static class ColorUtility
    {
        private static string Hex(float f) => ((int)Math.Round(Mathf.Clamp01(f) * 255f)).ToString("X2");

        public static string ToHtmlStringRGB(Color c) => Hex(c.r) + Hex(c.g) + Hex(c.b);
        public static string ToHtmlStringRGBA(Color c) => ToHtmlStringRGB(c) + Hex(c.a);

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.white;
            string s = (htmlString ?? "").TrimStart('#');
            if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (s.Length == 6) v = (v << 8) | 0xFF;
            color = new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly byte[] _bytes;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path != null && File.Exists(path)) _bytes = File.ReadAllBytes(path);
            else error = "WWW: no network in the headless player";
        }

        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public byte[] bytes => _bytes ?? new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture => new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(url) };
        public override bool keepWaiting => false;

        public void Dispose()
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        public string ClassName { get; }

        public void Call(string methodName, params object[] args) => Debug.Log($"AndroidJava: {ClassName}.{methodName} (no Java in the headless player)");

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default;
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(ClassName + "." + fieldName);
            return default;
        }

        public T Get<T>(string fieldName) => GetStatic<T>(fieldName);

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class TextAsset : Object
    {
        public TextAsset()
        {
            text = "";
        }

        public TextAsset(string text)
        {
            this.text = text ?? "";
        }

        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }
}
