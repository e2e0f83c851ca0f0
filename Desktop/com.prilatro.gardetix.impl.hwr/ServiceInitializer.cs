/*
 * Binds handwriting engine object types and exception types to numeric codes in the engine's
 * factories. All registration happens in the static constructor. The runtime runs a static
 * constructor once, before the first access to any static member, so calling the empty Initialize
 * method is enough to trigger it. The private constructor keeps the class from being instantiated.
 */
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr
{
    /// <summary>
    /// Default initializer.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
    public sealed class ServiceInitializer
    {
        /// <summary>
        /// Initializes this service.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// This runs once per application domain, before Initialize or any other static member is
        /// first used. If a Register call throws, later uses of the type fail with
        /// TypeInitializationException.
        /// </summary>
        static ServiceInitializer()
        {
            // Object codes run from 300 to 326. Base types such as Recognizer and the abstract
            // Trainer are registered alongside their concrete subclasses.
            EngineObjectFactory.Register(300, typeof(com.prilatro.gardetix.hwr.HandwritingContext));
            EngineObjectFactory.Register(301, typeof(com.prilatro.gardetix.hwr.Recognizer));
            // These codes match the Create methods: UnstructuredInputRecognizer.Create passes 302
            // to Library.CreateObject, StructuredInputRecognizer 303, WriterAdaptationTrainer 305
            // and SubsetKnowledge 318. A code changed here must be changed there as well.
            EngineObjectFactory.Register(302, typeof(com.prilatro.gardetix.hwr.UnstructuredInputRecognizer));
            EngineObjectFactory.Register(303, typeof(com.prilatro.gardetix.hwr.StructuredInputRecognizer));
            EngineObjectFactory.Register(304, typeof(com.prilatro.gardetix.hwr.Trainer));
            EngineObjectFactory.Register(305, typeof(com.prilatro.gardetix.hwr.WriterAdaptationTrainer));
            EngineObjectFactory.Register(306, typeof(com.prilatro.gardetix.hwr.DigitalTextMatcher));
            EngineObjectFactory.Register(307, typeof(com.prilatro.gardetix.hwr.Resource));
            EngineObjectFactory.Register(308, typeof(com.prilatro.gardetix.hwr.AlphabetKnowledge));
            EngineObjectFactory.Register(309, typeof(com.prilatro.gardetix.hwr.CursiveAlphabetKnowledge));
            EngineObjectFactory.Register(310, typeof(com.prilatro.gardetix.hwr.HandPrintedAlphabetKnowledge));
            EngineObjectFactory.Register(311, typeof(com.prilatro.gardetix.hwr.IsolatedAlphabetKnowledge));
            EngineObjectFactory.Register(312, typeof(com.prilatro.gardetix.hwr.LinguisticKnowledge));
            // No type is registered under 313; the sequence jumps from 312 to 314.
            EngineObjectFactory.Register(314, typeof(com.prilatro.gardetix.hwr.LexicalUnit));
            EngineObjectFactory.Register(315, typeof(com.prilatro.gardetix.hwr.Lexicon));
            EngineObjectFactory.Register(316, typeof(com.prilatro.gardetix.hwr.OutOfLexicon));
            EngineObjectFactory.Register(317, typeof(com.prilatro.gardetix.hwr.Grammar));
            EngineObjectFactory.Register(318, typeof(com.prilatro.gardetix.hwr.SubsetKnowledge));
            EngineObjectFactory.Register(319, typeof(com.prilatro.gardetix.hwr.Archive));
            // Several of these are the types that the invokers cast Invocation.Object results to,
            // for example WordIterator in ILexiconInvoker.GetWords and SegmentIterator in
            // ICandidateIteratorInvoker.GetSegments.
            EngineObjectFactory.Register(320, typeof(com.prilatro.gardetix.hwr.WordIterator));
            EngineObjectFactory.Register(321, typeof(com.prilatro.gardetix.hwr.RecognitionResult));
            EngineObjectFactory.Register(322, typeof(com.prilatro.gardetix.hwr.CandidateIterator));
            EngineObjectFactory.Register(323, typeof(com.prilatro.gardetix.hwr.SegmentIterator));
            EngineObjectFactory.Register(324, typeof(com.prilatro.gardetix.hwr.DigitalInkTagger));
            EngineObjectFactory.Register(325, typeof(com.prilatro.gardetix.hwr.TagList));
            EngineObjectFactory.Register(326, typeof(com.prilatro.gardetix.hwr.TagIterator));
            // Each exception registration pairs a code with a type in ExceptionFactory. These four
            // codes run consecutively from 50462720 and cover the exceptions listed in the Trainer
            // and SubsetKnowledge docs.
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(50462720, typeof(com.prilatro.gardetix.hwr.MissingAlphabetKnowledgeException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(50462721, typeof(com.prilatro.gardetix.hwr.MissingSourceException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(50462722, typeof(com.prilatro.gardetix.hwr.CharStrokeLimitExceededException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(50462723, typeof(com.prilatro.gardetix.hwr.IncompleteTrainingSetException));
            // The next ten codes run consecutively from 17104896 to 17104905: nine regex
            // exceptions, then InputLimitExceededException.
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104896, typeof(com.prilatro.gardetix.hwr.RegexSubExpImbalanceException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104897, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedOpenSetException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104898, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedOpenRefException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104899, typeof(com.prilatro.gardetix.hwr.RegexTrailingEscapeException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104900, typeof(com.prilatro.gardetix.hwr.RegexInvalidCharacterException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104901, typeof(com.prilatro.gardetix.hwr.RegexInvalidReferenceException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104902, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedCloseSetException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104903, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedCloseRefException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104904, typeof(com.prilatro.gardetix.hwr.RegexUnescapedOperatorException));
            com.prilatro.gardetix.impl.engine.ExceptionFactory.Register(17104905, typeof(com.prilatro.gardetix.hwr.InputLimitExceededException));
        }

        /// <summary>
        /// Initializes this.
        /// </summary>
        private ServiceInitializer()
        {
        }

    }
}
