using System;

namespace com.Quabenor.Desktop.Database.Engine.TableManagers
{
    /// <summary>
    /// Event handler that fires whenever the database file cannot be loaded.
    /// </summary>
    /// <param name="tryReload">Ignored.</param>
    /// <param name="ignoreFailure">Whether to ignore the failure and let the client use the default values.</param>
    /// <param name="e">The exception encountered while reading the file.</param>
    public delegate void DatabaseLoadErrorEvent(ref bool tryReload, ref bool ignoreFailure, Exception e);

    /// <summary>
    /// Describes the capabilities which should be available to all TableManager classes.
    /// </summary>
    public interface ITableManager
    {
        #region Events

        /// <summary>
        /// Occurs whenever the database file cannot be loaded.
        /// </summary>
        event DatabaseLoadErrorEvent DatabaseLoadError;
        #endregion // Events
        #region Methods
        /// <summary>
        /// This is the read side of the flag changed by SetIsBackupTable, so callers expect it to
        /// return the last value set there. Nothing in this interface ties the flag to Pause,
        /// events or disk writes. Callers should not treat it as a way to stop those.
        /// </summary>
        bool IsBackupTable();
        /// <summary>
        /// This changes the value returned by IsBackupTable. Unlike Pause, it has no stated effect
        /// on event broadcasting or database writes. A caller that needs those suppressed must also
        /// call Pause(true).
        /// </summary>
        void SetIsBackupTable(bool newValue);
        
        /// <summary>
        /// Sets whether a table manager is paused from doing all event management and db writes.
        /// </summary>
        /// <param name="newValue">When true, the table manager will not broadcast events or perform
        /// any database actions if the in-memory database already has data in it.</param>
        /// <remarks>
        /// This should be used as a performance enhancer to allow writing down to disk in the child table
        /// rather than the parent for large tables, to prevent all the event handling, etc.
        /// </remarks>
        void Pause(bool newValue);

        /// <summary>
        /// Determines whether the table is currently paused or not.
        /// </summary>
        /// <returns>
        /// "true" when the table is paused and will not perform Event Notifications and Database Modifications. False otherwise.
        /// </returns>
        bool IsPaused();

        /// <summary>
        /// Provided to allow a consumer to destroy the singleton instance of a table
        /// which will release RAM.
        /// 
        /// If any instances of the same table exist, they will remain unchanged (not loaded, but remain connected)
        /// and their RAM will not be released.
        /// </summary>
        void DestroyInstance();

        /// <summary>
        /// Unloads a table from RAM, and disconnects all consumers.  If any consumers try
        /// to use the table again, they will not be connected to anything.
        /// 
        /// When you are done using the table instance which was loaded, it is recommended to call
        /// this method to release the RAM of the table from the process so that other databases 
        /// have space to load into RAM.
        /// </summary>
        void UnloadTable();

        #endregion // Methods
    }
}
