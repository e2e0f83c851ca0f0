/*
 * Fetches the last recognition result of a provider with one native call and casts it to
 * RecognitionResult.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class IRecognitionResultProviderInvoker
    {
        // Methods
        private const int GET_RESULT = 0;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetResultParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public
        private const int IFACE = 401;

        public RecognitionResult GetResult(EngineObject target)
        {
            GetResultParameters p = new GetResultParameters();
            // The struct has only the engine and target slots, which this method leaves at their
            // defaults. The object from Invocation.Object is cast, so an engine object of another
            // type throws InvalidCastException.
            return (RecognitionResult)Invocation.Object(target, IFACE, GET_RESULT, &p, sizeof(GetResultParameters));
        }


    // Constructors
        public IRecognitionResultProviderInvoker()
        {
        }

    }
}
