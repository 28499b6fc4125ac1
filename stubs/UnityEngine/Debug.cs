// Stand-in for UnityEngine.Debug (Unity engine): logs to Debug.Writer (stand-in setting, standard error by default).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static TextWriter Writer = Console.Error;
        public static event Action<LogType, string> Logged;

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Writer?.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            Logged?.Invoke(type, text);
            // Listeners of Application.logMessageReceived get an empty stack trace here; Unity
            // passes one.
            Application.Notify(text, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }
}
