using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using com.Quabenor.Desktop.Database.Engine.Exceptions;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Common.Controls.Threads;
using System.Threading;
using System.Reflection;

namespace com.Quabenor.Desktop.Database.Engine.DataWriters
{
    /// <summary>
    /// Binary serialization implementation which reads files on multiple threads
    /// </summary>
    internal class AsyncBinaryDataReaderWriter : MultiThreadFileReader, IDataReaderWriter
    {
        private static Object _backupLock = new object();

        public const String TemporaryDatabaseExtension = ".tmp";

        /// <summary>
        /// Gets a value indicating whether [low binary].
        /// </summary>
        /// <value><c>true</c> if [low binary]; otherwise, <c>false</c>.</value>
        public Boolean LowBinary { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="AsyncBinaryDataReaderWriter"/> is readonly.
        /// </summary>
        /// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
        public Boolean ReadOnly { get; protected set; }

        public Boolean EncryptData { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [compress data].
        /// </summary>
        /// <value><c>true</c> if [compress data]; otherwise, <c>false</c>.</value>
        public Boolean CompressData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [safe write].
        /// </summary>
        /// <value><c>true</c> if [safe write]; otherwise, <c>false</c>.</value>
        public Boolean BackupWrite { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncBinaryDataReaderWriter"/> class.
        /// </summary>
        /// <param name="encryptData">if set to <c>true</c> [encrypt data].</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        /// <param name="compressData">if set to <c>true</c> [compress data].</param>
        /// <param name="lowBinary">if set to <c>true</c> [low binary].</param>
        /// <param name="backupWrite">if set to <c>true</c> [backup write].</param>
        internal AsyncBinaryDataReaderWriter(Boolean encryptData, Boolean readOnly, Boolean compressData, Boolean lowBinary, Boolean backupWrite)
            : base(20)
        {
            EncryptData = encryptData;
            ReadOnly = readOnly;
            CompressData = compressData;
            LowBinary = lowBinary;
            BackupWrite = backupWrite;
        }


        BinaryFormatter _serializer;
        private BinaryFormatter SetupWriter()
        {
            if (_serializer == null)
            {
                if (LowBinary == false)
                {
                    _serializer = new BinaryFormatter();
                    _serializer.TypeFormat = FormatterTypeStyle.TypesAlways;
                    _serializer.FilterLevel = TypeFilterLevel.Low;
                    _serializer.Binder = new VersionBinder();
                }
                else
                {
                    _serializer = new BinaryFormatter();
                    _serializer.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
                    _serializer.FilterLevel = TypeFilterLevel.Low;
                    _serializer.AssemblyFormat = FormatterAssemblyStyle.Simple;
                    _serializer.Binder = new VersionBinder();
                }
            }
            return _serializer;
        }

        private static void FileDeleteWithRetries(String fileName, int numRetries, int intervalSleep)
        {
            for (int retryCount = 0; retryCount < (numRetries - 1); retryCount++)
            {
                try
                {
                    File.Delete(fileName);
                    //Success, return
                    return;
                }
                catch (IOException ioEx)
                {
                    Logger.LogCategory("IOException deleting file: " + fileName + ", retrying", "FileDeleteWithRetries");
                    //If we catch this try again
                }
                Thread.Sleep(intervalSleep);
            }
            //Finally try one more time, allowing exception to be thrown if its still failing
            File.Delete(fileName);
        }

        private static String DeleteBackupFile(String dbFile)
        {
            String temporaryName = dbFile + TemporaryDatabaseExtension;
            //Clear the backup
            if (File.Exists(temporaryName))
            {
                Logger.LogCategory("Backup DB already exists, removing ready for new one", "ASYNCWRITE");
                FileDeleteWithRetries(temporaryName, 10, 100);
            }
            return temporaryName;
        }

        private static void ReplaceDBWithBackupFile(String dbFile)
        {
            //If both exist it means we haven't moved the old one correctly yet
            if (File.Exists(dbFile) && File.Exists(dbFile + TemporaryDatabaseExtension))
            {
                FileDeleteWithRetries(dbFile, 10, 100);
            }
            try
            {
                if (File.Exists(dbFile + TemporaryDatabaseExtension))
                {
                    File.Move(dbFile + TemporaryDatabaseExtension, dbFile);
                }
            }
            catch (Exception moveEx)
            {
                //Cant move it, so we have to copy, then remove
                if (File.Exists(dbFile + TemporaryDatabaseExtension))
                {
                    File.Copy(dbFile + TemporaryDatabaseExtension, dbFile, true);
                    FileDeleteWithRetries(dbFile + TemporaryDatabaseExtension, 10, 100);
                }
            }
        }

        private static Boolean UseBackupFile(String dbFile)
        {

            if (File.Exists(dbFile + TemporaryDatabaseExtension))
            {
                if (File.Exists(dbFile))
                {
                    FileDeleteWithRetries(dbFile, 10, 100);
                }
                File.Move(dbFile + TemporaryDatabaseExtension, dbFile);
                Logger.LogCategory("!!! Found Backup Database, Retrying using the Backup", "ASYNCBINARYREADERWRITER");
                return true;
            }
            return false;
        }

        private static void CheckIfMissingFile(String dbFile)
        {
            //If the database isn't found, we may have just renamed it properly but for some reason (probably a read at the same time as write)
            //the read failed
            if (!File.Exists(dbFile) && File.Exists(dbFile + TemporaryDatabaseExtension))
            {
                Logger.LogCategory("Database not found., but backup exists, moving", "ASYNCREAD");
                File.Move(dbFile + TemporaryDatabaseExtension, dbFile);
            }
        }

        #region IDataReaderWriter Members

        /// <summary>
        /// Writes the data to the storage
        /// </summary>
        /// <typeparam name="ModelType">The type of the model type.</typeparam>
        /// <param name="model">The model.</param>
        public void WriteData<ModelType>(ModelType model) where ModelType : IBaseFileModel
        {
            if (ReadOnly)
            {
                throw new NotSupportedException("Cannot write data on a readonly database");
            }

            BinaryFormatter serializer = SetupWriter();
            String writeFileName = model.ModelFullPath;
            FileStream openedWriter;
            if (BackupWrite)
            {
                //Make the backup aquire a lock so it needs to wait for the original to finish
                Monitor.Enter(_backupLock);
            }
            try
            {
                if (BackupWrite)
                {
                    writeFileName = DeleteBackupFile(model.ModelFullPath);
                }
                openedWriter = new FileStream(writeFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            }
            catch
            {
                if (BackupWrite)
                {
                    Monitor.Exit(_backupLock);
                }
                throw;
            }

            using (FileStream writer = openedWriter)
            {

                Stream streamToUse;
                if (CompressData == false)
                {
                    streamToUse = writer;
                }
                else
                {
                    streamToUse = new GZipStream(writer, CompressionMode.Compress);
                }

                try
                {
                    serializer.Serialize(streamToUse, model);
                    streamToUse.Flush();
                    streamToUse.Close();
                    if (CompressData)
                    {
                        streamToUse.Dispose();
                    }
                    if (BackupWrite)
                    {
                        ReplaceDBWithBackupFile(model.ModelFullPath);
                    }
                }
                catch (SerializationException serializationException)
                {
                    Logger.LogCategory("!!! DATABASE SAVE ERROR:" + serializationException.Message, "ASYNCBINARYREADERWRITER");
                    throw new DatabaseLoadException("Problem saving table '" + model.ModelFullPath + "'", serializationException);
                }
                finally
                {
                    //Make sure we close it on the way out at the end
                    streamToUse.Close();
                    if (CompressData)
                    {
                        streamToUse.Dispose();
                    }
                    if (BackupWrite)
                    {
                        Monitor.Exit(_backupLock);
                    }
                }
            }

        }

        /// <summary>
        /// Reads and popualtes data from storage into the model
        /// </summary>
        /// <typeparam name="ReadType">The type of the read type.</typeparam>
        /// <param name="model">The model.</param>
        public void ReadData<ReadType>(ref ReadType model) where ReadType : IBaseFileModel
        {
            BinaryFormatter serializer = SetupWriter();
            if (BackupWrite)
            {
                CheckIfMissingFile(model.ModelFullPath);
            }

            Boolean loadAgain = true;
            while (loadAgain)
            {
                using (FileStream reader = new FileStream(model.ModelFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {

                    Stream streamToUse;
                    if (CompressData == false)
                    {
                        streamToUse = reader;
                    }
                    else
                    {
                        streamToUse = new GZipStream(reader, CompressionMode.Decompress);
                    }

                    try
                    {
                        model = (ReadType)serializer.UnsafeDeserialize(streamToUse, null);
                        //Everything went OK, make sure this doesnt repeat
                        loadAgain = false;

                    }
                    catch (ArgumentException argX)
                    {
                        Logger.LogCategory("!!! DATABASE LOAD ERROR:" + argX.Message, "ASYNCBINARYREADERWRITER");
                        throw new DatabaseLoadException("Problem loading table '" + model.ModelFullPath + "'", argX);
                    }
                    catch (SerializationException serializationException)
                    {
                        //Bad things happened, try using the backup file if we have one
                        streamToUse.Close();
                        if (CompressData)
                        {
                            streamToUse.Dispose();
                        }
                        Logger.LogCategory("!!! DATABASE LOAD ERROR:" + serializationException.Message, "ASYNCBINARYREADERWRITER");
                        if (BackupWrite)
                        {
                            Boolean usebackUp = UseBackupFile(model.ModelFullPath);
                            if (usebackUp)
                            {
                                loadAgain = true;
                            }
                            else
                            {
                                throw new DatabaseLoadException("Problem loading table '" + model.ModelFullPath + "'", serializationException);
                            }
                        }
                        else
                        {
                            throw new DatabaseLoadException("Problem loading table '" + model.ModelFullPath + "'", serializationException);
                        }
                    }
                    finally
                    {
                        streamToUse.Close();
                        if (CompressData)
                        {
                            streamToUse.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the data in an async way
        /// </summary>
        /// <typeparam name="ReadType">The type of the read type.</typeparam>
        /// <param name="rowsToPopulate">The rows to populate.</param>
        /// <param name="sourceRows">The source rows.</param>
        public void ReadDataAsync<ReadType>(Dictionary<Int64, ReadType> rowsToPopulate, IDictionary<Int64, ReadType> sourceRows) where ReadType : BaseObjectAndFileModel, IModel, new()
        {
            String[] fileNamesToRead = new String[sourceRows.Count];
            int currentFile = 0;
            foreach (KeyValuePair<Int64, ReadType> modelRow in sourceRows)
            {
                fileNamesToRead[currentFile] = modelRow.Value.ModelFullPath;
                currentFile++;
            }

            this.ReadFiles(fileNamesToRead, delegate(Byte[] buffer, ref Boolean cancel, String filename)
            {
                //Start the async read
                BinaryFormatter serializer = SetupWriter();

                MemoryStream reader = new MemoryStream(buffer);
                Stream streamToUse;
                if (CompressData == false)
                {
                    streamToUse = reader;
                }
                else
                {
                    streamToUse = new GZipStream(reader, CompressionMode.Decompress);
                }
                try
                {
                    ReadType loadedModel = (ReadType)serializer.UnsafeDeserialize(streamToUse, null);
                    loadedModel.IsPersisted = true;
                    loadedModel.IsNew = false;
                    loadedModel.LastUpdateAction = UpdateActionPerformed.None;
                    loadedModel.IsDeleting = false;
                    rowsToPopulate.Add(loadedModel.ID, loadedModel);
                    return true;
                }
                catch (SerializationException sx)
                {
                    Logger.LogError(sx);
                    throw new DatabaseLoadException("Problem loading table '" + filename + "'", sx);
                }
                catch (ArgumentException argEx)
                {
                    //Duplicate keys, this is bad but just ignore
                    Logger.LogCategory("Loading key which already exists '" + filename + "', using first one found", "ASYNCREADER");
                    return true;
                }
                finally
                {
                    streamToUse.Close();
                    if (CompressData)
                    {
                        streamToUse.Dispose();
                    }
                }
            },
            false);
        }

        #endregion
    }
}
