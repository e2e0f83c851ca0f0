/*
 * Gives each table type one shared table that is created lazily and kept in a static field.
 * Because the field belongs to each closed generic type, PenTable and every other table keep
 * separate instances. CreateInstance() checks the manager, validates the model's fields once,
 * builds the table and adds it to the manager's ActiveTables. The overload that takes a manager
 * builds extra tables that are registered but never cached. DestroyInstance takes a table out of
 * ActiveTables and unloads it, and clears the cache when it was the shared table, so the next
 * CreateInstance() builds a new one.
 */
using System.Collections.Generic;
using System.Diagnostics;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.Exceptions;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Common.Debugging;

namespace com.Quabenor.Desktop.Database.Tables
{
    public class SingleTableManager<ModelType, TableType> : BaseSingleTableManager<ModelType> where ModelType : BaseObjectModel, IModel, new() where TableType : class, ITableManager
    {
        #region Private Variables
        // must only be a single instance per type (TableType)
        private static TableType _instance = null;
        #endregion

        #region Constructor
        protected SingleTableManager(BaseDatabaseManager manager, string tableName, DatabasePersistenceOptions persistenceOptions)
            : base(manager.DatabaseFolder, tableName, persistenceOptions)
        {
            // A table created while the database is paused starts paused too.
            if (manager.DatabasePaused)
            {
                Pause(manager.DatabasePaused);
            }
        }

        protected static TableType CreateInstance(DatabaseManager manager)
        {
            // Unlike the parameterless overload, this does not store the result in _instance, so
            // each call adds another table to ActiveTables.
            TableType newInstance = CreateInstance<TableType>(manager, true, new object[] { manager, manager.PersistenceOptions });
            manager.ActiveTables.Add(newInstance);
            return newInstance;
        }

        public override void DestroyInstance()
        {
            TableType table = this as TableType;
            if (table != null)
            {
                // This removes the table from the global manager's ActiveTables, not from a
                // manager passed in when the table was created.
                DatabaseManager manager = DatabaseManager.GetInstance();
                manager.ActiveTables.Remove(table);
                table.UnloadTable();
                // Compares references so that destroying an extra table leaves the cached shared
                // one in place.
                if (ReferenceEquals(_instance, table))
                {
                    _instance = null;
                }
            }
        }

        /// <summary>
        /// Clears the caller's variable through ref and does nothing for null; it never resets
        /// _instance.
        /// </summary>
        public void DestroyInstance(DatabaseManager databaseManager, ref TableType instance)
        {
            if (instance == null)
            {
                return;
            }

            databaseManager.ActiveTables.Remove(instance);
            instance.UnloadTable();
            instance = null;
        }
        #endregion

        [DebuggerStepThrough()]
        protected static new TableType CreateInstance()
        {
            // Throws before DatabaseManager.GetInstance() is reached when the manager is not
            // initialized.
            if (DatabaseManager.IsDatabaseManagerInitialized() == false)
            {
                throw new DatabaseManagerNotInitializedException();
            }
            DatabaseManager manager = DatabaseManager.GetInstance();

            // Only the first call validates the fields and builds the table; later calls return
            // the cached one.
            if (_instance == null)
            {
                BaseTable<SingleTableQuery,ModelType>.ValidateFields(typeof(ModelType));
                _instance = CreateInstance<TableType>(manager, false, new object[] { manager, manager.PersistenceOptions });
                manager.ActiveTables.Add(_instance); // an active table is created
            }
            return _instance;
        }

        #region Table Manager Functions

        public List<ModelType> GetAllItems()
        {
            return new List<ModelType>(ExecuteQuery(new SingleTableSelectAll()).Rows.Values);
        }
        #endregion

    }
}
