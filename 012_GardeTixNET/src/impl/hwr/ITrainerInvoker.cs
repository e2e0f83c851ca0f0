using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class ITrainerInvoker
    {
        // Methods
        private const int RECORD_SAMPLE = 0;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct RecordSampleParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal unsafe void* charset;
            internal unsafe voString* label;
        }

        // Public

    // Constructors
        public ITrainerInvoker()
        {
        }

    }
}
