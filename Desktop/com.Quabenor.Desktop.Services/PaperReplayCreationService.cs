using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Services
{
    static class PaperReplayCreationService
    {
        /// <summary>
        /// Adds an entry to each paper replay recording for every recording page whose notebook and
        /// page match a new page's source.
        /// </summary>
        public static void AddPaperReplayReferencesToPages(ICollection<PageModel> newPages)
        {
            //note that if the paper replay doesn't have an associated notebook
            //then we could end up with a section that doesn't have extended
            //paper replay pages.  This wouldn't be a problem if there was only
            //one notebook section, but multiple sections will fail to look up
            //the right pages.
            foreach (PageModel Page in newPages)
            {
                if (Page.MediaItems != null && Page.MediaItems.Count > 0)
                {
                    // see if any of the regular page's media items are recordings
                    foreach (MediaItem item in Page.MediaItems)
                    {
                        if (item.MediaType == PaperReplayPlugin.UniqueIdentifier)
                        {
                            // we found a recording associated with a normal page, it's probably
                            // that the main notebook was loaded after the extended notebook
                            // load the paper replay object
                            RecordingsModel recording = RecordingsTable.CreateInstance().GetRow(item.MediaID);

                            // now see if any of this recordings pages match the source page combo for the page in question
                            List<RecordingsModel.RecordingNotebookPage> pages = new List<RecordingsModel.RecordingNotebookPage>();
                            // The matches are copied first so the loop below can add to
                            // recording.Pages without walking the entries it adds.
                            pages.AddRange(recording.Pages);
                            bool foundOne = false;
                            foreach (RecordingsModel.RecordingNotebookPage recpage in pages)
                            {
                                if (recpage.NotebookID == Page.SourceNotebookID && recpage.PageID == Page.SourcePageID)
                                {
                                    // we found one. update the paper replay so it refers to the new extended notebook page instead of the
                                    // original page on it's own
                                    bool Extended = (recpage.StrokeStartTime > (ulong)recording.EndTime);
                                    RecordingsModel.RecordingNotebookPage newPage = new RecordingsModel.RecordingNotebookPage((long)Page.NotebookID, Page.ID, Extended);
                                    newPage.SessionOffset = recpage.SessionOffset;
                                    newPage.StrokeEndTime = recpage.StrokeEndTime;
                                    newPage.StrokeStartTime = recpage.StrokeStartTime;

                                    // The original entry stays; the copy points at the new page
                                    // with the same timing.
                                    recording.Pages.Add(newPage);
                                    foundOne = true;
                                }
                            }

                            // The recording is written back only when at least one entry was
                            // added, once per matching media item.
                            if (foundOne)
                            {
                                RecordingsTable.CreateInstance().UpdateItem(recording);
                            }
                        }
                    }
                }
            }
        }

        public static void AddPaperReplayReferencesToPages(Dictionary<long, PageModel> newPages)
        {
            // Only the values are used; the keys are ignored.
            AddPaperReplayReferencesToPages(newPages.Values);
        }
    }
}
