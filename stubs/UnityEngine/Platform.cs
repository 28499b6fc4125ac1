// Stand-in for Unity's device and platform helpers (Unity engine): SystemInfo, Handheld, ColorUtility, Gizmos,
// WWW (reads file:// URLs), AndroidJavaClass/AndroidJavaObject (no Java here: calls are logged no-ops),
// ISerializationCallbackReceiver.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// Fixed here; Unity reports the name of the actual graphics device.
        /// </summary>
        public static string graphicsDeviceName => "Headless";
    }

    public static class Handheld
    {
        public static int VibrationCount { get; private set; }

        /// <summary>
        /// Only counts calls; Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate() => VibrationCount++;
    }

    public static class ColorUtility
    {
        private static string Hex(float f) => ((int)Math.Round(Mathf.Clamp01(f) * 255f)).ToString("X2");

        public static string ToHtmlStringRGB(Color c) => Hex(c.r) + Hex(c.g) + Hex(c.b);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Draws nothing here, unlike Unity, which draws a Scene view gizmo.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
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
        /// <summary>
        /// Gives a new blank 1×1 texture on each read and leaves the file's bytes unused; Unity
        /// decodes the downloaded image.
        /// </summary>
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

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(ClassName + "." + fieldName);
            return default;
        }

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
}
