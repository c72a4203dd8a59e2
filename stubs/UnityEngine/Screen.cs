// Stand-in of the Unity engine (UnityEngine.Screen, SystemInfo, Profiler): written for this project's headless build, not the engine itself.
// No display: the screen is a 1280x720 window whose values are kept; system and memory values come from .NET.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int s_iWidth = 1280;
        static int s_iHeight = 720;

        public static int width { get { return s_iWidth; } }
        public static int height { get { return s_iHeight; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class Profiler
    {
        static long Heap() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
        // Only the data kept here counts: a text asset's bytes, a texture's pixels (4 bytes each).
        public static int GetRuntimeMemorySize(Object o)
        {
            if (o is TextAsset) return ((TextAsset)o).bytes.Length;
            if (o is Texture) return ((Texture)o).width * ((Texture)o).height * 4;
            return 0;
        }
        public static uint GetMonoUsedSize() { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); }
        public static uint GetMonoHeapSize() { return (uint)Math.Min(Math.Max(Heap(), GC.GetTotalMemory(false)), uint.MaxValue); }
        public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(Environment.WorkingSet, uint.MaxValue); }
        public static uint GetTotalUnusedReservedMemory()
        {
            return (uint)Math.Max(0L, Math.Min(Environment.WorkingSet - GC.GetTotalMemory(false), uint.MaxValue));
        }
    }
}
