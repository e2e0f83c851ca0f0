using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Models;
using System;
using System.Diagnostics;
using System.IO;

namespace com.Quabenor.Desktop.Database.Tables
{
    /// <summary>
    /// This table controls the system data.
    /// </summary>
    public class SystemTable :
     SingleTableManager<SystemModel, SystemTable>
    {
        private const string SystemTableName = "System";
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemTable"/> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="persistenceOptions">The persistence options.</param>
        protected SystemTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, SystemTableName, persistenceOptions)
        {
            DatabaseLoadError += SystemTable_DatabaseLoadError;
        }

        /// <summary>
        /// Systems the table_ database load error.
        /// </summary>
        /// <param name="tryReload">if set to <c>true</c> [try reload].</param>
        /// <param name="ignoreFailure">if set to <c>true</c> [ignore failure].</param>
        /// <param name="e">The e.</param>
        private void SystemTable_DatabaseLoadError(ref bool tryReload, ref bool ignoreFailure,
                                                   Exception e)
        {
            Logger.LogCategory("!!! Error loading System table, backing up bad table and resetting., LDTEAM", "SystemTable");

            if (File.Exists(TableFullPath))
            {
                try
                {
                    File.Move(TableFullPath, TableFullPath + "_bad" + DateTime.Now.Ticks);
                    tryReload = true;
                    ignoreFailure = true;
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("Error on Database Load retry:" + ex.Message, "SystemTable");

                    tryReload = false;
                }
            }
        }
        
        /// <summary>
        /// Select the system data from the SystemTable, or a new default one if none is stored.
        /// </summary>
        /// <returns></returns>
        public static SystemModel GetSystemData()
        {
            var table = CreateInstance();
            var results = table.ExecuteQuery(new SingleTableSelectAll());
            if (!results.HasData())
            {
                var retVal = new SystemModel
                             {
                                 FirstDateTimeRun = DateTime.Now,
                                 FirstDateTimeVersionRun = DateTime.Now
                             };
                return retVal;
            }
            return results.GetFirstValue();
        }

        /// <summary>
        /// factory method to create a new object from the manager object
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public new static SystemTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<SystemModel, SystemTable>.CreateInstance(manager);
        }

        /// <summary>
        /// factory method that Utilizes LoadOrCreateDefaultDatabaseManager
        /// </summary>
        /// <returns>Will attempt to createan object from the loaded manager object with autocreate.</returns>
        [DebuggerStepThrough]
        public new static SystemTable CreateInstance()
        {
            return SingleTableManager<SystemModel, SystemTable>.CreateInstance();
        }

        public static string GetUserCertificate()
        {
            var systemModel = GetSystemData();
            return systemModel == null ? null : systemModel.UserCertificate;
        }

        public static string GetUserUniqueID()
        {
            var systemModel = GetSystemData();
            return systemModel == null ? null : systemModel.UserUniqueID;
        }
    }
}
