using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Services
{
    internal static class VirtualNotebookService
    {
        /// <summary>
        /// A new, unsaved page of a custom (virtual) notebook that copies an existing page and remembers it as its source.
        /// </summary>
        internal static PageModel CreateVirtualNotebookPageFromExisting(int pageNumber, long virtualNotebookID, long sourcePageID, long sourceNotebookID)
        {
            PageModel sourcePage = PageTable.GetPage(sourceNotebookID, sourcePageID);
            PageModel page = sourcePage.CopyPage(PageTable.CreateInstance().ReserveNewUniqueID(), virtualNotebookID, true);
            page.ChangePageNumber(pageNumber);
            return page;
        }
    }
}
