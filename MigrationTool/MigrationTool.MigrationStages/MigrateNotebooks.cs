/*
 * Moves notebooks from an older notebook database into the new one and queues their new pages for
 * search indexing. DoNotebookMigration takes the IDs of pens already migrated and asks
 * GetNotebookList for old notebooks that have an existing source file and are not already in the
 * destination with the same first transfer time. For each notebook it runs MigrateNotebook, which
 * feeds the notebook file through a StrokePlugin, and passes the resulting args to
 * MigrateNotebookSearchData. The search step finds the newly written notebook again by pen, GUID
 * and a time parsed from the source file's folder name. Both GetNotebookList and the search step
 * therefore rely on GetNotebookTransferTime reading that folder name the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.LDSlim.DAL;
namespace MigrationTool.MigrationStages
{
    class MigrateNotebooks
    {
        /// <summary>
        /// Window whose progress bar and status text are updated during the run;
        /// DoNotebookMigration reads its pbStatus value directly, so it must be set before that
        /// method runs.
        /// </summary>
        private Migration _migrationUI = null;

        public MigrateNotebooks(Migration migrationUI)
        {
            this._migrationUI = migrationUI;
        }

        
        internal void DoNotebookMigration(List<long> migratedPens)
        {

            List<NotebookMigrationData> notebooksToMigrate =
                MigrateNotebooks.GetNotebookList(migratedPens);
            if ((notebooksToMigrate != null) && (notebooksToMigrate.Count > 0))
            {

                // Each notebook advances the bar in two steps, so the maximum is twice the count:
                // with 3 notebooks it is set to 6 and reaches 6 after 3 × 2 increments.
                _migrationUI.UpdateProgressBar(0, notebooksToMigrate.Count * 2, 0);
                _migrationUI.UpdateStatusMessage(global::MigrationTool.Properties.Resources.MIGRATIONSTAGE_NOTEBOOK);
                if (MigrationDefinitions.IgnoreSearch)
                {
                    Logger.LogCategory("!! User has opted. to ignore Search Data, skipping", "USER");
                }

                foreach (NotebookMigrationData notebook in notebooksToMigrate)
                {

                    PenDataExtractedArgs args;
                    // args is filled by MigrateNotebook before stroke processing, and the search
                    // step reads its new pages and pen ID from it.
                    MigrateNotebooks.MigrateNotebook(notebook, out args);
                    _migrationUI.UpdateProgressBar(
                        null,
                        null, _migrationUI.pbStatus.Value + 1);

                    if (!MigrationDefinitions.IgnoreSearch)
                    {
                        MigrateNotebooks.MigrateNotebookSearchData(args);
                    }
                    // This increment happens even when search data is skipped, so the bar still
                    // reaches its maximum.
                    this._migrationUI.UpdateProgressBar(
                        null,
                        null, this._migrationUI.pbStatus.Value + 1);

                }

            }
            else
            {
                Logger.LogCategory("No notebooks found to migrate, skipping", "NOTEBOOK_MIGRATION");
            }
        }
        #region Helpers

        /// <summary>
        /// Builds one queue row for a page at priority 100 and the Minimum search level, and
        /// page.NotebookID must have a value or .Value throws. The row is only returned here; the
        /// caller collects rows and saves them together.
        /// </summary>
        private static SearchIndexQueueModel CreateNewSearchEntry(com.Quabenor.Desktop.Database.Models.PageModel page)
        {
            SearchIndexQueueTable table = SearchIndexQueueTable.CreateInstance();
            SearchIndexQueueModel newEntry = table.CreateRow();
            newEntry.NotebookID = page.NotebookID.Value;
            newEntry.PageID = page.ID;
            newEntry.Priority = 100;
            newEntry.RTCTimeOfPage = page.StrokeEndTime;
            newEntry.Searchlevel = SearchIndexQueueModel.SearchLevel.Minimum;
            return newEntry;
        }

        /// <summary>
        /// Returns false only for null args. Every other path returns true, including no new pages
        /// and no matching destination notebook, so the result does not show whether anything was
        /// queued.
        /// </summary>
        public static bool MigrateNotebookSearchData(PenDataExtractedArgs args)
        {
            if (args == null)
            {
                return false;
            }
            if ((args.DataExtracted.newPages == null) || (args.DataExtracted.newPages.Count < 1))
            {
                Logger.LogCategory("!!! No new Pages added, not adding search Index request.", "SEARCH_MIGRATION");
                return true;
            }
            Logger.LogCategory(
                "Adding " + args.DataExtracted.newPages.Count + " pages for notebook " +
                args.DataExtracted.PaperProductGUID + " to search index request.", "SEARCH_MIGRATION");

            // The destination notebook is matched on pen ID, GUID and the same folder-derived time
            // that GetNotebookList stored as NotebookFirstTransferTime.
            long transferTime = GetNotebookTransferTime(args.ExtractedDataFile);
            ResultSet<NotebookModel> newDBNotebook = com.Quabenor.Desktop.Database.Tables.NotebookTable.SelectNotebookByGuidAndTime(
                args.penDatabaseID,  args.DataExtracted.PaperProductGUID,transferTime);
            if(newDBNotebook.HasData())
            {
                // Duplicates are only logged, and the first row is used.
                if( newDBNotebook.Rows.Count > 1)
                {
                    Logger.LogCategory("!!! More than 1 notebook found in new LD for a single OLD LD Entry.",
                        "SEARCH_MIGRATION");

                }
                NotebookModel nbModel = newDBNotebook.GetFirstValue();
                ResultSet<SearchIndexQueueModel> pendingEntries =
                    SearchIndexQueueTable.GetPendingIndexEntriesForNotebook(nbModel.ID);
                List<SearchIndexQueueModel> newEntriesToAdd = new List<SearchIndexQueueModel>();

                // Pages whose ID already has a pending queue entry are skipped, so running this
                // again for the same notebook does not queue a page twice. The check scans every
                // pending entry for each page.
                if (pendingEntries.HasData())
                {
                    Logger.LogCategory(
                        "notebook " + args.DataExtracted.PaperProductGUID +
                        " has search entries, adding only new pages not in search table already.", "SEARCH_MIGRATION");
                    foreach (com.Quabenor.Desktop.Database.Models.PageModel page in 
                        args.DataExtracted.newPages.Values)
                    {
                        bool alreadyQueued = false;
                        foreach (SearchIndexQueueModel seModel in pendingEntries.Rows.Values)
                        {
                            if (seModel.PageID == page.ID)
                            {
                                alreadyQueued = true;
                                break;
                            }
                        }
                        if (!alreadyQueued)
                        {
                            newEntriesToAdd.Add(CreateNewSearchEntry(page));
                        }
                    }
                }
                else
                {
                    Logger.LogCategory(
                        "notebook " + args.DataExtracted.PaperProductGUID +
                        " has no current search entries, adding all new pages.", "SEARCH_MIGRATION");
                    foreach (com.Quabenor.Desktop.Database.Models.PageModel page in 
                        args.DataExtracted.newPages.Values)
                    {
                        newEntriesToAdd.Add(CreateNewSearchEntry(page));    
                    }
                }
                // All new rows are written in one call, and nothing is written when every page was
                // already queued.
                if (newEntriesToAdd.Count > 0)
                {
                    SearchIndexQueueTable.CreateInstance().UpdateItems(newEntriesToAdd);
                }
                


            }
            else
            {
                Logger.LogCategory(
                        "notebook " + args.DataExtracted.PaperProductGUID +
                        " doesnt exist in new database, Not adding search entries.", "SEARCH_MIGRATION");
                return true;
            }          

            return true;
        }

       

        
        /// <summary>
        /// Builds the extraction args for one notebook and runs them through a new StrokePlugin;
        /// any effect comes from ProcessExtractedData, and the result is always true.
        /// notebook.PenDBID must have a value, which holds for every entry GetNotebookList returns
        /// because it drops notebooks whose pen is not found.
        /// </summary>
        public static bool MigrateNotebook(NotebookMigrationData notebook, out PenDataExtractedArgs args)
        {

            StrokePlugin stroke = new StrokePlugin(0, MigrationDefinitions.ConvertAFPVersion, true);

            PenModel pen = PenTable.CreateInstance().GetRow(notebook.PenDBID.Value);

            // The pen's last transfer RTC time falls back to 0 when the pen has none.
            PenDataExtractedArgs data = new PenDataExtractedArgs()
            {
                DataExtracted = new PenExtractionDataAvailable(notebook.NotebookGUID,
                    notebook.NotebookGUID,
                    notebook.NotebookCopy,
                    pen.LastTransferRTCTime.GetValueOrDefault(0UL),
                    pen.ID,
                    pen.Name,
                    notebook.NotebookName),
                penDatabaseID = notebook.PenDBID.Value,
                ExtractedDataFile = notebook.NotebookSourceAFD,
            };
            args = data;
            args.DataExtracted.SourceExtractiontype = SourceExtractiontype.NOTEBOOK;
            // Retired notebooks are imported as archived; otherwise ImportAsArchived keeps its
            // default.
            if (notebook.NotebookState == NotebookModel.NotebookState.Archived)
            {
                args.ImportAsArchived = true;
            }
            // The folder-derived time is reused as the RTC time, and it is 0 when the folder name
            // could not be parsed.
            args.penRTCTime = (UInt64)notebook.NotebookFirstTransferTime;
            stroke.ProcessExtractedData(args);

            return true;
        }

        /// <summary>
        /// Reads a number from the name of the folder that holds the file, taking everything after
        /// the first underscore. Example: '...\pen_1234\nb.afd' gives folder 'pen_1234', then
        /// '1234', and returns 1234. A folder with no underscore returns 0. 'a_b_5' leaves 'b_5',
        /// which fails to parse, is logged and also returns 0.
        /// </summary>
        private static long GetNotebookTransferTime(string sourceAFD)
        {
            string directory = Path.GetDirectoryName(sourceAFD);
            directory = Path.GetFileName(directory);
            if (directory.Contains('_'))
            {

                directory = directory.Remove(0, directory.IndexOf("_") + 1);
                long dirTime = 0;
                if (Int64.TryParse(directory.Trim(), out dirTime))
                {
                    return dirTime;
                }
                else
                {
                    Logger.LogCategory("Bad notebook transfer name from the file '" + directory + "' (" + sourceAFD + ")", "NOTEBOOK_MIGRATION");
                    return 0;
                }
            }
            return 0;
        
        }

        /// <summary>
        /// Moves a path onto SourceLibraryLocation by cutting everything up to the last '\library'
        /// match, which is found case-insensitively, plus the separator after it. Example: for
        /// 'C:\Old\Library\Pen\nb.afd' the match is at index 6, so 6 + 7 + 2 = 15 characters are
        /// removed. That leaves 'Pen\nb.afd' to combine with the source library folder. Paths
        /// without the match are returned unchanged.
        /// </summary>
        private static string FixNotebookLibrarylocation(string originalLocation)
        {
            if (originalLocation.ToLower().Contains("\\library"))
            {
                string tempLocation = originalLocation.Remove(0, originalLocation.ToLower().LastIndexOf("\\library") + "library".Length + 2);
                tempLocation = Path.Combine(MigrationDefinitions.SourceLibraryLocation, tempLocation);
                return tempLocation;
            }
            else
            {
                Logger.LogCategory("Notebook path doesnt have lib in it, using original: '" + originalLocation + "'.", "NOTEBOOK_MIGRATION");
                return originalLocation;
            }
        }

        /// <summary>
        /// One candidate built from an old notebook record; PenDBID stays null until the record's
        /// pen serial resolves to a destination pen.
        /// </summary>
        public class NotebookMigrationData
        {
            public NotebookModel.NotebookState NotebookState { get; set; }
            public string NotebookName { get; set; }
            public string NotebookGUID { get; set; }
            public int NotebookCopy { get; set; }
            public string PenSerial { get; set; }
            public long? PenDBID { get; set; }
            public string NotebookSourceAFD { get; set; }
            public long NotebookFirstTransferTime { get; set; }
        }

        /// <summary>
        /// Returns an empty list, never null, when no pens are given or none has old notebooks.
        /// </summary>
        public static  List<NotebookMigrationData> GetNotebookList(List<long> pens)
        {
            List<NotebookMigrationData> notebookList = new List<NotebookMigrationData>();

            if ((pens == null) || (pens.Count < 1))
            {
                Logger.LogCategory("!!! No smartpens selected for migration, checking for notebooks based on serial number.", "NOTEBOOK_MIGRATION");
                return notebookList;
            }

            NotebookDAL notebookAcess = NotebookDAL.CreateInstance( MigrationDefinitions.SelectedDatabaseLocation);
            List<com.Quabenor.LDSlim.Model.NotebookModel> oldNotebooks = new List<com.Quabenor.LDSlim.Model.NotebookModel>();

            foreach (long penId in pens)
            {
                PenModel pen = PenTable.CreateInstance().GetRow(penId);
                // Old notebooks are looked up by the destination pen's serial number, so pens are
                // matched between the two databases by serial.
                List<com.Quabenor.LDSlim.Model.NotebookModel> penNotebooks = notebookAcess.SelectNotebooksForPen(pen.SerialNumber);
                if ((penNotebooks == null) || (penNotebooks.Count < 1))
                {
                    Logger.LogCategory("!!! No old Notebooks found for smartpen '" + pen.SerialNumber + " (" + pen.Name + ")'.", "NOTEBOOK_MIGRATION");
                    continue;
                }
                Logger.LogCategory("Found " + penNotebooks.Count + " Notebooks for smartpen '" + pen.SerialNumber + " (" + pen.Name + ")'.", "NOTEBOOK_MIGRATION");
                foreach (com.Quabenor.LDSlim.Model.NotebookModel nbm in penNotebooks)
                {
                    oldNotebooks.Add(nbm);
                }
            }
            if (oldNotebooks.Count < 1)
            {
                Logger.LogCategory("!!! No Notebooks found for selected smartpens", "NOTEBOOK_MIGRATION");
                return notebookList;
            }


            foreach (com.Quabenor.LDSlim.Model.NotebookModel notebook in oldNotebooks)
            {
                NotebookMigrationData newnotebook = new NotebookMigrationData()
                {
                    NotebookState = notebook.IsRetired ? NotebookModel.NotebookState.Archived : NotebookModel.NotebookState.Current,
                    NotebookCopy = 0,
                    NotebookGUID = notebook.NotebookSerialNo,
                    NotebookName = notebook.NotebookName,
                    NotebookSourceAFD = notebook.FileName,
                    PenSerial = notebook.SourceID

                };

                string originalLocation = newnotebook.NotebookSourceAFD;
                // The stored file path is rebased onto the source library folder before its
                // existence is checked.
                newnotebook.NotebookSourceAFD = MigrateNotebooks.FixNotebookLibrarylocation(originalLocation);

                //Test file existance?
                if (!File.Exists(newnotebook.NotebookSourceAFD))
                {
                    // AFD doesn't exist.
                    Logger.LogCategory("!!! Notebook AFD '" + newnotebook.NotebookSourceAFD + "' does not exist,unable to add.", "NOTEBOOK_MIGRATION");
                    // A notebook whose file is missing after rebasing is dropped before any pen or
                    // destination lookup.
                    continue;
                }
                long dirTime = GetNotebookTransferTime(newnotebook.NotebookSourceAFD);
                newnotebook.NotebookFirstTransferTime = dirTime;

                Logger.LogCategory("Notebook AFD '" + newnotebook.NotebookSourceAFD + "' exists, adding to migration list.", "NOTEBOOK_MIGRATION");
                bool addItem = true;

                //lets make sure it doent already exist

                PenModel pen = PenTable.GetPenBySerialNumber(newnotebook.PenSerial);
                // The pen is found again by the notebook's own SourceID rather than by the loop's
                // pen. A notebook whose serial has no destination pen is dropped.
                if (pen != null)
                {
                    newnotebook.PenDBID = pen.ID;
                    //check for guid / notebook state / and time are a match.

                    NotebookModel nextDBNotebook = NotebookTable.GetNotebookByGuidAndCopyAndState(newnotebook.PenDBID.Value,
                         newnotebook.NotebookGUID, newnotebook.NotebookCopy, newnotebook.NotebookState);
                    if (nextDBNotebook == null)
                    {
                        Logger.LogCategory("Adding Notebook to migration list '" + newnotebook.NotebookName + " (smartpen:" + pen.Name +
                            ") (State:'" + Enum.GetName(typeof(NotebookModel.NotebookState), newnotebook.NotebookState) + ").", "NOTEBOOK_MIGRATION");
                    }
                    else
                    {
                        // A destination notebook with the same GUID, copy and state blocks the
                        // candidate only when its first transfer time also matches; with a
                        // different time the candidate is still added.
                        if (newnotebook.NotebookFirstTransferTime == nextDBNotebook.NotebookFirstTransferTime)
                        {
                            addItem = false;
                            Logger.LogCategory("!!! Destination Database Has Notebook, NOT adding to migration list '" +
                                newnotebook.NotebookName + " (pen:" + pen.Name + ") (State:" +
                                Enum.GetName(typeof(NotebookModel.NotebookState), newnotebook.NotebookState) + "').", "NOTEBOOK_MIGRATION");

                        }
                        else
                        {
                            Logger.LogCategory("Destination Database Has Notebook, but transfer time is different", "NOTEBOOK_MIGRATION");
                        }
                    }
                }
                else
                {
                    Logger.LogCategory("!!! Notebook '" + newnotebook.NotebookName + "' ignored due to unknown smartpen serial number '" + newnotebook.PenSerial + "'", "NOTEBOOK_MIGRATION");
                    addItem = false;
                }
                if (addItem)
                {
                    notebookList.Add(newnotebook);
                }

            }

            return notebookList;
        }


#endregion



    }
}
