/*
 * RecognitionResult exposes a resemblance score and an iterator over candidates, both read through
 * one static invoker that all results share. The candidates then give labels, scores and segments
 * through CandidateIterator.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public sealed class RecognitionResult : EngineObject
    {
        private static readonly IRecognitionResultInvoker iRecognitionResultInvoker =
            new IRecognitionResultInvoker();
  
        public float ResemblanceScore
        {
            get { return iRecognitionResultInvoker.GetResemblanceScore(this); }
        }

        public CandidateIterator Candidates
        {
            get { return iRecognitionResultInvoker.GetCandidates(this); }
        }

        /// <summary>
        /// Casts the base clone back to RecognitionResult.
        /// </summary>
        public new RecognitionResult Clone() {
            return (RecognitionResult) base.Clone();
        }

        internal unsafe RecognitionResult(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
