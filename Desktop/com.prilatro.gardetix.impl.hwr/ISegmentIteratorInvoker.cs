/*
 * Bridges segment-iterator queries to native code: the covered input range, the selected candidate
 * index, the resemblance score and the candidates. The class derives from IIteratorInvoker and
 * numbers its own methods from 2 to 5. SegmentIterator.InputRange turns the voInputRangeElement
 * array returned here into InputRangeElement objects.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ISegmentIteratorInvoker : IIteratorInvoker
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
            /// <summary>
            /// range points at a local voInputRange of the calling method, so it is valid only
            /// while that call runs.
            /// </summary>
            internal unsafe voInputRange* range;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public
        private const int IFACE = 356;

        public voInputRangeElement[] GetInputRange(EngineObject target)
        {
            voInputRange range = new voInputRange();
            GetInputRangeParameters p = new GetInputRangeParameters { range = &range };
            // The same range address goes into the struct and to Invocation.Range, which returns
            // the elements as an array.
            return Invocation.Range(target, IFACE, GET_INPUT_RANGE, &p, sizeof(GetInputRangeParameters), &range);
        }

        public uint GetSelectedCandidateIndex(EngineObject target)
        {
            GetParameters p = new GetParameters();
            // The int is cast to uint unchecked, so -1 would become 4294967295.
            return (uint)Invocation.Int(target, IFACE, GET_SELECTED_CANDIDATE_INDEX, &p, sizeof(GetParameters));
        }

        public float GetResemblanceScore(EngineObject target)
        {
            GetParameters p = new GetParameters();
            return Invocation.Float(target, IFACE, GET_RESEMBLANCE_SCORE, &p, sizeof(GetParameters));
        }

        public CandidateIterator GetCandidates(EngineObject target)
        {
            GetParameters p = new GetParameters();
            return (CandidateIterator)Invocation.Object(target, IFACE, GET_CANDIDATES, &p, sizeof(GetParameters));
        }


    // Constructors
        public ISegmentIteratorInvoker()
        {
        }

    }
}
