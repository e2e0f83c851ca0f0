/*
 * Four uint counters, so each one is limited to the range 0 through 4294967295.
 */
namespace com.prilatro.gardetix.impl.engine
{
    public struct voMemoryStatistics
    {
        public uint currentMemoryUsage;
        public uint maximumMemoryUsage;
        public uint currentAllocationCount;
        public uint totalAllocationCount;
    }
}
