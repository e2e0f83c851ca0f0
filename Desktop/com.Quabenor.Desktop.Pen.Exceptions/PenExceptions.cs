using System;

namespace com.Quabenor.Desktop.Pen.Exceptions
{
    public class PenIOErrorException : Exception
    {
        public PenIOErrorException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class InvalidPenStateTransitionException : InvalidOperationException
    {
        public InvalidPenStateTransitionException(String message)
            : base(message)
        {
        }
    }
}
