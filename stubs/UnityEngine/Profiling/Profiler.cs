// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): memory figures from the .NET runtime.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemory() => System.GC.GetTotalMemory(false);
    }
}
