/*
 * Shows one notebook page, with its background image, its ink strokes and highlights layered on
 * it, and turns clicks on the page into lists of the strokes that were hit. Setting
 * CurrentPageItem drives everything: it loads the background, builds the stroke path, adds paper
 * replay highlights from the page's media items, clears stale search results and raises
 * PageChanged. Hit testing walks the shared stroke path subpath by subpath. The hits it finds feed
 * the StrokeClicked and HighlightClicked events and the IsActiveInk check. Search results are
 * turned from stroke ranges into point ranges and added as highlights on the same stroke path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using com.Quabenor.Common.Controls;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Controls.UI.PageViewer;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Controls.UI.StrokeRendering;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Utilities.FileSystem;
using static com.Quabenor.Desktop.Views.Highlights.Highlights;

namespace com.Quabenor.Desktop.CustomControls
{
    public class DesktopPageViewer : PageViewControl
    {
        #region Declarations

        /// <summary>
        /// Null means no page is shown; the CurrentPageItem setter keeps Strokes, Image and
        /// highlights in step with this field.
        /// </summary>
        protected PageModel _currentPageItem;
        /// <summary>
        /// Created on first use in the CurrentPageItem setter when nothing has been assigned, then
        /// reused for later pages.
        /// </summary>
        protected IStrokeRenderer StrokeRenderer;
        /// <summary>
        /// Keys are expected to be "0" through Count-1, because AddSearchHighlights looks each
        /// result up by its loop index.
        /// </summary>
        protected Dictionary<String, StrokeHighlightArea> _searchResults;

        #endregion

        #region Events

        /// <summary>
        /// Receives every hit near the click, plus the click point in the control's internal page
        /// coordinates.
        /// </summary>
        public delegate void StrokeClickedEvent(List<HitStroke> strokes, PointF internalCoordinates);

        public event StrokeClickedEvent StrokeClicked;

        /// <summary>
        /// Raised after StrokeClicked, with only those hits that carry at least one highlight.
        /// </summary>
        public event StrokeClickedEvent HighlightClicked;

        /// <summary>
        /// oldPage is null for the first page shown, and newPage is null when the page is cleared.
        /// </summary>
        public delegate void CurrentPageChangedEvent(PageModel newPage, PageModel oldPage);

        public event CurrentPageChangedEvent PageChanged;

        #endregion

        #region Properties

        public System.Drawing.Pen StrokePen
        {
            get { return _strokePen; }

            // Invalidate forces a repaint so the ink is redrawn with the new pen at once.
            set
            {
                _strokePen = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Renders the current page into a new bitmap, or returns null when no page is set; the
        /// caller owns the returned bitmap.
        /// </summary>
        public Bitmap GetCurrentPageImage(Boolean withBackground)
        {
            if (_currentPageItem == null)
            {
                return null;
            }

            Bitmap fullSize;
            // The bitmap is the page size divided by 7.0520835, and the ink is later scaled by
            // 0.141802073, which is the reciprocal of that number, so strokes and background line
            // up.
            fullSize = new Bitmap((Int32)(_currentPageItem.PageSize.Width / 7.0520835f),
                                  (Int32)(_currentPageItem.PageSize.Height / 7.0520835f));


            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(fullSize))
            {
                Cursor = Cursors.WaitCursor;

                // Draw the background
                if (withBackground)
                {
                    DrawBackground(graphics,
                                   (Int32)(_currentPageItem.PageSize.Width / 7.0520835f),
                                   (Int32)(_currentPageItem.PageSize.Height / 7.0520835f));
                }
                else
                {
                    // just fill in the defaults
                    graphics.FillRectangle(Brushes.White, 0, 0, fullSize.Width, fullSize.Height);
                }

                // We need to scale the ink down to the size of the image.

                using (GraphicsPath workingGraphicsPath = (GraphicsPath) _workingStrokeGraphicsPath.Clone())
                {
                    using (Matrix scale = new Matrix())
                    {
                        scale.Scale(0.141802073f, 0.141802073f);
                        workingGraphicsPath.Transform(scale);
                    }

                    StrokeDrawer.DrawStrokes(graphics, _strokePen, workingGraphicsPath,
                                             _firstStroke,
                                             _lastStroke, 1.0f,
                                             null,
                                             false, true);
                }

                Cursor = Cursors.Default;
            }

            return fullSize;
        }

        protected void DoPageChanged(PageModel newPage, PageModel oldPage)
        {
            if (PageChanged == null) return;
            PageChanged(newPage, oldPage);
        }

        /// <summary>
        /// Hit testing needs ScaleFromEvmetixToWin for its search radius and is skipped when nobody
        /// listens, since it walks every stroke.
        /// </summary>
        protected void DoStrokeClicked(PointF internalCoords)
        {
            if (ScaleFromEvmetixToWin == null) return;

            if (StrokeClicked == null && HighlightClicked == null) return;

            List<HitStroke> strokes = GetHitStrokes(internalCoords);

            // An empty hit list raises neither event.
            if (strokes.Count == 0) return;

            if (StrokeClicked != null)
            {
                StrokeClicked(strokes, internalCoords);
            }

            DoHighlightClicked(strokes, internalCoords);
        }

        /// <summary>
        /// Returns one HitStroke for every segment between consecutive points whose padded bounding
        /// box holds the point. A single stroke can therefore add several entries, and a subpath
        /// with only one point never adds any.
        /// </summary>
        private List<HitStroke> GetHitStrokes(PointF internalCoords)
        {
            List<HitStroke> hitStrokes = new List<HitStroke>();

            using (GraphicsPath graphicsPath = new GraphicsPath())
            using (GraphicsPathIterator it = new GraphicsPathIterator(_workingStrokeGraphicsPath))
            {
                if (ScaleFromEvmetixToWin == null) return hitStrokes;

                // brute force.
                Int32 currentStroke = -1;
                Point point = new Point((Int32) internalCoords.X, (Int32) internalCoords.Y);
                Rectangle inkBound = new Rectangle();
                // Running count of points in earlier subpaths, so TotalPointNumber indexes the
                // whole path; if the first stroke has 12 points, point 3 of the second stroke gets
                // TotalPointNumber 15.
                Int32 baseTotalPointID = 0;

                while (it.NextSubpath(graphicsPath, out bool _) > 0)
                {
                    currentStroke++;
                    var boundBox = graphicsPath.GetBounds();
                    // A quick 30-unit padding around the whole stroke rules out distant strokes
                    // before the per-segment test runs.
                    boundBox.Inflate(30, 30);

                    if (boundBox.Contains(point))
                    {
                        // find the smallest boundary rectangle between points in the bounding box.
                        // this should speed things up tremendously, but we'll have to see how
                        // many false positives we get since we're searching a fairly large radius
                        // around each point.
                        using (GraphicsPathIterator pathIt = new GraphicsPathIterator(graphicsPath))
                        {
                            Byte[] points = new Byte[graphicsPath.PointCount];
                            PointF[] pointF = new PointF[graphicsPath.PointCount];
                            pathIt.Enumerate(ref pointF, ref points);

                            for (var i = 0; i < graphicsPath.PointCount - 1; i++)
                            {
                                // The segment padding grows with ScaleFromEvmetixToWin; with a
                                // scale of 2, each segment's box is padded by 60 on every side.
                                int radius = (int) (30*ScaleFromEvmetixToWin);
                                inkBound.X = Math.Min((Int32) (pointF[i].X - radius), (Int32)(pointF[i + 1].X - radius));
                                inkBound.Width = Math.Max((Int32)(pointF[i].X + radius), (Int32)(pointF[i + 1].X + radius)) - inkBound.X;
                                inkBound.Y = Math.Min((Int32)(pointF[i].Y - radius), (Int32)(pointF[i + 1].Y - radius));
                                inkBound.Height = Math.Max((Int32)(pointF[i].Y + radius), (Int32)(pointF[i + 1].Y + radius)) - inkBound.Y;

                                if (inkBound.Contains(point))
                                {
                                    HitStroke hit = new HitStroke
                                    {
                                        PointNumber = i,
                                        TotalPointNumber = baseTotalPointID + i,
                                        StrokeNumber = currentStroke,
                                        HighlightsForHit = GetHighlightsForPoint(baseTotalPointID + i)
                                    };
                                    // we got a hit, log it and move on to the next one
                                    hitStrokes.Add(hit);
                                }
                            }
                        }
                    }

                    // Added for every subpath, hit or not, so the totals stay aligned with point
                    // indices in the full path.
                    baseTotalPointID += graphicsPath.PointCount;

                    // The GraphicsPathIterator erases the graphics path, so we need to save off all the previous
                    // subpath information.
                    graphicsPath.Reset();
                }
            }

            return hitStrokes;
        }

        #endregion

        #region Overloaded Callbacks

        /// <summary>
        /// The base handling runs first, then the click is hit tested against the ink.
        /// </summary>
        protected override void DoPageClicked(PointF internalCoords)
        {
            base.DoPageClicked(internalCoords);
            
            DoStrokeClicked(internalCoords);
        }

        /// <summary>
        /// True only when the point hits ink that has at least one highlight whose ID starts with
        /// "PR".
        /// </summary>
        public override Boolean IsActiveInk(PointF pt)
        {
            //  iterate over each of the hits and see if any of the associated highlights
            // are paper replay highlights.

            List<HitStroke> strokes = GetHitStrokes(pt);

            if (strokes.Count == 0) return false;

            return strokes.SelectMany(s => s.HighlightsForHit).Any(p => p.HighlightID.StartsWith("PR"));
        }

        #endregion

        #region MediaItems

        /// <summary>
        /// Re-reads the current page's media items and adds any highlights not already present.
        /// </summary>
        public void RefreshMediaItems()
        {
            HandleMediaItems();
        }

        private void HandleMediaItems()
        {
            // A page without media items leaves the existing highlights unchanged.
            if (_currentPageItem.MediaItems == null || _currentPageItem.MediaItems.Count < 1)
            {
                return;
            }

            Dictionary<String, PointHighlightArea> areas = new Dictionary<string, PointHighlightArea>();

            // It would be really nice if this could handle different categories of data.  But we'll only support
            // PRN files for now.

            foreach (MediaItem mediaItem in _currentPageItem.MediaItems)
            {
                // Only media items of the paper replay type produce highlights; other media types
                // are ignored.
                if (mediaItem.MediaType == PaperReplayPlugin.UniqueIdentifier)
                {
                    // create all the highlights.  The generator won't create things that don't exist.  The 
                    // highlight id is the recording id.
                    PaperReplayInactiveHighlight highlight = new PaperReplayInactiveHighlight(mediaItem.MediaID.ToString(), null, null);
                    PaperReplayInactiveAnnotationHighlight annotationHighlight = new PaperReplayInactiveAnnotationHighlight(mediaItem.MediaID.ToString(), null, null);

                    // The plugin fills areas with highlights for this recording, using the current
                    // Strokes, so Strokes must already be set.
                    PaperReplayPlugin.GetHighlightingForRecordings(areas, _currentPageItem, Strokes, mediaItem.MediaID, highlight, annotationHighlight);
                }
            }

            foreach (KeyValuePair<String, PointHighlightArea> item in areas)
            {
                // Skipping IDs that are already present lets this run again without adding
                // duplicate highlights.
                if (!HasHighlight(item.Value.HighlightID))
                {
                    AddHighlight(item.Value);
                }
            }
        }
        #endregion
        /// <summary>
        /// Updates the background image for the current page
        /// </summary>
        private void ChangeBackgroundForCurrentPageItem()
        { 
            String backgroundImagePath = _currentPageItem.BackgroundImageName;

            // BackgroundImageName is a name relative to the templates folder.
            backgroundImagePath = System.IO.Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Templates),
                                                         backgroundImagePath);

            Bitmap backgroundImage = null;

            if (System.IO.File.Exists(backgroundImagePath))
            {
                try
                {
                    backgroundImage = (Bitmap) Image.FromFile(backgroundImagePath);
                }
                catch (Exception ex)
                {
                    // A load failure is logged here, and the null check below logs again when it
                    // falls back to the default image.
                    Logger.LogError(ex);
                    Logger.LogCategory(
                        String.Format("Unable to load background for page {0}, in Notebook {1}, using default",
                        _currentPageItem.ID, _currentPageItem.NotebookID),
                        "PAGEVIEWER");
                }
            }

            // if we didn't create the background image, create a default
            if (backgroundImage == null)
            {
                Logger.LogCategory(
                        String.Format("Unable to load background for page {0}, in Notebook {1}, creating default",
                        _currentPageItem.ID, _currentPageItem.NotebookID),
                        "PAGEVIEWER");

                // The fallback is a 100 by 100 white square with a one-pixel black border.
                backgroundImage = new Bitmap(100, 100, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(backgroundImage))
                {
                    g.FillRectangle(Brushes.White, 0, 0, backgroundImage.Size.Width, backgroundImage.Size.Height);
                    g.DrawRectangle(Pens.Black, 0, 0, backgroundImage.Size.Width - 1, backgroundImage.Size.Height - 1);
                }
            }

            // Image is replaced even when the old page had the same background.
            Image = backgroundImage;
        }

        
        /// <summary>
        /// Manipulates model for curren page
        /// </summary>
        public PageModel CurrentPageItem
        {
            get { return _currentPageItem; }

            set
            {
                // the page hasn't changed
                 if (_currentPageItem == value)
                {
                    return;
                }

                PageModel oldPage = _currentPageItem;
                
                // page has changed, handle appropriate events
                _currentPageItem = value;

                if (_currentPageItem == null) 
                {
                    // Clearing to no page resets every layer before the event, so handlers see an
                    // empty viewer.
                    ClearHighlights();
                    Strokes = null;
                    Image = null;
                    _searchResults = null;
                    OnStrokesChanged();
                    DoPageChanged(null, oldPage);
                    return;
                }

                // handle size of the page we're talking about
                PageSize = _currentPageItem.PageSize.ToSize();

                ChangeBackgroundForCurrentPageItem();

                if (StrokeRenderer == null)
                {
                    StrokeRenderer = new SimpleStrokeRenderer();
                }

                // Old highlights are cleared before the new strokes arrive, since their point
                // numbers belong to the previous page.
                ClearHighlights();

                Strokes = StrokeRenderer.CreateStrokeGraphicsPathFromStrokeData(_currentPageItem.Strokes);

                Rotation = _currentPageItem.Rotation;

                // Media highlights are built only when the renderer produced a stroke path.
                if (Strokes != null)
                {
                    HandleMediaItems();
                }

                // Search results refer to strokes of the previous page, so they are dropped; set
                // SearchResults only after the page.
                _searchResults = null;

                OnStrokesChanged();
                // PageChanged is raised last, after strokes, highlights and background all reflect
                // the new page.
                DoPageChanged(_currentPageItem, oldPage);
            }
        }

        /// <summary>
        /// Gets the Notebook of the current page
        /// </summary>
        public long? CurrentNotebookID
        {
            get { return CurrentPageItem == null ? (long?) null : CurrentPageItem.NotebookID; }
        }

        /// <summary>
        /// Gets the current page of the notebook
        /// </summary>
        public long? CurrentPageID
        {
            get { return CurrentPageItem == null ? (long?) null : CurrentPageItem.ID; }
        }
        #region search
        private void ClearSearchHighlights()
        {
            // Removes every highlight grouped under the SearchResult.SearchID prefix with an
            // underscore, whatever the individual result number.
            ClearHighlightsByType(SearchResult.SearchID + "_");
        }

        /// <summary>
        /// Converts a highlight's start and end point numbers into the numbers of the strokes that
        /// hold those points.
        /// </summary>
        public void GetHighlightTimeInformation(String highlightID, out Int32 startStroke, out Int32 endStroke)
        {
            PointHighlightArea highlight = GetHighlight(highlightID);
            GraphicsPathHelper.PointNumberToStrokeNumber(Strokes, highlight.StartPoint, out startStroke);
            GraphicsPathHelper.PointNumberToStrokeNumber(Strokes, highlight.EndPoint, out endStroke);
        }

        protected void DoHighlightClicked(List<HitStroke> strokes, PointF internalCoordinates)
        {
            if (HighlightClicked == null)
            {
                return;
            }

            // Keeps only the hits that carry at least one highlight; hits with none are dropped.
            List<HitStroke> highlights = new List<HitStroke>();

            foreach (HitStroke hitStroke in strokes)
            {
                if (hitStroke.HighlightsForHit.Count > 0)
                {
                    highlights.Add(hitStroke);
                }
            }

            if (highlights.Count < 1)
                return;

            HighlightClicked(highlights, internalCoordinates);
        }

        public Dictionary<String, StrokeHighlightArea> SearchResults
        {
            get { return _searchResults; }

            // When Strokes is null, the value is only stored and no highlights are drawn.
            set
            {
                _searchResults = value;

                if (Strokes != null)
                {
                    HandleSearchResults();
                }
            }
        }

        /// <summary>
        /// Turns each stroke range into a point range, from the first point of StartStroke to the
        /// last point of EndStroke. For example, strokes 2 to 4 cover the first point of stroke 2
        /// through the last point of stroke 4.
        /// </summary>
        private static void AddSearchHighlights(IDictionary<String, PointHighlightArea> areas,
                                                GraphicsPath strokes,
                                                IDictionary<String, StrokeHighlightArea> searchResults)
        {
            for (var i = 0; i < searchResults.Count; i++)
            {
                // A key missing from the run "0" through Count-1 makes the dictionary indexer
                // throw KeyNotFoundException.
                StrokeHighlightArea result = searchResults[i.ToString()];

                GraphicsPathHelper.StrokeNumberToPointNumber(strokes, result.StartStroke, out var startPoint,
                                                             out var unused);
                GraphicsPathHelper.StrokeNumberToPointNumber(strokes, result.EndStroke, out unused, out var endPoint);

                SearchResult areaResult = new SearchResult(i.ToString(), startPoint, endPoint);

                areas.Add(areaResult.HighlightID, areaResult);
            }
        }

        private void HandleSearchResults()
        {
            // A null or empty result set clears any search highlights and stores null.
            if (_searchResults == null || SearchResults.Count < 1)
            {
                _searchResults = null;
                ClearSearchHighlights();
                return;
            }

            Dictionary<String, PointHighlightArea> areas = new Dictionary<string, PointHighlightArea>();

            // Earlier search highlights are removed first, so results from a previous search do
            // not linger.
            ClearSearchHighlights();

            AddSearchHighlights(areas, Strokes, _searchResults);


            foreach (KeyValuePair<String, PointHighlightArea> item in areas)
            {
                if (!HasHighlight(item.Value.HighlightID))
                {
                    AddHighlight(item.Value);
                }
            }
        }
        #endregion
        #region Nested type: HitStroke

        /// <summary>
        /// One entry per hit segment: StrokeNumber is the subpath index, PointNumber is the
        /// segment's first point within that stroke, and TotalPointNumber is the same point counted
        /// across the whole path.
        /// </summary>
        public class HitStroke
        {
            public Int32 StrokeNumber { get; set; }
            public Int32 PointNumber { get; set; }
            public Int32 TotalPointNumber { get; set; }
            public List<PointHighlightArea> HighlightsForHit { get; set; }
            public Int64 HitRTCTime { get; set; }
        }

        #endregion
    }
}
