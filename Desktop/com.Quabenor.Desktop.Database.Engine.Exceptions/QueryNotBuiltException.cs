using System;

namespace com.Quabenor.Desktop.Database.Engine.Exceptions
{
    /// <summary>
    /// Thrown when a query is run before it was built.
    /// </summary>
    [Serializable]
    public class QueryNotBuiltException : Exception
    {
        public QueryNotBuiltException()
            : base("The query has not been built")
        {
        }
    }
}
