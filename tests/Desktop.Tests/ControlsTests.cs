using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using com.Quabenor.Common.Controls;
using com.Quabenor.Common.Controls.DataControls;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Controls.UI.DesktopImageContainer;
using com.Quabenor.Common.Controls.UI.PageViewer;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Controls.UI.StrokeRendering;
using com.Quabenor.Common.Controls.UI.StrokeRendering.Highlighting;
using com.Quabenor.Desktop.API.Notebooks;
using Xunit;

namespace Desktop.Tests
{
    public class ControlsTests
    {
        private class TestHighlight : PointHighlightArea
        {
            public TestHighlight(int? start, int? end, int zOrder = 1000, float width = 10f) : base(start, end)
            {
                BuildID("1");
                HighlightPen = new Pen(Color.Red, width);
                ZOrder = zOrder;
            }

            public override string GetBaseHighlightID()
            {
                return "TEST";
            }
        }

        // Page units are 677 a inch; a 170x220 control shows the 8.5x11 inch page at 20 pixels a inch.
        private static Point In(float x, float y)
        {
            return new Point((int)(x * 677f), (int)(y * 677f));
        }

        private static GraphicsPath TwoStrokes()
        {
            var strokes = new List<IStroke>
            {
                new Stroke { Points = new[] { In(3, 5.5f), In(4, 5.5f), In(5, 5.5f) } },
                new Stroke { Points = new[] { In(3, 7), In(4, 7), In(5, 7) } }
            };
            return new SimpleStrokeRenderer().CreateStrokeGraphicsPathFromStrokeData(strokes);
        }

