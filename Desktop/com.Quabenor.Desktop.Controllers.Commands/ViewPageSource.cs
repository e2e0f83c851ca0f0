/*
 * Navigates from a linked page back to the page it was made from. DoExecute works out which page
 * is being looked at and finds the link record whose destination is that notebook and page. It
 * then opens the recorded source notebook and page through ShowPage. CalculateCanExecute enables
 * the command only for a single selected page that has such a link.
 */
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Services;
using System.Windows.Forms;
using com.Quabenor.Desktop.Pen;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class ViewPageSource : BasePageSelectionCommand
    {
        public new const string CommandName = "ViewPageSource";

        public ViewPageSource(object[] controls, NotebookAndPageForm nbForm)
            : base(CommandName, controls, nbForm)
        {
        }

        protected ViewPageSource(string commandName, object[] controls, NotebookAndPageForm nbForm)
            : base(commandName, controls, nbForm)
        {
        }

        /// <summary>
        /// When called off the form's thread, it queues a call to itself with BeginInvoke and
        /// returns, so ViewPage runs on the thread that owns NbForm.
        /// </summary>
        private static void ShowPage(long notebookID, long pageID)
        {
            MethodInvoker invoker = null;
            if (NbForm.InvokeRequired)
            {
                NbForm.BeginInvoke(invoker ?? (invoker = () =>
                {
                    ShowPage(notebookID, pageID);
                }));
                return;
            }
            NbForm.ViewPage(notebookID, pageID);
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            // Stays -1 when nothing is selected in notebook view and no page is open. A valid
            // viewed page overrides the selection.
            long gotoSpot = -1;
            PageModel curPage = NbForm.GetSelectedPage();

            if (NbForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
            {
                if (curPage != null)
                    gotoSpot = curPage.ID;
            }

            if (NbForm.CurrentViewManager.IsViewingValidPage())
                gotoSpot = (long)NbForm.CurrentViewManager.CurrentlyViewedPageID;

            // If no link record matches, nothing happens.
            LinkedPageModel lp = LinkedPageTable.SelectLinkedPageForDestinationNotebookAndPage((long)NbForm.CurrentViewManager.CurrentlyViewedNotebookID, gotoSpot);
            if (lp != null)
            {
                ShowPage(lp.SourceNotebookID, lp.SourcePageID);
            }
            return null;
        }

        public override bool CalculateCanExecute()
        {
            if (NbForm.GetSelectedPageCount() != 1)
                return false;
            PageModel curPage = NbForm.GetSelectedPage();
            if (curPage != null)
                return LinkedPageTable.IsLinkedPage((long)curPage.NotebookID, curPage.ID);
            return false;
        }
    }
}
