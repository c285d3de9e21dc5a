// Stands in for the Unity engine: UnityEngine.Debug, writing to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => true;

        static void Write(LogType type, string text)
        {
            string line = type == LogType.Log ? text : "[" + type + "] " + text;
            Console.WriteLine(line);
            // Log listeners get an empty stack trace in this stub, whereas Unity passes one.
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);
        /// <summary>
        /// Unity pauses the Editor on Debug.Break, but this stub only logs a warning.
        /// </summary>
        public static void Break() => Write(LogType.Warning, "Debug.Break");
        /// <summary>
        /// The Draw methods are empty here, whereas Unity draws these lines and rays in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
