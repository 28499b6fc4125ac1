// Stand-in for UnityEngine.Application (Unity engine): headless answers, the platform and the network as on a device;
// persistentDataPath from RAFT_SAVE_DIR.
// Stand-in only: SetPersistentDataPath (tests), IsQuitRequested (read by the start), OpenedUrls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool IsQuitRequested { get; set; }

        /// <summary>
        /// Settable here; in Unity both are read-only and come from the player settings.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Raft";
        /// <summary>
        /// Always Android, whatever machine runs the code; Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string dir = Environment.GetEnvironmentVariable("RAFT_SAVE_DIR");
                    SetPersistentDataPath(string.IsNullOrEmpty(dir) ? "./save" : dir);
                }

                return _persistentDataPath;
            }
        }

        public static void SetPersistentDataPath(string path)
        {
            _persistentDataPath = Path.GetFullPath(path);
            Directory.CreateDirectory(_persistentDataPath);
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Only records and logs the URL; Unity hands it to the system.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            if (IsQuitRequested) return;
            IsQuitRequested = true;
            quitting?.Invoke();
            PlayerLoop.SendApplicationQuit();
        }

        internal static void Notify(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }
}
