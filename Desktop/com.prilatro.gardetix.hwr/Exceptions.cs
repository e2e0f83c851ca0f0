using System;
using com.prilatro.gardetix.engine;

// The errors that the native engine reports by code (registered with ExceptionFactory by the ServiceInitializers).
namespace com.prilatro.gardetix.hwr
{
    public class MissingAlphabetKnowledgeException : InvalidStateException
    {
        public MissingAlphabetKnowledgeException(string message, Exception cause) : base(message, cause) { }
    }

    public class MissingSourceException : InvalidStateException
    {
        public MissingSourceException(string message, Exception cause) : base(message, cause) { }
    }

    public class CharStrokeLimitExceededException : InvalidStateException
    {
        public CharStrokeLimitExceededException(string message, Exception cause) : base(message, cause) { }
    }

    public class IncompleteTrainingSetException : InvalidStateException
    {
        public IncompleteTrainingSetException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexSubExpImbalanceException : ArgumentException
    {
        public RegexSubExpImbalanceException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexUnmatchedOpenSetException : ArgumentException
    {
        public RegexUnmatchedOpenSetException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexUnmatchedOpenRefException : ArgumentException
    {
        public RegexUnmatchedOpenRefException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexTrailingEscapeException : ArgumentException
    {
        public RegexTrailingEscapeException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexInvalidCharacterException : ArgumentException
    {
        public RegexInvalidCharacterException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexInvalidReferenceException : ArgumentException
    {
        public RegexInvalidReferenceException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexUnmatchedCloseSetException : ArgumentException
    {
        public RegexUnmatchedCloseSetException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexUnmatchedCloseRefException : ArgumentException
    {
        public RegexUnmatchedCloseRefException(string message, Exception cause) : base(message, cause) { }
    }

    public class RegexUnescapedOperatorException : ArgumentException
    {
        public RegexUnescapedOperatorException(string message, Exception cause) : base(message, cause) { }
    }

    public class InputLimitExceededException : ArgumentException
    {
        public InputLimitExceededException(string message, Exception cause) : base(message, cause) { }
    }
}
