namespace com.Quabenor.Desktop.Database.Engine.DataWriters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using com.Quabenor.Desktop.Database.Engine.Models;

    /// <summary>
    ///     Performs XML read and writes for the database
    /// </summary>
    internal class XMLDataReaderWriter : IDataReaderWriter
    {
        #region Properties

        /// <summary>
        ///     Set to true to compress data on save and decompress on load
        /// </summary>
        public bool CompressData { get; set; }

        /// <summary>
        ///     Set to true to encrypt data after load/read
        /// </summary>
        public bool EncryptData { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this database is read only. If so, no write operations will work
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        ///     True to backup the table before doing a write operation (default false)
        /// </summary>
        public bool BackupWrite { get; set; }

        #endregion

        #region Methods

        /// <summary>
        ///     Writes the ModelObject (TableExtensionWrapper) to a file using XML serialization. The ModelObject should be
        ///     serializable.
        /// </summary>
        /// <typeparam name="ModelType">Model type</typeparam>
        /// <param name="model">Object to write to disk</param>
        public void WriteData<ModelType>(ModelType model) where ModelType : IBaseFileModel
        {
            if (ReadOnly)
            {
                throw new NotSupportedException("Cannot write data on a readonly database");
            }

            // The serializer is built from the runtime type, so a derived model writes its own
            // public members. XmlSerializer ignores [NonSerialized], and ModelFullPath is a public
            // read/write property, so the path is written to the XML.
            XmlSerializer x = new XmlSerializer(model.GetType());
            // FileMode.Create replaces any existing file at this path, and other handles may only
            // read it while the write is in progress.
            using (FileStream fs = new FileStream(model.ModelFullPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                x.Serialize(fs, model);
                fs.Flush();
                fs.Close();
            }
        }

        /// <summary>
        ///     Reads/deserializes a MoveObject object from the file system, populating the table
        /// </summary>
        /// <typeparam name="ReadType">IModel type to read</typeparam>
        /// <param name="model">Object to read and populate</param>
        public void ReadData<ReadType>(ref ReadType model) where ReadType : IBaseFileModel
        {
            // model must be a non-null instance of the type stored in the file. Its runtime type
            // picks the serializer, and its path picks the file.
            XmlSerializer x = new XmlSerializer(model.GetType());
            using (FileStream fs = new FileStream(model.ModelFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Replaces the caller's reference with the deserialized object. A type mismatch
                // throws InvalidOperationException from XmlSerializer, or InvalidCastException
                // from the cast.
                model = (ReadType)x.Deserialize(fs);
                fs.Flush();
                fs.Close();
            }
        }

        /// <summary>
        ///     Reads the data async.
        /// </summary>
        /// <typeparam name="ReadType">The model type to read</typeparam>
        /// <param name="rowsToPopulate">The rows to populate.</param>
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

        #region Construction

        /// <summary>
        ///     Initializes a new instance of the XMLDataReaderWriter class
        /// </summary>
        /// <param name="encryptData">Whether to apply encryption to written data</param>
        /// <param name="readOnly">Whether the database allows writing to it</param>
        /// <param name="compressData">Whether to compress data on write</param>
        /// <param name="backupWrite">if set to <c>true</c> [backup write].</param>
        public XMLDataReaderWriter(bool encryptData, bool readOnly, bool compressData, bool backupWrite)
        {
            // Unlike the binary writer, this class never reads CompressData or EncryptData, so XML
            // files are always plain text.
            this.EncryptData = encryptData;
            this.ReadOnly = readOnly;
            this.CompressData = compressData;
            this.BackupWrite = backupWrite;
        }

        #endregion
    }
}
