// Stand-in for UnityEngine.Profiling.Profiler: memory figures of this process (managed heap, committed
// memory); there is no graphics driver, so its figures are zero.
using System;

namespace UnityEngine.Profiling
{
    public static partial class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => GC.GetGCMemoryInfo().TotalCommittedBytes;
        public static long GetMonoHeapSizeLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        public static long GetAllocatedMemoryForGraphicsDriver() => 0;
        public static uint GetTempAllocatorSize() => 0;
        /// <summary>A texture's pixels at four bytes each; other objects hold no native memory here.</summary>
        public static long GetRuntimeMemorySizeLong(Object o) => o is Texture2D t ? 4L * t.width * t.height : 0;
    }
}
