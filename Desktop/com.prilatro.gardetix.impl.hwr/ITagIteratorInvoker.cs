/*
 * Reads a tag iterator's type, covered input range and score through native calls. The class
 * derives from IIteratorInvoker and numbers its own methods from 2 to 4. TagIterator exposes these
 * results through its public properties.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ITagIteratorInvoker : IIteratorInvoker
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
        private const int IFACE = 405;

        public TagType GetType(EngineObject target)
        {
            GetParameters p = new GetParameters();
            // The int is cast to TagType without checking, so 5 reads as STRIKETHROUGH, and a
            // value outside 0 to 11 yields an unnamed enum value.
            return (TagType)Invocation.Int(target, IFACE, GET_TYPE, &p, sizeof(GetParameters));
        }

        public voInputRangeElement[] GetInputRange(EngineObject target)
        {
            voInputRange range = new voInputRange();
            GetInputRangeParameters p = new GetInputRangeParameters { range = &range };
            // The local range's address goes both into the struct and to Invocation.Range, which
            // returns the elements as an array.
            return Invocation.Range(target, IFACE, GET_INPUT_RANGE, &p, sizeof(GetInputRangeParameters), &range);
        }

        public float GetScore(EngineObject target)
        {
            GetParameters p = new GetParameters();
            return Invocation.Float(target, IFACE, GET_SCORE, &p, sizeof(GetParameters));
        }


    // Constructors
        public ITagIteratorInvoker()
        {
        }

    }
}