        private static Bitmap Render(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        // The colour nearest to (x, y) within 2 pixels that isn't white, or white.
        private static Color Ink(Bitmap b, int x, int y)
        {
            for (int dy = -2; dy <= 2; dy++)
                for (int dx = -2; dx <= 2; dx++)
                {
                    var c = b.GetPixel(x + dx, y + dy);
                    if (c.R + c.G + c.B < 600)
                        return c;
                }
            return Color.White;
        }

        [Fact]
        public void PageViewControlDrawsStrokesZoomsRotatesAndHighlights()
        {
            using (var viewer = new PageViewControl { Size = new Size(170, 220), DefaultStrokePen = new Pen(Color.Black, 10f) })
            {
                viewer.Strokes = TwoStrokes();
                using (var b = Render(viewer))
                {
                    Assert.True(Ink(b, 80, 110).R < 100);
                    Assert.True(Ink(b, 80, 140).R < 100);
                    Assert.Equal(Color.White.ToArgb(), Ink(b, 40, 110).ToArgb());
                }

                int start, end;
                GraphicsPathHelper.StrokeNumberToPointNumber(viewer.Strokes, 1, out start, out end);
                viewer.AddHighlight(new TestHighlight(start, end));
                using (var b = Render(viewer))
                {
                    Assert.True(Ink(b, 80, 110).R < 100);
                    var c = Ink(b, 80, 140);
                    Assert.True(c.R > 200 && c.G < 100);
                }
                viewer.ClearHighlights();

                viewer.FitToPageZoomLevel = 200;
                using (var b = Render(viewer))
                    Assert.True(Ink(b, 40, 110).R < 100);

                viewer.FitToPageZoomLevel = 400;
                using (var b = Render(viewer))
                    Assert.True(Ink(b, 40, 110).R < 100);

                viewer.FitToPageZoomLevel = 100;
                viewer.Rotation = 90;
                using (var b = Render(viewer))
                {
                    Assert.True(Ink(b, 85, 105).R < 100);
                    Assert.Equal(Color.White.ToArgb(), Ink(b, 70, 110).ToArgb());
                }
            }
        }

        [Fact]
        public void GraphicsPathHelperConvertsBetweenPointsAndStrokes()
        {
            var path = new GraphicsPath();
            foreach (int n in new[] { 3, 2, 4 })
            {
                path.StartFigure();
                var points = new PointF[n];
                for (int i = 0; i < n; i++)
                    points[i] = new PointF(i * 10, path.PointCount);
                path.AddLines(points);
            }

            int start, end, stroke, count;
            GraphicsPathHelper.StrokeNumberToPointNumber(path, 1, out start, out end);
            Assert.Equal(new[] { 3, 4 }, new[] { start, end });
            GraphicsPathHelper.PointNumberToStrokeNumber(path, 4, out stroke);
            Assert.Equal(1, stroke);
            GraphicsPathHelper.PointNumberToStrokeNumber(path, 5, out stroke);
            Assert.Equal(2, stroke);
            GraphicsPathHelper.GetPointsForStrokeNumber(path, 2, out count);
            Assert.Equal(4, count);

            GraphicsPath left;
            GraphicsPathHelper.GraphicsPathLeft(path, out left, 5);
            using (var gpi = new GraphicsPathIterator(left))
                Assert.Equal(2, gpi.SubpathCount);
            Assert.Equal(5, left.PointCount);
        }

        [Fact]
        public void StrokeDrawerDrawsHighlightsUnderAndOverTheStrokes()
        {
            var path = new GraphicsPath();
            path.StartFigure();
            path.AddLines(new[] { new PointF(10, 20), new PointF(50, 20), new PointF(90, 20) });
            path.StartFigure();
            path.AddLines(new[] { new PointF(10, 60), new PointF(50, 60), new PointF(90, 60) });
            var highlights = new Dictionary<string, PointHighlightArea>
            {
                { "under", new TestHighlight(0, 2, 500, 12f) },
                { "over", new TestHighlight(3, 5, 1600, 12f) }
            };
            using (var b = new Bitmap(100, 80))
            {
                using (var g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    StrokeDrawer.DrawStrokes(g, new Pen(Color.Black, 2f), path, 0, null, 1f, highlights, false, false);
                }
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(50, 20).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), b.GetPixel(50, 24).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), b.GetPixel(50, 60).ToArgb());
            }
        }

        [Fact]
        public void StrokeHighlighterTracksHighlightsStartingAndEndingAtPoints()
        {
            var a = new TestHighlight(10, 20, 1000);
            var c = new TestHighlight(15, 30, 1100);
            var actions = new SortedDictionary<int, PointHighlightArea> { { a.ZOrder, a }, { c.ZOrder, c } };
            var active = new SortedDictionary<int, PointHighlightArea>();
            StrokeHighlighter.SetHighlightingForPoint(10, actions, active);
            StrokeHighlighter.SetHighlightingForPoint(15, actions, active);
            Assert.Equal(new PointHighlightArea[] { a, c }, active.Values);
            StrokeHighlighter.SetHighlightingForPoint(20, actions, active);
            Assert.Equal(new PointHighlightArea[] { c }, active.Values);

            int? next;
            SortedDictionary<int, PointHighlightArea> toApply;
            var source = new Dictionary<string, PointHighlightArea> { { "a", a }, { "c", c } };
            Assert.True(StrokeHighlighter.GetNextHighlights(12, 18, out next, out toApply, source));
            Assert.Equal(2, toApply.Count);
            Assert.False(StrokeHighlighter.GetNextHighlights(31, 40, out next, out toApply, source));
            Assert.Null(next);
            Assert.Empty(toApply);
        }

        private class TestListView : DesktopListView
        {
            public void Draw(DrawListViewItemEventArgs e)
            {
                OnDrawItem(e);
            }
        }

        private static Bitmap Solid(Color color)
        {
            var b = new Bitmap(40, 50);
            using (var g = Graphics.FromImage(b))
                g.Clear(color);
            return b;
        }

        [Fact]
        public void DesktopListViewShowsThumbnailsInGroupsWithSelection()
        {
            var list = new TestListView { Size = new Size(300, 200), ImageSize = 50, EmptyStackImageKey = "empty" };
            list.ImageContainerList = new DesktopImageList { { "1", Solid(Color.Red) }, { "2", Solid(Color.Green) }, { "empty", Solid(Color.Blue) } };
            var first = new ListViewGroup("a", "First");
            var later = new ListViewGroup("b", "Later");
            list.Groups.AddRange(new[] { first, later });
            Func<string, string, ListViewGroup, int, bool, DesktopListView.DesktopListViewItemData> add = (text, key, group, page, stacked) =>
            {
                var item = new ListViewItem(text, key, group);
                item.Tag = new DesktopListView.DesktopListViewItemData(item) { PageNumber = page, IsStacked = stacked };
                list.Items.Add(item);
                return (DesktopListView.DesktopListViewItemData)item.Tag;
            };
            var stack = add("3..5", "", later, 3, true);
            var two = add("2", "2", first, 2, false);
            var one = add("1", "1", first, 1, false);

            list.ListViewItemSorter = new DesktopListView.PageSorter();
            list.Sort();
            Assert.Equal(new[] { "1", "2", "3..5" }, new[] { ((ListView)list).Items[0].Text, ((ListView)list).Items[1].Text, ((ListView)list).Items[2].Text });
            Assert.Equal(5, stack.GetLastStackedPage());

            stack.Item.Selected = true;
            Assert.False(stack.Item.Selected);
            one.Item.Selected = true;
            Assert.Equal(one.Item, list.SelectedItems[0]);

            using (var b = new Bitmap(200, 100))
            {
                using (var g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    list.Draw(new DrawListViewItemEventArgs(g, one.Item, new Rectangle(0, 0, 100, 100), 0, ListViewItemStates.Selected));
                    list.Draw(new DrawListViewItemEventArgs(g, stack.Item, new Rectangle(100, 0, 100, 100), 2, 0));
                }
                Assert.Equal(Color.Red.ToArgb(), b.GetPixel(50, 50).ToArgb());
                var glow = b.GetPixel(28, 50);
                Assert.True(glow.B > glow.R);
                Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(150, 50).ToArgb());
            }
        }

        private class TestStatusWindow : EnhancedStatusWindow
        {
            public void ClickAt(int x)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, 10, 0));
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 250 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        [Fact]
        public void StatusWindowShowsMessagesWithProgressAndStepsThroughThem()
        {
            using (var handler = new MultiStatusHandler())
            using (var status = new TestStatusWindow { Size = new Size(300, 30), AllowProgressBar = true })
            {
                status.CreateControl();
                handler.OnStatusMessageChanged += (reason, group, text, action, count, value, max, current) =>
                {
                    if (current)
                        status.TransitionToText(text, EnhancedStatusWindow.TransitionEffect.None, value, max);
                    status.NextPreviousEnabled = count > 1;
                };
                handler.OnStatusMessageRotated += (group, text, action, count, value, max) => status.TransitionToText(text, EnhancedStatusWindow.TransitionEffect.DownNext, value, max);
                status.NextButtonClick += (s, e) => handler.ShowNextMessage();
                status.PreviousButtonClick += (s, e) => handler.ShowPreviousMessage();

                handler.AddMessage("copy", "Transferring", 5, 10);
                handler.AddMessage("search", "Searching");
                using (var b = Render(status))
                {
                    Assert.Equal(Color.FromArgb(120, 108, 255).ToArgb(), b.GetPixel(60, 23).ToArgb());
                    Assert.Equal(Color.FromArgb(211, 238, 255).ToArgb(), b.GetPixel(200, 23).ToArgb());
                    Assert.True(Ink(b, 150, 12).R < 150);
                }

                status.ClickAt(290);
                WaitFor(() => status.MessageText == "Searching" && status.ProgressMax == null);
                status.ClickAt(5);
                WaitFor(() => status.MessageText == "Transferring" && status.ProgressValue == 5);
            }
        }

        [Fact]
        public void StatusMessagesUpdateByGroupExpireAfterTheirShowingsAndEmpty()
        {
            using (var handler = new MultiStatusHandler())
            {
                var shown = new List<string>();
                int empty = 0;
                handler.OnStatusMessageRotated += (group, text, action, count, value, max) => shown.Add(text);
                handler.OnStatusMessageEmpty += () => empty++;

                handler.AddMessage("copy", "Copying", 1, 4);
                handler.AddMessage("saved", "Saved", 1);
                handler.AddMessage("copy", "Copying", 2, 4);
                Assert.Equal(2, handler.MessageCount());
                handler.ShowNextMessage();
                handler.ShowNextMessage();
                Assert.Equal(new[] { "Saved", "Copying" }, shown);
                Assert.Equal(1, handler.MessageCount());

                handler.AddMessage("search", "Searching");
                handler.ClearMessage("copy");
                Assert.Equal("Searching", handler.GetCurrentMessage().MessageText);
                handler.ClearMessage("search");
                Assert.Equal(1, empty);
                Assert.Null(handler.GetCurrentMessage());
            }
        }

        [Fact]
        public void MultiColumnCellsShowTextAndProgress()
        {
            var grid = new DataGridView { Size = new Size(300, 120), RowHeadersVisible = false, ColumnHeadersVisible = false, AllowUserToAddRows = false };
            var column = new DataGridViewMultiColumn { Name = "status", Width = 200 };
            grid.Columns.Add(column);
            grid.Rows.Add(2);
            grid.CellFormatting += (s, e) =>
            {
                var cell = (DataGridViewMultiCell)grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                var data = new DataGridViewMultiCell.ValueData();
                if (e.RowIndex == 0)
                {
                    data.View = DataGridViewMultiCell.ViewType.Text;
                    data.TextValues.Text = "Installed";
                }
                else
                {
                    data.View = DataGridViewMultiCell.ViewType.ProgressBar;
                    data.ProgressBarValues.BytesCurrent = 50;
                    data.ProgressBarValues.BytesTotal = 100;
                }
                cell.CurrentValue = data;
                e.Value = data;
                e.FormattingApplied = true;
            };
            using (var b = Render(grid))
            {
                var row0 = grid.GetCellDisplayRectangle(0, 0, false);
                var row1 = grid.GetCellDisplayRectangle(0, 1, false);
                Assert.True(Ink(b, row0.X + 20, row0.Y + row0.Height / 2).R < 150);
                var done = b.GetPixel(row1.X + 40, row1.Y + row1.Height / 2);
                var free = b.GetPixel(row1.X + 160, row1.Y + row1.Height / 2);
                Assert.True(done.G > 150 && done.R < 150);
                Assert.True(free.R > 150 && Math.Abs(free.R - free.G) < 20);
            }
            Assert.Equal(DataGridViewMultiCell.ViewType.ProgressBar, ((DataGridViewMultiCell)grid.Rows[1].Cells[0]).CurrentViewType);
        }

        [Fact]
        public void VistaButtonsPaintLeaveTheirDialogToItsHandlersAndCheckLikeTabs()
        {
            using (var form = new Form())
            {
                var ok = new VistaGlowButton { Size = new Size(80, 30), BackgroundColor = Color.Navy, DialogResult = DialogResult.OK };
                var library = new VistaCheckedButton { IsChecked = true };
                var online = new VistaCheckedButton();
                library.CheckedEffect.AllowUncheckOnClick = false;
                form.Controls.AddRange(new Control[] { ok, library, online });
                form.Show();

                using (var b = Render(ok))
                    Assert.Equal(Color.Navy.ToArgb(), b.GetPixel(40, 25).ToArgb());
                ok.PerformClick();
                Assert.Equal(DialogResult.None, form.DialogResult); // its DialogResult closes nothing: the form's Click handlers decide

                online.PerformClick();
                Assert.True(online.IsChecked);
                Assert.False(library.IsChecked);
                library.PerformClick();
                library.PerformClick();
                Assert.True(library.IsChecked);
                Assert.False(online.IsChecked);
            }
        }

        private class TestSearchBox : TextBoxWithButton
        {
            public void ClickAt(int x, int y)
            {
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        [Fact]
        public void SearchBoxShowsGhostTextUntilTypedAndRaisesItsImageClick()
        {
            using (var box = new TestSearchBox { Size = new Size(150, 24), ButtonImage = Solid(Color.Red), GhostText = "Search all" })
            {
                Assert.Equal("", box.Text);
                Assert.Equal("Search all", box.TextBox.Text);
                box.Text = "ink";
                Assert.Equal("ink", box.Text);
                box.Text = "";
                Assert.Equal("Search all", box.TextBox.Text);

                int clicks = 0;
                box.ImageMouseClick += (s, e) => clicks++;
                box.ClickAt(130, 12);
                box.ClickAt(20, 12);
                box.ImageButtonEnabled = false;
                box.ClickAt(130, 12);
                Assert.Equal(1, clicks);
            }
        }
    }
}
