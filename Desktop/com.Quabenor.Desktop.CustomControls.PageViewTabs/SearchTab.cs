using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.CustomControls.PageViewTabs
{
    /// <summary>
    /// The ink search results: one thumbnail a page, holding the page's search hits.
    /// </summary>
    public class SearchTab : BasePageViewTab
    {
        public void Clear()
        {
            Items.Clear();
            Groups.Clear();
            ImageContainerList.Clear();
        }

        /// <summary>
        /// Adds the hits (stroke ranges) of a page to the results; returns the page's new hits, or null if the page is not found.
        /// </summary>
        public Dictionary<string, StrokeHighlightArea> AddPageToSearchResults(long notebookID, long pageID, int[] startStroke, int[] endStroke)
        {
            if (InvokeRequired)
            {
                return (Dictionary<string, StrokeHighlightArea>)Invoke(new System.Func<Dictionary<string, StrokeHighlightArea>>(() => AddPageToSearchResults(notebookID, pageID, startStroke, endStroke)));
            }
            Dictionary<string, StrokeHighlightArea> hits = new Dictionary<string, StrokeHighlightArea>();
            for (int i = 0; i < startStroke.Length; i++)
            {
                hits[startStroke[i] + "-" + endStroke[i]] = new StrokeHighlightArea { StartStroke = startStroke[i], EndStroke = endStroke[i] };
            }
            foreach (ListViewItem item in Items)
            {
                DesktopListViewItemData data = (DesktopListViewItemData)item.Tag;
                if (data.NotebookID == notebookID && data.PageID == pageID)
                {
                    foreach (KeyValuePair<string, StrokeHighlightArea> hit in hits)
                    {
                        data.SearchResults[hit.Key] = hit.Value;
                    }
                    return hits;
                }
            }
            return AddPageItem(notebookID, pageID, new Dictionary<string, StrokeHighlightArea>(hits)) == null ? null : hits;
        }

        public void RedrawPageInSearchResults(PageModel page, Dictionary<string, StrokeHighlightArea> searchResults)
        {
            RedrawPage(page);
        }
    }
}
