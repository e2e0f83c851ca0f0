using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static com.Quabenor.Common.Controls.UI.DesktopListView;
using com.Quabenor.Desktop.CustomControls.PageViewTabs;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Common.Controls.UI.StrokeRendering;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// View containing a tab control for navigating by notebook or by page number
    /// </summary>
    public partial class NotebookAndPageForm : BaseViewForm
    {
        /// <summary>
        /// This class encapsulates the Drag and Drop event handling
        /// </summary>

        private partial class DragAndDropManager
        {
           
            #region Page dragging

            /// <summary>
            /// Begins the process of dragging pages to another UI
            /// </summary>
            /// <param name="items">The page thumbnails to move or copy</param>
            /// <param name="dragSource">The object where the move or copy was initiated</param>
            /// <param name="allowMove">True if the object dragged to (currently) allows the move</param>
            public void DoPageDrag(ListView.SelectedListViewItemCollection items, Control dragSource, bool allowMove)
            {
                if ((items == null) || (items.Count == 0) || (items[0].Tag == null) || !(items[0].Tag is DesktopListViewItemData))
                {
                    return;
                }

                DesktopListViewItemData itemTag = (DesktopListViewItemData)(items[0].Tag);

                PageModel pageModel = PageTable.GetPage(itemTag.NotebookID, itemTag.PageID);
                if (pageModel == null)
                {
                    return;
                }

                Bitmap templateBackgroundImage = (Bitmap)(BasePageViewTab.LoadTemplateBackgroundForPage(pageModel, 98, null, null));
                if (templateBackgroundImage == null)
                {
                    return;
                }

                try
                {
                    SimpleStrokeRenderer renderer = new SimpleStrokeRenderer();

                    BasePageViewTab.CreatePageInstanceImage(templateBackgroundImage, pageModel, renderer, null, false);

                    ClearCachedCursors();

                    if (allowMove)
                    {
                        SetupCachedCursors(templateBackgroundImage, items.Count);
                        dragSource.DoDragDrop(items, DragDropEffects.Move | DragDropEffects.Link);
                    }
                    else
                    {
                        SetupCachedCursors(templateBackgroundImage, items.Count);
                        dragSource.DoDragDrop(items, DragDropEffects.Link);
                    }
                }
                finally
                {
                    templateBackgroundImage.Dispose();
                }
            }

            #endregion
        }

        #region Constants

        /// <summary>
        /// Specifies whether table data are in notebook view or are stacked
        /// </summary>
        public enum StackedViewMode
        {
            None = 0,
            FixedImage = 1
        }

        /// <summary>
        /// Identifies tab pages for the tab level of the user interface
        /// </summary>
        public enum TabPages
        {
            Other = 0,
            Notebooks,
            Search,
            Session
        }

        #endregion

        #region Delegates and Events

        /// <summary>
        /// Occurs when the visible tab page changes
        /// </summary>
        public delegate void VisibleTabPageChangeEvent(TabPages newPage);

        #region View Tab delegates

        private delegate TabPages viewTabDelegate();

        #endregion

        #endregion

        /// <summary>
        /// This class is here to convert the page number in the ListView item, or page model,
        /// into a number that sort correctly. If you don't do this, a page list of
        /// 1, 2, 3, ... 9, 10 will sort as:  1, 10, 12, ..., 29, 9
        /// 
        /// This code was written specifically for page thumbnail sorting, but is encapsulated.
        /// </summary>
        private class pageThumbnailPageNumberComparer : IComparer<ListViewItem>, IComparer<PageModel>
        {
            public int Compare(ListViewItem x, ListViewItem y)
            {
                DesktopListViewItemData itemData_X = (DesktopListViewItemData)(x.Tag);
                DesktopListViewItemData itemData_Y = (DesktopListViewItemData)(y.Tag);

                int pageNumber_X = itemData_X.PageNumber;
                int pageNumber_Y = itemData_Y.PageNumber;

                return pageNumber_X.CompareTo(pageNumber_Y);
            }

            public int Compare(PageModel x, PageModel y)
            {
                if ((x == null) && (y == null))
                {
                    return 0;
                }

                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                int pageNumber_X = x.PageNumber;
                int pageNumber_Y = y.PageNumber;

                return pageNumber_X.CompareTo(pageNumber_Y);
            }
        }
    }
}
