/*
 * Removes pages and notebooks from the local database by setting IsDeleting on their models and
 * writing them back through the table classes. DeleteNotebook and DeleteAllPagesForNotebook both
 * lead into DeletePagesFromDatabase. For each page, that method clears pending search-queue
 * entries, paper replay references and the link that made the page a copy, and it can also remove
 * the linked copies made from the page in other notebooks. It counts the pages removed per
 * notebook. It then deletes an emptied Current or Archived notebook, renumbers Custom notebooks
 * and lowers each notebook's ActivePages count.
 */
#region Microsoft Directives

using System;
using System.Collections.Generic;

using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;

#endregion

namespace com.Quabenor.Desktop.Services {
    /// <summary>
    /// Stateless helper: all members are static, and every change goes through the database table
    /// singletons created per call.
    /// </summary>
    class PageDataManager {
        /// <summary>
        /// Category tag passed with every log line written here.
        /// </summary>
        private const string LoggerCategory = "PageDataManager";

        /// <summary>
        /// Loads the notebook row by ID and delegates to the model overload, which dereferences it
        /// without a null check.
        /// </summary>
        private static void DeleteLinkedPagesForNotebook(long notebookID) {
            var notebook = Database.Tables.NotebookTable.CreateInstance().GetRow(notebookID);

            DeleteLinkedPagesForNotebook(notebook);
        }

        /// <summary>
        /// Marks every link in the set as deleting, along with each destination page that still
        /// exists. Both lists are then written back in one batch each. A link whose destination
        /// page is missing is still removed. An empty set writes nothing.
        /// </summary>
        private static void DeleteLinkedAndRegularPageEntries(ResultSet<Database.Models.LinkedPageModel> linkedPages) {
            if (linkedPages.HasData()) {
                List<Database.Models.PageModel> pagesToDelete = new List<Database.Models.PageModel>();
                Database.Models.PageModel tmpPage;
                foreach (Database.Models.LinkedPageModel link in linkedPages.Rows.Values) {
                    link.IsDeleting = true;
                    tmpPage = Database.Tables.PageTable.GetPage(link.DestNotebookID, link.DestPageID);
                    if (tmpPage != null) {
                        tmpPage.IsDeleting = true;
                        pagesToDelete.Add(tmpPage);
                    }
                }

                Logger.LogCategory("Removing " + linkedPages.Rows.Count + " linked page references", LoggerCategory);
                Database.Tables.LinkedPageTable.CreateInstance().UpdateItems(linkedPages.Rows, false);
                Logger.LogCategory("Removing " + pagesToDelete.Count + " linked page(s)", LoggerCategory);
                Database.Tables.PageTable.CreateInstance().UpdateItems(pagesToDelete, false);
            }
        }

        /// <summary>
        /// Removes the copies made from this source page in other notebooks. The same result set is
        /// returned so the caller can count the affected destination notebooks.
        /// </summary>
        private static ResultSet<Database.Models.LinkedPageModel> DeletePagesLinkedToThisPage(long notebookID, long pageID) {
            var pagesToRemoveLinksFor = Database.Tables.LinkedPageTable.SelectLinkedPagesForSourceNotebookAndPage(notebookID, pageID);

            DeleteLinkedAndRegularPageEntries(pagesToRemoveLinksFor);

            return pagesToRemoveLinksFor;
        }

        /// <summary>
        /// Handles the case where the page being deleted is itself a linked copy: the single link
        /// pointing at it as destination is marked deleting. If there is no such link, nothing
        /// happens.
        /// </summary>
        private static void DeleteThisPagesLink(long notebookID, long pageID) {
            var link = Database.Tables.LinkedPageTable.SelectLinkedPageForDestinationNotebookAndPage(notebookID, pageID);

            if (link != null) {
                link.IsDeleting = true;
                Database.Tables.LinkedPageTable.CreateInstance().UpdateItem(link, false);
            }
        }

        /// <summary>
        /// Custom notebooks hold linked copies, so their links are looked up by destination. Any
        /// other notebook is treated as a source, so its links are looked up by source.
        /// </summary>
        private static void DeleteLinkedPagesForNotebook(Database.Models.NotebookModel notebook) {
            ResultSet<Database.Models.LinkedPageModel> linkedPages;

            if (notebook.State == Database.Models.NotebookModel.NotebookState.Custom) {
                linkedPages = Database.Tables.LinkedPageTable.SelectLinkedPagesForDestinationNotebook(notebook.ID);
            } else {
                linkedPages = Database.Tables.LinkedPageTable.SelectLinkedPagesForSourceNotebook(notebook.ID);
            }

            if (linkedPages != null && linkedPages.HasData()) {
                DeleteLinkedAndRegularPageEntries(linkedPages);
            }
        }

