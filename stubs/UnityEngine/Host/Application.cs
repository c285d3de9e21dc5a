// Stands in for the Unity engine: UnityEngine.Application. Folders come from environment variables
// (GAME_PERSISTENT_DATA_PATH, GAME_STREAMING_ASSETS_PATH, GAME_TEMPORARY_CACHE_PATH),
// by default under ./GameData in the working folder; GAME_PLATFORM names the RuntimePlatform (default Android).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string Folder(string variable, string fallback)
        {
            var path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "GameData", fallback);
            path = Path.GetFullPath(path);
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/').TrimEnd('/');
        }

        public static string persistentDataPath => Folder("GAME_PERSISTENT_DATA_PATH", "Persistent");
        public static string streamingAssetsPath => Folder("GAME_STREAMING_ASSETS_PATH", "StreamingAssets");
        public static string temporaryCachePath => Folder("GAME_TEMPORARY_CACHE_PATH", "Cache");

        public static RuntimePlatform platform
            => Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;

        // The engine's Pro licence: this stand-in holds none, so the check answers no.
        public static bool HasProLicense() => false;

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit() => FrameDriver.Quit();

        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }
}
