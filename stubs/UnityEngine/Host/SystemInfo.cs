// Stands in for the Unity engine: UnityEngine.SystemInfo, read from this machine where it can be.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int graphicsMemorySize => 0;
        public static string deviceModel => "PC";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