        /// <summary>
        /// Strips every entry whose PageID matches from the recording's page list. The recording is
        /// only rewritten when at least one entry was removed, so deleting an unrelated page causes
        /// no write. A missing recording row is ignored.
        /// </summary>
        private static void DeletePaperReplayReferencesToPage(long mediaID, long pageID, long notebookID) {
            Database.Models.RecordingsModel recording;

            recording = Database.Tables.RecordingsTable.CreateInstance().GetRow(mediaID);

            if (recording == null)
                return;

            if (recording.Pages != null && recording.Pages.Count > 0) {
                if (recording.Pages.RemoveAll(item => item.PageID == pageID) > 0) {
                    Logger.LogCategory("Recording " + recording.ID + " had references to pages being deleted, removing those page references", LoggerCategory);
                    Database.Tables.RecordingsTable.CreateInstance().UpdateItem(recording);
                }
            }
        }

        /// <summary>
        /// Only media items tagged with the paper replay plugin's identifier are followed. Other
        /// media types keep their references.
        /// </summary>
        private static void DeleteMediaItemReferencesToPage(Database.Models.PageModel pageModel) {
            if (pageModel != null && pageModel.MediaItems != null && pageModel.MediaItems.Count > 0) {
                foreach (Database.Models.MediaItem mediaItem in pageModel.MediaItems) {
                    if (mediaItem.MediaType == PaperReplayPlugin.UniqueIdentifier) {
                        DeletePaperReplayReferencesToPage(mediaItem.MediaID, pageModel.ID, pageModel.NotebookID.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Checks each affected notebook in turn and stops at the first one that is Current or
        /// Archived and has no pages left. It marks only that one for deletion and returns true.
        /// Custom notebooks are never removed here.
        /// </summary>
        private static bool DeleteNotebookIfNoPagesLeft(IEnumerable<long> notebooksAffected) {
            Database.Models.NotebookModel notebook;

            foreach (long id in notebooksAffected) {
                notebook = Database.Tables.NotebookTable.CreateInstance().GetRow(id);

                if (notebook != null && 
                    (notebook.State == Database.Models.NotebookModel.NotebookState.Current || notebook.State == Database.Models.NotebookModel.NotebookState.Archived) && 
                    !Database.Tables.PageTable.NotebookHasPages(id)) {
                    Logger.LogCategory(string.Format("Notebook {0} is archived and has no pages remaining, deleting notebook.", notebook.ID), LoggerCategory);
                    notebook.IsDeleting = true;
                    Database.Tables.NotebookTable.CreateInstance().UpdateItem(notebook);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cancels indexing work still queued for the page, so the indexer does not process a page
        /// that no longer exists.
        /// </summary>
        private static void DeleteVOSearchQueuedItems(Database.Models.PageModel page) {
            ResultSet<Database.Models.SearchIndexQueueModel> queuedEntries = Database.Tables.SearchIndexQueueTable.GetPendingIndexEntriesForPage(page.ID);

            if (queuedEntries.HasData()) {
                foreach (Database.Models.SearchIndexQueueModel searchEntry in queuedEntries.Rows.Values) {
                    searchEntry.IsDeleting = true;
                }

                Database.Tables.SearchIndexQueueTable.CreateInstance().UpdateItems(queuedEntries.Rows);
            }
        }

        /// <summary>
        /// Each Custom notebook's remaining pages are renumbered 1..n in result-set order, and
        /// TotalPages is set to n. For example, three pages left after a delete become pages 1, 2
        /// and 3 with TotalPages 3. If none are left, TotalPages is 0. Notebooks in other states
        /// are written back unchanged.
        /// </summary>
        private static void UpdatePageOrderInReferencedCustomNotebooks(ICollection<long> notebooksAffected) {
            if (notebooksAffected == null || notebooksAffected.Count < 1)
                return;

            Database.Models.NotebookModel notebook;
            ResultSet<Database.Models.PageModel> pages;
            int page_counter;

            foreach (long notebookID in notebooksAffected) {
                notebook = Database.Tables.NotebookTable.CreateInstance().GetRow(notebookID);
                if (notebook != null) {
                    if (notebook.State == Database.Models.NotebookModel.NotebookState.Custom) {
                        pages = Database.Tables.PageTable.GetPagesForNotebook(notebookID);
                        page_counter = 0;
                        if (pages != null && pages.HasData()) {
                            foreach (Database.Models.PageModel page in pages.Rows.Values) {
                                page.PageNumber = page_counter + 1;
                                ++page_counter;
                            }
                            Database.Tables.PageTable.ReOrderPages(pages.Rows.Values, false);
                        }

                        notebook.TotalPages = page_counter;
                    }
                    Database.Tables.NotebookTable.CreateInstance().UpdateItem(notebook, false);
                }
            }
        }

        /// <summary>
        /// The dictionary maps notebook ID to the number of pages removed from it. It counts the
        /// requested pages and, when deleteLinkedPages is true, their linked copies in destination
        /// notebooks. For example, two pages from notebook 5, each with one copy in notebook 9,
        /// give {5: 2, 9: 2}.
        /// </summary>
        public static void DeletePagesFromDatabase(ICollection<Database.Models.PageModel> pagesToDelete, bool deleteLinkedPages) {
            Dictionary<long, int> notebooksAffected = new Dictionary<long, int>();
            // Reassigned for every page, so after the loop it holds only the links found for the
            // last page processed.
            ResultSet<Database.Models.LinkedPageModel> linkedPagesFromOtherNotebooksThatNeedUpdating = null;
            Database.Models.NotebookModel affectedNotebook;

            // Each page must have a NotebookID, because .Value is read without a check.
            foreach (Database.Models.PageModel page in pagesToDelete) {
                if (!notebooksAffected.ContainsKey(page.NotebookID.Value)) {
                    notebooksAffected.Add(page.NotebookID.Value, 1);
                } else {
                    notebooksAffected[page.NotebookID.Value] += 1;
                }

                // Runs per page and before the page itself is marked, so the page's copies are
                // gathered while it is still present.
                if (deleteLinkedPages) {
                    linkedPagesFromOtherNotebooksThatNeedUpdating = DeletePagesLinkedToThisPage(page.NotebookID.Value, page.ID);

                    foreach (Database.Models.LinkedPageModel link in linkedPagesFromOtherNotebooksThatNeedUpdating.Rows.Values) {
                        if (!notebooksAffected.ContainsKey(link.DestNotebookID)) {
                            notebooksAffected.Add(link.DestNotebookID, 1);
                        } else {
                            notebooksAffected[link.DestNotebookID] += 1;
                        }
                    }
                }

                // Clean-up of data that refers to the page comes before the page is flagged, so
                // each helper still sees the page's own fields.
                DeleteVOSearchQueuedItems(page);
                DeleteMediaItemReferencesToPage(page);
                DeleteThisPagesLink(page.NotebookID.Value, page.ID);
                page.IsDeleting = true;
            }
            // All requested pages are written back in one batch after the loop.
            Database.Tables.PageTable.CreateInstance().UpdateItems(pagesToDelete, false);
            if (linkedPagesFromOtherNotebooksThatNeedUpdating == null) {
                Logger.LogCategory("Deleted " + pagesToDelete.Count + " pages and 0 linked pages", LoggerCategory);
            } else {
                Logger.LogCategory("Deleted " + pagesToDelete.Count + " pages and " + linkedPagesFromOtherNotebooksThatNeedUpdating.Rows.Count + " linked pages", LoggerCategory);
            }

            // Emptied notebooks are deleted first, then Custom notebooks are renumbered. After
            // that, each notebook is reloaded and has its ActivePages reduced by its count.
            if (notebooksAffected.Count > 0) {
                DeleteNotebookIfNoPagesLeft(notebooksAffected.Keys);
                UpdatePageOrderInReferencedCustomNotebooks(notebooksAffected.Keys);

                foreach (var notebookDetails in notebooksAffected) {
                    affectedNotebook = Database.Tables.NotebookTable.CreateInstance().GetRow(notebookDetails.Key);
                    if (affectedNotebook != null) {
                        // ActivePages is nullable: a null stays null. A negative result is clamped
                        // to zero, so 3 active pages minus 5 removed gives 0, not -2.
                        affectedNotebook.ActivePages -= notebookDetails.Value;
                        if (affectedNotebook.ActivePages < 0 && affectedNotebook.ActivePages != null) {
                            affectedNotebook.ActivePages = 0;
                        }
                        // For Custom notebooks, TotalPages is set again from ActivePages,
                        // replacing the count the renumbering step stored.
                        if (affectedNotebook.State == Database.Models.NotebookModel.NotebookState.Custom) {
                            affectedNotebook.TotalPages = affectedNotebook.ActivePages.Value;
                        }
                        Database.Tables.NotebookTable.CreateInstance().UpdateItem(affectedNotebook);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the notebook's pages together with their linked copies. Any exception is logged
        /// and swallowed, so callers continue as if it succeeded.
        /// </summary>
        public static void DeleteAllPagesForNotebook(long notebookID) {
            try {
                ResultSet<Database.Models.PageModel> pagesResults = Database.Tables.PageTable.GetPagesForNotebook(notebookID);
                if (pagesResults.HasData()) {
                    Logger.LogCategory("Deleting " + pagesResults.Rows.Values.Count + " pages for notebook " + notebookID, LoggerCategory);
                    DeletePagesFromDatabase(pagesResults.Rows.Values, true);
                }
            } catch (Exception e) {
                Logger.LogCategory("problem deleting notebook pages:" + e.Message + ", ignoring...", LoggerCategory);
            }
        }

        /// <summary>
        /// Order matters here: audio is removed first if requested, then the pages, and only then
        /// the notebook row. If the row cannot be loaded, the method returns after the pages are
        /// already gone.
        /// </summary>
        public static void DeleteNotebook(long notebookID, bool deleteAudio) {
            if (deleteAudio) {
                AudioDataManager.RemoveAllNotebookAudio(notebookID);
            }

            DeleteAllPagesForNotebook(notebookID);

            var notebook = Database.Tables.NotebookTable.CreateInstance().GetRow(notebookID);

            if (notebook == null) {
                return;
            }

            notebook.IsDeleting = true;
            Database.Tables.NotebookTable.CreateInstance().UpdateItem(notebook);

            Logger.LogCategory("Notebook " + notebook.Name + "(" + notebook.ID + ") Deleted .", LoggerCategory);
        }
    }
}
