/*
 * Removes recordings (audio sessions) and finds the recordings attached to pages. Removing a
 * recording deletes its clip files and folder on disk, flags its unresolved recordings as
 * deleting, and strips its audio media items from the pages that reference it and from pages
 * linked to those. It then flags the recording row as deleting and saves it, so rows are marked
 * rather than removed here. The queries scan each page's media items for the PaperReplay type and
 * look up each matching ID in RecordingsTable, optionally stopping at the first hit. All members
 * are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Services
{
    // Manager to handle differing data access per table

    class AudioDataManager
    {
        private const string LoggerCategory = "AudioDataManager";
        
        /// <summary>
        /// Only the on-disk audio of each paperless recording for the pen is deleted. No recording
        /// rows or page references are changed here. A null or empty result returns without doing
        /// anything.
        /// </summary>
        public static void RemovePaperlessAudioForPen(long penID)
        {
            var list = RecordingsTable.GetPaperlessRecordingsForPen(penID);
            if (list == null || list.Count < 1)
                return;
            
            foreach (var recordingsModel in list)
            {
                RemoveAudioFiles(recordingsModel);
            }
            
        }

        /// <summary>
        /// Collects the distinct recording IDs from the notebook's audio media items before
        /// deleting anything. For example, if pages 1 and 2 both reference recording 7, the list
        /// holds 7 once. With no audio found, the notebook row is fetched only so its name can be
        /// logged.
        /// </summary>
        public static void RemoveAllNotebookAudio(long notebookID)
        {
            var pages = PageTable.GetPagesForNotebook(notebookID);
            var list = new List<long>();
            foreach (var page in pages.Rows.Values)
            {
                if (page.MediaItems != null && page.MediaItems.Count > 0)
                {
                    foreach (var mediaItem in page.MediaItems)
                    {
                        if (mediaItem.MediaType == PaperReplayPlugin.UniqueIdentifier)
                        {
                            if (!list.Contains(mediaItem.MediaID))
                                list.Add(mediaItem.MediaID);
                        }
                    }
                }
            }

            if (list.Count > 0)
            {
                var notebook = NotebookTable.CreateInstance().GetRow(notebookID);
                RemoveAudioForNotebook(list, notebook);
                return;
            }

            var notebookWithoutAudio = NotebookTable.CreateInstance().GetRow(notebookID);
            Logger.LogCategory("Notebook " + notebookWithoutAudio.Name + " has NO audio associated with it.", LoggerCategory);
            return;
        }

        /// <summary>
        /// The clip folder is the pen's recordings folder joined with the recording GUID. Each clip
        /// that exists is deleted, and then the whole folder is deleted recursively. Once the first
        /// existing clip has removed the folder, the remaining clips fail the File.Exists check and
        /// are skipped. Deletion errors are logged and not rethrown.
        /// </summary>
        private static void RemoveAudioFiles(RecordingsModel recordingsModel)
        {
            string recordingsFolder = Paths.GetRecordingsFolder(recordingsModel.PenID);

            string recordingsPath = Path.Combine(recordingsFolder, recordingsModel.RecordingGUID);

            if (recordingsModel.AudioClips != null && recordingsModel.AudioClips.Count > 0)
            {
                string file;
                foreach (RecordingsModel.AudioClip clip in recordingsModel.AudioClips)
                {
                    file = Path.Combine(recordingsPath, clip.FileName);
                    if (File.Exists(file))
                    {
                        try
                        {
                            File.Delete(file);
                            Logger.LogCategory("deleted Audio Clip '" + file + "'", LoggerCategory);
                            Directory.Delete(recordingsPath, recursive: true);
                            Logger.LogCategory("deleted folder '" + recordingsPath + "'", LoggerCategory);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogCategory("unable to delete '" + clip.FileName + "', leaving..." + ex.Message, LoggerCategory);
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Every unresolved row tied to this recording's ID is flagged and then saved in one batch
        /// call. Any exception is logged and swallowed, so the calling removal continues.
        /// </summary>
        private static void RemoveUnresolvedRecordingsForSession(RecordingsModel model)
        {
            try
            {
                var unresolved = UnresolvedRecordingTable.GetUnresolvedRecordingsBySessionID(model.ID);
                if (unresolved.Count > 0)
                {
                    foreach(var u in unresolved)
                        u.IsDeleting = true;
                    
                    Logger.LogCategory("Unresolved Recordings found for session " + model.ID + ", deleting.", LoggerCategory);
                    UnresolvedRecordingTable.CreateInstance().UpdateItems(unresolved);
                }
            }
            catch (Exception ex)
            {
                Logger.LogCategory("Unable to delete Unresolved Recordings session " + model.ID + ", skipping :" + ex.Message, LoggerCategory);
            }
        }

        /// <summary>
        /// Stops at the first recording that fails and returns false. Recordings before it stay
        /// removed, and those after it are not touched. An empty list returns true.
        /// </summary>
        public static bool RemoveRecordings(IEnumerable<RecordingsModel> list)
        {
            foreach (var recordingsModel in list)
            {
                if (!RemoveSelectedRecording(recordingsModel))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Each ID is loaded and removed in turn, stopping at the first failure. If GetRow yields
        /// null for an ID, RemoveSelectedRecording returns true for it and the loop moves on.
        /// </summary>
        public static bool RemoveRecordings(IEnumerable<long> idList)
        {
            foreach (var id in idList)
            {
                var recordingsModel = RecordingsTable.CreateInstance().GetRow(id);
                if (!RemoveSelectedRecording(recordingsModel))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// For each page that was just changed, looks up the link rows where that page is the
        /// source. It loads each destination page, removes the recording's audio items from it and
        /// saves the changed destinations in one batch.
        /// </summary>
        private static void RemoveVirtualPageReferencesToRecordings(IEnumerable<PageModel> updatedPageModelList, long recordingID)
        {
            if (updatedPageModelList == null)
                return;

            var updatedPages = new List<PageModel>();
            // list of pages to check for virtual links

            foreach (var updatedPage in updatedPageModelList)
            {
                var linkedPages = LinkedPageTable.SelectLinkedPagesForSourceNotebookAndPage((long)updatedPage.NotebookID, updatedPage.ID);
                // see if any pages are linking to us
                if (linkedPages.HasData())
                {
                    foreach (var linkedPage in linkedPages.Rows.Values)
                    {
                        var page = PageTable.GetPage(linkedPage.DestNotebookID, linkedPage.DestPageID);
                        // RemoveAll returns how many items it removed. Only destinations where
                        // something was removed are queued, so unchanged pages are not rewritten.
                        if (page != null && page.MediaItems != null && page.MediaItems.RemoveAll((item) => 
                                item.MediaID == recordingID && item.MediaType == PaperReplayPlugin.UniqueIdentifier) > 0)
                            updatedPages.Add(page); // we removed something, add it to the update list
                    }
                }
            }

            if (updatedPages.Count > 0)
            {
                Logger.LogCategory("found " + updatedPages.Count + " linked page references to recording " + recordingID + ", deleting audio references from those pages", "REMOVERECORDING");
                PageTable.CreateInstance().UpdateItems(updatedPages);
            }
            else
            {
                Logger.LogCategory("No linked custom pages found with reference to audio, skipping linked page deletion.", "REMOVERECORDING");
            }
        }

        /// <summary>
        /// Loads each page listed on the recording and drops the media items that match both the
        /// recording ID and the audio type. It saves the changed pages, then passes those same
        /// pages on so their linked copies are cleaned too.
        /// </summary>
        private static void RemovePageReferencesToRecording(RecordingsModel recordingsModel)
        {
            if (recordingsModel.Pages == null || recordingsModel.Pages.Count < 1)
                return;
            
            var updatePageModels = new List<PageModel>();
            foreach(var page in recordingsModel.Pages)
            {
                var changed = false;
                var pageModel = PageTable.GetPage(page.NotebookID, page.PageID);
                if (pageModel != null)
                {
                    if (pageModel.MediaItems.RemoveAll((item) => item.MediaID == recordingsModel.ID && item.MediaType == PaperReplayPlugin.UniqueIdentifier) > 0)
                        changed = true;
                }

                if (changed)
                {
                    try
                    {
                        // The empty catch means that any failure here only leaves this page out of
                        // the batch update.
                        if (!updatePageModels.Contains(pageModel))
                            updatePageModels.Add(pageModel);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (updatePageModels.Count > 0)
            {
                PageTable.CreateInstance().UpdateItems(updatePageModels);
                RemoveVirtualPageReferencesToRecordings(updatePageModels, recordingsModel.ID);
            }
        }

        /// <summary>
        /// Runs in this order: disk files, unresolved rows, page references, then the flagged save
        /// of the recording. A null model counts as success. An exception from any step returns
        /// false and is logged, and steps already done are not undone.
        /// </summary>
        internal static bool RemoveSelectedRecording(RecordingsModel recordingsModel)
        {
            if (recordingsModel != null)
            {
                try
                {
                    RemoveAudioFiles(recordingsModel);
                    RemoveUnresolvedRecordingsForSession(recordingsModel);
                    RemovePageReferencesToRecording(recordingsModel);
                    recordingsModel.IsDeleting = true;
                    RecordingsTable.CreateInstance().UpdateItem(recordingsModel);
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("!!! Unable to delete audio file, skipping...:" + ex.Message, "REMOVERECORDING");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles each session ID in turn. A recording row that cannot be found is logged and
        /// skipped. Every page of the recording is saved on its own, and only after that are the
        /// files and unresolved rows removed and the flagged recording saved. Unlike
        /// RemoveSelectedRecording, this does not clean linked pages, and exceptions are not caught
        /// here.
        /// </summary>
        private static void RemoveAudioForNotebook(IEnumerable<long> sessions, NotebookModel notebook)
        {
            // for each session
            foreach (long session in sessions)
            {
                Logger.LogCategory("Deleting session '" + session + "' associated with Notebook " + notebook.Name + ".", LoggerCategory);
                var model = RecordingsTable.CreateInstance().GetRow(session);
                if (model == null)
                {
                    Logger.LogCategory("!!! Unable to locate session " + session + ", Desktop problem", LoggerCategory);
                    continue;
                }

                model.IsDeleting = true; // mark for deletion

                foreach (var recordingNotebookPage in model.Pages)
                {
                    var page = PageTable.GetPage(recordingNotebookPage.NotebookID, recordingNotebookPage.PageID);
                    if (page == null)
                        Logger.LogCategory("!!! Unable to locate Page " + recordingNotebookPage.PageID + ", notebook " + recordingNotebookPage.NotebookID + " with session " + session + ", Desktop problem", LoggerCategory);
                    else
                    {
                        // List.Remove takes out only the first item equal to this newly built
                        // MediaItem. Whether it matches the stored item depends on MediaItem's
                        // equality.
                        var itemToRemove = new MediaItem(PaperReplayPlugin.UniqueIdentifier, session); // only audio objects
                        page.MediaItems.Remove(itemToRemove);

                        PageTable.CreateInstance().UpdateItem(page);
                        Logger.LogCategory("Deleted audio reference from page " + recordingNotebookPage.PageID + ", notebook " + recordingNotebookPage.NotebookID + " for session " + session, LoggerCategory);
                    }
                }

                // now we need to delete the audio files themselves
                RemoveAudioFiles(model);
                RemoveUnresolvedRecordingsForSession(model);
                RecordingsTable.CreateInstance().UpdateItem(model);

            }
        }

        /// <summary>
        /// The public overload collects every recording rather than stopping at the first.
        /// </summary>
        public static List<RecordingsModel> GetRecordingsForNotebook(long notebookID)
        {
            return GetRecordingsForNotebook(notebookID, false);
        }

        /// <summary>
        /// returns recordings found
        /// </summary>
        /// <param name="notebookID"></param>
        /// <param name="stopOnFirst">flag to stop processing after first one found, handy for UI when all you need to know is if something is present, not all stuff</param>
        /// <returns></returns>
        private static List<RecordingsModel> GetRecordingsForNotebook(long notebookID, bool stopOnFirst)
        {
            // A notebook with no pages gives an empty list, never null.
            var pages = PageTable.GetPagesForNotebook(notebookID);
            if (pages == null || !pages.HasData())
                return new List<RecordingsModel>();

            var list = GetRecordingsForPages(pages.Rows.Values, stopOnFirst);
            return list;
        }

        public static bool GetNotebookHasRecordings(long notebookID)
        {
            // stopOnFirst ends the scan at the first recording found, so the result holds at most
            // one item.
            var recordings = GetRecordingsForNotebook(notebookID, true);
            return (recordings != null && recordings.Count > 0);
        }

        public static List<RecordingsModel> GetRecordingsForPages(ICollection<PageModel> pages)
        {
            return GetRecordingsForPages(pages, false);
        }

        /// <summary>
        /// returns recordings found
        /// </summary>
        /// <param name="pages"></param>
        /// <param name="stopOnFirst">flag to stop processing after first one found, handy for UI when all you need to know is if something is present, not all stuff</param>
        /// <returns></returns>
        private static List<RecordingsModel> GetRecordingsForPages(IEnumerable<PageModel> pages, bool stopOnFirst)
        {
            // Recordings appear in the order their pages and media items are visited. Contains
            // skips a recording already in the list, judged by RecordingsModel's equality.
            var list = new List<RecordingsModel>();
            foreach (var page in pages)
            {
                if (page.MediaItems != null && page.MediaItems.Count > 0)
                {
                    foreach (var mediaItem in page.MediaItems)
                    {
                        if (mediaItem.MediaType == PaperReplayPlugin.UniqueIdentifier)
                        {
                            var model = RecordingsTable.CreateInstance().GetRow(mediaItem.MediaID);
                            // A media item whose recording row is not found is ignored and does
                            // not count.
                            if (model != null)
                            {
                                if (!list.Contains(model))
                                {
                                    list.Add(model);
                                    if (stopOnFirst)
                                        return list;
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }


        /// <summary>
        /// Answers "is there any audio" for an arbitrary set of pages, stopping at the first
        /// recording found.
        /// </summary>
        public static bool GetPagesHaveRecordings(ICollection<PageModel> pages)
        {
            var list = GetRecordingsForPages(pages, true);
            return (list != null && list.Count > 0);
        }
    }
}
