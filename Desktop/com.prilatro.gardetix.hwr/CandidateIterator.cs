/*
 * CandidateIterator walks recognition candidates and exposes, for the current one, its label (as a
 * string or as bytes in a given charset), its normalized score and an iterator over its segments.
 * Every member forwards this iterator to one static invoker that all instances share.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public class CandidateIterator : Iterator
    {
        private static readonly ICandidateIteratorInvoker iCandidateIteratorInvoker = new ICandidateIteratorInvoker();

        public string GetLabel()
        {
            return iCandidateIteratorInvoker.GetLabel(this);
        }

        public byte[] GetLabel(Charset charset)
        {
            return iCandidateIteratorInvoker.GetLabel(this, charset);
        }

        public float NormalizedRecognitionScore
        {
            get { return iCandidateIteratorInvoker.GetNormalizedRecognitionScore(this); }
        }

        public SegmentIterator Segments
        {
            get { return iCandidateIteratorInvoker.GetSegments(this); }
        }

        /// <summary>
        /// Casts the base clone back to CandidateIterator.
        /// </summary>
        public new CandidateIterator Clone() {
            return (CandidateIterator) base.Clone();
        }

        internal unsafe CandidateIterator(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
