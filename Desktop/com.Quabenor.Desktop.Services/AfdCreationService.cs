/*
 * Builds a pencast AFD archive at a destination path from a set of pages, recordings, or both.
 * CreateAfd picks one of three paths. Pages from one notebook are exported from that notebook;
 * pages spanning notebooks are first copied as virtual pages into a temporary pencast notebook,
 * which is exported the same way and then deleted; recordings alone start from a copy of the
 * paperless template. Each path then hands the archive to AddAudioToTemplate, which reopens it as
 * a zip and adds a generated session.info plus the audio clip files for every recording. The
 * PencastCreationData object is shared state throughout: NotebookID and PageList are overwritten
 * along the way. Failures are logged, some are also shown as an error dialog, and the caller
 * receives false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins.DesktopPlugins;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Zip;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using NotebookTable = com.Quabenor.Desktop.Database.Tables.NotebookTable;
using PageTable = com.Quabenor.Desktop.Database.Tables.PageTable;
using RecordingsTable = com.Quabenor.Desktop.Database.Tables.RecordingsTable;

namespace com.Quabenor.Desktop.Services
{
    internal class AfdCreationService
    {
        private const string AFD_LOG_KEY = "AFDCREATIONSERVICE";

        #region Class Declarations

        /// <summary>
        /// Input to CreateAfd that is also changed during creation: NotebookID is assigned and
        /// PageList may be replaced with virtual pages. Both lists start empty rather than null.
        /// </summary>
        public class PencastCreationData
        {
            public PencastCreationData()
            {
                PageList = new List<PageModel>();
                AudioList = new List<RecordingsModel>();
            }

            public List<PageModel> PageList { get; set; }
            public List<RecordingsModel> AudioList { get; set; }
            /// <summary>
            /// Null until NeedsVirtualNotebook sets it to the shared notebook of all pages; it
            /// stays null when pages span notebooks, and CreateDifferentNotebookSession then sets
            /// it to the temporary notebook.
            /// </summary>
            public long? NotebookID = null;
            /// <summary>
            /// Path of the archive first written by the export or the template copy and then
            /// reopened to add audio; any existing file there is overwritten on the paperless path.
            /// </summary>
            public string DestinationAFD { get; set; }
            public string PencastName { get; set; }
        } ;

        #endregion

        #region Private AFD Creation Utility methods 

        /// <summary>
        /// Maps a recording's source page to a page number inside currentNotebook. If the source
        /// page already belongs to that notebook, its own PageNumber is used. Otherwise the
        /// notebook's pages are scanned for one whose SourceNotebookID and SourcePageID both match.
        /// The result is -1 when nothing matches, which BuildSessionInfoFile treats as "skip this
        /// page".
        /// </summary>
        private static int GetTemplateNumberForSessionSourceInNotebook(long sourceNotebookID, long sourcePageID,
                                                                       BaseObjectModel currentNotebook)
        {

            PageModel sourcePage = PageTable.GetPage(sourceNotebookID, sourcePageID);

            if (sourcePage.NotebookID == currentNotebook.ID && sourcePage.NotebookID != null)
            {
                // working on a notebook page, return the page number
                return sourcePage.PageNumber;
            }
            else
            {
                ResultSet<PageModel> pagesForTargetNotebook =
                    PageTable.GetPagesForNotebook(currentNotebook.ID);
                foreach (PageModel model in pagesForTargetNotebook.Rows.Values)
                {
                    if (model.SourceNotebookID == sourceNotebookID && model.SourceNotebookID != null)
                    {
                        if (model.SourcePageID == sourcePageID && model.SourcePageID != null)
                        {
                            // we have found our page in a new location, return that number
                            return model.PageNumber;
                        }
                    }
                }
                // Unable to find the page for that session . . . issue . . .
                return -1;
            }
        }

        /// <summary>
        /// Writes a session.info for one recording. It holds a gridless template built from the
        /// recording, one audio clip entry per clip, the duration and, when a notebook is given,
        /// one stroke entry per recording page that maps into that notebook. This method only ever
        /// returns true; an exception from the writer propagates to the caller.
        /// </summary>
        private static bool BuildSessionInfoFile(RecordingsModel recording, string createdEmptyFile,
                                                 NotebookModel notebook, int pageOffset)
        {
            Logger.LogCategory("Building session info file '" + createdEmptyFile + "' for pencast upload", AFD_LOG_KEY);

            SessionInfo info = SessionInfo.CreateGridlessTemplate(recording);

            //create audio clips and strokes
            info.AudioClips = new List<SessionAudioClip>();
            info.StrokeData = new List<SessionStrokeData>();
            foreach (RecordingsModel.AudioClip clip in recording.AudioClips)
            {
                SessionAudioClip addClip = new SessionAudioClip
                                               {
                                                   StartTime = clip.StartTime,
                                                   EndTime = clip.EndTime,
                                                   Name = clip.FileName,
                                               };
                info.AudioClips.Add(addClip);
            }

            info.Duration = recording.DurationInMilliseconds;

            //archaic calculation of pages that are involved with this . . .
            if (notebook != null)
            {
                if (recording.Pages != null && recording.Pages.Count >= 1)
                {
                    foreach (RecordingsModel.RecordingNotebookPage page in recording.Pages)
                    {
                        // we have a page with strokes
                        int templateNumber = GetTemplateNumberForSessionSourceInNotebook(page.NotebookID, page.PageID,
                                                                                         notebook);
                        // A page that cannot be placed in this notebook is left out rather than
                        // written with template number -1.
                        if (templateNumber == -1)
                        {
                            Logger.LogCategory("Unable to find the page (NB:" + page.NotebookID + ", PG:" + page.PageID +
                                               ") for the session transition, ignoring...", AFD_LOG_KEY);
                            continue;
                        }
                        // Example: a page found at page number 3, with a pageOffset of 2 taken
                        // from the export data, is written as template number 5.
                        templateNumber += pageOffset;

                        SessionStrokeData newStrokes = new SessionStrokeData
                                                           {
                                                               NotebookArchiveRevision = 0,
                                                               NotebookCopy = (byte) notebook.Copy,
                                                               NotebookName = notebook.GUID,
                                                               SessionTimeOffset = (UInt64) page.SessionOffset,
                                                               StrokeEndTime = page.StrokeEndTime,
                                                               StrokeStartTime = page.StrokeStartTime,
                                                               PageTemplateNumber = templateNumber
                                                           };
                        info.StrokeData.Add(newStrokes);
                    }
                }
            }

            // The writer is closed before the caller adds the file to the archive.
            SessionInfoFileWriter writer = new SessionInfoFileWriter(createdEmptyFile);
            writer.WriteInfoFile(info);
            writer.Close();

            return true;
        }

        /// <summary>
        /// Each call creates a new folder with a random name under the system temp path and returns
        /// its full path; the caller must delete it.
        /// </summary>
        public static string GetTempDirectory()
        {
            //create temp directory
            String tempDirName = Path.GetRandomFileName();
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), tempDirName));
            return Path.Combine(Path.GetTempPath(), tempDirName);
        }

        /// <summary>
        /// Creates a session info file for the session being uploaded and merges it with the source AFD file.
        ///     The result of this method is a merged AFD file with the contents of the session AND audio inside 
        ///     of the file ready for upload.
        /// </summary>
        private static bool AddAudioToTemplate(PencastCreationData info, NotebookModel audioNotebook, int offset)
        {
            // An empty or null recording list is not an error: the archive is left as it is and
            // true is returned.
            if (info.AudioList == null || info.AudioList.Count < 1)
            {
                Logger.LogCategory(
                    "No audio specified to insert into pencast '" + info.PencastName + " (" + info.DestinationAFD + ")', not inserting audio...",
                    AFD_LOG_KEY);
                return true;
            }
            Logger.LogCategory(
                "Audio available to insert into pencast '" + info.PencastName + " (" + info.DestinationAFD + ")', inserting audio...",
                AFD_LOG_KEY);

            // The existing archive written by the export or template copy is read before any items
            // are added.
            LSZipFile zipFile = new LSZipFile(info.DestinationAFD);
            zipFile.Read();

            // setup the temp folder for the session info being created
            string tempDirectory = GetTempDirectory();

            // One pass per recording. Each pass writes its session.info and clip files into a
            // folder named after that recording's RecordingGUID, so recordings do not overwrite
            // each other.
            foreach (RecordingsModel model in info.AudioList)
            {
                string sourceAudioDirectory = Path.Combine(Paths.GetRecordingsFolder(model.PenID), model.RecordingGUID);
                string targetAudioDirectory = Paths.GetZipAudioFolderForSession(model.RecordingGUID);

                // build the session info
                string createdEmptyFile = Path.Combine(tempDirectory, "session.info");
                // The temp folder is deleted at the end of each pass, so it is created again here
                // before the next session.info is written.
                Directory.CreateDirectory(tempDirectory);
                if (File.Exists(createdEmptyFile))
                {
                    File.Delete(createdEmptyFile);
                }
                // A false result stops processing of the remaining recordings and reports failure
                // for the whole insertion.
                if (!BuildSessionInfoFile(model, createdEmptyFile, audioNotebook, offset))
                {
                    Logger.LogCategory("Could not create the session.info for the session, aborting...", AFD_LOG_KEY);
                    return false;
                }

                // place the new sesssion.info file into the appropriate folder
                zipFile.AddItem(createdEmptyFile, targetAudioDirectory);
                // A failure to remove the temp folder is only logged; it does not fail the
                // pencast.
                if (Directory.Exists(tempDirectory))
                {
                    try
                    {
                        Directory.Delete(tempDirectory, true);
                    }
                    catch (Exception e)
                    {
                        Logger.LogCategory("!!! Problem removing temporary folder '" + tempDirectory + "' " +
                                           e.Message + ", ignoring error.", AFD_LOG_KEY);
                    }
                }


                // place the audio clips that exist in the appropriate target folder
                foreach (RecordingsModel.AudioClip clip in model.AudioClips)
                {
                    string source = Path.Combine(sourceAudioDirectory, clip.FileName);
                    // A clip file missing on disk is skipped with a log entry. The session.info
                    // written above still lists every clip.
                    if (!File.Exists(source))
                    {
                        Logger.LogCategory(
                            "missing an audio file '" + source + "', cannot insert into pencast '" + info.DestinationAFD + "', skipping that file",
                            AFD_LOG_KEY);
                        continue;
                    }
                    Logger.LogCategory(
                        "Adding audio file '" + source + "', to pencast '" + info.DestinationAFD + "' ready for upload.",
                        AFD_LOG_KEY);
                    zipFile.AddItem(source, targetAudioDirectory);
                }
            }
            return true;
        }


        /// <summary>
        /// Requires a non-empty PageList whose first page has a NotebookID; .Value on a null
        /// NotebookID throws. As a side effect it sets info.NotebookID. Example: pages from
        /// notebooks 4, 4, 7 return true and leave NotebookID null; pages from 4, 4 return false
        /// and set NotebookID to 4.
        /// </summary>
        private static bool NeedsVirtualNotebook(PencastCreationData info)
        {
            bool isVirtual = false;
            long notebookId = info.PageList[0].NotebookID.Value;
            info.NotebookID = notebookId;

            //check to see if all the pages are from the same notebook . . . first real saving throw, otherwise try to create one
            foreach (PageModel page in info.PageList)
            {
                // A page with a null NotebookID compares unequal here, so it is treated as coming
                // from a different notebook.
                if (page.NotebookID != notebookId)
                {
                    info.NotebookID = null;
                    isVirtual = true;
                    break;
                }
            }
            return isVirtual;
        }

        /// <summary>
        /// Overwrites DestinationAFD with a copy of the paperless template, then adds audio with no
        /// notebook and offset 0. The resulting session.info files therefore carry no stroke data.
        /// </summary>
        private static bool CreatePaperlessSession(PencastCreationData info)
        {
            //get template for paperless
            String template = Paths.GetPaperLessTemplate();
            // With no template path available, the user sees an error dialog and nothing is
            // written to DestinationAFD.
            if (template == null)
            {
                //We do not know where the Paperless template is.
                Logger.LogCategory(
                    "!!! Cannot find 'Paperless.afd' in '" +
                    Paths.GetFolder(Paths.SpecialFolder.PenPlugins) + "'., cannot upload paperless session",
                    AFD_LOG_KEY);
                StandardDialog.Show(Strings.UPLOADSESSION_MISSINGPAPERLESS_ERROR, MessageBoxButtons.OK,
                                    MainForm.Instance,
                                    Strings.UPLOADSESSION_ERROR_TITLE);
                return false;
            }
            try
            {
                File.Copy(template, info.DestinationAFD, true);
            }
            catch (Exception e)
            {
                Logger.LogCategory(
                    "!!! Cannot Copy pencast AFD to cache location ready for audio insertion, aborting, " +
                    e.Message, AFD_LOG_KEY);

                StandardDialog.Show(Strings.UPLOADSESSION_CREATEAFD_ERROR, MessageBoxButtons.OK,
                                    MainForm.Instance,
                                    Strings.UPLOADSESSION_ERROR_TITLE);
                return false;
            }

            //apply the audio to the archive  ( we are using the current notebook )
            return AddAudioToTemplate(info, null, 0);
        }

        /// <summary>
        /// Exports the chosen pages of info.NotebookID to DestinationAFD in a computed order, then
        /// adds audio using the page offset reported by the export. It is also the final step of
        /// CreateDifferentNotebookSession, which points NotebookID and PageList at the temporary
        /// notebook first.
        /// </summary>
        private static bool CreateSameNotebookSession(PencastCreationData info)
        {
            Logger.LogCategory(
                "Building pencast '" + info.PencastName + "' from referenced notebook '" + info.NotebookID + "'...",
                AFD_LOG_KEY);
            //only doing pages, a bit smoother than the audio at this point, requires some smoothing though . . . 
            if (!info.NotebookID.HasValue)
            {
                Logger.LogCategory("!!! No notebook ID specificed for session being uploaded, but pages exist",
                                   AFD_LOG_KEY);
                StandardDialog.Show(Strings.UPLOADSESSION_CREATEAFD_ERROR, MessageBoxButtons.OK, MainForm.Instance,
                                    Strings.UPLOADSESSION_ERROR_TITLE);

                return false;
            }
            NotebookModel targetNotebook = NotebookTable.CreateInstance().GetRow(info.NotebookID.Value);

            if (targetNotebook == null)
            {
                Logger.LogCategory("!!! Cannot find notebook for session being uploaded in database, but pages exist",
                                   AFD_LOG_KEY);
                StandardDialog.Show(Strings.UPLOADSESSION_CREATEAFD_ERROR, MessageBoxButtons.OK, MainForm.Instance,
                                    Strings.UPLOADSESSION_ERROR_TITLE);
                return false;
            }

            //make sure we only have a single occurance of a page, means extract those from the audio page list only (both require pages)
            List<long> pageNumbersInOrder = new List<long>();
            // When audio exists, page order comes only from the first recording's page references.
            // If PageList is also set, only pages present in it are kept, and each page number
            // appears once. Example: references to pages numbered 5, 2, 5, all in PageList, give
            // [5, 2].
            if (info.AudioList != null && info.AudioList.Count > 0 && info.AudioList[0].Pages != null)
            {
                Logger.LogCategory("Pencast being uploaded contains audio, adding pages referenced.",
                                   AFD_LOG_KEY);
                pageNumbersInOrder.Clear();
                foreach (RecordingsModel.RecordingNotebookPage page in info.AudioList[0].Pages)
                {
                    PageModel refPage = PageTable.GetPage(page.NotebookID, page.PageID);
                    if (info.PageList != null && info.PageList.Count > 0)
                    {
                        if (info.PageList.Find(toFind => toFind.ID == refPage.ID) != null &&
                            !pageNumbersInOrder.Contains(refPage.PageNumber))
                            pageNumbersInOrder.Add(refPage.PageNumber);
                    }
                    else
                    {
                        // Without a PageList, every referenced page number is added in reference
                        // order, with no duplicate check.
                        pageNumbersInOrder.Add(refPage.PageNumber);
                    }
                }
            }
            else
            {
                Logger.LogCategory(
                    "Pencast being uploaded contains NO audio, adding pages referenced.",
                    AFD_LOG_KEY);
                // With no audio, page numbers follow PageList order, keeping the first occurrence
                // of each number.
                if (info.PageList != null)
                {
                    foreach (PageModel page in info.PageList)
                    {
                        if (!pageNumbersInOrder.Contains(page.PageNumber))
                            pageNumbersInOrder.Add(page.PageNumber);
                    }
                }
                else
                {
                    Logger.LogCategory(
                        "Pencast being uploaded contains NO audio or Pages, Ignoring.",
                        AFD_LOG_KEY);
                }
            }

            Desktop.API.Notebooks.Notebook apiNotebook;
            ExportData data;

            Logger.LogCategory("Internal notebook has been processed, creating AFD for upload...", AFD_LOG_KEY);

            //create the notebook so that we can export the session from it
            try
            {
                // Any exception during notebook loading or export is logged and returns false,
                // without the error dialog used by the checks above.
                apiNotebook = NotebookTable.GetAPINotebook(info.NotebookID.Value);

                // create the session export    
                data = new ExportData(apiNotebook, null, pageNumbersInOrder,
                                      ExportData.ExportType.SelectedPages);

                //export according to the data selections
                AFDExporter exporter = new AFDExporter();

                // export the data into the specific template folder
                exporter.ExportAndWait(info.DestinationAFD, data);
            }
            catch (Exception e)
            {
                //if the data processing fails at all in the export, then back out, nothing we can do right now 
                Logger.LogCategory("AFD Creation failed. " + e.Message, AFD_LOG_KEY);
                return false;
            }

            // Without recordings, the exported archive is the finished pencast.
            if (info.AudioList == null || info.AudioList.Count < 1)
            {
                // nothing else to do
                return true;
            }

            //apply the audio to the archive
            return AddAudioToTemplate(info, targetNotebook, data.EvmetixPageOffset);

        }

        /// <summary>
        /// Creates and saves a notebook row in Pencast state, named after the pencast and given a
        /// fresh GUID, and returns its ID.
        /// </summary>
        private static long CreatePencastNotebook(PencastCreationData info)
        {
            NotebookModel newPencastNotebook = NotebookTable.CreateInstance().CreateRow();
            newPencastNotebook.Name = info.PencastName;
            newPencastNotebook.State = NotebookModel.NotebookState.Pencast;
            newPencastNotebook.GUID = Guid.NewGuid().ToString();
            NotebookTable.CreateInstance().UpdateItem(newPencastNotebook);
            return newPencastNotebook.ID;
        }


        /// <summary>
        /// Handles pages spread across notebooks. It creates a temporary pencast notebook with
        /// virtual copies of the needed pages, saves those pages, and replaces info.PageList with
        /// them. It then runs the same-notebook export against that notebook and finally deletes
        /// it. The export's result is returned whatever happens in the cleanup.
        /// </summary>
        private static bool CreateDifferentNotebookSession(PencastCreationData info)
        {
            Logger.LogCategory(
                "Pencasts spans notebooks, creating custom notebook for pencast '" + info.PencastName + "'...",
                AFD_LOG_KEY);
            //create a new notebook and verify that it has been created, and any pages that we need
            long anonNotebookID = CreatePencastNotebook(info);
            info.NotebookID = anonNotebookID;
            List<PageModel> virtualPages = new List<PageModel>();
            int nextVirtualNotebookPageNumber = 0;
            // create the notebook pages that are to be part of this session
            if (info.AudioList != null && info.AudioList.Count > 0 && info.AudioList[0].Pages != null)
            {
                nextVirtualNotebookPageNumber = 0; // our next index
                Logger.LogCategory(
                    "Pencast being uploaded contains audio across Notebooks, adding pages referenced.",
                    AFD_LOG_KEY);
                // Only the first recording's page references are used. Each reference that is
                // turned into a virtual page is rewritten in place to point at that virtual page.
                // This lets the later filter against PageList and the template lookup in
                // BuildSessionInfoFile find it inside the temporary notebook.
                foreach (RecordingsModel.RecordingNotebookPage notebookPage in info.AudioList[0].Pages)
                {
                    //make sure that we aren't adding the same page multiple times . . .
                    if (virtualPages.Find(toFind => toFind.SourcePageID == notebookPage.PageID &&
                                                    toFind.SourceNotebookID == notebookPage.NotebookID) ==
                        null)
                    {
                        PageModel realNotebookPage = PageTable.GetPage(notebookPage.NotebookID,
                                                                       notebookPage.PageID);
                        PageModel virtualPage =
                            VirtualNotebookService.CreateVirtualNotebookPageFromExisting(
                                nextVirtualNotebookPageNumber, anonNotebookID, realNotebookPage.ID,
                                realNotebookPage.NotebookID.Value);
                        // The counter passed as the first argument runs 0, 1, 2 and so on, in the
                        // order in which virtual pages are created.
                        nextVirtualNotebookPageNumber++;

                        virtualPages.Add(virtualPage);
                        notebookPage.NotebookID = virtualPage.NotebookID.Value;
                        notebookPage.PageID = virtualPage.ID;
                    }
                }
            }
            else
            {
                nextVirtualNotebookPageNumber = 0;
                Logger.LogCategory(
                    "Pencast being uploaded contains NO audio, adding pages referenced across notebooks.",
                    AFD_LOG_KEY);
                if (info.PageList != null)
                {
                    foreach (PageModel model in info.PageList)
                    {
                        if (virtualPages.Find(toFind => toFind.ID == model.ID) ==
                            null)
                        {
                            PageModel virtualPage =
                                VirtualNotebookService.CreateVirtualNotebookPageFromExisting(
                                    nextVirtualNotebookPageNumber, anonNotebookID, model.ID,
                                    model.NotebookID.Value);
                            nextVirtualNotebookPageNumber++;
                            virtualPages.Add(virtualPage);
                        }
                    }
                }
                else
                {
                    Logger.LogCategory(
                        "Pencast being uploaded contains NO audio or Pages, Ignoring.",
                        AFD_LOG_KEY);
                }
            }

            //should be no issues inserting these here, doesn't depend on import of Sessions being written after
            if (virtualPages.Count > 0)
            {
                // Virtual pages are saved in one batch, and only when at least one was created.
                PageTable.CreateInstance().UpdateItems(virtualPages);
            }
            // PageList now holds the virtual pages, whose IDs match the rewritten recording
            // references that CreateSameNotebookSession filters against.
            info.PageList = virtualPages;

            //once we have our updated set of pages in the new notebook, we can build the data like a normal session
            bool result = CreateSameNotebookSession(info);

            //cleanup our temporary notebook
            try
            {
                // The temporary notebook is removed whether or not the export succeeded; a failure
                // here is only logged.
                DeletePencastNotebook(anonNotebookID);
            }
            catch (Exception e)
            {
                Logger.LogCategory("!!! Unable to remove temporary pencast notebook. " + e.Message + ", leaving...", AFD_LOG_KEY);
            }

            return result;
        }

        /// <summary>
        /// Reuses the DeleteNotebook command to remove one notebook by ID, with ShowConfirmDialog
        /// false so no prompt appears during pencast creation.
        /// </summary>
        private static void DeletePencastNotebook(long notebookID)
        {
            Controllers.Commands.DeleteNotebook delete = new Controllers.Commands.DeleteNotebook(null, null, null);

            NotebookModel notebook = NotebookTable.CreateInstance().GetRow(notebookID);
            List<NotebookModel> notebooksToDelete = new List<NotebookModel>() { notebook };

            Controllers.Commands.DeleteNotebook.DeleteNotebookArgs args = new Controllers.Commands.DeleteNotebook.DeleteNotebookArgs()
            {
                NotebooksToRemove = notebooksToDelete,
                ShowConfirmDialog = false
            };

            delete.DeleteTheNotebook(new Desktop.Utilities.Commands.WindowsCommandArguments(null, args));

        }


        /// <summary>
        /// Entry point. A null info, or null page and audio lists, returns false. A non-empty
        /// PageList takes priority, and any audio is added inside the page paths. A recordings-only
        /// request goes to the paperless path. Example: an empty PageList with one recording
        /// creates a paperless pencast.
        /// </summary>
        public static bool CreateAfd(PencastCreationData info)
        {
            if (info == null)
                return false;

            //bad session
            if (info.AudioList == null && info.PageList == null)
                return false;

            //notebook session only, no audio required
            if (info.PageList != null && info.PageList.Count > 0)
            {
                //validation method to see whether we are virtual
                if (!NeedsVirtualNotebook(info))
                {
                    // same notebook session
                    return CreateSameNotebookSession(info);
                }
                else
                {
                    //dif notebook session (virtual notebooks like LAD2)
                    return CreateDifferentNotebookSession(info);

                }
            }

            //paperless audio session, no pages
            if (info.AudioList != null && info.AudioList.Count > 0)
            {
                //paperless session . . .
                return CreatePaperlessSession(info);
            }


            // Reached when both lists are empty: nothing is created, yet true is returned.
            Logger.LogCategory(
                "No data specified to create, ignoring",
                AFD_LOG_KEY);

            return true;
        }
        #endregion
    }
}
