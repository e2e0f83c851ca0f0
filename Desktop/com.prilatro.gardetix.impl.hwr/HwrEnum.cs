namespace com.prilatro.gardetix.impl.hwr
{
    #region Enumeration definitions

    /// <summary>
    /// HWR specific error codes.
    /// <p>Please refer to the "Integration Technical Guide" document if you want to have the full error code interpretation including error kind and error module fields. </p>
    /// </summary>
    public enum VO_HWR_ERR
    {
        /// <summary>Error code returned by the API when trying to construct a VO_HandwritingContext without any supplied AlphabetKnowledge or Vocabulary.</summary>
        VO_MISSING_ALPHABET_KNOWLEDGE = 0x03020000,
        /// <summary>Error code returned by the API when neither AlphabetKnowledge nor IVO_SubsetKnowledge nor IVO_WordIterator has been supplied in the call asking for a recognition.</summary>
        VO_MISSING_SOURCE = 0x03020001,
        /// <summary>Error code returned by the API when the character object recognition is asked with more strokes than previously set.</summary>
        VO_CHAR_STROKE_LIMIT_EXCEEDED = 0x03020002,
        /// <summary>Error code returned by the API when the training set does not carry enough samples for all the user-defined characters.</summary>
        VO_INCOMPLETE_TRAINING_SET = 0x03020003,

        /// <summary>Error code returned by the API when parsing a Regex input for unexpected nesting of brackets.</summary>
        VO_REGEX_SUBEXP_IMBALANCE = 0x01050000,
        /// <summary>Error code returned by the API when parsing a Regex input for unmatched '[' characters.</summary>
        VO_REGEX_UNMATCHED_OPEN_SET = 0x01050001,
        /// <summary>Error code returned by the API when parsing a Regex input for unmatched '&lt;' characters.</summary>
        VO_REGEX_UNMATCHED_OPEN_REF = 0x01050002,
        /// <summary>Error code returned by the API when parsing a Regex input for a trailing '\' escape character.</summary>
        VO_REGEX_TRAILING_ESCAPE = 0x01050003,
        /// <summary>Error code returned by the API when parsing a Regex input for invalid character to escape.</summary>
        VO_REGEX_INVALID_CHARACTER = 0x01050004,
        /// <summary>Error code returned by the API when parsing a Regex input for malformed expression.</summary>
        VO_REGEX_INVALID_REFERENCE = 0x01050005,
        /// <summary>Error code returned by the API when parsing a Regex input for unmatched ']' characters.</summary>
        VO_REGEX_UNMATCHED_CLOSE_SET = 0x01050006,
        /// <summary>Error code returned by the API when parsing a Regex input for unmatched '>' characters.</summary>
        VO_REGEX_UNMATCHED_CLOSE_REF = 0x01050007,
        /// <summary>Error code returned by the API when parsing a Regex input for unescaped '|' characters.</summary>
        VO_REGEX_UNESCAPED_OPERATOR = 0x01050008,
        /// <summary>Error code returned by the API when too many elements are provided as input for the recognition.</summary>
        /// <remarks>
        /// As of today, the HWR recognizer respects explicit recognition limits.<br></br>
        /// This means that attempting to provide too many strokes or too long lexical unit inputs to the recognizer will result errors. <br></br>
        /// This allows anticipating worst cases scenarios such as freezes or memory usage exploding.<br></br>
        /// Recognition limits are currently exclusively defined inside the HWR engine and are not configurable by the user.<br></br>
        /// They could change in the future in function of the fine tuning done by the recognition experts.
        /// </remarks>
        VO_INPUT_LIMIT_EXCEEDED = 0x01050009
    }

    /// <summary>
    /// HWR specific interface IDs.
    /// </summary>
    /// <seealso cref="VO_HWR_T"/>
    public enum VO_HWR_I
    {
        /// <summary>
        /// Every value here is explicit. C# accepts two members with the same value without
        /// complaint, so a member added between two existing ones without its own number would
        /// silently share the next member's number, for example 358 if placed just after
        /// VO_ITrainer.
        /// </summary>
        VO_ILexicalUnit = 350,
        VO_ILexicon = 351,
        VO_ISubsetKnowledge = 352,
        VO_IWordIterator = 353,
        VO_IRecognitionResult = 354,
        VO_ICandidateIterator = 355,
        VO_ISegmentIterator = 356,
        /// <summary>
        /// The obsolete member keeps 357 so that number is not handed to a new interface; since the
        /// attribute carries only a message, referring to it gives a build warning, not an error.
        /// </summary>
        [System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - in favor of the GardeTix Trainer extension.")]
        VO_ITrainer = 357,
        VO_IDigitalTextMatcher = 358,
        /// <summary>
        /// Numbering jumps from 358 to 400 here, so the values do not form one contiguous range; a
        /// range test from 350 to 405 would also accept the unused 359 to 399.
        /// </summary>
        VO_IAlphabet = 400,
        VO_IRecognitionResultProvider = 401,
        VO_ITrainingResultProvider = 402,
        VO_IDigitalInkTagger = 403,
        VO_ITagList = 404,
        VO_ITagIterator = 405
    }

    /// <summary>
    /// HWR specific types.
    /// </summary>
    public enum VO_HWR_T
    {
        /// <summary>
        /// Type IDs run from 300 to 326 with no gaps and all stay below 350, where VO_HWR_I starts,
        /// so a type ID and an interface ID never share a number as long as new types stay below
        /// 350.
        /// </summary>
        VO_HandwritingContext = 300,
        VO_Recognizer = 301,
        VO_UnstructuredInputRecognizer = 302,
        VO_StructuredInputRecognizer = 303,
        /// <summary>
        /// Obsolete trainer types keep 304 and 305 so those numbers stay taken; using them gives
        /// only a build warning.
        /// </summary>
        [System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - in favor of the GardeTix Trainer extension.")]
        VO_Trainer = 304,
        [System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - in favor of the GardeTix Trainer extension.")]
        VO_WriterAdaptationTrainer = 305,
        VO_DigitalTextMatcher = 306,
        VO_Resource = 307,
        VO_AlphabetKnowledge = 308,
        VO_CursiveAlphabetKnowledge = 309,
        VO_HandPrintedAlphabetKnowledge = 310,
        VO_IsolatedAlphabetKnowledge = 311,
        VO_LinguisticKnowledge = 312,
        VO_Vocabulary = 313,
        VO_LexicalUnit = 314,
        VO_Lexicon = 315,
        VO_OutOfLexicon = 316,
        VO_Grammar = 317,
        VO_SubsetKnowledge = 318,
        VO_Archive = 319,
        VO_WordIterator = 320,
        VO_RecognitionResult = 321,
        VO_CandidateIterator = 322,
        VO_SegmentIterator = 323,
        /// <summary>
        /// There is no fixed offset between a type and its interface: VO_DigitalInkTagger is 324
        /// but VO_IDigitalInkTagger is 403, while VO_Lexicon is 315 and VO_ILexicon is 351, so each
        /// pair has to be looked up rather than computed.
        /// </summary>
        VO_DigitalInkTagger = 324,
        VO_TagList = 325,
        VO_TagIterator = 326
    }

    /// <summary>
    /// HWR specific lexicon properties definitions.
    /// </summary>
    public enum VO_LEX_PROP
    {
        /// <summary>
        /// Integer value.
        /// </summary>
        VO_WORD_COUNT = 1260 << 14,

        /// <summary>
        /// Integer value.
        /// </summary>
        VO_MAX_WORD_LENGTH = 1260 << 14 | 1
    }

    /// <summary>
    /// HWR specific resource properties definitions.
    /// </summary>
    public enum VO_RESOURCE_PROP
    {
      /// <summary>
      /// String value.
      /// </summary>
      VO_RESOURCE_NAME = 1228 << 14,

      /// <summary>
      /// String value.
      /// </summary>
      VO_RESOURCE_VERSION = 1228 << 14 | 1
    }

    /// <summary>
    /// HWR specific resource tunable properties definitions.
    /// </summary>
    public enum VO_RESOURCE_TPROP
    {
      /// <summary>
      /// Integer value.
      /// </summary>
      VO_USER_RES_LIMIT = 0,

      /// <summary>
      /// Integer value.
      /// </summary>
      VO_USER_RES_COUNT = 1
    }

    /// <summary>
    /// Enumerates the possible recognition methods.
    /// </summary>
    /// <seealso cref="VO_RECOGNIZER_PROP.VO_RECOGNITION_MODE"/>
    [System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - now the switch between synchronous or asynchronous recognition mode depends on the AlphabetKnowledge resource(s) being used.")]
    public enum VO_RECOGNITION_MODE
    {
      /// <summary>
      /// Set the mode to automatically select the appropriate mode according to the resource being used.
      /// </summary>
      VO_AUTO = 0,

      /// <summary>
      /// Set the mode to asynchronous recognition mode.
      /// </summary>
      /// <seealso cref="VO_RECOGNIZER_PROP.VO_RECOGNITION_MODE"/>
      VO_ASYNCHRONOUS = 1,

      /// <summary>
      /// Set the mode to synchronous recognition mode.
      /// </summary>
      /// <seealso cref="VO_RECOGNIZER_PROP.VO_RECOGNITION_MODE"/>
      VO_SYNCHRONOUS = 2
    }

    /// <summary>
    /// List of possible speed/quality compromises for performing the Handwriting recognition.
    /// </summary>
    public enum VO_SPEED_QUALITY_COMPROMISE
    {
      /// <summary>
      /// Maximum speed.
      /// </summary>
      VO_MAXIMIZE_SPEED = 0,

      /// <summary>
      /// Maximum quality.
      /// </summary>
      VO_MAXIMIZE_QUALITY = 0xFF
    }

    /// <summary>
    /// Kinds of tags that can be attached to digital ink.
    /// </summary>
    public enum VO_TAG_TYPE
    {
        /// <summary>
        /// Zero is VO_TAG_TEXT_LINE, so a default or zero-initialized VO_TAG_TYPE reads as a text
        /// line tag rather than as no tag.
        /// </summary>
        VO_TAG_TEXT_LINE = 0,
        VO_TAG_TEXT_BLOCK = 1,
        VO_TAG_CORRECTION_BLOCK = 2,
        VO_TAG_ERASURE = 3,
        VO_TAG_ERASED_TEXT = 4,
        VO_TAG_STRIKETHROUGH = 5,
        VO_TAG_DOUBLE_STRIKETHROUGH = 6,
        VO_TAG_CROSS_OUT = 7,
        VO_TAG_SCRATCH_OUT = 8,
        VO_TAG_INSERTED_TEXT = 9,
        VO_TAG_MISSING_PEN_LIFT = 10,
        VO_TAG_EMPHASIZED_CHARACTER = 11
    }

    /// <summary>
    /// HWR specific unstructured input recognizer properties definitions.
    /// </summary>
    public enum VO_UNSTRUCTUREDINPUTRECOGNIZER_PROP
    {
        /// <summary>
        /// Boolean value that permits to toggle the handwriting input handling as a single line vs. multiple lines. If set to true, unstructured handwriting recognition concentrates on the first handwriting text line only. This allows optimizing recognition time without needing a layout analysis before.
        /// </summary>
        VO_DISABLE_MULTIPLE_LINES = 1208 << 14
    }

    /// <summary>
    /// HWR specific recognizer properties definitions.
    /// </summary>
    public enum VO_RECOGNIZER_PROP
    {
      /// <summary>
      /// This ID is obsolete and has no influence on the recognition mode used.
      /// </summary>
      /// <seealso cref="VO_RECOGNITION_MODE"/>
      [System.ObsoleteAttribute("Obsoleted as of 4.3.4.0, - now the switch between synchronous or asynchronous recognition mode depends on the AlphabetKnowledge resource(s) being used.")]
      VO_RECOGNITION_MODE = 1204 << 14,

      /// <summary>
      /// Integer value.
      /// </summary>
      VO_CHAR_CANDIDATE_LIST_SIZE = 1204 << 14 | 1,

      /// <summary>
      /// Integer value.
      /// </summary>
      VO_WORD_CANDIDATE_LIST_SIZE = 1204 << 14 | 2,

      /// <summary>
      /// Integer value.
      /// </summary>
      VO_TEXT_CANDIDATE_LIST_SIZE = 1204 << 14 | 3,

      /// <seealso cref="VO_VOCABULARY_PROP.VO_DISABLE_CASING_RULES"/>
      VO_DISCARD_CASE_VARIATIONS = 1204 << 14 | 4,

      /// <summary>
      /// Boolean value. It disables the story line reordering algorithm which is to find a proper visual reading order in different layout.
      /// </summary>
      /// <seealso cref="VO_UNSTRUCTUREDINPUTRECOGNIZER_PROP.VO_DISABLE_MULTIPLE_LINES"/>
      VO_DISABLE_SPATIAL_REORDERING = 1204 << 14 | 5
    }

    /// <summary>
    /// HWR specific vocabulary properties definitions.
    /// </summary>
    public enum VO_VOCABULARY_PROP
    {
      /// <summary>
      /// Double Float value. Higher contribution of vocabulary probabilities in the overall probability estimate, with respect to character probabilities.
      /// </summary>
      VO_FREQUENCY_SCALE = 1252 << 14,

      /// <summary>
      /// Integer value. The number of recognition paths to reserve for the specified vocabulary.
      /// This property can be used to prevent saturation of the path list when using multiple vocabularies.
      /// </summary>
      VO_RESERVED_RECOGNITION_PATHS = 1252 << 14 | 1,

      /// <summary>
      /// Boolean value. It suppresses the standard casing rules.
      /// </summary>
      /// <seealso cref="VO_RECOGNIZER_PROP.VO_DISCARD_CASE_VARIATIONS"/>
      VO_DISABLE_CASING_RULES = 1252 << 14 | 2,

      /// <summary>
      /// Integer value. Define a threshold that triggers the pruning of the minor recognition paths.
      /// 0 means the pruning will never happen.
      /// </summary>
      VO_RECOGNITION_PATH_LIMIT = 1252 << 14 | 3
    }

    #endregion
}
