using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed class IDigitalInkTaggerInvoker
    {
        // Methods
        private const int GET_DETECTION_SENSITIVITY = 0;
        private const int SET_DETECTION_SENSITIVITY = 1;
        private const int GET_TAGS = 2;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetDetectionSensitivityParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal int tagType;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetTagsParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct SetDetectionSensitivityParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal int tagType;
            internal float sensitivity;
        }

        // Public

    // Constructors
        public IDigitalInkTaggerInvoker()
        {
        }

    }
}
