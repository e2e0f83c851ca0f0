/*
 * Stores a table as one meta-info file plus one file per row, loading the meta info on first use
 * and using it to hand out row IDs. CreateRow, ReserveNewUniqueID, UpdateItem(s), ExecuteQuery,
 * GetRowCount and HasRows call LoadTable first if the table is not loaded yet, then work under
 * static locks shared by every table of the same model type. Updates work on a deep copy unless
 * DangerousButQuick is set, raise before and after events, write or delete row files, copy status
 * flags back to the caller's models and rewrite the meta file. Queries match files first, read the
 * matching rows, then apply the object filter. A per-instance pause event holds loading, meta
 * reads, row writes and unloading while paused.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using System.IO;
using com.Quabenor.Common.Controls.Objects;
using System.Threading;

namespace com.Quabenor.Desktop.Database.Engine.TableManagers
{
    public abstract class BaseSeperatedFilesTableManager<ModelType> : BaseTable<SeperatedFilesQuery, ModelType>, ITableManager
        where ModelType : BaseObjectAndFileModel, IModel, new()
    {
        private static readonly ManualResetEvent _pauseEvent = new ManualResetEvent(true);
        /// <summary>
        /// Signaled means running. Pause(true) resets it, so LoadTable, DeSerializeTableMetaInfo,
        /// SaveRow and UnloadTable block in WaitOne until Pause(false) sets it again.
        /// </summary>
        private readonly ManualResetEvent _databasePause = new ManualResetEvent(true);
        #region Declarations

        /// <summary>
        /// These lock objects are static, so one set is shared by every instance of the same
        /// BaseSeperatedFilesTableManager&lt;ModelType&gt; type, but not across model types. Where
        /// they nest, the order is _updateItemLock, _queryLock, _tableRowLocker, _tableIOLocker, as
        /// in UnloadTable; new nesting should follow that order.
        /// </summary>
        private readonly static object _queryLock = new object();
        private readonly static object _tableRowLocker = new object();
        private readonly static object _tableIOLocker = new object();
        protected readonly static object _updateItemLock = new object();
        /// <summary>
        /// Null until LoadTable reads the meta file or CreateTable builds a new one in memory;
        /// UnloadTable clears it again.
        /// </summary>
        private ObjectTableMetaInfo _tableMetaInfo;
        private bool _tableLoaded;

        #endregion


        protected BaseSeperatedFilesTableManager(string rootTableFolder, string tableName, string rowName, DatabasePersistenceOptions persistenceOptions)
            : base(persistenceOptions)
        {
            TableName = tableName;
            // For example, rootTableFolder "D:\data" and tableName "Users" give "D:\data\Users",
            // and TableFullPath becomes "D:\data\Users\Users" with TableExtension as its
            // extension.
            RootTableStorageFolder = Path.Combine(rootTableFolder, tableName);
            RowName = rowName;
        }



        public abstract void DestroyInstance();
        public void UnloadTable()
        {
            // This check runs without a lock, so an unloaded table returns at once, even while
            // paused.
            if (_tableLoaded == false)
            {
                return;
            }
            // Taking every lock makes sure no update, query, ID assignment or meta-file I/O is
            // running when the state is cleared; the next operation then calls LoadTable and
            // rereads the meta file from disk.
            _databasePause.WaitOne();
            lock (_updateItemLock)
            {
                lock (_queryLock)
                {
                    lock (_tableRowLocker)
                    {
                        lock (_tableIOLocker)
                        {
                            _tableLoaded = false;
                            _tableMetaInfo = null;
                        }
                    }
                }
            }
        }


        protected abstract String CreateModelFullPath(ModelType srcModel);


        /// <summary>
        /// When the meta file is missing, the table is created in memory only; the file itself
        /// first appears when SaveTable runs after an update.
        /// </summary>
        private void DeSerializeTableMetaInfo(string tableMetaInfoFilename)
        {
            _databasePause.WaitOne();
            if (!File.Exists(tableMetaInfoFilename))
            {
                this.CreateTable();
            }
            else
            {
                _tableMetaInfo = new ObjectTableMetaInfo() { ModelFullPath = tableMetaInfoFilename };
                // ReadData takes the object by ref, so it receives the path set above and may
                // replace the instance.
                _dataReaderWriter.ReadData(ref _tableMetaInfo);
                _tableMetaInfo.IsTableNew = false;
            }
        }

        private void SerializeTableMetaInfo(string singleObjectTableFilename)
        {
            // A path already set by a read or by CreateTable is kept; the argument is used only
            // when none is set.
            if (String.IsNullOrEmpty(_tableMetaInfo.ModelFullPath))
            {
                _tableMetaInfo.ModelFullPath = singleObjectTableFilename;
            }
            _dataReaderWriter.WriteData(_tableMetaInfo);
        }

        private void SaveTable()
        {
            if (!_tableLoaded)
            {
                throw new NotSupportedException("Cannot save an empty table");
            }

            lock (BaseSeperatedFilesTableManager<ModelType>._tableIOLocker)
            {
                this.SerializeTableMetaInfo(TableFullPath);
            }
        }

        internal String GetSearchFileName()
        {
            return RowName;
        }

        /// <summary>
        /// Writes one row through _dataReaderWriter with no separate path argument; the UpdateItem
        /// callers set ModelFullPath before this runs.
        /// </summary>
        private void SaveRow(ModelType model)
        {
            if (!_tableLoaded)
            {
                throw new NotSupportedException("Cannot save an empty table");
            }
            _databasePause.WaitOne();
            _dataReaderWriter.WriteData(model);
        }

        protected void DoDatabaseError(ref bool retry, ref bool ignoreFailure, Exception e)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null reference.
            var eventRegistered = DatabaseLoadError;
            if (eventRegistered != null)
            {
                eventRegistered(ref retry, ref ignoreFailure, e);
            }

        }
        public event DatabaseLoadErrorEvent DatabaseLoadError;
        private bool _isBackupTable;

        /// <summary>
        /// Loads the meta info once per table state; forceReload rereads it even when it is already
        /// loaded.
        /// </summary>
        private void LoadTable(Boolean forceReload)
        {
            _databasePause.WaitOne();
            if (_tableLoaded && forceReload == false)
            {
                return;
            }
            lock (_tableIOLocker)
            {
                // Checked again inside the lock, so a thread that waited while another thread
                // loaded the table returns instead of reading the file a second time.
                if (_tableLoaded && forceReload == false)
                {
                    return;
                }

                Boolean retry = true;
                // A handler can set retry and ignoreFailure. With no handler, retry stays true and
                // ignoreFailure false, so the exception is rethrown. ignoreFailure true with retry
                // true loops again; ignoreFailure true with retry false leaves the loop, and the
                // table is marked loaded even if the read failed.
                while (retry) // This loop is for attempting issues with thread collisions where one is still currently serializing a table .
                {
                    try
                    {
                        DeSerializeTableMetaInfo(TableFullPath);
                        retry = false;
                    }
                    catch (Exception e)
                    {
                        bool ignoreFailure = false;
                        this.DoDatabaseError(ref retry, ref ignoreFailure, e);
                        if (!ignoreFailure)
                        {
                            // A bare throw keeps the original stack trace of the read failure.
                            throw;
                        }
                    }
                }

                //Finally Mark this Table as Loaded.
                _tableLoaded = true;
            }
        }

        public ObjectTableMetaInfo TableProperties
        {
            get
            {
                return TableMetaInfo;
            }
        }

        internal ObjectTableMetaInfo TableMetaInfo
        {
            get
            {
                return _tableMetaInfo;
            }
            set
            {
                _tableMetaInfo = value;
            }
        }
        public string TableName
        {
            get;
            private set;
        }

        public string RowName
        {
            get;
            private set;
        }

        public string RootTableStorageFolder
        {
            get;
            private set;
        }

        public string TableFullPath
        {
            get
            {
                // Path.ChangeExtension replaces any extension already in TableName, so "Users.old"
                // also ends up with TableExtension.
                return Path.Combine(RootTableStorageFolder, Path.ChangeExtension(TableName, TableExtension));
            }
        }

        private void CreateTable()
        {
            if (!Directory.Exists(RootTableStorageFolder))
            {
                Directory.CreateDirectory(RootTableStorageFolder);
            }

            // The folder is created even when meta info already exists, for example after it was
            // assigned through the TableMetaInfo setter; that existing object is kept.
            if (TableMetaInfo != null)
            {
                return;
            }
            TableMetaInfo = new ObjectTableMetaInfo() { ModelFullPath = TableFullPath, IsTableNew = true };
        }

        /// <summary>
        /// The ID comes from the in-memory meta info. It reaches disk only when SaveTable runs
        /// during a later update, and this method does no read-only check.
        /// </summary>
        public Int64 ReserveNewUniqueID()
        {
            if (!_tableLoaded)
            {
                this.LoadTable(false);
            }
            lock (_tableRowLocker)
            {
                return TableMetaInfo.AssignNewUniqueID();
            }
        }



        /// <summary>
        /// Returns an unsaved model that has only a fresh ID; it is written only when passed to
        /// UpdateItem or UpdateItems.
        /// </summary>
        public ModelType CreateRow()
        {
            if ((PersistenceOptions & DatabasePersistenceOptions.ReadOnly) == DatabasePersistenceOptions.ReadOnly)
            {
                throw new NotSupportedException("Cannot Create an Item on a readonly database");
            }
            if (!_tableLoaded)
            {
                this.LoadTable(false);
            }
            ModelType returnVal;
            lock (_tableRowLocker)
            {
                returnVal = new ModelType();
                // Assigning under _tableRowLocker keeps two threads from receiving the same ID
                // from the shared meta info.
                returnVal.ID = _tableMetaInfo.AssignNewUniqueID();
            }
            return returnVal;
        }

        /// <summary>
        /// key is used only in the exception messages; the file path comes from item.ModelFullPath,
        /// which the callers set beforehand.
        /// </summary>
        private void UpdateItem(Int64 key, ModelType item)
        {
            #region Validate Fields Have Data
            String missingField = GetMissingRequiredField(item);
            if (missingField != null)
            {
                throw new MissingFieldException(item.GetType().Name + " has a missing required field value, model ID " + key + "', field '" + missingField + ".");
            }
            #endregion
            // An item that was created and then marked for deletion before it was ever saved has
            // no file, so nothing is written or deleted.
            if (item.IsNew && item.IsDeleting)
            {
                return;
            }
            if (item.IsNew)
            {
                // A new item whose target file already exists is rejected instead of overwriting
                // another row's file.
                if (File.Exists(item.ModelFullPath))
                {
                    throw new ArgumentOutOfRangeException("key", "Model with ID:" + key + " already exists in the database, cannot create.");
                }
                this.SaveRow(item);
                item.LastUpdateAction = UpdateActionPerformed.Created;

            }
            else if (item.IsDeleting && item.LastUpdateAction != UpdateActionPerformed.Deleted)
            {
                // An item still flagged IsDeleting whose LastUpdateAction is already Deleted does
                // not enter this branch and falls through to the write branch below.
                File.Delete(item.ModelFullPath);
                item.LastUpdateAction = UpdateActionPerformed.Deleted;
                item.IsDeleting = false;
            }
            else
            {
                this.SaveRow(item);
                item.LastUpdateAction = UpdateActionPerformed.Modified;
            }

        }

        /// <summary>
        /// Saves a single model. The caller's object only receives the resulting flags, path and
        /// IsPersisted, while the events see the working copy.
        /// </summary>
        public void UpdateItem(ModelType modelItem)
        {
            if ((PersistenceOptions & DatabasePersistenceOptions.ReadOnly) == DatabasePersistenceOptions.ReadOnly)
            {
                throw new NotSupportedException("Cannot update an Item on a readonly database");
            }
            if (modelItem == null)
            {
                throw new ArgumentNullException("modelItem");
            }

            if (!_tableLoaded)
            {
                this.LoadTable(false);
            }

            lock (_updateItemLock)
            {

                ModelType model;
                if ((PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) != DatabasePersistenceOptions.DangerousButQuick)
                {
                    // Without DangerousButQuick, handlers and the writes act on a deep copy, so
                    // the caller's object changes only through the assignments further down.
                    model = ObjectCloner.DeepClone(modelItem);
                }
                else
                {
                    model = modelItem;
                }

                // The single-entry dictionary lets the same event argument types serve both this
                // method and UpdateItems.
                Dictionary<Int64, ModelType> list = new Dictionary<Int64, ModelType>(1) { { model.ID, model } };

                var beforeArgs = new BeforeUpdateEventArguments<ModelType>() { CancelUpdate = false, ModelsToBeUpdated = list };
                DoTableBeforeUpdateEvent(beforeArgs);
                // A cancelled update returns before any path, folder or file work, and the
                // caller's flags stay as they were.
                if (beforeArgs.CancelUpdate)
                {
                    return;
                }

                // The path is recomputed on every single-item update, so a model whose data
                // changes its path is written to the new location.
                model.ModelFullPath = CreateModelFullPath(model);

                String folder = Path.GetDirectoryName(model.ModelFullPath);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }


                // Any exception from validation, the existence check or the write leaves the
                // caller's flags unchanged and skips SaveTable and the after-update event.
                this.UpdateItem(modelItem.ID, model);

                modelItem.IsNew = false;
                modelItem.IsDeleting = false;
                modelItem.LastUpdateAction = model.LastUpdateAction;

                // Rewrites the meta file after each row so that IDs handed out by CreateRow are
                // persisted with the row.
                SaveTable();

                //Mark the model as having been persisted
                modelItem.IsPersisted = true;
                modelItem.ModelFullPath = model.ModelFullPath;

                var afterArgs = new AfterUpdateEventArguments<ModelType>() { ModelsUpdated = list };
                DoTableAfterUpdateEvent(afterArgs);
            }
        }


        /// <summary>
        /// Calls the two-argument overload with performRefresh true, so the before and after events
        /// are raised.
        /// </summary>
        public void UpdateItems(IDictionary<Int64, ModelType> modelList)
        {
            this.UpdateItems(modelList, true);
        }
        public void UpdateItems(IDictionary<Int64, ModelType> modelList, bool performRefresh)
        {
            if ((PersistenceOptions & DatabasePersistenceOptions.ReadOnly) == DatabasePersistenceOptions.ReadOnly)
            {
                throw new NotSupportedException("Cannot update an Item on a readonly database");
            }
            lock (_updateItemLock)
            {
                // The null and empty checks run inside _updateItemLock, so an empty dictionary
                // still waits for the lock before returning.
                if (modelList == null)
                {
                    throw new ArgumentNullException("modelList");
                }
                if (modelList.Count < 1)
                {
                    return;
                }

                if (!_tableLoaded)
                {
                    this.LoadTable(false);
                }
                IDictionary<Int64, ModelType> models;
                // With DangerousButQuick, the caller's own dictionary and models are changed in
                // place.
                if ((PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) == DatabasePersistenceOptions.DangerousButQuick)
                {
                    models = modelList;
                }
                else
                {
                    models = ObjectCloner.DeepClone(modelList);
                }

                // When performRefresh is false, no events are raised and no handler can cancel the
                // batch.
                if (performRefresh)
                {
                    var beforeArgs = new BeforeUpdateEventArguments<ModelType>() { CancelUpdate = false, ModelsToBeUpdated = models };
                    DoTableBeforeUpdateEvent(beforeArgs);
                    if (beforeArgs.CancelUpdate)
                    {
                        return;
                    }
                }

                foreach (var item in models)
                {
                    // && binds tighter than ||, so the path is rebuilt when the item is new with
                    // no path, or always for a backup table. For example, a saved item with a path
                    // in a normal table keeps its path; the same item in a backup table gets a new
                    // one.
                    if (item.Value.IsNew && String.IsNullOrEmpty(item.Value.ModelFullPath) || IsBackupTable())
                    {
                        item.Value.ModelFullPath = CreateModelFullPath(item.Value);
                    }

                    // Any item still without a path, even one that is not new, gets a computed
                    // path here.
                    if (string.IsNullOrEmpty(item.Value.ModelFullPath))
                    {
                        item.Value.ModelFullPath = CreateModelFullPath(item.Value);
                    }

                    if (!Directory.Exists(Path.GetDirectoryName(item.Value.ModelFullPath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(item.Value.ModelFullPath));
                    }

                    this.UpdateItem(item.Key, item.Value);

                    // Each entry is looked up again in modelList by its key; unlike the
                    // single-item overload, IsPersisted and ModelFullPath are not copied back to
                    // the caller.
                    modelList[item.Key].IsNew = false;
                    modelList[item.Key].IsDeleting = false;
                    modelList[item.Key].LastUpdateAction = item.Value.LastUpdateAction;

                    // The meta file is rewritten after every item, so rows written before a
                    // failing item stay saved along with their IDs.
                    SaveTable();
                }

                // The after-update event receives the working dictionary, which is the clone
                // unless DangerousButQuick is set.
                if (performRefresh)
                {
                    var afterArgs = new AfterUpdateEventArguments<ModelType>() { ModelsUpdated = models };
                    DoTableAfterUpdateEvent(afterArgs);
                }
            }
        }

        public void UpdateItems(ICollection<ModelType> modelList)
        {
            this.UpdateItems(modelList, true);
        }

        /// <summary>
        /// Rows are keyed by their own ID. Two models with the same ID make Dictionary.Add throw
        /// before anything is written.
        /// </summary>
        public void UpdateItems(ICollection<ModelType> modelList, bool performRefresh)
        {
            Dictionary<Int64, ModelType> dic = new Dictionary<long, ModelType>();
            foreach (ModelType model in modelList)
            {
                dic.Add(model.ID, model);
            }
            UpdateItems(dic, performRefresh);
        }

        /// <summary>
        /// Counts only the files matched by the file filter; the object filter part of the query is
        /// not applied here.
        /// </summary>
        public int GetRowCount(SeperatedFilesQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            if (!_tableLoaded)
            {
                this.LoadTable(false);
            }

            lock (_queryLock)
            {
                FileAndObjectQueryFilter filter = query.GetBuiltQuery();
                FileReferenceTableManager<ModelType> fileManager = new FileReferenceTableManager<ModelType>();
                // The limit passed is -1, the same value the single-argument ExecuteQuery uses.
                var fileResult = fileManager.ExecuteQuery(filter.FileFilter, filter.RootFolder, -1);
                fileResult.QueryFilterUsed = query;

                return fileResult.Rows.Count;
            }
        }

        /// <summary>
        /// Runs in two stages: the file filter picks row files under the root folder, then the
        /// object filter runs on the models read from them. _queryLock makes every query for this
        /// model type run one at a time.
        /// </summary>
        public ResultSet<ModelType> ExecuteQuery(SeperatedFilesQuery query, int maxResults)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            if (!_tableLoaded)
            {
                this.LoadTable(false);

            }
           lock (_queryLock)
            {
                FileAndObjectQueryFilter filter = query.GetBuiltQuery();
    
                // Get File Name Metadata From Seperated Files
                FileReferenceTableManager<ModelType> fileManager = new FileReferenceTableManager<ModelType>();
                var fileResult = fileManager.ExecuteQuery(filter.FileFilter, filter.RootFolder, -1);
                fileResult.QueryFilterUsed = query;

                var result = new ResultSet<ModelType>(query, this);
                // If no file matches, an empty result is returned without any reads.
                if (!fileResult.HasData())
                {
                    return result;
                }

                // ReadDataAsync fills this dictionary with the models read from the matched files;
                // the object filter below works on result.Rows, which is the same dictionary.
                Dictionary<Int64, ModelType> items = new Dictionary<Int64, ModelType>(fileResult.Rows.Count);
                
                //  Insert File MetaData Into ModelType data
               _dataReaderWriter.ReadDataAsync(items, fileResult.Rows);
                result.Rows = items;


                //Process the Rest of the Query Against this ModelType populated by the Multithreaded  _dataReaderWriter.ReadDataAsync Call above
                var generics = new ObjectTableQueryProcessor<ModelType>();
                // maxResults goes to the object query processor along with whether
                // DangerousButQuick is set.
                var returnVal = generics.ExecuteQuery<ObjectQueryFilter>(query.BuiltQuery.ObjectQueryFilter, this, result.Rows,  maxResults, (PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) == DatabasePersistenceOptions.DangerousButQuick);
                return returnVal;
            }
        }

        public override ResultSet<ModelType> ExecuteQuery(SeperatedFilesQuery query)
        {
            return ExecuteQuery(query, -1);
        }



        /// <summary>
        /// Returns the instance the manager already holds when there is one. Otherwise it builds
        /// one by reflection from constructorArgs.
        /// </summary>
        protected static TableType CreateInstance<TableType>(BaseDatabaseManager manager,Boolean isBackupTable, params object[] constructorArgs) where TableType : class, ITableManager
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            TableType returnVal = manager.GetTableInstance<TableType>();

            if (returnVal == null)
            {
                System.Reflection.ConstructorInfo constructor;
                // With arguments, the constructor is matched by the runtime types of the
                // arguments, so each must be non-null for GetType to work, and the types must
                // match the declared parameter types exactly.
                if (constructorArgs.Length > 0)
                {
                    List<Type> arumentTypes = new List<Type>();
                    foreach (object paramVal in constructorArgs)
                    {
                        arumentTypes.Add(paramVal.GetType());
                    }

                    // NonPublic | Instance finds only non-public instance constructors, so a table
                    // whose matching constructor is public is not found here and the
                    // ArgumentException follows.
                    System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic |// Get private constructors
                                                    System.Reflection.BindingFlags.Instance;   // Only Instance constructors

                    constructor = typeof(TableType).GetConstructor(flags, null,   // Default binding type
                                                                     arumentTypes.ToArray(), // Arg list
                                                                     null);  // Default modifier
                    if (constructor == null)
                    {
                        throw new ArgumentException("No constructor for Table '" + typeof(TableType).Name + "' exists for the passed in constructor arguments", "constructorArgs");
                    }

                    returnVal = (TableType)constructor.Invoke(constructorArgs);
                }
                else
                {
                    // With no arguments, GetConstructor(Type.EmptyTypes) looks only for a public
                    // parameterless constructor.
                    constructor = typeof(TableType).GetConstructor(Type.EmptyTypes);
                    if (constructor == null)
                    {
                        throw new ArgumentException("No constructor for Table '" + typeof(TableType).Name + "' exists with no constructor arguments", "constructorArgs");
                    }

                    returnVal = (TableType)constructor.Invoke(null);
                }

                // The backup flag is set only on a newly built instance; an instance returned by
                // the manager keeps the flag it already had.
                returnVal.SetIsBackupTable(isBackupTable);
            }
            return returnVal;
        }


        public override bool HasRows(SeperatedFilesQuery query)
        {
            // A limit of 1 is passed to the object query processor.
            ResultSet<ModelType> result = ExecuteQuery(query, 1);
            return result.HasData();
        }

        public override bool HasRows()
        {
            SeperatedFilesQuery query;

            
            if (!_tableLoaded)
            {
                this.LoadTable(false);
            }
            // ExecuteQuery takes _queryLock again on this thread; Monitor locks are reentrant, so
            // this does not deadlock.
            lock (_queryLock)
            {
                query = new QueryManagement.GeneralQueries.SepFilesSelectAll<ModelType>(this);
                ResultSet<ModelType> result = ExecuteQuery(query);
                return result.HasData();
            }

        }

        public bool IsBackupTable()
        {
            return _isBackupTable;
        }

        public void SetIsBackupTable(bool newValue)
        {
            _isBackupTable = newValue;
        }

        /// <summary>
        /// true holds later loads, meta reads, row writes and unloads in WaitOne; false releases
        /// them. Calls that are already past their WaitOne are not stopped.
        /// </summary>
        public void Pause(bool newValue)
        {
            if (newValue)
            {
                _databasePause.Reset();
            }
            else
            {
                _databasePause.Set();
            }
        }

        public bool IsPaused()
        {
            // WaitOne with a zero timeout only tests the event without blocking; an unsignaled
            // event means paused.
            return !_databasePause.WaitOne(0, false);
        }
    }
}
