/*
 * Keeps one table of models in a single file, loaded lazily into an in-memory dictionary keyed by
 * ID and written back after updates. Reads (ExecuteQuery, HasRows, GetRow) and writes (UpdateItem,
 * UpdateItems) first call LoadTable if needed. They then work on the shared row dictionary under
 * _queryLock; file IO runs under _tableIOLocker, and whole updates are serialized by
 * _updateItemLock. A ManualResetEvent acts as a pause gate, so Pause(true) makes loading, saving
 * and unloading block until Pause(false). Unless DangerousButQuick is set, models are deep-cloned
 * on the way in and out, and each applied item is saved straight away.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Common.Controls.Objects;

namespace com.Quabenor.Desktop.Database.Engine.TableManagers
{
    public abstract class BaseSingleTableManager<ModelType> : BaseTable<SingleTableQuery, ModelType>, ITableManager
        where ModelType : BaseObjectModel, IModel, new()

    {
        #region Properties and Attributes
        /// <summary>
        /// Null until LoadTable or CreateTable runs, and null again after UnloadTable; holds the
        /// meta info, the rows and the file path.
        /// </summary>
        private SingleObjectTableSerializedData<ModelType> _tableData;
        public string TableName { get; private set; }
        public string TableStorageFolder { get; private set; }

        /// <summary>
        /// Example: folder C:\Data, TableName Users and TableExtension .tbl give C:\Data\Users.tbl;
        /// ChangeExtension replaces any extension already on the name.
        /// </summary>
        public string TableFullPath { get { return Path.Combine(TableStorageFolder, Path.ChangeExtension(TableName, TableExtension)); } }

        public ObjectTableMetaInfo TableProperties
        {
            get
            {
                // Reading TableProperties or RawRows loads the table on first use, so even reading
                // the meta info can touch the disk and raise DatabaseLoadError.
                if (!_tableLoaded)
                {
                    LoadTable();
                }
                return _tableData.TableMetaInfo;
            }
        }
        /// <summary>
        /// Returns the live stored dictionary, not a copy; GetRow, HasRows(query) and ExecuteQuery
        /// read it inside _queryLock.
        /// </summary>
        internal IDictionary<Int64, ModelType> RawRows
        {
            get
            {
                if (!_tableLoaded)
                {
                    LoadTable();
                }
                return _tableData.Rows;
            }
        }

        /// <summary>
        /// These lock objects are static. A generic class gets one set of static fields per
        /// constructed type, so every manager with the same ModelType shares them, while
        /// _databasePause belongs to each instance.
        /// </summary>
        private static readonly object _tableIOLocker = new object();

        /// <summary>
        /// Checks only whether the file exists on disk, so a table built in memory but not yet
        /// saved reports false.
        /// </summary>
        public bool IsTableCreated { get { return File.Exists(TableFullPath); } }

        private bool _tableLoaded;
        private bool _isBackupTable;

        /// <summary>
        /// Starts signaled, meaning not paused.
        /// </summary>
        private ManualResetEvent _databasePause = new ManualResetEvent(true);
        private static readonly object _pauseLock = new object();
        private static readonly object _tableRowLocker = new object();
        private static readonly object _updateItemLock = new object();
        private static readonly object _queryLock = new object(); //Lock object for table reads
        #endregion Properties and Attributes

        #region Table State Methods

        public void UnloadTable()
        {
            // A table that was never loaded is left alone, and then the call does not wait on the
            // pause gate either.
            if(_tableLoaded)
            {
                //Don't do anything if we are paused
                _databasePause.WaitOne();

                // The locks are taken in the same order UpdateItem uses (update lock before the
                // query and IO locks), so an unload waits for any running update, query or
                // load/save to finish before the rows are cleared.
                lock(_updateItemLock)
                {
                    lock (_queryLock)
                    {
                        lock (_tableRowLocker)
                        {
                            lock (_tableIOLocker)
                            {
                                // The loaded flag is cleared, so the next read or write reloads
                                // the table from the file.
                                _tableLoaded = false;

                                if (_tableData != null)
                                {
                                    _tableData.Rows.Clear();
                                    _tableData = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The backup flag is only stored here; CreateInstance sets it on newly built tables.
        /// </summary>
        public Boolean IsBackupTable()
        {
            return _isBackupTable;
        }

        public void SetIsBackupTable(Boolean newValue)
        {
            _isBackupTable = newValue;
        }

        public Boolean IsPaused()
        {
            // WaitOne(0, false) tests the event without blocking and returns true when it is
            // signaled (running), so the negation is true while paused.
            return !_databasePause.WaitOne(0, false);

        }

        public void Pause(Boolean newValue)
        {
            lock (_pauseLock)
            {
                // Reset closes the gate, so load, save and unload calls block; Set reopens it and
                // releases every waiting thread at once.
                if (newValue)
                {
                    _databasePause.Reset();
                }
                else
                {
                    _databasePause.Set();
                }

            }
        }

        #endregion

        #region Private Serialization/Deserialization

        private void CreateTable()
        {
            // Does nothing when data already exists, so LoadTable can call it after every load. It
            // only builds an empty table when a failed load was ignored and left _tableData null.
            if(_tableData != null)
            {
                return;
            }
            _tableData = new SingleObjectTableSerializedData<ModelType>
            {
                TableMetaInfo = new ObjectTableMetaInfo
                                {
                                    IsTableNew = true
                                },
                Rows = new Dictionary<long, ModelType>(),
                ModelFullPath = TableFullPath
            };

        }

        #region File IO

        /// <summary>
        /// Runs under _tableIOLocker from LoadTable. A missing file is not an error: an empty table
        /// is made in memory only, and the file first appears on SaveTable.
        /// </summary>
        private void DeSerializeTableData(string singleObjectTableFilename)
        {
            _databasePause.WaitOne();
            if (!File.Exists(singleObjectTableFilename))
            {
                CreateTable();
                return;
            }
            // The container is passed by ref, so ReadData can fill it or replace it; the path is
            // set again afterwards so it always names the file just read.
            _tableData = new SingleObjectTableSerializedData<ModelType>
            {
                ModelFullPath = singleObjectTableFilename
            };
            _dataReaderWriter.ReadData(ref _tableData);
            _tableData.ModelFullPath = singleObjectTableFilename;

            // Rows that came from disk are marked persisted.
            foreach (var row in _tableData.Rows)
            {
                row.Value.IsPersisted = true;
            }
        }


        /// <summary>
        /// Runs under _tableIOLocker from SaveTable, where the table is already loaded, so
        /// CreateTable here normally finds data and leaves it as is.
        /// </summary>
        private void SerializeTableData(string singleObjectTableFilename)
        {
            _databasePause.WaitOne();
            if (!File.Exists(singleObjectTableFilename))
            {
                CreateTable();
            }

            _dataReaderWriter.WriteData(_tableData);

            // Rows are marked persisted only after WriteData returns; if writing throws, their
            // flags are left unchanged.
            lock (_tableData.Rows)
            {
                foreach (var row in _tableData.Rows)
                {
                    row.Value.IsPersisted = true;
                }
            }
        }
        #endregion

        #endregion

        #region Reader/Writer Locks
        /// <summary>
        /// Copies the event into a local first, so a handler removed between the null check and the
        /// call cannot cause a null invocation. Handlers decide the outcome by setting retry and
        /// ignoreFailure.
        /// </summary>
        protected void DoDatabaseError(ref Boolean retry, ref Boolean ignoreFailure, Exception e)
        {
            var tempEvent = DatabaseLoadError;
            if (tempEvent != null)
            {
                tempEvent(ref retry, ref ignoreFailure, e);
            }
        }

        private void LoadTable(Boolean forceReload = false)
        {
            _databasePause.WaitOne();
            // The flag is checked before and again after taking _tableIOLocker, so threads that
            // arrive together on first use load the file only once.
            if (_tableLoaded && !forceReload) return;

            lock (_tableIOLocker)
            {
                if (_tableLoaded && !forceReload) return;

                var retry = true;
                while (retry)
                {
                    try
                    {
                        DeSerializeTableData(TableFullPath);
                        retry = false;
                    }
                    catch (Exception e)
                    {
                        // A failed read drops any partial data before DatabaseLoadError decides
                        // what happens next.
                        _tableData = null;
                        var ignoreFailure = false;
                        DoDatabaseError(ref retry, ref ignoreFailure, e);
                        // With no handler, ignoreFailure stays false and the exception is
                        // rethrown. With retry=true and ignoreFailure=true the read is tried
                        // again; with retry=false and ignoreFailure=true the loop ends with no
                        // data.
                        if (ignoreFailure == false)
                        {
                            throw;
                        }
                    }
                }

                // After an ignored failure this builds an empty table in memory; after a good read
                // it does nothing.
                CreateTable();
                _tableLoaded = true;
            }
        }

        private void SaveTable()
        {
            _databasePause.WaitOne();
            // Don't save if we haven't yet loaded the table,that way we don't loose any content!
            if (!_tableLoaded)
                throw new NotSupportedException("Cannot save an empty table");

            // Saving shares _tableIOLocker with loading and unloading, so a save never overlaps a
            // read of the same file.
            lock (_tableIOLocker)
            {
                SerializeTableData(TableFullPath);
            }
        }
        #endregion

        #region Database Events
        public abstract void DestroyInstance();

        /// <summary>
        /// Within this class it is raised only from LoadTable, once for each failed read attempt.
        /// </summary>
        public event DatabaseLoadErrorEvent DatabaseLoadError;
        #endregion

        #region Constructors
        /// <summary>
        /// Only stores the folder and name; nothing is read until the first access.
        /// </summary>
        protected BaseSingleTableManager(string tableStorageFolder, string tableName, DatabasePersistenceOptions persistenceOptions)
            : base(persistenceOptions)
        {
            TableName = tableName;
            TableStorageFolder = tableStorageFolder;
        }
        #endregion

        #region Query

        public override ResultSet<ModelType> ExecuteQuery(SingleTableQuery query)
        {
            // A null query is refused before anything is loaded.
            if(query == null) throw new ArgumentNullException("query");
            if(_tableLoaded == false)
            {
                LoadTable();
            }
            ResultSet<ModelType> resultSet;
            // The query runs against the live rows inside _queryLock, so UpdateItem cannot change
            // the dictionary mid-query. The last argument is true unless DangerousButQuick is set.
            lock(_queryLock)
            {
                var processor = new ObjectTableQueryProcessor<ModelType>();
                resultSet = processor.ExecuteQuery(query.BuiltQuery, this, RawRows, -1,
                                                    (PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) !=
                                                    DatabasePersistenceOptions.DangerousButQuick);
            }
            return resultSet;
        }
        #endregion

        #region Public Methods/Joins

        public override bool HasRows()
        {
            if (_tableLoaded == false)
            {
                LoadTable();
            }
            // Counts every stored row, with no query applied and without taking _queryLock.
            return RawRows.Count > 0;
        }

        public override Boolean HasRows(SingleTableQuery query)
        {
            if(query == null) throw new ArgumentNullException("query");
            if(_tableLoaded == false)
            {
                LoadTable();
            }
            Boolean result;
            lock(_queryLock)
            {
                var processor = new ObjectTableQueryProcessor<ModelType>();
                // Same locking as ExecuteQuery, but the processor only reports whether any row
                // matches.
                result = processor.HasRows(query.BuiltQuery, this, RawRows);
            }
            return result;
        }

        public ModelType GetRow(Int64 databaseID)
        {
            if (_tableLoaded == false)
            {
                LoadTable();
            }
            lock (_queryLock)
            {
                if (RawRows.ContainsKey(databaseID))
                {
                    // With DangerousButQuick the stored instance itself is returned, so edits by
                    // the caller change the table in memory at once. Otherwise a deep clone is
                    // returned, and the caller's edits only take effect through UpdateItem.
                    ModelType rowToReturn = ((PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) == DatabasePersistenceOptions.DangerousButQuick) ?
                            RawRows[databaseID] :
                            ObjectCloner.DeepClone(RawRows[databaseID]);
                    return rowToReturn;
                }
            }

            // A missing ID gives null rather than an exception.
            return null;
        }

        /// <summary>
        /// Makes a model with a fresh ID from the table meta info but does not store it. It stays
        /// IsNew from its constructor, so a later UpdateItem adds it.
        /// </summary>
        public ModelType CreateRow()
        {
            if (_tableLoaded == false)
            {
                LoadTable();
            }
            lock (_tableRowLocker)
            {
                var row = new ModelType();
                // The ID counter is held in TableMetaInfo; the assigned ID is written to disk only
                // when the table is next saved.
                row.ID = _tableData.TableMetaInfo.AssignNewUniqueID();

                return row;
            }
        }

        private void UpdateItem(Int64 key, ModelType item)
        {
            // Any model with a required field left empty is rejected before the table is touched.
            var missingField = GetMissingRequiredField(item);
            if (missingField != null)
            {
                throw new MissingFieldException(item.GetType().Name +
                        " has a missing required field value, model ID " + key + "', field '" + missingField + ".");
            }

            //The row was created and deleted between updates, so just ignore it and move on
            if (item.IsNew && item.IsDeleting)
                return;

            // The outcome depends on whether the key is already stored and on the model's IsNew
            // and IsDeleting flags.
            if (_tableData.Rows.ContainsKey(key))
            {
                if (item.IsNew)
                {
                    // A new model whose key is already stored is treated as a duplicate create.
                    throw new ArgumentOutOfRangeException("key", "Model with ID:" + key + " already exists in the database, cannot create.");
                }
                // Example: a stored row sent back with IsDeleting true is removed and comes back
                // with LastUpdateAction Deleted and IsDeleting false.
                if (item.IsDeleting && item.LastUpdateAction != UpdateActionPerformed.Deleted)
                {
                    lock (_queryLock)
                    {
                        _tableData.Rows.Remove(key);
                        item.LastUpdateAction = UpdateActionPerformed.Deleted;
                        item.IsDeleting = false;
                    }
                }
                else
                {
                    lock (_queryLock)
                    {
                        // Any other stored key is replaced by the incoming instance and marked
                        // Modified.
                        _tableData.Rows[key] = item;
                        item.LastUpdateAction = UpdateActionPerformed.Modified;
                    }
                }

            }
            else
            {
                // A model that is not new and whose key is not stored, for example one already
                // deleted, is skipped without error.
                if (item.IsNew == false)
                {
                    return;
                }

                lock (_queryLock)
                {
                    // A new model is added, loses IsNew and is marked Created; each change to the
                    // dictionary happens under _queryLock so that queries see either the old or
                    // the new state.
                    _tableData.Rows.Add(key, item);
                    item.IsNew = false;
                    item.LastUpdateAction = UpdateActionPerformed.Created;
                }

            }

        }

        public void UpdateItem(ModelType modelItem)
        {
            UpdateItem(modelItem, true);
        }


        public void UpdateItem(ModelType modelItem, bool fireEvents)
        {
            // A read-only database refuses updates before the argument is even checked.
            if ((PersistenceOptions & DatabasePersistenceOptions.ReadOnly) == DatabasePersistenceOptions.ReadOnly)
            {
                throw new NotSupportedException("Cannot update an Item on a readonly database");
            }
            if (modelItem == null) throw new ArgumentNullException("modelItem");
            if (_tableLoaded == false)
            {
                LoadTable();
            }

            lock (_updateItemLock)
            {
                // The one-entry dictionary holds the caller's own instance, keyed by its ID, and
                // is passed to both the before and after events.
                var modelListToBeUpdated = new Dictionary<long, ModelType>(1) { { modelItem.ID, modelItem } };
                if (fireEvents)
                {
                    var beforeEventArgs = new BeforeUpdateEventArguments<ModelType>
                    {
                        CancelUpdate = false,
                        ModelsToBeUpdated = modelListToBeUpdated
                    };

                    // Before-event handlers see the caller's object, and the clone is taken
                    // afterwards, so their edits are included in what gets stored.
                    DoTableBeforeUpdateEvent(beforeEventArgs);
                    if (beforeEventArgs.CancelUpdate)
                    {
                        return;
                    }
                }

                // Unless DangerousButQuick is set, a deep clone is stored, so later edits by the
                // caller do not reach the table without another update.
                var updateModelItem = !((PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) ==
                                       DatabasePersistenceOptions.DangerousButQuick)
                                          ? ObjectCloner.DeepClone(modelItem)
                                          : modelItem;

                UpdateItem(modelItem.ID, updateModelItem);
                // The flags set on the stored copy are copied back so the caller's object shows
                // the same state, for example Created and no longer new.
                modelItem.IsNew = false;
                modelItem.IsDeleting = false;
                modelItem.LastUpdateAction = updateModelItem.LastUpdateAction;
                SaveTable();
                // IsPersisted is set only after SaveTable returns; if the save throws, the change
                // remains in memory but the caller's flag is left unchanged.
                modelItem.IsPersisted = true;

                if (fireEvents)
                {
                    var afterEventArgs = new AfterUpdateEventArguments<ModelType>
                    {
                        ModelsUpdated = modelListToBeUpdated
                    };
                    DoTableAfterUpdateEvent(afterEventArgs);
                }
            }
        }

        public void UpdateItems(IDictionary<Int64, ModelType> modelList)
        {
            UpdateItems(modelList, true);
        }

        public void UpdateItems(IDictionary<Int64, ModelType> modelList, Boolean performRefresh)
        {
            // The read-only check comes before the lock; the null and empty checks come after, and
            // an empty dictionary returns without loading.
            if ((PersistenceOptions & DatabasePersistenceOptions.ReadOnly) == DatabasePersistenceOptions.ReadOnly)
            {
                throw new NotSupportedException("Cannot update an Item on a readonly database");
            }
            lock (_updateItemLock)
            {
                if (modelList == null) throw new ArgumentNullException("modelList");
                if (modelList.Count < 1) return;
                if (_tableLoaded == false)
                {
                    LoadTable();
                }
                // The whole dictionary is cloned here, so before-event handlers see the copies,
                // unlike the single-item UpdateItem, which passes the caller's object.
                IDictionary<Int64, ModelType> modelListToBeUpdated = ((PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) ==
                                                                      DatabasePersistenceOptions.DangerousButQuick) ?
                                                                     modelList :
                                                                     ObjectCloner.DeepClone(modelList);

                if (performRefresh)
                {
                    var beforeEventArgs = new BeforeUpdateEventArguments<ModelType>
                    {
                        CancelUpdate = false,
                        ModelsToBeUpdated = modelListToBeUpdated
                    };

                    DoTableBeforeUpdateEvent(beforeEventArgs);
                    if (beforeEventArgs.CancelUpdate)
                    {
                        return;
                    }
                }

                foreach (var item in modelListToBeUpdated)
                {
                    // The dictionary key, not the model's ID, decides where the row is stored.
                    UpdateItem(item.Key, item.Value);
                    if (modelList.ContainsKey(item.Key))
                    {
                        // The caller's objects get the same IsNew, IsDeleting and LastUpdateAction
                        // values as the stored copies, but their IsPersisted is not changed here.
                        modelList[item.Key].IsNew = false;
                        modelList[item.Key].IsDeleting = false;
                        modelList[item.Key].LastUpdateAction = item.Value.LastUpdateAction;
                    }

                    //Save after each update so the user isn't stopped every single time.
                    var saveEachItem =
                            (PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) !=
                            DatabasePersistenceOptions.DangerousButQuick;

                    // Example with three items: normal mode saves three times, once after each
                    // item, so items applied before a failure are already on disk;
                    // DangerousButQuick saves once after the loop.
                    if (saveEachItem)
                    {
                        SaveTable();
                    }
                }
                if ((PersistenceOptions & DatabasePersistenceOptions.DangerousButQuick) ==
                     DatabasePersistenceOptions.DangerousButQuick)
                {
                    SaveTable();
                }

                if (performRefresh)
                {
                    var afterEventArgs = new AfterUpdateEventArguments<ModelType>
                    {
                        ModelsUpdated = modelListToBeUpdated
                    };
                    // The after event receives the dictionary that was stored, which holds the
                    // clones unless DangerousButQuick is set.
                    DoTableAfterUpdateEvent(afterEventArgs);
                }
            }
        }

        public void UpdateItems(IList<ModelType> modelList)
        {
            UpdateItems(modelList, true);
        }

        public void UpdateItems(IList<ModelType> modelList, Boolean performRefresh)
        {
            var modelSet = new Dictionary<Int64, ModelType>();
            foreach (var model in modelList)
            {
                // Two models with the same ID make Dictionary.Add throw before any update is
                // applied, and a null list throws as soon as the loop starts.
                modelSet.Add(model.ID, model);
            }
            UpdateItems(modelSet, performRefresh);
        }

        #endregion

        protected static TableType CreateInstance<TableType>(BaseDatabaseManager manager, Boolean isBackupTable, params object[] constructorArgs) where TableType : class, ITableManager
        {
            // An existing table instance from the manager is returned unchanged, including its
            // backup flag.
            if (manager == null) throw new ArgumentNullException("manager");

            var instance = manager.GetTableInstance<TableType>();

            if (instance == null)
            {
                // With arguments, the constructor is chosen by each argument's runtime type, so
                // every argument must be non-null. Only non-public constructors are searched.
                if (constructorArgs.Length > 0)  //they sent a constructor signature
                {
                    var constructorParams = new List<Type>();
                    foreach (var arg in constructorArgs)
                    {
                        constructorParams.Add(arg.GetType());
                    }

                    var ctorInfo = typeof(TableType).GetConstructor(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, constructorParams.ToArray(), null);
                    if (ctorInfo == null) throw new ArgumentException("No constructor for Table '" + typeof(TableType).Name + "' exists for the passed in constructor arguments", "constructorArgs");

                    instance = (TableType)ctorInfo.Invoke(constructorArgs);
                }
                else
                {
                    // With no arguments, only a public parameterless constructor is found.
                    var ctorInfo = typeof(TableType).GetConstructor(Type.EmptyTypes);
                    if (ctorInfo == null) throw new ArgumentException("No constructor for Table '" + typeof(TableType).Name + "' exists with no constructor arguments", "constructorArgs");

                    instance = (TableType)ctorInfo.Invoke(null);
                }

                // The backup flag is set only on an instance created here.
                instance.SetIsBackupTable(isBackupTable);
            }

            return instance;

        }
    }

}
