namespace com.Quabenor.Desktop.Database.Engine.DataWriters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters;
    using System.Runtime.Serialization.Formatters.Binary;
    using com.Quabenor.Common.Debugging.Logging;
    using com.Quabenor.Desktop.Database.Engine.Exceptions;
    using com.Quabenor.Desktop.Database.Engine.Models;

    /// <summary>
    ///     Performs binary data read and write reading for a database
    /// </summary>
    internal class BinaryDataReaderWriter : IDataReaderWriter
    {
        #region Constructors

        public BinaryDataReaderWriter(bool encryptData, bool readOnly, bool compressData, bool backupWrite)
        {
            EncryptData = encryptData;
            ReadOnly = readOnly;
            CompressData = compressData;
            BackupWrite = backupWrite;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets a value indicating whether this database is read only. If so, no write operations will work
        /// </summary>
        public bool ReadOnly { get; protected set; }

        /// <summary>
        ///     Set to true to encrypt data after load/read
        /// </summary>
        public bool EncryptData { get; set; }

        /// <summary>
        ///     Set to true to compress data on save and decompress on load
        /// </summary>
        public bool CompressData { get; set; }

        /// <summary>
        ///     True to backup the table before doing a write operation (default false)
        /// </summary>
        public bool BackupWrite { get; set; }

        #endregion

        #region Methods

        /// <summary>
        ///     Writes the ModelObject (TableExtensionWrapper) to a file using Binary serialization. The ModelObject should be
        ///     serializable as BinaryFormatter is used.
        /// </summary>
        /// <typeparam name="ModelType">ModelType to write</typeparam>
        /// <param name="model">Object to write to disk</param>
        public void WriteData<ModelType>(ModelType model) where ModelType : IBaseFileModel
        {
            if (ReadOnly)
            {
                throw new NotSupportedException("Cannot write data on a readonly database");
            }

            var serializationFormat = new BinaryFormatter();
            serializationFormat.AssemblyFormat = FormatterAssemblyStyle.Simple;

            using (var file = new FileStream(model.ModelFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Stream storageStream = !CompressData ? (Stream)file : new GZipStream(file, CompressionMode.Compress);
                try
                {
                    serializationFormat.Serialize(storageStream, model);
                }
                catch (SerializationException exc)
                {
                    Logger.LogCategory(
                        "!!! DATABASE SAVE ERROR:" + exc.Message,
                        "BINARYREADERWRITER");
                    throw new DatabaseLoadException("Problem saving table '" + model.ModelFullPath + "'", exc);
                }
                finally
                {
                    storageStream.Close();
                    if (CompressData)
                    {
                        storageStream.Dispose();
                    }
                }
            }
        }

        /// <summary>
        ///     Reads/deserializes a MoveObject object from the file system, populating the table
        /// </summary>
        /// <typeparam name="ReadType">IModel object to read</typeparam>
        /// <param name="model">Object to read and populate</param>
        public void ReadData<ReadType>(ref ReadType model) where ReadType : IBaseFileModel
        {
            var serializationFormat = new BinaryFormatter();
            serializationFormat.AssemblyFormat = FormatterAssemblyStyle.Simple;
            serializationFormat.Binder = new VersionBinder();

            using (var file = new FileStream(model.ModelFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Stream storageStream = !CompressData
                                           ? (Stream)file
                                           : new GZipStream(file, CompressionMode.Decompress);
                try
                {
                    model = (ReadType)serializationFormat.Deserialize(storageStream);
                }
                catch (SerializationException exc)
                {
                    Logger.LogCategory(
                        "!!! DATABASE LOAD ERROR:" + exc.Message,
                        "BINARYREADERWRITER");
                    throw new DatabaseLoadException("Problem loading table '" + model.ModelFullPath + "'", exc);
                }
                finally
                {
                    storageStream.Close();
                    if (CompressData)
                    {
                        storageStream.Dispose();
                    }
                }
            }
        }

        /// <summary>
        ///     Reads the data async.
        /// </summary>
        /// <typeparam name="ReadType">The ReadType to read</typeparam>
        /// <param name="rowsToPopulate">The dictionary to add rows to</param>
        /// <param name="sourceRows">The source rows.</param>
        /// <exception cref="System.NotSupportedException">Always; asynchronous reads are not supported</exception>
        public void ReadDataAsync<ReadType>(
            Dictionary<long, ReadType> rowsToPopulate,
            IDictionary<long, ReadType> sourceRows)
            where ReadType : BaseObjectAndFileModel, IModel, new()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
