using System;

namespace com.Quabenor.Desktop.Database.Engine.Exceptions
{
    /// <summary>
    /// Thrown when a table is used before the database manager was created.
    /// </summary>
    [Serializable]
    public class DatabaseManagerNotInitializedException : Exception
    {
        public DatabaseManagerNotInitializedException()
            : base("The database manager has not been initialized")
        {
        }
    }
}
