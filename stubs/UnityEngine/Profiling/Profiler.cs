// Stands in for the Unity engine: UnityEngine.Profiling.Profiler, reading this process's managed heap.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint usedHeapSize => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
        public static long GetMonoHeapSizeLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static uint GetMonoHeapSize() => (uint)Math.Min(uint.MaxValue, GetMonoHeapSizeLong());
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        public static uint GetMonoUsedSize() => (uint)Math.Min(uint.MaxValue, GetMonoUsedSizeLong());
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GetTotalAllocatedMemoryLong());
        /// <summary>
        /// Reserved memory here is the process working set, not the memory the engine has reserved.
        /// </summary>
        public static long GetTotalReservedMemoryLong() => Environment.WorkingSet;
        public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, GetTotalReservedMemoryLong());
        public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0, Environment.WorkingSet - GC.GetTotalMemory(false));
        public static uint GetTotalUnusedReservedMemory() => (uint)Math.Min(uint.MaxValue, GetTotalUnusedReservedMemoryLong());
    }
}
