using System;

// The errors that the native engine reports by code (registered with ExceptionFactory by the ServiceInitializers).
namespace com.prilatro.gardetix.engine
{
    public class InvalidStateException : Exception
    {
        public InvalidStateException(string message, Exception cause) : base(message, cause) { }
    }

    public class RuntimeErrorException : Exception
    {
        public RuntimeErrorException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchReferenceException : ArgumentException
    {
        public NoSuchReferenceException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchEngineException : ArgumentException
    {
        public NoSuchEngineException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchObjectException : ArgumentException
    {
        public NoSuchObjectException(string message, Exception cause) : base(message, cause) { }
    }

    public class InvalidVersionException : ArgumentException
    {
        public InvalidVersionException(string message, Exception cause) : base(message, cause) { }
    }

    public class InvalidCertificateException : ArgumentException
    {
        public InvalidCertificateException(string message, Exception cause) : base(message, cause) { }
    }

    public class InvalidObjectException : ArgumentException
    {
        public InvalidObjectException(string message, Exception cause) : base(message, cause) { }
    }

    public class InvalidOptionException : ArgumentException
    {
        public InvalidOptionException(string message, Exception cause) : base(message, cause) { }
    }

    public class InvalidSizeException : ArgumentException
    {
        public InvalidSizeException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchElementException : ArgumentException
    {
        public NoSuchElementException(string message, Exception cause) : base(message, cause) { }
    }

    public class InvalidUserBufferException : ArgumentException
    {
        public InvalidUserBufferException(string message, Exception cause) : base(message, cause) { }
    }

    public class InvalidCallbackException : ArgumentException
    {
        public InvalidCallbackException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchTypeException : ArgumentException
    {
        public NoSuchTypeException(string message, Exception cause) : base(message, cause) { }
    }

    public class TypeNotConcreteException : ArgumentException
    {
        public TypeNotConcreteException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchConstructorException : ArgumentException
    {
        public NoSuchConstructorException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchInterfaceException : ArgumentException
    {
        public NoSuchInterfaceException(string message, Exception cause) : base(message, cause) { }
    }

    public class NoSuchPropertyException : ArgumentException
    {
        public NoSuchPropertyException(string message, Exception cause) : base(message, cause) { }
    }

    public class ReadOnlyPropertyException : ArgumentException
    {
        public ReadOnlyPropertyException(string message, Exception cause) : base(message, cause) { }
    }

    public class UnsupportedSerializationException : ArgumentException
    {
        public UnsupportedSerializationException(string message, Exception cause) : base(message, cause) { }
    }

    public class LimitExceededException : InvalidStateException
    {
        public LimitExceededException(string message, Exception cause) : base(message, cause) { }
    }

    public class NotCompiledException : InvalidStateException
    {
        public NotCompiledException(string message, Exception cause) : base(message, cause) { }
    }

    public class ModificationAccessDeniedException : InvalidStateException
    {
        public ModificationAccessDeniedException(string message, Exception cause) : base(message, cause) { }
    }

    public class UnmatchedInputUnitException : InvalidStateException
    {
        public UnmatchedInputUnitException(string message, Exception cause) : base(message, cause) { }
    }

    public class PrematureEndOfDataException : RuntimeErrorException
    {
        public PrematureEndOfDataException(string message, Exception cause) : base(message, cause) { }
    }

    public class InternalErrorException : RuntimeErrorException
    {
        public InternalErrorException(string message, Exception cause) : base(message, cause) { }
    }

    public class CanceledException : RuntimeErrorException
    {
        public CanceledException(string message, Exception cause) : base(message, cause) { }
    }
}
