/*
 * Defines a serializable exception hierarchy in which InvalidCrcException and
 * InvalidZipFileFormatException derive from LSZipException, so catching LSZipException covers all
 * three. Each type offers the usual empty, message, message-plus-inner and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace com.Quabenor.Desktop.Utilities.Zip 
{
    [Serializable]
    public class LSZipException : Exception
    {
        public LSZipException()
        {
            
        }

        public LSZipException(string message)
            : base(message)
        {
        }

        public LSZipException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Formatter-based deserialization calls this protected constructor to rebuild the
        /// exception, which [Serializable] exception types need.
        /// </summary>
        protected LSZipException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }

    /// <summary>
    /// Adds no members; catch clauses tell it apart from its base by type alone, as with
    /// InvalidZipFileFormatException below.
    /// </summary>
    [Serializable]
    public class InvalidCrcException : LSZipException
    {
        public InvalidCrcException()
        {
            
        }

        public InvalidCrcException(string message)
            : base(message)
        {
        }

        public InvalidCrcException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        protected InvalidCrcException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }

    [Serializable]
    public class InvalidZipFileFormatException : LSZipException
    {
        public InvalidZipFileFormatException()
        {

        }

        public InvalidZipFileFormatException(string message)
            : base(message)
        {
        }

        public InvalidZipFileFormatException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        protected InvalidZipFileFormatException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
