using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.TableManagers;

namespace com.Quabenor.Desktop.Database
{
    /// <summary>
    /// The program's database: its folder, persistence options and the tables in use.
    /// </summary>
    public class DatabaseManager : BaseDatabaseManager
    {
        private static DatabaseManager _instance;

        public List<ITableManager> ActiveTables { get; private set; }

        private DatabaseManager(string databaseFolder, DatabasePersistenceOptions persistenceOptions)
            : base(databaseFolder, persistenceOptions)
        {
            ActiveTables = new List<ITableManager>();
        }

        public static DatabaseManager CreateInstance(string databaseFolder, DatabasePersistenceOptions persistenceOptions)
        {
            if (_instance != null)
            {
                // the tables of the previous database must not outlive it
                foreach (ITableManager table in _instance.ActiveTables.ToArray())
                {
                    table.DestroyInstance();
                }
            }
            _instance = new DatabaseManager(databaseFolder, persistenceOptions);
            return _instance;
        }

        public static DatabaseManager GetInstance()
        {
            return _instance;
        }

        public static bool IsDatabaseManagerInitialized()
        {
            return _instance != null;
        }

        public override TypeToCheck GetTableInstance<TypeToCheck>()
        {
            foreach (ITableManager table in ActiveTables)
            {
                TypeToCheck found = table as TypeToCheck;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected override void DatabasePauseChange(bool isPaused)
        {
            foreach (ITableManager table in ActiveTables.ToArray())
            {
                table.Pause(isPaused);
            }
        }
    }
}
