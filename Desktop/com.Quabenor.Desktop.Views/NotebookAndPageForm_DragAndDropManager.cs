/*
 * Handles dragging selected ListView items onto the notebook library list and the thumbnail list,
 * and draws the custom drag cursors. Over the library list, the hovered item in
 * NotebookVirtualGroup is underlined, and a drop adds the dragged pages to that notebook through
 * cmdAddPagesToCustom. When the target is the create entry, cmdCreateVirtualNotebook first makes a
 * new notebook. On the thumbnail list, items from another list are added to the viewed notebook if
 * it is custom. Drops from the thumbnail list itself reorder pages at the insertion mark placed
 * during DragOver.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Controllers.Commands;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using static com.Quabenor.Common.Controls.UI.DesktopListView;
using Graphics = System.Drawing.Graphics;
using Pen = System.Drawing.Pen;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Utilities.Commands;


namespace com.Quabenor.Desktop.Views
{
    partial class NotebookAndPageForm
    {
        private partial class DragAndDropManager
        {
            /// <summary>
            /// Format name equal to the full type name of ListView.SelectedListViewItemCollection;
            /// DragEnter, DragOver and both library handlers require it before accepting a drag.
            /// </summary>
            const string AllowedDragDropContentString = "System.Windows.Forms.ListView+SelectedListViewItemCollection";

            private readonly NotebookAndPageForm _nbForm;
            /// <summary>
            /// Library item currently shown underlined as the drop target, kept so it can be reset
            /// to regular when the pointer moves on.
            /// </summary>
            private ListViewItem _lastDragOverItem;
            /// <summary>
            /// Cursors built by SetupCachedCursors; PageThumbFeedback uses them only while
            /// _dragImageDefault is non-null.
            /// </summary>
            private Cursor _dragImageDefault;
            private Cursor _dragImageCopy;
            private Cursor _dragImageNone;
            private readonly Brush _cursorPageCountBackgroundColor = Brushes.Blue;
            private readonly Brush _cursorPageCountForegroundColor = Brushes.White;
            /// <summary>
            /// Font for the page count badge, disposed by the finalizer.
            /// </summary>
            private readonly Font _cursorPageCountFont = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);            
            
            public DragAndDropManager(NotebookAndPageForm nbForm)
            {
                _nbForm = nbForm;
            }  
            
            /// <summary>
            /// Disposes the badge font; the cached cursors are released only through
            /// ClearCachedCursors.
            /// </summary>
            ~DragAndDropManager()
            {
                _cursorPageCountFont.Dispose();
            }

            #region Cursor

            /// <summary>
            /// Draws onto img itself, so the caller's bitmap is changed: a 2px black border, a blue
            /// badge with pageCount at the top right, an effect marker left of it, and the form's
            /// cursor at the centre, which is also the hotspot.
            /// </summary>
            private Cursor BuildDragCursor(Bitmap img, int pageCount, DragDropEffects effect)
            {
                int offX = img.Width / 2,
                    offY = img.Height / 2;

                using (var g = System.Drawing.Graphics.FromImage(img))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    using (var border = new System.Drawing.Pen(Color.Black, 2))
                    {
                        g.DrawRectangle(border, 0, 0, img.Width - 1, img.Height - 1);
                    }

                    var textSize = g.MeasureString(pageCount.ToString(), _cursorPageCountFont);
                    // Example: a 100px wide image with count text 10 by 14 gives tRight 81, so the
                    // badge spans x 81 to 97 and the text starts at 85.
                    float tRight = img.Width - (textSize.Width + 9);

                    float countX = tRight + 4;
                    g.FillEllipse(_cursorPageCountBackgroundColor, tRight, 3,
                                  textSize.Width + 6, textSize.Height + 2);

                    g.DrawString(pageCount.ToString(), _cursorPageCountFont, _cursorPageCountForegroundColor, countX, 4);

                    float tBottom = 2;
                    float t = tBottom + textSize.Height;

                    const float resultTop = 2;

                    // With the same numbers t is 16 and ellipseFill 81 - 18 = 63, so the t-sized
                    // marker circle spans x 63 to 79, 2px left of the badge.
                    var ellipseFill = (tRight - (t + resultTop));

                    g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

                    // Link and Move get no marker; Copy gets a green circle with a white plus, and
                    // any other effect, including None, a red ring with a diagonal bar.
                    if ((effect & DragDropEffects.Link) != DragDropEffects.Link && (effect & DragDropEffects.Move) != DragDropEffects.Move)
                    {
                        if ((effect & DragDropEffects.Copy) == DragDropEffects.Copy)
                        {
                            g.FillEllipse(Brushes.DarkGreen,
                                          ellipseFill, 3, t, t);

                            // The circle spans y 3 to 3 + t, so hLineY and vLineX are its centre
                            // lines; each stroke is inset 2px from the edge.
                            float hLineY = (t / 2) + 3;
                            float vLineX = t / 2 + ellipseFill;
                            using (var whitePen = new System.Drawing.Pen(Color.White))
                            {
                                whitePen.Width = 2;
                                g.DrawLine(whitePen, ellipseFill + 2, hLineY, ellipseFill + t - 2, hLineY);
                                g.DrawLine(whitePen, vLineX, 5,
                                           vLineX, 3 + t - 2);
                            }
                        }
                        else
                        {
                            g.FillEllipse(Brushes.DarkRed,
                                          ellipseFill, 3, t, t);

                            // A white disc inset 2px leaves a red ring; the bar then runs between
                            // the top-left and bottom-right quarter points of the circle.
                            g.FillEllipse(Brushes.White,
                                          ellipseFill + 2, 5, t - 4, t - 4);

                            float crossX1 = (t / 4) + ellipseFill,
                                  crossX2 = ellipseFill + t - (t / 4),
                                  crossY1 = (t / 4) + 3,
                                  crossY2 = 3 + t - (t / 4);


                            using (var redPen = new System.Drawing.Pen(Color.DarkRed))
                            {
                                redPen.Width = 2;

                                g.DrawLine(redPen,
                                           crossX1, crossY1,
                                           crossX2, crossY2);
                            }
                        }
                    }

                    // The form's current cursor is drawn 32 by 32 with its top-left at the image
                    // centre.
                    _nbForm.Cursor.Draw(g, new Rectangle(offX, offY, 32, 32));

                }
                return CustomCursorBuilder.CreateCursorFromBitmap(img, 200, new Point(offX, offY));
            }

            /// <summary>
            /// Disposes each cached cursor and nulls its field, after which PageThumbFeedback keeps
            /// the system cursors.
            /// </summary>
            private void ClearCachedCursors()
            {
                if (_dragImageDefault != null)
                {
                    _dragImageDefault.Dispose();
                    _dragImageDefault = null;
                }
                if (_dragImageCopy != null)
                {
                    _dragImageCopy.Dispose();
                    _dragImageCopy = null;
                }
                if (_dragImageNone != null)
                {
                    _dragImageNone.Dispose();
                    _dragImageNone = null;
                }
            }
            /// <summary>
            /// Link is used for the default variant, which PageThumbFeedback shows for both Link
            /// and Move.
            /// </summary>
            private void SetupCachedCursors(Bitmap srcImage, int pageCount)
            {
                _dragImageDefault = BuildDragCursor(srcImage, pageCount, DragDropEffects.Link);
                _dragImageNone = BuildDragCursor(srcImage, pageCount, DragDropEffects.None);
                _dragImageCopy = BuildDragCursor(srcImage, pageCount, DragDropEffects.Copy);
            }

            /// <summary>
            /// Without cached cursors the system cursors stay. Otherwise Link or Move shows the
            /// default image, Copy the copy image, and anything else the none image; because Link
            /// and Move are checked first, Move combined with Copy gets the default image.
            /// </summary>
            public void PageThumbFeedback(GiveFeedbackEventArgs e)
            {
                e.UseDefaultCursors = true;

                if (_dragImageDefault == null)
                    return;

                if ((e.Effect & DragDropEffects.Link) == DragDropEffects.Link ||
                    (e.Effect & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    Cursor.Current = _dragImageDefault;
                    e.UseDefaultCursors = false;
                    return;
                }
                if ((e.Effect & DragDropEffects.Copy) == DragDropEffects.Copy)
                {
                    Cursor.Current = _dragImageCopy;
                    e.UseDefaultCursors = false;
                    return;
                }

                Cursor.Current = _dragImageNone;
                e.UseDefaultCursors = false;
            }
            #endregion

            #region Library List
            /// <summary>
            /// Underlines item and sets the previous target back to regular when it differs; null
            /// only clears the previous one. Each change builds a new Font from the item's current
            /// font.
            /// </summary>
            private void UpdateLibraryListDragOver(ListViewItem item)
            {
                if (item != null)
                {
                    item.Font = new Font(item.Font, FontStyle.Underline);
                }
                if (_lastDragOverItem != null && _lastDragOverItem != item)
                {
                    _lastDragOverItem.Font = new Font(_lastDragOverItem.Font, FontStyle.Regular);
                }
                _lastDragOverItem = item;
            }

            public void HideLibraryListDragOverSelection()
            {
                UpdateLibraryListDragOver(null);
            }

            /// <summary>
            /// Screen coordinates are mapped to the list's client area to find the hovered item;
            /// Link is offered only for selected list items over an item in NotebookVirtualGroup,
            /// anything else gets None and loses the underline.
            /// </summary>
            public void HandleLibraryListDragOver(DragEventArgs e)
            {
                var cp = _nbForm.NotebookLibraryList.PointToClient(new Point(e.X, e.Y));
                var item = _nbForm.NotebookLibraryList.GetItemAt(cp.X, cp.Y);

                if (e.Data.GetDataPresent(AllowedDragDropContentString) &&
                    item != null && item.Group == _nbForm.NotebookVirtualGroup)
                {
                    e.Effect = DragDropEffects.Link;
                    UpdateLibraryListDragOver(item);
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                    UpdateLibraryListDragOver(null);
                }
            }

            /// <summary>
            /// The underline is cleared first, so it disappears even when the drop is rejected.
            /// </summary>
            public void HandleLibraryListDragDrop(object sender, DragEventArgs e)
            {
                HideLibraryListDragOverSelection();

                if (!e.Data.GetDataPresent(AllowedDragDropContentString))
                {
                    return;
                }

                // Every later exit, including early returns and exceptions, restores the default
                // cursor in the finally block.
                _nbForm.Cursor = Cursors.WaitCursor;

                try
                {
                    var cp = _nbForm.NotebookLibraryList.PointToClient(new Point(e.X, e.Y));
                    var item = _nbForm.NotebookLibraryList.GetItemAt(cp.X, cp.Y);

                    // The target is checked again at the drop point, since DragOver's result is
                    // not stored.
                    if (item == null || item.Group != _nbForm.NotebookVirtualGroup)
                        return;

                    var droppedItems = (ListView.SelectedListViewItemCollection)e.Data.GetData(AllowedDragDropContentString);
                    List<PageModel> searchedPages = GetPagesFromListViewDrop(droppedItems);
                    
                    // Nothing is added when no dropped item carries DesktopListViewItemData.
                    if (searchedPages.Count < 1)
                    {
                        return;
                    }
                    long[] targetNotebookId;
                    // For the create entry a notebook is created first and Execute's result is
                    // cast to long as its ID, and a null result ends the drop. Any other group
                    // item must hold its notebook ID as a long in Tag, or the cast throws.
                    if (item.Tag is NotebookTabManager.CustomNotebookCreateListItem)
                    {
                        var newNotebook =
                            _nbForm._commandController.cmdCreateVirtualNotebook.Execute(
                                new WindowsCommandArguments(_nbForm.NotebookLibraryList, null));
                        if (newNotebook != null)
                        {
                            targetNotebookId = new[] { (long)newNotebook };

                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        targetNotebookId = new[] { (long)item.Tag };
                    }
                    
                    var args = new AddPagesToCustomNotebook.AddPagesToCustomNotebookArgs
                                   {
                                       SourcePages = searchedPages,
                                       DestinationNotebooks = targetNotebookId
                                   };
                 
                    // The manager itself is the sender, with the pages and the single target ID
                    // carried in AddPagesToCustomNotebookArgs.
                    _nbForm._commandController.cmdAddPagesToCustom.Execute(new WindowsCommandArguments(this, args));
                }
                finally
                {
                    _nbForm.Cursor = Cursors.Default;
                }
            }

            #endregion

            #region Thumbnail List

            /// <summary>
            /// The insertion index is read before any check; it is -1 when DragOver found no
            /// nearest item.
            /// </summary>
            public void HandleThumbnailListDragDrop(object sender, DragEventArgs e)
            {
                int index = _nbForm.NotebookThumbnailList.InsertionMark.Index;

                // A drag that DragEnter set to None is ignored here.
                if (e.Effect == DragDropEffects.None)
                    return;

                var data = (ListView.SelectedListViewItemCollection)e.Data.GetData(typeof(ListView.SelectedListViewItemCollection));
                try
                {
                    // Items from another list go to the viewed notebook only when its ID is
                    // neither null nor -1 and its State is Custom, and nothing happens otherwise.
                    // With no notebook viewed, control falls through to reordering.
                    if (data[0].ListView != _nbForm.NotebookThumbnailList)
                    {
                        if (_nbForm.CurrentViewManager.CurrentlyViewedNotebookID != null &&
                            _nbForm.CurrentViewManager.CurrentlyViewedNotebookID != -1)
                        {
                            var table = NotebookTable.CreateInstance();
                            var dropPageNotebook = table.GetRow(_nbForm.CurrentViewManager.CurrentlyViewedNotebookID.Value);

                            if (dropPageNotebook == null || dropPageNotebook.State != NotebookModel.NotebookState.Custom)
                            {
                                return;
                            }
                            _nbForm.Cursor = Cursors.WaitCursor;
                            // The viewed notebook's ID is the only target, and the pages come from
                            // the dropped items.
                            var pages = GetPagesFromListViewDrop(data);
                            ((AddPagesToCustomNotebook)_nbForm._commandController.cmdAddPagesToCustom).AddPagesToVirtualNotebooks(
                                    new[] {_nbForm.CurrentViewManager.CurrentlyViewedNotebookID.Value}, pages, false);
                            return;
                        }
                    }
                
                    if (index == -1)
                    {
                        return;
                    }
                    _nbForm.Cursor = Cursors.WaitCursor;
                    // Thumbnail items are handed to the form's HandlePageReordering together with
                    // the insertion index.
                    _nbForm.HandlePageReordering(index, data);
                }
                finally
                {
                    _nbForm.Cursor = Cursors.Default;
                }
            }

            /// <summary>
            /// Accepts only selected list items while a valid custom notebook is viewed. It then
            /// takes the whole AllowedEffect when that includes Move or Link, and otherwise leaves
            /// Effect unchanged.
            /// </summary>
            public void HandleThumbnailListDragEnter(object sender, DragEventArgs e)
            {
                if (e.Data.GetDataPresent(AllowedDragDropContentString))
                {
                    if(!_nbForm.CurrentViewManager.IsViewingValidNotebook())
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    var notebookRow = NotebookTable.CreateInstance().GetRow(_nbForm.CurrentViewManager.CurrentlyViewedNotebookID.Value);
                    if (notebookRow == null || notebookRow.State != NotebookModel.NotebookState.Custom)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                    {
                        e.Effect = e.AllowedEffect;
                    }
                    else if ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
                    {
                        e.Effect = e.AllowedEffect;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }

            public void HandleThumbnailListDragOver(object sender, DragEventArgs e)
            {
                // DragOver only moves the insertion mark, and only when the source allows Move.
                if ((e.AllowedEffect & DragDropEffects.Move) != DragDropEffects.Move)
                {
                    // only support move.
                    return;
                }

                if (!e.Data.GetDataPresent(AllowedDragDropContentString))
                {
                    return;
                }

                Point cp = _nbForm.NotebookThumbnailList.PointToClient(new Point(e.X, e.Y));

                _nbForm.NotebookThumbnailList.InsertionMark.Color = Color.Black;

                // NearestIndex gives -1 when no item is near; that value is still stored, which
                // hides the mark and makes the drop skip reordering.
                int index = _nbForm.NotebookThumbnailList.InsertionMark.NearestIndex(cp);
                if (index > -1)
                {
                    Rectangle itemBounds = _nbForm.NotebookThumbnailList.GetItemRect(index);

                    // The mark goes after the item when the pointer is right of its midpoint: for
                    // an item at Left 100 with Width 80, X 150 is past 140, so it appears after.
                    _nbForm.NotebookThumbnailList.InsertionMark.AppearsAfterItem = cp.X > itemBounds.Left + (itemBounds.Width / 2);
                }

                _nbForm.NotebookThumbnailList.InsertionMark.Index = index;
            }

            /// <summary>
            /// Returns one page per item whose Tag is DesktopListViewItemData, in collection order,
            /// looked up by its notebook and page IDs; other items are skipped and an empty
            /// collection gives an empty list.
            /// </summary>
            private static List<PageModel> GetPagesFromListViewDrop(ListView.SelectedListViewItemCollection dataItems)
            {
                var searchedPages = new List<PageModel>();

                foreach (ListViewItem element in dataItems)
                {
                    if (element.Tag == null || !(element.Tag is DesktopListViewItemData))
                        continue;

                    var data = (DesktopListViewItemData)element.Tag;

                    var searchPage = PageTable.GetPage(data.NotebookID, data.PageID);
                    searchedPages.Add(searchPage);
                }

                return searchedPages;
            }
            #endregion

        }
    }
}
