using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ICandidateIteratorInvoker : IIteratorInvoker
    {
        // Methods
        private const int GET_LABEL = 2;
        private const int GET_NORMALIZED_RECOGNITION_SCORE = 3;
        private const int GET_SEGMENTS = 4;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetLabelParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* label;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetNormalizedRecognitionScoreSegmentsParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public

    // Constructors
        public ICandidateIteratorInvoker()
        {
        }

    }
}
