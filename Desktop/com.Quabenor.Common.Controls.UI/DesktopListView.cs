/*
 * A list view that paints each item itself: a centered image with a border, then a selection glow,
 * a hover glow or a fading shadow, then a bottom caption. Each ListViewItem is paired with a
 * DesktopListViewItemData record that is both its Tag and an entry in a list kept index-aligned by
 * DesktopListViewItemCollection. The constructor hands that collection to the base ListView
 * through reflection, so adds and removes keep both lists aligned and raise ItemAdded and
 * ItemRemoved. Stacked items show EmptyStackImageKey, get no border or effects, never stay
 * selected and are skipped by the Move methods. Slot size and spacing are pushed to the native
 * control with LVM_SETICONSPACING.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.InteropServices;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;

namespace com.Quabenor.Common.Controls.UI
{
#pragma warning disable
    public class DesktopListView : CollapsibleListView
    {
        /// <summary>
        /// Its color is also the base of the three-step shadow; ImageBorderColor replaces this pen
        /// rather than changing it.
        /// </summary>
        private Pen _imageBorderPen = new Pen(Color.Black);

        /// <summary>
        /// Extra height added to each image-list slot; placeholder rectangles subtract it again, so
        /// size 236 gives 236x256 slots and a 236x236 placeholder.
        /// </summary>
        private int _topPadding = 20;
        /// <summary>
        /// Sets the slot size through LargeImageList; the pictures actually drawn come from
        /// ImageContainerList.
        /// </summary>
        private ImageList _sizeList;
        /// <summary>
        /// Width of the glow ring drawn outside the image for selected and hot items.
        /// </summary>
        private int _selectBorderSize = 8;

        private DesktopListViewItemCollection _desktopListViewItems;

        private bool _showStackedItems;
        public string EmptyStackImageKey { get; set; }

        /// <summary>
        /// False between StopDrawing and ResumeDrawing; OnDrawItem then paints nothing.
        /// </summary>
        public bool DrawingAllowed { get; private set; }

        public Color SelectionColor { get; set; }
        public bool ShowFocusRectangle { get; set; }

        public int SelectBorderSize
        {
            get
            {
                return _selectBorderSize;
            }
            set
            {
                _selectBorderSize = value;
                // Repaints so the new ring width shows at once.
                Invalidate();
            }
        }

        public Color ImageBorderColor
        {
            get { return _imageBorderPen.Color; }
            set { _imageBorderPen = new Pen(value); }
        }

        /// <summary>
        /// Source of the image drawn for each item, looked up by ImageKey; when it is null or lacks
        /// the key, a placeholder rectangle is used for the border and effects instead.
        /// </summary>
        public DesktopImageContainer.DesktopImageList ImageContainerList { get; set; }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Win32 message call, used here only to set icon spacing.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        private Size _itemSpacing;

        public DesktopListView()
        {
            // Double buffering cuts flicker from owner drawing; ResizeRedraw repaints the whole
            // control on resize.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            DrawingAllowed = true;
            SelectionColor = Color.FromArgb(155, 186, 206);
            // Must exist before ImageSize is set below, because that setter writes to this list.
            _sizeList = new ImageList {ColorDepth = ColorDepth.Depth4Bit};
            // Set before ImageSize because that setter reads it for the native spacing: (0,30)
            // with size 236 gives 236x266.
            _itemSpacing = new Size(0, 30);
            ImageSize = 236;
            InitializeComponent();
            // Items on this control returns this collection, which keeps a DesktopListViewItemData
            // for every item.
            _desktopListViewItems = new DesktopListViewItemCollection(this);
            // Mono: each ListViewItemCollection keeps its own list, so the list view is given this one as its items
            typeof(ListView).GetField("items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.SetValue(this, _desktopListViewItems);
            // and its selection follows this collection's changes (else a cleared list keeps its old selection)
            typeof(ListView).GetField("selected_indices", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.SetValue(this, new SelectedIndexCollection(this));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public Size ItemSpacing
        {
            get { return _itemSpacing; }
            set
            {
                
                _itemSpacing = value;
                // Adds the image size, so the spacing is measured between slot origins; sums above
                // 32767 wrap in the short cast.
                ListView_SetSpacing(this, (short)(_itemSpacing.Width + ImageSize), (short)(_itemSpacing.Height + ImageSize));
            }
        }

        public int MakeLong(short lowPart, short highPart)
        {
            // Packs cx into the low 16 bits and cy into the high 16; the ushort cast stops a
            // negative low part from filling the high bits. For 236 and 266: 266<<16 | 236 =
            // 17432812.
            return (int) (((ushort) lowPart) | (uint) (highPart << 16));
        }

        public void ListView_SetSpacing(ListView listview, short cx, short cy)
        {
            const int LVM_FIRST = 0x1000;
            // 0x1000 + 53, the list view message that sets icon spacing in large-icon view.
            const int LVM_SETICONSPACING = LVM_FIRST + 53;

            // Reading Handle creates the native window if it doesn't exist yet.
            SendMessage(listview.Handle, LVM_SETICONSPACING, IntPtr.Zero,
                        (IntPtr) MakeLong(cx, cy));
        }

        public void SelectAndFocusItem(int itemIndex)
        {
            // itemIndex indexes the data list; the item's own Index is its position in the list
            // view, or -1 when it isn't in one, and then nothing happens.
            int itemListIndex = _desktopListViewItems[itemIndex].Item.Index;
            if (itemListIndex == -1)
                return;

            // Focus is set before the selection is cleared and again after selecting;
            // EnsureVisible scrolls the item into view.
            base.Items[itemListIndex].Focused = true;
            SelectedItems.Clear();
            EnsureVisible(itemListIndex);
            base.Items[itemListIndex].Selected = true;
            base.Items[itemListIndex].Focused = true;
        }

        /// <summary>
        /// Scans from startPosition by step and selects the first non-stacked item; a positive step
        /// stops before endPosition, a negative one includes it. With no match the selection stays
        /// as it was.
        /// </summary>
        private void MoveToNonStackedItem(int startPosition, int endPosition, int step)
        {
            int? nextNonStackedItemIndex = null;
            if (step > 0)
            {
                for (int i = startPosition; i < endPosition; i += step)
                {
                    // Items here is the data collection, so IsStacked is read from each item's
                    // DesktopListViewItemData.
                    if (!Items[i].IsStacked)
                    {
                        nextNonStackedItemIndex = i;
                        break;
                    }
                }
            }
            else
            {
                for (int i = startPosition; i >= endPosition; i += step)
                {
                    if (!Items[i].IsStacked)
                    {
                        nextNonStackedItemIndex = i;
                        break;
                    }
                }
            }
            if(nextNonStackedItemIndex != null)
                SelectAndFocusItem((int)nextNonStackedItemIndex);
        }

        public void MoveToAboveNonStackedItem()
        {
            // Items per row come from integer division of the client width by one item's width,
            // e.g. 800/266 = 3; a focused item is required.
            int numberPerLine = ClientRectangle.Width/FocusedItem.Bounds.Width;
            // From focused index 7 with 3 per row, this checks 4 and then 1, and stops before -2.
            MoveToNonStackedItem(FocusedItem.Index - numberPerLine, 0, numberPerLine*(-1));
        }

        public void MoveToBelowNonStackedItem()
        {
            int numberPerLine = ClientRectangle.Width / FocusedItem.Bounds.Width;
            // From index 4 with 3 per row, this checks 7, 10 and onward while below Count.
            MoveToNonStackedItem(FocusedItem.Index + numberPerLine, Items.Count, numberPerLine);
        }

        public void MoveToLastNonStackedItem()
        {
            // Scans backward from the end down to the focused item, so the last non-stacked item
            // wins and the focused one is checked last.
            MoveToNonStackedItem(Items.Count - 1, FocusedItem.Index, -1);
        }

        public void MoveToNextNonStackedItem()
        {
            MoveToNonStackedItem(FocusedItem.Index + 1, Items.Count, 1);
        }

        public void MoveToPreviousNonStackedItem()
        {
            MoveToNonStackedItem(FocusedItem.Index - 1, 0, -1);
        }

        public void MoveToFirstNonStackedItem()
        {
            // Scans forward from 0 and stops before the focused item.
            MoveToNonStackedItem(0, FocusedItem.Index, 1);
        }

        /// <summary>
        /// Hides ListView.Items so callers get the data-aware collection and its
        /// DesktopListViewItemData indexers.
        /// </summary>
        public new DesktopListViewItemCollection Items
        {
            get { return _desktopListViewItems; }
        }

        public int ImageSize
        {
            // Returns the width only; the slot height is this plus _topPadding.
            get { return _sizeList.ImageSize.Width; }
            set {
                _sizeList.ImageSize = new Size(value, value + _topPadding);
                LargeImageList = _sizeList;
                View = View;
                // Refreshes the native spacing with the new size, as the ItemSpacing setter does.
                ListView_SetSpacing(this, (short)(_itemSpacing.Width + ImageSize), (short)(_itemSpacing.Height + ImageSize));
            }
        }

        public void StopDrawing()
        {
            DrawingAllowed = false;
        }

        /// <summary>
        /// With redraw false, nothing is repainted here.
        /// </summary>
        public void ResumeDrawing(bool redraw)
        {
            DrawingAllowed = true;
            if (redraw)
            {
                Invalidate();
            }
        }

        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            if (e == null || e.Item == null)
                return;

            // Stacked items are deselected at once and the base handler, which raises
            // ItemSelectionChanged, is skipped, so listeners never see them selected.
            if(e.Item.Tag is DesktopListViewItemData && ((DesktopListViewItemData)e.Item.Tag).IsStacked)
            {
                e.Item.Selected = false;
                return;
            }

            base.OnItemSelectionChanged(e);
        }

        /// <summary>
        /// Draws the item's image centered in its bounds and returns the rectangle that the border
        /// and effects go around.
        /// </summary>
        private Rectangle DrawImage(DrawListViewItemEventArgs e)
        {
            Rectangle rect;
            string key = e.Item.ImageKey;
            DesktopListViewItemData desktopData = (DesktopListViewItemData) e.Item.Tag;
            if (desktopData != null && desktopData.IsStacked)
            {
                // Stacked items always show the empty-stack image, whatever their own key.
                key = EmptyStackImageKey;
            }
            if (ImageContainerList != null && ImageContainerList.ContainsKey(key))
            {
                Image image = ImageContainerList[key];
                // Centered at natural size: bounds 266 wide and an image 200 wide give x = 33.
                int x = (e.Bounds.Width - image.Width)/2;
                int y = (e.Bounds.Height - image.Height)/2;
                rect = new Rectangle(e.Bounds.X + x, e.Bounds.Y + y, image.Width, image.Height);
                e.Graphics.DrawImageUnscaledAndClipped(image, rect);
                // Grown by one pixel on each side so the border drawn later lies just outside the
                // image.
                rect.Inflate(1, 1);
            }
            else
            {
                // With no image, the placeholder is the slot size minus _topPadding but is
                // centered using the full slot height, so it sits 10 pixels above center.
                int x = (e.Bounds.Width - _sizeList.ImageSize.Width) / 2;
                int y = (e.Bounds.Height - _sizeList.ImageSize.Height) / 2;
                rect = new Rectangle(e.Bounds.X + x, e.Bounds.Y + y, _sizeList.ImageSize.Width, _sizeList.ImageSize.Height - _topPadding);
                
            }
            return rect;
        }

        /// <summary>
        /// Draws a three-pixel shadow to the right of and below the image rectangle, fading through
        /// alpha 200, 100 and 40 of the border color.
        /// </summary>
        private void DrawShadow(DrawListViewItemEventArgs e, Rectangle imageLocation)
        {
            int x = imageLocation.Right;
            int y = imageLocation.Y;

            using (Pen lightPen = new Pen(Color.FromArgb(200, _imageBorderPen.Color)) {Width = 1.0f})
            {
                x++;
                e.Graphics.DrawLine(lightPen, x, y, x, y + imageLocation.Height);

                x++;
                using (Pen midLightPen = new Pen(Color.FromArgb(100, _imageBorderPen.Color)))
                {
                    e.Graphics.DrawLine(midLightPen, x, y, x, y + imageLocation.Height);

                    x++;
                    using (Pen lightestPen = new Pen(Color.FromArgb(40, _imageBorderPen.Color)))
                    {
                        e.Graphics.DrawLine(lightestPen, x, y, x, y + imageLocation.Height);

                        // The bottom lines run from Left + 1 to Right, one to three pixels under
                        // the rectangle.
                        y = imageLocation.Bottom + 1;

                        e.Graphics.DrawLine(lightPen, imageLocation.Left + 1, y, imageLocation.Right, y);
                        y++;
                        e.Graphics.DrawLine(midLightPen, imageLocation.Left + 1, y, imageLocation.Right, y);
                        y++;
                        e.Graphics.DrawLine(lightestPen, imageLocation.Left + 1, y, imageLocation.Right, y);
                    }
                }
            }
        }

        /// <summary>
        /// Paints a glow ring _selectBorderSize wide around the image: the outer rectangle minus
        /// the image is filled with a gradient from SelectionColor toward transparent at the outer
        /// edge.
        /// </summary>
        private void DrawSelection(DrawListViewItemEventArgs e, Rectangle imageLocation)
        {
            Rectangle inflationRect = imageLocation;
            inflationRect.Inflate(_selectBorderSize, _selectBorderSize);

            using (var shadowCenter = new GraphicsPath())
            {
                shadowCenter.AddRectangle(inflationRect);
                using (Region region = new Region(shadowCenter))
                {

                    region.Exclude(imageLocation);

                    using (PathGradientBrush brush = new PathGradientBrush(shadowCenter))
                    {
                        brush.CenterColor = SelectionColor;
                        brush.SurroundColors = new[] {Color.Transparent};
                        // The center color holds over the middle 80% of the path. For a 200-pixel
                        // image and a ring of 8, the path is 216 wide, so the flat part ends 86.4
                        // from the center, inside the image, and the visible ring lies wholly in
                        // the fade.
                        brush.FocusScales = new PointF(0.8f, 0.8f);
                        e.Graphics.FillRegion(brush, region);
                    }
                }
            }
        }

        /// <summary>
        /// Same ring as DrawSelection but in yellow, for items in the Hot state.
        /// </summary>
        private void DrawHeat(DrawListViewItemEventArgs e, Rectangle imageLocation)
        {
            Rectangle inflationRect = imageLocation;
            inflationRect.Inflate(SelectBorderSize, SelectBorderSize);

            using (var graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddRectangle(inflationRect);
                using (Region region = new Region(graphicsPath))
                {

                    region.Exclude(imageLocation);

                    using (PathGradientBrush brush = new PathGradientBrush(graphicsPath))
                    {
                        brush.CenterColor = Color.Yellow;
                        brush.SurroundColors = new[] { Color.Transparent };
                        brush.FocusScales = new PointF(0.8f, 0.8f);
                        e.Graphics.FillRegion(brush, region);
                    }
                }
            }
        }

        private void DrawTextHighlightHalo(DrawListViewItemEventArgs e)
        {
            var strSize = e.Graphics.MeasureString(e.Item.Text, Font);
            strSize.Width += 20;
            strSize.Height += 5;
            float x = e.Bounds.X + e.Bounds.Width/2f;
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(x - (strSize.Width / 2f + 1f), e.Bounds.Bottom - strSize.Height, strSize.Width, strSize.Height);
                using (PathGradientBrush pgBrush = new PathGradientBrush(path))
                {
                    pgBrush.CenterColor = Color.LightBlue;
                    pgBrush.SurroundColors = new[] { Color.FromArgb(0, Color.Gray) };
                    e.Graphics.FillPath(pgBrush, path);
                }
            }
            
        }

        private static void DrawText(DrawListViewItemEventArgs e)
        {
            // Caption sits at the bottom of the bounds, centered on one line, and is cut with an
            // ellipsis when too long.
            e.DrawText(TextFormatFlags.Bottom | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter |
                                    TextFormatFlags.SingleLine);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (!DrawingAllowed)
                return;

            // A Tag of any other type would throw here; the collection's Add methods reject such
            // tags.
            DesktopListViewItemData desktopData = (DesktopListViewItemData)e.Item.Tag;

            // The image is drawn for every item, including stacked and untagged ones; the border
            // and effects below apply only to tagged, non-stacked items.
            Rectangle imageLocation = DrawImage(e);

            if (desktopData != null && !desktopData.IsStacked)
            {
                e.Graphics.DrawRectangle(_imageBorderPen, imageLocation);

                if (ShowFocusRectangle && (e.State & ListViewItemStates.Focused) == ListViewItemStates.Focused)
                {
                    e.DrawFocusRectangle();
                }

                // Selection, hover and shadow exclude each other, in that priority; selection
                // needs both the drawing state and the item itself to be selected.
                if ((e.State & ListViewItemStates.Selected) == ListViewItemStates.Selected && e.Item.Selected)
                {
                    DrawSelection(e, imageLocation);
                }
                else if((e.State & ListViewItemStates.Hot) != 0)
                {
                    DrawHeat(e, imageLocation);
                }
                else
                {
                    DrawShadow(e, imageLocation);   
                }
            }

            // Text is drawn last so it lies over any ring or shadow.
            DrawText(e);
        }

        /// <summary>
        /// Per-item record, stored both as the ListViewItem's Tag and in the collection's parallel
        /// list.
        /// </summary>
        public class DesktopListViewItemData
        {
            /// <summary>
            /// Separator between the two numbers in a stacked item's text, e.g. "3..7".
            /// </summary>
            public static string StackedSeperator = "..";

            public ListViewItem Item { get; set; }
            public int Rotation { get; set; }
            public bool IsStacked { get; set; }
            public long PageID { get; set; }
            public long NotebookID { get; set; }
            public int PageNumber { get; set; }

            public Dictionary<string, StrokeHighlightArea> SearchResults;

            /// <summary>
            /// Orders ListViewItems by PageNumber; a pair where either Tag is null or not a
            /// DesktopListViewItemData compares as equal, and other objects fall back to
            /// Comparer.Default.
            /// </summary>
            public class DesktopPageNumberSorter : IComparer
            {
                public int Compare(object x, object y)
                {
                    if (x is ListViewItem && y is ListViewItem)
                    {
                        var lviX = (ListViewItem) x;
                        var lviY = (ListViewItem) y;
                        if(lviX.Tag != null && lviY.Tag != null)
                        {
                            if (lviX.Tag is DesktopListViewItemData && lviY.Tag is DesktopListViewItemData)
                            {
                                return ((DesktopListViewItemData)lviX.Tag).PageNumber.CompareTo(((DesktopListViewItemData)lviY.Tag).PageNumber);
                            }
                            return 0;
                        }
                        return 0;
                    }
                    return Comparer.Default.Compare(x, y);
                }
            }

            public DesktopListViewItemData(ListViewItem item)
            {
                Item = item;
            }

            public DesktopListViewItemData(ListViewItem item, int rotation, bool isStacked, long pageID, int pageNumber)
            {
                Item = item;
                Rotation = rotation;
                IsStacked = isStacked;
                PageID = pageID;
                PageNumber = pageNumber;
            }

            public int GetLastStackedPage()
            {
                if (IsStacked)
                {
                    var text = Item.Text;
                    // "3..7" splits into 3 and 7 and returns 7; "5" gives one part and returns 5.
                    // int.Parse throws on parts that are not numbers.
                    string[] pagenums = text.Split(new[] { StackedSeperator }, StringSplitOptions.RemoveEmptyEntries);
                    if (pagenums.Length != 2)
                    {
                        //Its just one number, should be stack of size 1
                        return int.Parse(pagenums[0]);
                    }
                    return int.Parse(pagenums[1]);
                }

                throw new NotSupportedException("Cannot get last stacked page in non stacked item");
            }
        }

        /// <summary>
        /// Orders by group name first, then by PageNumber; items without DesktopListViewItemData
        /// count as Int32.MaxValue and so go after the rest. Both items need a Group.
        /// </summary>
        public class PageSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                if (x is ListViewItem && y is ListViewItem)
                {
                    DesktopListViewItemData xDesktopData = null;
                    DesktopListViewItemData yDesktopData = null;
                    ListViewItem itemX = (ListViewItem)x;
                    ListViewItem itemY = (ListViewItem)y;
                    if (!itemX.Group.Name.Equals(itemY.Group.Name))
                        return String.Compare(itemX.Group.Name, itemY.Group.Name);

                    if (itemX.Tag != null && itemX.Tag is DesktopListViewItemData)
                        xDesktopData = (DesktopListViewItemData)itemX.Tag;
                    if (itemY.Tag != null && itemY.Tag is DesktopListViewItemData)
                        yDesktopData = (DesktopListViewItemData)itemY.Tag;

                    int yPageNumber = (yDesktopData != null) ? yDesktopData.PageNumber : Int32.MaxValue;
                    int xPageNumber = (xDesktopData != null) ? xDesktopData.PageNumber : Int32.MaxValue;
                    // Page 3 against page 10 gives -7, so x sorts first.
                    return xPageNumber - yPageNumber;
                }
                return Comparer.Default.Compare(x, y);
            }
        }


        /// <summary>
        /// Keeps _desktopData index-aligned with the base items: adds, inserts and removes update
        /// both at the same position, and the indexers return the data record instead of the
        /// ListViewItem.
        /// </summary>
        public class DesktopListViewItemCollection : ListView.ListViewItemCollection
        {
            public delegate void ItemAddedEvent(DesktopListViewItemData desktopData, ListViewItem item);

            public event ItemAddedEvent ItemAdded;
            private List<DesktopListViewItemData> _desktopData;

            protected void DoItemAddedEvent(DesktopListViewItemData desktopData, ListViewItem item)
            {
                // Copied to a local so an unsubscribe between the null check and the call can't
                // leave it null.
                ItemAddedEvent evt = ItemAdded;
                if (evt != null) evt(desktopData, item);
            }

            public new DesktopListViewItemData this[string key]
            {
                get
                {
                    // An unknown key gives -1, and the List indexer then throws
                    // ArgumentOutOfRangeException.
                    int index = IndexOfKey(key);

                    return _desktopData[index];
                }
                set
                {
                    int index = IndexOfKey(key);

                    _desktopData[index] = value;
                    // Replaces the base item at the same index so both lists stay aligned.
                    base[index] = value.Item;
                }
            }

            public new DesktopListViewItemData this[int index]
            {
                get
                {

                    return _desktopData[index];
                }
                set
                {
                    _desktopData[index] = value;
                    base[index] = value.Item;
                }
            }

            public delegate void ItemRemovedEvent(DesktopListViewItemData desktopData, ListViewItem deletedItem);

            public event ItemRemovedEvent ItemRemoved;

            protected void DoItemRemovedEvent(DesktopListViewItemData desktopData, ListViewItem item)
            {
                ItemRemovedEvent evt = ItemRemoved;
                if (evt != null) evt(desktopData, item);
            }

            public DesktopListViewItemCollection(ListView owner) : base(owner)
            {
                _desktopData = new List<DesktopListViewItemData>();
            }

            /// <summary>
            /// Reuses a DesktopListViewItemData already in the Tag, or creates one and stores it
            /// there; a record already in the list isn't appended twice.
            /// </summary>
            private DesktopListViewItemData AddDesktopData(ListViewItem item)
            {
                DesktopListViewItemData data;
                if (item.Tag == null)
                {
                    data = new DesktopListViewItemData(item);
                    item.Tag = data;
                }
                else
                    data = (DesktopListViewItemData)item.Tag;
                if (!_desktopData.Contains(data))
                {
                    _desktopData.Add(data);
                }

                return data;
            }

            private DesktopListViewItemData InsertDesktopData(int index, ListViewItem item)
            {
                DesktopListViewItemData data;
                if (item.Tag == null)
                {
                    data = new DesktopListViewItemData(item);
                    item.Tag = data;
                }
                else
                    data = (DesktopListViewItemData)item.Tag;
                if (!_desktopData.Contains(data))
                {
                    // Inserted at the same index as the base item to keep positions aligned.
                    _desktopData.Insert(index, data);
                }

                return data;
            }

            public override ListViewItem Add(ListViewItem value)
            {
                // Other Tag types are rejected before anything is added.
                if((value != null) && (value.Tag != null) && !(value.Tag is DesktopListViewItemData))
                {
                    throw new NotSupportedException("Tag for ListViewItem needs to be a DesktopListViewItemData");
                }

                ListViewItem output = base.Add(value);
                DoItemAddedEvent(AddDesktopData(output), output);
                return output;
            }

            public DesktopListViewItemData Add(ListViewItem value, bool isStacked, int rotation)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if ((value.Tag != null) && !(value.Tag is DesktopListViewItemData))
                {
                    throw new NotSupportedException("Tag for ListViewItem needs to be a DesktopListViewItemData");
                }

                ListViewItem output = base.Add(value);
                DesktopListViewItemData desktopData = AddDesktopData(output);
                // The flags are set before ItemAdded fires so that handlers see them.
                desktopData.IsStacked = isStacked;
                desktopData.Rotation = rotation;
                DoItemAddedEvent(desktopData, output);
                return desktopData;
            }

            public override ListViewItem Add(string key, string text, int imageIndex)
            {
                ListViewItem output = base.Add(key, text, imageIndex);
                DoItemAddedEvent(AddDesktopData(output), output);
                return output;
            }

            public override ListViewItem Add(string key, string text, string imageKey)
            {
                ListViewItem output = base.Add(key, text, imageKey);
                DoItemAddedEvent(AddDesktopData(output), output);

                return output;
            }

            public override ListViewItem Add(string text)
            {
                ListViewItem output =  base.Add(text);
                DoItemAddedEvent(AddDesktopData(output), output);
                return output;
            }

            public override ListViewItem Add(string text, int imageIndex)
            {
                ListViewItem output = base.Add(text, imageIndex);
                DoItemAddedEvent(AddDesktopData(output), output);
                return output;
            }

            public override ListViewItem Add(string text, string imageKey)
            {
                ListViewItem output = base.Add(text, imageKey);
                DoItemAddedEvent(AddDesktopData(output), output);
                return output;
            }

            public new void AddRange(ListViewItem[] items)
            {
                for(int i=0;i< items.Length; i++)
                {
                    if ((items[i].Tag != null) && !(items[i].Tag is DesktopListViewItemData))
                    {
                        throw new NotSupportedException("Tag for ListViewItem needs to be a DesktopListViewItemData");
                    }

                    // Each item gets its record appended before base.AddRange so the data list
                    // keeps the same order; this method raises no ItemAdded event itself.
                    items[i].Tag = AddDesktopData(items[i]);
                }

                base.AddRange(items);
            }

            public DesktopListViewItemData Insert(int index, string key, string text, string imageKey, bool isStacked, int rotation)
            {
                ListViewItem output = base.Insert(index, key, text, imageKey);
                DesktopListViewItemData desktopData = InsertDesktopData(index, output);
                desktopData.IsStacked = isStacked;
                desktopData.Rotation = rotation;
                DoItemAddedEvent(desktopData, output);
                return desktopData;
            }

            public new DesktopListViewItemData Insert(int index, ListViewItem value)
            {
                ListViewItem output = base.Insert(index, value);
                DesktopListViewItemData desktopData = InsertDesktopData(index, value);
                DoItemAddedEvent(desktopData, output);
                return desktopData;
            }

            public override void Clear()
            {
                // Both lists are emptied; no ItemRemoved events are raised.
                base.Clear();
                _desktopData.Clear();
            }

            public override void Remove(ListViewItem item)
            {
                // The index is taken before removal, because IndexOf gives -1 afterwards; an item
                // not in the list is ignored.
                int index = IndexOf(item);
                if (index == -1)
                    return;
                
                base.Remove(item);

                DesktopListViewItemData data = _desktopData[index];
                _desktopData.RemoveAt(index);
                DoItemRemovedEvent(data, item);
            }

            public override void RemoveAt(int index)
            {
                // The item and its data are captured before removal so the event can still pass
                // them.
                ListViewItem item = this[index].Item;
                DesktopListViewItemData data = _desktopData[index];

                base.RemoveAt(index);
                _desktopData.RemoveAt(index);

                DoItemRemovedEvent(data, item);
            }

            public override void RemoveByKey(string key)
            {
                // An unknown key throws here through the key indexer.
                ListViewItem item = this[key].Item;
                int index = IndexOfKey(key);
                DesktopListViewItemData data = _desktopData[index];
                base.RemoveByKey(key);
                _desktopData.RemoveAt(index);

                DoItemRemovedEvent(data, item);
            }
        }
    }
}
