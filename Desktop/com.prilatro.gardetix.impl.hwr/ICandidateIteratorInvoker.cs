/*
 * Forwards candidate-iterator queries for a label, a normalized score and nested segments to
 * native calls. The class derives from IIteratorInvoker, and its own method indexes start at 2.
 * GetLabel(target) calls the charset overload with null and turns the returned bytes into a string
 * through Invocation.Text.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class ICandidateIteratorInvoker : IIteratorInvoker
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
        /// <summary>
        /// One parameter shape serves both the score call and the segments call. It holds only
        /// engine and target, because neither call passes anything else.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct GetNormalizedRecognitionScoreSegmentsParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }

        // Public
        private const int IFACE = 355;

        public string GetLabel(EngineObject target)
        {
            return Invocation.Text(GetLabel(target, null));
        }

        public byte[] GetLabel(EngineObject target, Charset charset)
        {
            voString str = new voString();
            // label and the last argument to Invocation.Bytes point at the same local voString, so
            // the output lands in one slot that lives only until this method returns.
            GetLabelParameters p = new GetLabelParameters { charset = Invocation.Ref(charset), label = &str };
            return Invocation.Bytes(target, IFACE, GET_LABEL, &p, sizeof(GetLabelParameters), &str);
        }

        public float GetNormalizedRecognitionScore(EngineObject target)
        {
            GetNormalizedRecognitionScoreSegmentsParameters p = new GetNormalizedRecognitionScoreSegmentsParameters();
            return Invocation.Float(target, IFACE, GET_NORMALIZED_RECOGNITION_SCORE, &p, sizeof(GetNormalizedRecognitionScoreSegmentsParameters));
        }

        public SegmentIterator GetSegments(EngineObject target)
        {
            GetNormalizedRecognitionScoreSegmentsParameters p = new GetNormalizedRecognitionScoreSegmentsParameters();
            // The object from Invocation.Object is cast directly, so an engine object of another
            // type throws InvalidCastException here.
            return (SegmentIterator)Invocation.Object(target, IFACE, GET_SEGMENTS, &p, sizeof(GetNormalizedRecognitionScoreSegmentsParameters));
        }


    // Constructors
        public ICandidateIteratorInvoker()
        {
        }

    }
}
