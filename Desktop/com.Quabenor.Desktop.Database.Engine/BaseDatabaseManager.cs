/*
 * Base for a database that owns one folder and one set of persistence options, hands out table
 * instances through GetTableInstance and tells subclasses when the pause state changes.
 */
using System;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.Models;


namespace com.Quabenor.Desktop.Database.Engine
{
    public abstract class BaseDatabaseManager
    {
        #region Properties and Atributes
        public string DatabaseFolder { get; private set; }

        public DatabasePersistenceOptions PersistenceOptions { get; private set; }

        private bool _dataBasePaused;
        private static readonly object _pauseLock = new object();
        public bool DatabasePaused
        {
            get
            {
                return _dataBasePaused;
            }
            set
            {
                // _pauseLock is static, so setters on every manager are serialized.
                // DatabasePauseChange runs only on a real change, for example setting true twice
                // calls it once; the getter reads without the lock.
                lock (_pauseLock)
                {
                    var prevVal = _dataBasePaused;
                    _dataBasePaused = value;
                    if (prevVal != value)
                    {
                        DatabasePauseChange(value);
                    }
                }
            }
        }
        #endregion

        #region Constructors
        protected BaseDatabaseManager(string databaseFolder, DatabasePersistenceOptions? persistenceOptions)
        {
            DatabaseFolder = databaseFolder;
            // When options are given, exactly one of Binary and XML must be set: Binary|XML
            // throws, and so does a value with neither.
            if(persistenceOptions != null)
            {
                PersistenceOptions = persistenceOptions.Value;
                if((PersistenceOptions & DatabasePersistenceOptions.Binary) != 0 &&
                    (PersistenceOptions & DatabasePersistenceOptions.XML) != 0)
                {
                    throw new ArgumentException("Cannot specify both XML and Binary persistence options", "persistenceOptions");
                }
                if((PersistenceOptions & DatabasePersistenceOptions.Binary) == 0 &&
                    (PersistenceOptions & DatabasePersistenceOptions.XML) == 0)
                {
                    throw new ArgumentException("Must specify Either XML Or Binary persistence options", "persistenceOptions");
                }
            }
            else
            {
                // Null means DatabasePersistenceOptions.Default, which is not checked by the rules
                // above.
                PersistenceOptions = DatabasePersistenceOptions.Default;
            }

        }
        #endregion

        public abstract TypeToCheck GetTableInstance<TypeToCheck>() where TypeToCheck : class;

        protected abstract void DatabasePauseChange(bool isPaused);
    }
}
