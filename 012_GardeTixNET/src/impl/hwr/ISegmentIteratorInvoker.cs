using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ISegmentIteratorInvoker : IIteratorInvoker
    {
        // Methods
        private const int GET_INPUT_RANGE = 2;
        private const int GET_SELECTED_CANDIDATE_INDEX = 3;
        private const int GET_RESEMBLANCE_SCORE = 4;
        private const int GET_CANDIDATES = 5;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetInputRangeParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe voInputRange* range;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public

    // Constructors
        public ISegmentIteratorInvoker()
        {
        }

    }
}
