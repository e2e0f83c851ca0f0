using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls
{
    /// <summary>
    /// The page viewer's navigation bar: notebook name and icon, first/previous/next/last, a page number box,
    /// single page / thumbnails buttons and the zoom slider.
    /// </summary>
    public class DesktopNavigationBar : UserControl
    {
        public delegate void PageEnteredEvent(int pageNumber);

        public event EventHandler ZoomChanged;
        public event PageEnteredEvent PageEntered;

        public Button btnFirst = new Button { Text = "|<", Width = 30, Dock = DockStyle.Left };
        public Button btnPrev = new Button { Text = "<", Width = 30, Dock = DockStyle.Left };
        public Button btnNext = new Button { Text = ">", Width = 30, Dock = DockStyle.Left };
        public Button btnLast = new Button { Text = ">|", Width = 30, Dock = DockStyle.Left };
        public Button btnSinglePage = new Button { Text = "Page", Width = 45, Dock = DockStyle.Right, Visible = false };
        public Button btnNotebookThumb = new Button { Text = "Thumbs", Width = 55, Dock = DockStyle.Right };
        public TrackBar trackBar1 = new TrackBar { Width = 120, Dock = DockStyle.Right, TickStyle = TickStyle.None, AutoSize = false, Height = 30 };
        private readonly PictureBox _picNotebook = new PictureBox { Width = 30, Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Label _lblNotebook = new Label { Width = 150, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft };
        private readonly TextBox _txtPage = new TextBox { Width = 40, Dock = DockStyle.Left };
        private readonly Label _lblPages = new Label { Width = 50, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Button _btnZoomOut = new Button { Text = "-", Width = 25, Dock = DockStyle.Right };
        private readonly Button _btnZoomIn = new Button { Text = "+", Width = 25, Dock = DockStyle.Right };
        private int _currentPage = -1;
        private int _maximumPages;

        public DesktopNavigationBar()
        {
            Height = 32;
            Controls.AddRange(new Control[] { _btnZoomIn, trackBar1, _btnZoomOut, btnNotebookThumb, btnSinglePage, _lblPages, _txtPage, btnLast, btnNext, btnPrev, btnFirst, _lblNotebook, _picNotebook });
            trackBar1.ValueChanged += (sender, e) => { if (ZoomChanged != null) ZoomChanged(this, e); };
            _btnZoomIn.Click += zoomInBtn_Click;
            _btnZoomOut.Click += zoomOutBtn_Click;
            _txtPage.KeyDown += (sender, e) =>
            {
                int page;
                if (e.KeyCode == Keys.Enter && int.TryParse(_txtPage.Text, out page) && PageEntered != null)
                {
                    PageEntered(page);
                }
            };
        }

        public int ZoomAmount
        {
            get { return trackBar1.Value; }
            set { trackBar1.Value = Math.Max(trackBar1.Minimum, Math.Min(trackBar1.Maximum, value)); }
        }

        public int MinimumZoom
        {
            get { return trackBar1.Minimum; }
            set { trackBar1.Minimum = value; SetZoomStep(); }
        }

        public int MaximumZoom
        {
            get { return trackBar1.Maximum; }
            set { trackBar1.Maximum = value; SetZoomStep(); }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; _txtPage.Text = value < 0 ? string.Empty : value.ToString(); }
        }

        public int MaximumPages
        {
            get { return _maximumPages; }
            set { _maximumPages = value; _lblPages.Text = "/ " + value; }
        }

        public Image NotebookIcon
        {
            get { return _picNotebook.Image; }
            set { _picNotebook.Image = value; }
        }

        public string NotebookName
        {
            get { return _lblNotebook.Text; }
            set { _lblNotebook.Text = value; }
        }

        private void SetZoomStep()
        {
            trackBar1.SmallChange = trackBar1.LargeChange = Math.Max(1, (trackBar1.Maximum - trackBar1.Minimum) / 6);
        }

        public void zoomInBtn_Click(object sender, EventArgs e)
        {
            ZoomAmount += trackBar1.SmallChange;
        }

        public void zoomOutBtn_Click(object sender, EventArgs e)
        {
            ZoomAmount -= trackBar1.SmallChange;
        }

        /// <summary>
        /// The bar of the thumbnails view: it offers the single page view instead of the thumbnails.
        /// </summary>
        public void SetThumbnailView()
        {
            btnSinglePage.Visible = true;
            btnNotebookThumb.Visible = false;
        }
    }
}
