/*
 * Recognizer is the abstract handwriting context that runs recognition and then exposes a
 * RecognitionResult. Run, with or without a progress object, goes through one static invoker, and
 * Result goes through another. Each Reset method sends one property code for this object to
 * Library.SetProperty with a null value, putting that property back to its default.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr
{
    public abstract class Recognizer : HandwritingContext, IRunnable, IRecognitionResultProvider
    {
        private static readonly IRunnableInvoker iRunnableInvoker = new IRunnableInvoker();
        private static readonly IRecognitionResultProviderInvoker iRecognitionResultProviderInvoker = new IRecognitionResultProviderInvoker();

        /// <summary>
        /// Default number of candidates to return in the list of recognized characters.
        /// </summary>
        public const int DEFAULT_CHARACTER_LIST_SIZE = 2;
        /// <summary>
        /// Default number of candidates to return in the list of recognized words.
        /// </summary>
        public const int DEFAULT_WORD_LIST_SIZE = 2;
        /// <summary>
        /// Default number of candidates to return in the list of recognized texts.
        /// </summary>
        public const int DEFAULT_TEXT_LIST_SIZE = 2;

        /// <summary>
        /// Fetched from the invoker on every access rather than cached in a field.
        /// </summary>
        public RecognitionResult Result
        {
            get { return iRecognitionResultProviderInvoker.GetResult(this); }
        }

        public unsafe void ResetCharacterCandidateListSize()
        {
            // The three list-size resets pass 4 as the last argument, while
            // ResetDiscardCaseVariations and ResetDisableSpatialReordering pass 1.
            Library.SetProperty(Engine.NativeReference, NativeReference, 19726337, null, 4);
        }

        public unsafe void ResetWordCandidateListSize()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 19726338, null, 4);
        }

        public unsafe void ResetTextCandidateListSize()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 19726339, null, 4);
        }

        public unsafe void ResetDiscardCaseVariations()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 19726340, null, 1);
        }

        public unsafe void ResetDisableSpatialReordering()
        {
            Library.SetProperty(Engine.NativeReference, NativeReference, 19726341, null, 1);
        }

        [System.Obsolete("Obsoleted as of 4.3.4.0 - now the switch between synchronous or asynchronous recognition mode depends on the AlphabetKnowledge resource(s) being used.")]
        public unsafe void ResetRecognitionMode()
        {
            // Marked with System.Obsolete, yet it still sends its reset like the others.
            Library.SetProperty(Engine.NativeReference, NativeReference, 19726336, null, 4);
        }

        public void Run()
        {
            // Forwards to Run(Progress) with a null progress object.
            Run(null);
        }

        public void Run(Progress progress)
        {
            iRunnableInvoker.Run(this, progress);
        }

        public new Recognizer Clone() {
            return (Recognizer) base.Clone();
        }

        internal unsafe Recognizer(Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
