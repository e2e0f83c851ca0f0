using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class IRecognitionResultInvoker
    {
        // Methods
        private const int GET_RESEMBLANCE_SCORE = 0;
        private const int GET_CANDIDATES = 1;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public

    // Constructors
        public IRecognitionResultInvoker()
        {
        }

    }
}
