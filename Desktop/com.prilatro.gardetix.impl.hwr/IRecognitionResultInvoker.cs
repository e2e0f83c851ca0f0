/*
 * Reads a recognition result's resemblance score and its CandidateIterator through two native
 * calls. Both calls share one parameter struct that holds only the engine and target slots.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class IRecognitionResultInvoker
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
        private const int IFACE = 354;

        public float GetResemblanceScore(EngineObject target)
        {
            GetParameters p = new GetParameters();
            return Invocation.Float(target, IFACE, GET_RESEMBLANCE_SCORE, &p, sizeof(GetParameters));
        }

        public CandidateIterator GetCandidates(EngineObject target)
        {
            GetParameters p = new GetParameters();
            // Each call builds its own zeroed struct on the stack. The result is cast to
            // CandidateIterator, the same type ISegmentIteratorInvoker.GetCandidates returns.
            return (CandidateIterator)Invocation.Object(target, IFACE, GET_CANDIDATES, &p, sizeof(GetParameters));
        }


    // Constructors
        public IRecognitionResultInvoker()
        {
        }

    }
}
