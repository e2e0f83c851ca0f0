using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ITagIteratorInvoker : IIteratorInvoker
    {
        // Methods
        private const int GET_TYPE = 2;
        private const int GET_INPUT_RANGE = 3;
        private const int GET_SCORE = 4;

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
        public ITagIteratorInvoker()
        {
        }

    }
}
