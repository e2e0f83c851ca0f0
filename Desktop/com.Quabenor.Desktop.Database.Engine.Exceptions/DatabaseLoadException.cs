using System;

namespace com.Quabenor.Desktop.Database.Engine.Exceptions
{
    /// <summary>
    /// Thrown when a table file cannot be read or written.
    /// </summary>
    [Serializable]
    public class DatabaseLoadException : Exception
    {
        public DatabaseLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
