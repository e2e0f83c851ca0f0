namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    using System;

    /// <summary>
    ///     Object table meta information
    /// </summary>
    [Serializable]
    public class ObjectTableMetaInfo : BaseTableMetaInfo
    {
        #region CONSTRUCTOR

        /// <summary>
        ///     Initializes a new instance of the ObjectTableMetaInfo class
        /// </summary>
        internal ObjectTableMetaInfo()
        {
            // Starts at -1 so the first AssignNewUniqueID returns 0, then 1, 2 and so on.
            this.LastAssignedUniqueID = -1; // no rows, no unique ID
            // Local time from DateTime.Now, not UTC.
            this.TableCreated = DateTime.Now;
            this.TableModified = DateTime.Now;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        ///     Gets or sets a value indicating whether the table is a new table the first time
        /// </summary>
        public bool IsTableNew { get; internal set; }

        /// <summary>
        ///     Gets DateTime the table was created
        /// </summary>
        public DateTime TableCreated { get; private set; }

        /// <summary>
        ///     Gets DateTime the table was modified
        /// </summary>
        public DateTime TableModified { get; private set; }

        /// <summary>
        ///     Gets ID last assigned to a row
        /// </summary>
        public long LastAssignedUniqueID { get; private set; }

        #endregion

        #region FIELDS

        private const string PropertyVersion = "1.0";

        #endregion

        #region METHODS

        /// <summary>
        ///     Gets an ID for a new row
        /// </summary>
        /// <returns>En Id for a new row</returns>
        public long AssignNewUniqueID()
        {
            // _IDLock is static, so one lock serializes ID assignment across every
            // ObjectTableMetaInfo instance, not just this table. The increment is unchecked by
            // default, so going past long.MaxValue wraps to long.MinValue.
            lock (_IDLock)
            {
                this.LastAssignedUniqueID += 1;
                return this.LastAssignedUniqueID;
            }
        }

        #endregion

        #region LOCKS

        // Locks
        private static readonly object _IDLock = new object();

        #endregion
    }
}
