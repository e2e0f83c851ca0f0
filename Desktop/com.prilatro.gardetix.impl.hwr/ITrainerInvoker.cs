/*
 * Records one labeled sample on a native trainer. The string overload converts the label with
 * Invocation.Text and passes a null charset to the byte overload.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ITrainerInvoker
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
        private const int IFACE = 357;

        public void RecordSample(EngineObject target, string label)
        {
            RecordSample(target, null, Invocation.Text(label));
        }

        public void RecordSample(EngineObject target, Charset charset, byte[] label)
        {
            // The label array is pinned so that its address in the voString stays valid during the
            // call. An empty label gives a null pointer with byteCount 0, and a null one throws at
            // label.Length.
            fixed (byte* bytes = label)
            {
                voString str = new voString { bytes = bytes, byteCount = label.Length };
                RecordSampleParameters p = new RecordSampleParameters { charset = Invocation.Ref(charset), label = &str };
                Invocation.Void(target, IFACE, RECORD_SAMPLE, &p, sizeof(RecordSampleParameters));
            }
        }


    // Constructors
        public ITrainerInvoker()
        {
        }

    }
}
