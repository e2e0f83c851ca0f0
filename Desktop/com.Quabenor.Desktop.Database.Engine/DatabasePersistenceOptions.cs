using System;

namespace com.Quabenor.Desktop.Database.Engine
{
    /// <summary>
    /// Specifies for multi-table databases how the content of that database 
    /// should be persisted in memory as well as on file.
    /// </summary>
    [Flags]
    public enum DatabasePersistenceOptions
    {
        /// <summary>
        /// Flag indicates data will not be persisted in memory or to file.
        /// </summary>
        None = 0,

        /// <summary>
        /// Flag that indicates the data is or will be persisted in memory and as XML on file.
        /// </summary>
        XML = 1,

        /// <summary>
        /// Flag that indicates the data is or will be persisted in memory and as a custom binary on file.
        /// </summary>
        Binary = 2,

        /// <summary>
        /// Flag that indicates the custom binary data should be encrypted prior to saving the file.
        /// </summary>
        Encrypt = 4,

        /// <summary>
        /// Flag that indicates the database is used as read only. Tables will not write any data to disk.
        /// </summary>
        ReadOnly = 8,

        /// <summary>
        /// Flag that indicates the custom binary data should 
        /// be additionally compressed to save disk space.
        /// </summary>
        Compress = 16,

        /// <summary>
        /// Flag that indicates that a restore to the database should always be
        /// performed in a very quick fashion. However, this flag makes no strong
        /// guarantee that in all cases data writes to disk will be completed when
        /// a loss in power occurs.
        /// </summary>
        DangerousButQuick = 32,

        /// <summary>
        /// Flag that indicates custom binary data should be saved in a format that minimizes the size of an object file.
        /// As a result of this less memory will be used, but object loading speed will be slow.
        /// This flag is not recommended for most usage scenarios.
        /// </summary>
        LowBinary = 64,

        /// <summary>
        /// Indicates that all database files should be written to a temporary location first
        /// and then moved to the real location on complete. This file is used to prevent against
        /// data loss when power is lost. This feature defaults to "on".
        /// </summary>
        BackupWrite = 128,

        /// <summary>
        /// Flags that indicate binary data should be saved with encryption and written through a temporary location first.
        /// </summary>
        Default = (Encrypt | Binary | BackupWrite),
    }
}
