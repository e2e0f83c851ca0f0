/*
 * Copies smartpen records from the source pen database, opened through PenDAL at
 * MigrationDefinitions.SelectedDatabaseLocation, into the destination PenTable. GetPenList builds
 * the candidate list. It drops pens whose serial is "0X0" in any letter case and pens whose serial
 * the destination already holds. DoPenMigration writes each supplied candidate with MigratePen
 * while stepping the progress bar of the Migration form given to the constructor. It then asks
 * GetPensMigrated for the destination IDs whose serials also appear in the source. Serials are
 * matched with case-sensitive string equality throughout.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.LDSlim.DAL;
using MigrationTool.Properties;
using Model = com.Quabenor.LDSlim.Model;
using DesktopModels = com.Quabenor.Desktop.Database.Models;
using Logger = com.Quabenor.Common.Debugging.Logging.Logger;

namespace MigrationTool.MigrationStages
{
    public class MigratePens
    {
        /// <summary>
        /// DoPenMigration updates this form's progress bar and status text, and reads its pbStatus
        /// value to advance the bar one step per pen.
        /// </summary>
        private Migration _migrationUI;

        public MigratePens(Migration migrationUI)
        {
            _migrationUI = migrationUI;
        }

        /// <summary>
        /// Does the pen migration.
        /// </summary>
        internal void DoPenMigration(out List<long> migratedPens, List<PenMigrationData> srcPens)
        {
            // The third argument is the bar's value, as the per-pen call below shows, so this
            // starts the bar at zero for a run of srcPens.Count pens. An empty list leaves it
            // there and still collects the migrated IDs.
            _migrationUI.UpdateProgressBar(0, srcPens.Count, 0);
            _migrationUI.UpdateStatusMessage(Resources.MIGRATIONSTAGE_PEN);
            foreach (PenMigrationData pen in srcPens)
            {
                // The bool result is not checked, so a pen that fails to save is only logged
                // inside MigratePen and the bar still advances.
                MigratePen(pen);
                _migrationUI.UpdateProgressBar(
                    null, null, _migrationUI.pbStatus.Value + 1);

            }
            // Recomputed from both databases rather than from this loop, so it includes every
            // destination pen matching a source serial, whether written now or earlier.
            migratedPens = GetPensMigrated();
        }

        /// <summary>
        /// Checks to see if pens have been migrated already..
        /// </summary>
        public static List<long> GetPensMigrated()
        {
            var pensMigratedPKs = new List<long>();
            PenDAL srcPensDAL = PenDAL.CreateInstance(MigrationDefinitions.SelectedDatabaseLocation);
            List<Model.PenModel> srcPens = srcPensDAL.SelectAllItems();
            // A null or empty source means nothing can match, so the destination table is not read
            // at all.
            if (srcPens == null || srcPens.Count < 1)
            {
                Logger.LogCategory("No pens migrated from OLD LD to NEW LD, aborting", "PEN_MIGRATION");

                return pensMigratedPKs;
            }

            List<DesktopModels.PenModel> destPens = PenTable.GetAllPens();

            // Every destination/source pair is compared, so a destination ID is added once per
            // source pen with the same serial. For 3 destination and 4 source pens that is 12
            // comparisons.
            foreach (DesktopModels.PenModel destPen in destPens)
            {
                foreach (Model.PenModel srcPen in srcPens)
                {
                    if (srcPen.PenSerialNo.Equals(destPen.SerialNumber))
                    {
                        pensMigratedPKs.Add(destPen.ID);
                        Logger.LogCategory("Pen Serial '" + destPen.SerialNumber + "' exists in NEW and OLD LD, adding to data migration list.", "PEN_MIGRATION");

                    }
                }
            }
            return pensMigratedPKs;
        }
        /// <summary>
        /// Migrates pen
        /// </summary>
        public static bool MigratePen(PenMigrationData checkedPen)
        {
            // Each pen gets a new row filled from the migration data and stored with UpdateItem.
            // The locale is always "0" and the memory figures are copied unchanged.
            PenTable penTable = PenTable.CreateInstance();
            var penModel = penTable.CreateRow();
            penModel.Name = checkedPen.PenName;
            penModel.PenType = checkedPen.PenType;
            penModel.PenLocale = "0";
            penModel.SerialNumber = checkedPen.PenSerial;
            penModel.LastTransferRTCTime = checkedPen.PenRTCTime;
            penModel.Memory = new DesktopModels.PenModel.PenMemory()
                                  {
                                      Applications = checkedPen.MemoryApps,
                                      Files = checkedPen.MemoryFiles,
                                      System = checkedPen.MemorySystem,
                                      Total = checkedPen.MemoryTotal
                                  };
            // Any exception from the store is logged with the pen's serial and name and becomes a
            // false result, so the caller's loop keeps going.
            try
            {
                penTable.UpdateItem(penModel);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("!!! Smartpen '" + checkedPen.PenSerial + " (" + checkedPen.PenName + ")' NOT Migrated", "PEN_MIGRATION");
                Logger.LogError(ex);
                return false;
            }
            Logger.LogCategory("Smartpen '" + checkedPen.PenSerial + " (" + checkedPen.PenName + ")' Migrated", "PEN_MIGRATION");
            return true;

        }
        /// <summary>
        /// This will fetch a list of all pens in the source database.
        /// Will not return pens that exist in the OLD LD list and ALSO exist in the NEW LD list.
        /// </summary>
        public static List<PenMigrationData> GetPenList(out bool newLDHasPens)
        {
            // Set before the source is read, so the caller learns whether the destination has pens
            // even when the source list comes back empty.
            newLDHasPens = PenTable.CreateInstance().HasRows();

            var penList = new List<PenMigrationData>();
            PenDAL penDAL = PenDAL.CreateInstance(MigrationDefinitions.SelectedDatabaseLocation);

            List<Model.PenModel> pens = penDAL.SelectAllItems();
            if (pens == null || pens.Count < 1)
            {
                return penList;
            }

            foreach (Model.PenModel pen in pens)
            {
                // Compared after ToUpper, so "0x0" is skipped as well.
                if (pen.PenSerialNo.ToUpper().Equals("0X0"))
                {
                    continue;
                }
                // Copies the fields the destination row needs, plus the user name that only
                // ToString uses. Memory sizes are cast to ulong to fit PenMigrationData.
                PenMigrationData newPenData = new PenMigrationData
                                                      {
                                                          PenName = pen.PenName,
                                                          PenType = pen.PenType,
                                                          PenSerial = pen.PenSerialNo,
                                                          UserName = pen.UserName,
                                                          PenRTCTime = pen.TransferTimeStamp,
                                                          MemoryApps = (ulong)pen.MemApps,
                                                          MemorySystem = (ulong)pen.MemSystem,
                                                          MemoryTotal = (ulong)pen.MemTotal,
                                                          MemoryFiles = (ulong)pen.MemFiles
                                                      };
                penList.Add(newPenData);
            }
            if (penList.Count < 1)
            {
                return penList;
            }

            List<DesktopModels.PenModel> desktopPens = PenTable.GetAllPens();

            // Removal waits until after the inner loop because removing from penList while
            // enumerating it would throw. The break means at most one candidate is dropped per
            // destination pen. For example, candidates A, B and C with destination pens B and D
            // leave A and C.
            foreach (DesktopModels.PenModel desktopPen in desktopPens)
            {
                PenMigrationData existingPen = null;
                foreach (PenMigrationData penMigrationData in penList)
                {
                    if (penMigrationData.PenSerial.Equals(desktopPen.SerialNumber))
                    {
                        existingPen = penMigrationData;
                        Logger.LogCategory("!!! Destination Database Has Smartpen '" + desktopPen.SerialNumber + "' (" + desktopPen.Name + "), Not migrating that pen", "PEN_MIGRATION");
                        break;
                    }
                }
                if (existingPen != null)
                {
                    penList.Remove(existingPen);
                }
            }
            foreach (PenMigrationData penData in penList)
            {
                Logger.LogCategory("Adding Possible Smartpen to list '" + penData.PenSerial + "' (" + penData.PenName + ")", "PEN_MIGRATION");
            }

            return penList;
        }

        /// <summary>
        /// This is per pen data that can be Migrated.
        /// </summary>
        public class PenMigrationData
        {

            #region Public Accessors
            public string UserName { get; set; }

            public string PenName { get; set; }

            public string PenSerial { get; set; }

            /// <summary>
            /// Filled from the source TransferTimeStamp and written to the destination row's
            /// LastTransferRTCTime.
            /// </summary>
            public ulong PenRTCTime { get; set; }

            public ulong MemoryTotal { get; set; }

            public ulong MemoryApps { get; set; }

            public ulong MemoryFiles { get; set; }

            public ulong MemorySystem { get; set; }

            public int PenType { get; set; }
            #endregion

            #region Public Overrides
            /// <summary>
            /// A pen named "Pen1" with user "user1" shows as "Pen1 (user1)". A null or empty user
            /// name leaves just "Pen1".
            /// </summary>
            public override string ToString()
            {
                string retVal = PenName;
                if (!string.IsNullOrEmpty(UserName))
                {
                    retVal += " (" + UserName + ")";
                    return retVal;
                }
                return retVal;
            }
            #endregion
        }

    }
}
