/*
 * Gives each closed table type a lazily created shared instance, plus a factory that makes extra
 * instances bound to a given manager. Every created table is registered in that manager's
 * ActiveTables. DestroyInstance unloads a table, removes it from the list, and clears the shared
 * instance if that is the one destroyed.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.Exceptions;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers;

namespace com.Quabenor.Desktop.Database.Tables {
    public abstract class SeperateFilesTableManager<ModelType, TableType> : BaseSeperatedFilesTableManager<ModelType>
        where ModelType : BaseObjectAndFileModel, IModel, new()
        where TableType : BaseSeperatedFilesTableManager<ModelType>
    {
        #region Class Members

        /// <summary>
        /// This field is static in a generic class, so each ModelType/TableType pair keeps its own
        /// shared instance.
        /// </summary>
        protected static TableType _instance = null;

        #endregion

        #region Construction

        protected SeperateFilesTableManager(BaseDatabaseManager manager, String tableName, String rowName, DatabasePersistenceOptions persistenceOptions)
            : base(manager.DatabaseFolder, tableName, rowName, persistenceOptions) {
        }

        #endregion

        #region Manager Creation

        /// <summary>
        /// Makes a new table on every call, passing true where the shared path passes false, and
        /// leaves _instance untouched.
        /// </summary>
        protected static new TableType CreateInstance(DatabaseManager manager) {
            TableType newInstance = CreateInstance<TableType>(manager, true, new Object[] { manager, manager.PersistenceOptions });
            manager.ActiveTables.Add(newInstance);
            return newInstance;
        }

        /// <summary>
        /// Throws before anything else if the global manager is not initialized. Otherwise the
        /// first call builds and registers the table, and later calls return that same object.
        /// </summary>
        protected static new TableType CreateInstance() {
            if (!DatabaseManager.IsDatabaseManagerInitialized()) {
                throw new DatabaseManagerNotInitializedException();
            }
            if (_instance == null) {

                
                DatabaseManager manager = DatabaseManager.GetInstance();
               
                _instance = CreateInstance<TableType>(manager, false, new Object[] { manager, manager.PersistenceOptions});
                manager.ActiveTables.Add(_instance);
                return _instance;
            }
            
            return _instance;
        }

        #endregion

        #region Destruction

        public override void DestroyInstance() {
                        
            // If this object is not a TableType, the cast yields null and nothing happens.
            TableType table = this as TableType;
            if (null != table) {
                DatabaseManager manager = DatabaseManager.GetInstance();
                table.UnloadTable();
                manager.ActiveTables.Remove(table);
                // Only destroying the shared table resets _instance. After that, the next
                // parameterless call builds a new one.
                if (ReferenceEquals(_instance, table)) {
                    _instance = null;
                }
                
            }
        }
        #endregion

    }
}
