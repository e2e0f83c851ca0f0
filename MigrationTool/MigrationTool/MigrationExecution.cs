/*
 * Records a migration run in the new database's system row by stamping a tool version string, the
 * local time of the run and a fresh installation GUID.
 */
using System;
using System.Runtime.InteropServices;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using MigrationTool.MigrationStages;

namespace MigrationTool
{
    class MigrationExecutionUtil
    {
        public static void WriteMigrationLogInDatabase()
        {
            Logger.LogCategory("Putting Migration Run information in New LD Database.", "CLEANUP");
            SystemModel sysModel = com.Quabenor.Desktop.Database.Tables.SystemTable.GetSystemData();
            sysModel.LastMigrationToolRan = "1.7";
            sysModel.LastDateTimeRun = DateTime.Now;
            // A new GUID is generated on every call and replaces the stored one.
            sysModel.InstallationGUID = Guid.NewGuid();
            com.Quabenor.Desktop.Database.Tables.SystemTable.CreateInstance().UpdateItem(sysModel);


        }

        
    }
}
