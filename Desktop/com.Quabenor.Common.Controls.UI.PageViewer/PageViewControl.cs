using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Controls.UI.StrokeRendering;
using com.Quabenor.Common.Controls.UI.StrokeRendering.Highlighting;

namespace com.Quabenor.Common.Controls.UI.PageViewer
{
    /// <summary>
    /// A Control to display Quabenor device stroke data of a single page. 
    /// It handles zooming and scrolling via the mousewheel to allow for more accurate inspection of the stroke data. 
    /// Paints onto to a clean background to allow custom callbacks to paint other information onto the page.
    /// This component is lazy. Most specifically, it doesnt do heavy drawing work until the control is asked to paint
    /// </summary>
    public class PageViewControl : Control
    {
        private readonly Object _transformLock = new Object();
        private readonly Object _sourceStrokeLock = new Object(); //must lock this before accessing the source strokes
        private Dictionary<string, PointHighlightArea> _masterHighlights = new Dictionary<string, PointHighlightArea>();
        private readonly Object _highlightLock = new Object(); //must lock this before accessing the highlights

        public delegate void CenterPointChangeEvent(int newCenterX, int newCenterY);
        /// <summary>
        /// Fired when the center point changes
        /// </summary>
        public event CenterPointChangeEvent CenterPointChanged;

        #region Scrolling
        private int _totalXScroll, _totalYScroll;
        private VScrollBar _vscroll;
        private HScrollBar _hscroll;

        /// <summary>
        /// If the center of the control is somewhere other then the center of the strokedata, then return the 
        /// negative value. Otherwise, return 0. (CenterX / CenterY == ScaledPageSize.* / 2f)
        /// This does not need a lock because all of this data is actually calculated in a lazy fashion. 
        /// The actual center posotion is calculated in the PaintOnCanvas method, which still may not have been invoked yet, 
        /// meaning that its not safe to use these values because they may be invalid
        /// </summary>
        public int CenterX
        {
            get
            {
                var w = _currentZoom / 100f;
                return (int)((_totalPageDrawArea.Value.Width - ((_scaledPageSize.Width) * w)) / 2f);
            }
        }

        /// <summary>
        /// If the center of the control is somewhere other then the center of the strokedata, then return the 
        /// negative value ofsset. Otherwise, return 0. (CenterX / CenterY == ScaledPageSize.* / 2f)
        /// This does not need a lock because all of this data is actually calculated in a lazy fashion. 
        /// The actual center posotion is calculated in the PaintOnCanvas method, which still may not have been invoked yet, 
        /// meaning that its not safe to use these values because they may be invalid
        /// </summary>
        public int CenterY
        {
            get
            {
                var w = _currentZoom / 100f;
                return (int)((_totalPageDrawArea.Value.Height - ((_scaledPageSize.Height) * w)) / 2f);
            }
        }

        /// <summary>
        /// When zooming, DO NOT update sincle these are used in graphics processing loops (zooming). 
        /// Update _currentZoom and call Invalidate()
        /// </summary>
        public int ScrollX
        {
            get { return _totalXScroll; }
            set
            {
                if (value == _totalXScroll) 
                    return;

                _totalXScroll = value;
                DoScroll();
            }
        }

        /// <summary>
        /// When zooming, DO NOT update sincle these are used in graphics processing loops (zooming). 
        /// Update _currentZoom and call Invalidate()
        /// </summary>
        public int ScrollY
        {
            get { return _totalYScroll; }
            set
            {
                if (value == _totalYScroll) 
                    return;

                _totalYScroll = value;
                DoScroll();
            }
        }

        /// <summary>
        /// Called to reset the transform value to null.
        /// Should be called once, wrapped in a lock.
        /// Should not be called directly
        /// </summary>
        private void DoScroll()
        {
            lock (_transformLock)
            {
                if (_currentTransform != null)
                    _currentTransform.Dispose();
                _currentTransform = null;
            }
            Invalidate();
        }
        #endregion

        /// <summary>
        /// Handles the mouse scroll event
        /// </summary>
        private void HandleMouseScroll(int possibleX, int possibleY)
        {
            _totalXScroll += possibleX;
            _totalYScroll += possibleY;
            DoScroll();
        }

        /// <summary>
        /// Return true if this item can be zoomed on by the user
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public virtual bool IsActiveInk(PointF p)
        {
            return false;
        }

        /// <summary>
        /// Handles click and drag scrolling
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_mouseXOnDown != null && _mouseYOnDown != null && _currentZoom > 100 &&
                e.Button == MouseButtons.Left)
            {
                HandleMouseScroll(e.X - _mouseXOnDown.Value, e.Y - _mouseYOnDown.Value);
                _mouseXOnDown = e.X;
                _mouseYOnDown = e.Y;
            }

            if (IsActiveInk(CalculateWindowsCoordsToAuCoords(new PointF(e.X, e.Y))))
            {
                Cursor = Cursors.Hand;
            }
            else if (IsZoomed())
            {
                Cursor = e.Button == MouseButtons.Left ? _grabHandCursor : _openHandCursor;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Handles click and drag
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _mouseXOnDown = e.X;
            _mouseYOnDown = e.Y;
            if (Cursor != Cursors.Hand && _currentZoom > 100)
                Cursor = _grabHandCursor;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Based on the zoom level and scrollx/scrolly offset, moves the 0/0 point to match
        /// </summary>
        /// <param name="transformMatrix"></param>
        private void CalculateCenter(Matrix transformMatrix)
        {
            if (transformMatrix == null)
                throw new ArgumentNullException("transformMatrix");

            //optimization center... dont move if USER didnt ask
            if (CenterX < 0)
            {
                //if page is past center, scroll back
                if (CenterX + _totalXScroll > 0)
                    _totalXScroll = (int)(CenterX * -1f);
                //if the center is to the right of the user scroll, scroll forward
                if (CenterX - _totalXScroll > 0)
                    _totalXScroll = CenterX;
            }
            else
            {
                _totalXScroll = 0;
            }

            if (CenterY < 0)
            {
                //if page is past center, scroll back up
                if (CenterY + _totalYScroll > 0)
                    _totalYScroll = (int)(CenterY * -1f);
                //if the center is to the right of the user scroll, scroll forward
                if (CenterY - _totalYScroll > 0)
                    _totalYScroll = CenterY;
            }
            else
            {
                _totalYScroll = 0;
            }

            float x = CenterX + _totalXScroll;
            float y = CenterY + _totalYScroll;
            _currentTransform.Translate(x, y, MatrixOrder.Append);
        }

        #region Rotation
        protected int _rotatedAmount;
        /// <summary>
        /// The current rotation value that is applied to the graphics (viewer) transform.
        /// </summary>
        public int Rotation
        {
            get { return _rotatedAmount; }
            set
            {
                if (value == _rotatedAmount)
                    return;
                Rotate(value);
                Invalidate();
            }
        }
        /// <summary>
        /// Returns the amount to rotate by for a given desired angle. Accounts for already rotated amount
        /// </summary>
        /// <param name="finalRotationAngle"></param>
        /// <returns></returns>
        private int GetAmountToRotateBy(int finalRotationAngle)
        {
            if (finalRotationAngle == _rotatedAmount)
                return 0;

            int amount = finalRotationAngle - _rotatedAmount;
            return amount;
        }
        /// <summary>
        /// Converts an angle that is a multiple of 90 into the equivilant RotateFlipType that would produce that effect
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        private static RotateFlipType AngleToRotateFlip(int angle)
        {
            if (angle == 90 || angle == -270)
                return RotateFlipType.Rotate90FlipNone;
            if (angle == 180 || angle == -180)
                return RotateFlipType.Rotate180FlipNone;
            if (angle == 270 || angle == -90)
                return RotateFlipType.Rotate270FlipNone;
            return RotateFlipType.RotateNoneFlipNone;
        }
        /// <summary>
        /// Rotates the background image, if it exists, by the specified amount
        /// </summary>
        /// <param name="amountToRotateBy"></param>
        private void RotateBackgroundImage(int amountToRotateBy)
        {
            if (amountToRotateBy == 0)
                return;
            var direction = AngleToRotateFlip(amountToRotateBy);
            _backgroundImage.RotateFlip(direction);
        }
        /// <summary>
        /// Sets all rotation valeus for the control back to their defaults. (Used initially to initlize rotation, and later to reset it).
        /// This method is a little bit funky, it can be better documented. If there is a rotated background image, it rotates it back to its 
        /// unrotated position (if necessary). Then it resets those internal valeus for _pageSize and scrolling (rotatedWAS doesnt matther). Then it resets
        /// the transform
        /// </summary>
        private void ResetRotationValues()
        {
            if (_backgroundImage != null)
                RotateBackgroundImage(-_rotatedAmount);
            RotateInternalCoordinates(-_rotatedAmount);
            _rotatedAmount = 0;

            lock (_transformLock)
            {
                if (_currentTransform != null)
                    _currentTransform.Dispose();
                _currentTransform = null;
            }
        }

        /// <summary>
        /// Called to rotate the height and widths of the size of the page. This means that if the unrotated page is a vertical page,
        /// and you rotate by 90 degrees, the width and height are switched. Eliminates the need to keep track of all of this was we take
        /// each stroke and rotate it/move them all back into view (into drawable space).
        /// Currently, there is a bit of a bug here. In order to keep the scrollymove correct... we switch x and y positions, which makes everything
        /// 180 NOT 0.
        /// </summary>
        /// <param name="amountToRotateBy"></param>
        private void RotateInternalCoordinates(int amountToRotateBy)
        {
            if (amountToRotateBy == 0 || amountToRotateBy % 180 == 0)
                return;

            //rotating the coordinates of the paper. the _pagesize ALWAYS is based on the unrotated pgaeSize
            _pageSize = new Size(_pageSize.Height, _pageSize.Width);

            //this is a nasty little bug hack. DO NOT USE. It reorients the x and y scroll to acount for the differed orientation
            //however, this makes the drawing bounding box the correct size (ie scroll went as direct as direction - they are csotm) however
            //the actual drawing is 180 degrees off, so strokes get drawn off in the bottom right instread of the top left
            int t = _totalXScroll;
            _totalXScroll = _totalYScroll;
            _totalYScroll = t;
            //end bad hack
        }

        /// <summary>
        /// Rotates the strokes by the amount pass in. The amount needs to be 0, 90 180 or 270. (0 doesnt do anything). 
        /// The strokes are converted from display coordinates at 100% zoom and are translated to remain within the page bounds (go 
        /// from offscreen to onscreen)
        /// </summary>
        /// <param name="amountToRotateBy"></param>
        private void RotateGraphicsPath(int amountToRotateBy)
        {
            //if there are no strokes, dont bother
            if (_sourceStrokeGraphicsPath == null)
                return;

            //carry out the rotation on the graphicspath
            using (var m = new Matrix())
            {
                m.Rotate(amountToRotateBy);
                _sourceStrokeGraphicsPath.Transform(m); //translate 90 will NOT put the strokes back in the bounds of the page
            }

            int xTranslate = 0, yTranslate = 0;
            if (amountToRotateBy == 90 || amountToRotateBy == -270)
                xTranslate = _pageSize.Height;
            if (amountToRotateBy == 180 || amountToRotateBy == -180)
            {
                xTranslate = _pageSize.Width;
                yTranslate = _pageSize.Height;
            }
            if (amountToRotateBy == 270 || amountToRotateBy == -90)
                yTranslate = _pageSize.Width;

            //this call to Rotate... is here because the page is now rotateD, so it needs its internal coordinates RE-rotated before 
            //it can work properly. 
            RotateInternalCoordinates(amountToRotateBy);

            using (var m = new Matrix())
            {
                m.Translate(xTranslate, yTranslate); //move the strokes back onto the page
                _sourceStrokeGraphicsPath.Transform(m);
            }
            //both translates are commutative, so its fine that one has the strokegraphicspath transform and one has the pageSize transform 
            //after the transformation
        }

        /// <summary>
        /// Called in order to rotate coordinate space and scaling after a number of things have been set
        /// (the graphicspaths and _page sizes are the most important!). Does not account for any already rotated values - perhaps should,
        /// however that isnt needed at the moment. Only needs to rotate max 4 times :) which is nice.
        /// </summary>
        /// <param name="angleToRotateTo"></param>
        private void Rotate(int angleToRotateTo)
        {
            int amount = GetAmountToRotateBy(angleToRotateTo);
            if (_backgroundImage != null)
                RotateBackgroundImage(amount);

            if (_sourceStrokeGraphicsPath != null)
            {
                RotateGraphicsPath(amount);
                _workingStrokeGraphicsPath = (GraphicsPath)_sourceStrokeGraphicsPath.Clone();
                ScrubStrokes();
            }
            else
                RotateInternalCoordinates(amount);
            lock (_transformLock)
            {
                if (_currentTransform != null)
                    _currentTransform.Dispose();
                _currentTransform = null;
            }
            _rotatedAmount = angleToRotateTo;
        }
        #endregion

        public delegate void PageClickedEvent(PointF internalCoordinates); //lets you know if the page has been clicked on, and where
        public event PageClickedEvent PageClicked;

        public Pen DefaultStrokePen
        {
            get { return _strokePen; }
            set
            {
                _strokePen = value;
                Invalidate();
            }
        }

        protected Pen _strokePen;

        /// <summary>
        /// The stroke you want the draw to start from. Corresponds with the LastStrokePoint only if
        /// the stroke currently being displayed is a complete stroke, not a partial. Since breaking over page boundaries
        /// is a common ocurrance, if a stroke is not complete, the first stroke will be entirely off the page. If LastStrokePoint has been set
        /// to 1 less then the total point count, in the page, this will also be off the page, since this will be a partial stroke
        /// </summary>
        public int FirstStroke
        {
            get { return _firstStroke; }
            set
            {
                if (_sourceStrokeGraphicsPath == null)
                    return;

                int start, end;
                GraphicsPathHelper.StrokeNumberToPointNumber(_sourceStrokeGraphicsPath, value, out start, out end);
                FirstStrokePoint = start;
            }
        }

        /// <summary>
        /// The point you want the draw to start drawing from. This is not a stroke number. 
        /// If you add an ink point between the start and end points, the rendered output WILL CHANGE
        /// </summary>
        public int FirstStrokePoint
        {
            get { return _firstStrokePoint; }
            set
            {
                if (_sourceStrokeGraphicsPath == null 
                    || _firstStrokePoint == value)
                    return;

                Nullable<RectangleF> oldArea = null;
                int lower, upper;

                lock (_sourceStrokeLock)
                {
                    lower = Math.Max(Math.Min(value, _firstStrokePoint) - 1, 0);
                    upper = Math.Max(value, _firstStrokePoint);
                    _firstStrokePoint = value;
                    
                    if (_workingStrokeGraphicsPath != null) //force inval to acount for partial stroke calculations
                        oldArea = GetStrokePointAreaInWinCoords(_sourceStrokeGraphicsPath, lower, upper);

                    ScrubStrokes();

                    GraphicsPathHelper.PointNumberToStrokeNumber(_sourceStrokeGraphicsPath, _firstStrokePoint, out _firstStroke);
                }

                OnStrokesChanged(); //used to invalidate image caches
                if (oldArea != null)
                    Invalidate(Rectangle.Ceiling(oldArea.Value));
                else
                    Invalidate();
            }
        }

        /// <summary>
        /// Corresponds with the adjacent FirstStroke.
        /// </summary>
        public int LastStroke
        {
            get { return _lastStroke; }
            set  //value is the last stroke to display
            {
                if (_sourceStrokeGraphicsPath == null)
                    return;

                int start, end;
                GraphicsPathHelper.StrokeNumberToPointNumber(_sourceStrokeGraphicsPath, value, out start, out end);
                LastStrokePoint = end;
            }
        }

        /// <summary>
        /// The point within the page to end drawing on. Not a stroke number.
        /// If you add an ink point between the start and end points, the rendered output WILL CHANGE
        /// </summary>
        public int LastStrokePoint
        {
            get { return _lastStrokePoint; }
            set //value is the last stroke to display
            {
                if (_sourceStrokeGraphicsPath == null 
                    || _lastStrokePoint == value)
                    return;

                Nullable<RectangleF> oldArea = null;
                int lower, upper;

                lock (_sourceStrokeLock)
                {
                    lower = Math.Max(Math.Min(value, _lastStrokePoint) - 1, 0);
                    upper = Math.Max(value, _lastStrokePoint);
                    _lastStrokePoint = value; 

                    if (_workingStrokeGraphicsPath != null) //force inval to acount for partial stroke calculations
                        oldArea = GetStrokePointAreaInWinCoords(_sourceStrokeGraphicsPath, lower, upper);
                    //now invalidate based on the OLD last stroke

                    ScrubStrokes();

                    GraphicsPathHelper.PointNumberToStrokeNumber(_sourceStrokeGraphicsPath, _lastStrokePoint, out _lastStroke);
                }

                OnStrokesChanged(); //used to invalidate image caches
                if (oldArea != null)
                    Invalidate(Rectangle.Ceiling(oldArea.Value));
                else
                    Invalidate();
            }
        }

        protected int _firstStroke;
        protected int _lastStroke;
        private int _lastStrokePoint;
        private int _firstStrokePoint;

        private Image _backgroundImage;

        /// <summary>
        /// Allows you to set the background image to display
        /// </summary>
        public Image Image
        {
            get { return _backgroundImage; }
            set
            {
                _backgroundImage = value;
                ForceWorkingStrokesCalculation();
                //if there is an internally rotatred value, undo it and add it to the image
                RotateGraphicsPath(-_rotatedAmount);
                if (_sourceStrokeGraphicsPath != null)
                    ScrubStrokes();
                _rotatedAmount = 0;
                Invalidate();
            }
        }

        /// <summary>
        /// Used in CalculateCenter, and subsequently everywhere else, to determine what the appropriate _totalXScroll and _totalYScroll should be.
        /// These values determine who we center the page, centering the scroll faclities themselves. 
        /// The transform matrix should scale and scroll from the _pageSize value (the original unrotated, unscaled size of the page) NOT the raw
        /// _pageSize (this value in iteself could be different than _pageSize). If the _pageSize is incorrect, these calculations will be wrong and
        /// strokes will go offscreen and you wont be able to see them. _originalPageSize is therefore defiend as follows:
        ///  _pageSize * ((1/InternalCoordinatesInInches) * dpi)
        /// In this manner scaling will always happen from the correction position in relation to strokes. 
        /// A hack non solution is to just change the values below
        /// </summary>
        private Size _pageSize;

        /// <summary>
        /// The zoom level for fit to page. Cannot be below 100 because that is the smallest and there will be off screen strokes.
        /// 100 is fit*to*window 200 means to zoom twice as deep into the strokes
        /// </summary>
        public float FitToPageZoomLevel
        {
            get { return _currentZoom; }
            set
            {
                if (value < 100)
                    throw new ArgumentOutOfRangeException("value", value, @"Must be >=100");

                if (_currentZoom == value)
                    return;

                _currentZoom = value;

                lock (_transformLock)
                {
                    if (_currentTransform != null)
                        _currentTransform.Dispose();
                    _currentTransform = null;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// All of the stroke data to display in the control. Non scrubbed (raw) data. Data is scrubbed before rendering by 
        /// finding each move to stroke, and removing 1 stroke either side, and any overlapped points.
        /// </summary>
        public GraphicsPath Strokes
        {
            get { return _sourceStrokeGraphicsPath; }
            set
            {
                _sourceStrokeGraphicsPath = value;
                if (_sourceStrokeGraphicsPath == null)
                {
                    ForceWorkingStrokesCalculation();
                    Invalidate();
                    return;
                }

                //find the first point, last point, first stroke, last stroke
                GraphicsPathHelper.GetPathPointAndStrokeBounds(value, out _firstStroke, out _lastStroke,
                                                                 out _firstStrokePoint, out _lastStrokePoint);

                ForceWorkingStrokesCalculation(); //forces the scrubbed strokes to be recalculated
                ResetRotationValues(); //page might be default rotated
                ScrubStrokes();
                OnStrokesChanged();
                Invalidate();
            }
        }
        
        /// <summary>
        /// If the _workingStrokeGraphicsPath variable is set to null, then next time around the scrubbing algorithm will be redone
        /// IE the raw vs scrubbed strokes will be recalculated.
        /// This is lazy because the scrubbed graphicspath is only needed when we are going to draw, not before
        /// </summary>
        private void ForceWorkingStrokesCalculation()
        {
            if (_workingStrokeGraphicsPath != null)
                _workingStrokeGraphicsPath.Dispose();
            _workingStrokeGraphicsPath = null;
        }
        /// <summary>
        /// Changes the page size if there is not a background image present
        /// </summary>
        public Size PageSize
        {
            get { return _pageSize; } 
            set {
                if (value.Width == 0 || value.Height == 0)
                    throw new ArgumentException("Cannot have a pagesize with 0 width or height");
                _pageSize = value;
            }
        }

        /// <summary>
        /// Handles resizing and rescales
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            _totalPageDrawArea = ClientRectangle;
            lock (_transformLock)
            {
                if (_currentTransform != null)
                    _currentTransform.Dispose();
                _currentTransform = null;
            }
            LayoutScrollBars();
            Invalidate();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Fires the page clicked event, if there are events to fire
        /// </summary>
        /// <param name="internalCoords"></param>
        protected virtual void DoPageClicked(PointF internalCoords)
        {
            if (PageClicked != null)
                PageClicked(internalCoords);
        }

        /// <summary>
        /// Handles mouse events, calculates the internal (stroke) coordinate system value from the windows coordinate system values and fires an event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            PointF coords = CalculateWindowsCoordsToAuCoords(new PointF(e.X, e.Y));
            DoPageClicked(coords);
            Focus();
        }

        /// <summary>
        /// Converts windows coordinates (the visible control) to the stroke AU (on paper) coordinates. 
        /// Takes into account zoom levels, base scaling, etc. 
        /// </summary>
        /// <param name="winCoords"></param>
        /// <returns>(-1, -1) if the transform has not been calculated yet</returns>
        protected PointF CalculateWindowsCoordsToAuCoords(PointF winCoords)
        {
            PointF ret;
            using (var p = new GraphicsPath())
            {
                p.AddLine(new PointF(0, 0), winCoords);
                lock (_transformLock)
                {
                    if (_currentTransform == null)
                    {
                        return new PointF(-1, -1);
                    }

                    using (Matrix m = _currentTransform.Clone())
                    {
                        m.Invert();
                        p.Transform(m);
                        ret = p.GetLastPoint();
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Run the current scrubbing algorithm each time a value changes. Future implementations will only do this
        /// as needed to save time, Quick and dirty
        /// </summary>
        private void ScrubStrokes()
        {
            if (_workingStrokeGraphicsPath != null)
                _workingStrokeGraphicsPath.Dispose();
            GraphicsPathHelper.GraphicsPathSub(_sourceStrokeGraphicsPath, out _workingStrokeGraphicsPath, _lastStrokePoint - _firstStrokePoint, _firstStrokePoint);
        }

        /// <summary>
        /// Each time we draw, we need to recalculate the scale based on if the width or the height needs to be scaled more than the other
        /// </summary>
        /// <param name="transformMatrix"></param>
        private void CalculateScale(Matrix transformMatrix)
        {
            if(!_totalPageDrawArea.HasValue)
                return;

            float oWidth, oHeight;
            oWidth = _totalPageDrawArea.Value.Width / _pageSize.Width;
            oHeight = _totalPageDrawArea.Value.Height / _pageSize.Height;

            if (oHeight < oWidth)
            {
                transformMatrix.Scale(oHeight, oHeight, MatrixOrder.Append);
                _scaledPageSize = new SizeF(oHeight * _pageSize.Width, oHeight * _pageSize.Height);
            }
            else
            {
                transformMatrix.Scale(oWidth, oWidth, MatrixOrder.Append);
                _scaledPageSize = new SizeF(oWidth * _pageSize.Width, oWidth * _pageSize.Height);
            }
        }

        /// <summary>
        /// Zooms into the strokes by _currentZoom factor
        /// </summary>
        /// <param name="transformMatrix"></param>
        private void CalculateZoom(Matrix transformMatrix)
        {
            if (transformMatrix == null)
                throw new ArgumentNullException("transformMatrix");

            var scale = _currentZoom / 100f;
            transformMatrix.Scale(scale, scale, MatrixOrder.Append);
        }

        private SizeF _scaledPageSize;
        private float _currentZoom;
        private Matrix _currentTransform;
        private RectangleF? _totalPageDrawArea;

        /// <summary>
        /// Empty overridable method for subscribers
        /// </summary>
        protected virtual void OnStrokesChanged()
        {

        }

        /// <summary>
        /// Returns true if the page is zoomed in 1+ times (1 == 100%)
        /// </summary>
        /// <returns></returns>
        protected bool IsZoomed()
        {
            return _currentZoom > 100;
        }

        /// <summary>
        /// The control is scrollable, so it deals with the main scrollviewer 
        /// - e is the paintevent objet
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            var g = pe.Graphics;

            PaintOnCanvas(g);
        }

        /// <summary>
        /// Preforms the actual drawing onto the canvas (within the OnPaint method). Separated so the underlying 
        /// canvas painting code can be shared amongst multiple control headers
        /// </summary>
        /// <param name="g"></param>
        protected virtual void PaintOnCanvas(Graphics g)
        {
            if (!ScaleFromEvmetixToWin.HasValue)
                ScaleFromEvmetixToWin = InternalCoordinatesInInches / g.DpiX;

            Dictionary<string, PointHighlightArea> highlights;

            lock (_transformLock)
            {
                //transform the window, but not our state coordinates ( this is because we need the untransformed coordinates so we can invalidate (untransformed))
                if (_currentTransform == null) //dont zoom and scroll unles its needed. This way the finished transformation is used problem wide
                {
                    _totalPageDrawArea = ClientRectangle;
                    _currentTransform = new Matrix();
                    CalculateScale(_currentTransform);
                    CalculateZoom(_currentTransform);
                    CalculateCenter(_currentTransform);
                    DoCenterPointChanged();
                }
                g.Transform = _currentTransform;
            }

            DrawBackground(g, _pageSize.Width, _pageSize.Height);

            //if there is no stroke data or no pen, then dont bother
            if (_strokePen == null || _workingStrokeGraphicsPath == null)
                return;

            lock (_highlightLock)
            {
                highlights = new Dictionary<string, PointHighlightArea>(MasterHighlights);
            }

            StrokeDrawer.DrawStrokes(g, _strokePen, _workingStrokeGraphicsPath, _firstStroke, _lastStroke, ScaleFromEvmetixToWin.Value, highlights, false, true);
        }

        protected void DoCenterPointChanged()
        {
            //handle the scrollbar for x
            if (CenterX < 0)
            {
                _hscroll.Minimum = 0;
                _hscroll.Maximum = Math.Abs(CenterX * 2);
                _hscroll.Value = Math.Abs(CenterX) - ScrollX; //negative scrollx means zoom in right and down, postive left and up
                if(!_hscroll.Visible)
                    _hscroll.Visible = true;
            }
            else if (_hscroll.Visible)
            {
                _hscroll.Visible = false;
            }

            //handle the scrollbar for y
            if (CenterY < 0)
            {
                _vscroll.Minimum = 0;
                _vscroll.Maximum = Math.Abs(CenterY * 2);
                _vscroll.Value = Math.Abs(CenterY) - ScrollY;
                if(!_vscroll.Visible)
                    _vscroll.Visible = true;
            }
            else if (_vscroll.Visible)
            {
                _vscroll.Visible = false;
            }

            if (CenterPointChanged != null)
                CenterPointChanged(CenterX, CenterY);
        }

        /// <summary>
        /// Draws a white rectangle and a gray border around the edge of the minimum of the two
        /// </summary>
        /// <param name="g"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected void DrawBackground(Graphics g, int width, int height)
        {
            var prev = g.Save(); // Mono: BeginContainer drops the page transform
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.CompositingQuality = CompositingQuality.HighSpeed;
            g.SmoothingMode = SmoothingMode.None;
            //background image if there is one
            if (_backgroundImage != null)
            {
                g.DrawImage(_backgroundImage, 0, 0, width, height);
                g.DrawRectangle(Pens.LightGray, -1, -1, width-1, height-1);
            }
            g.Restore(prev);
        }

        private void CreateScrollBars()
        {
            _vscroll = new VScrollBar {Visible = false};
            _hscroll = new HScrollBar {Visible = false};
            Controls.AddRange(new Control[] {_vscroll, _hscroll});
            _vscroll.Cursor = Cursors.Default;
            _hscroll.Cursor = Cursors.Default;
            _hscroll.Scroll += HorizScrollbarScroll;
            _vscroll.Scroll += VertScrollbarScroll;
        }

        private void VertScrollbarScroll(object sender, ScrollEventArgs e)
        {
            ScrollY = (CenterY + (e.NewValue)) * -1;
        }

        private void HorizScrollbarScroll(object sender, ScrollEventArgs e)
        {
            ScrollX = (CenterX + (e.NewValue)) * -1;
        }

        private void LayoutScrollBars()
        {
            _vscroll.Left = Width - _vscroll.Width;
            _vscroll.Top = ClientRectangle.Top;
            _vscroll.Height = ClientRectangle.Height;
            _hscroll.Left = ClientRectangle.Left;
            _hscroll.Top = ClientRectangle.Bottom - _hscroll.Height;
            _hscroll.Width = ClientRectangle.Width - _vscroll.Width;
        }

        /// <summary>
        /// Default constructor for the page viewer control. 
        /// </summary>
        public PageViewControl()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();

            CreateScrollBars();

            //add the default page size
            _pageSize = new Size((int)(InternalCoordinatesInInches * 8.5f), (int)(InternalCoordinatesInInches * 11f)); //converted automatically from internal to device units

            _currentZoom = 100;

            //calculat the scale factor once we can get it. By the time we can get it, the value will be set.
            ScaleFromEvmetixToWin = null;

            _openHandCursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("com.Quabenor.Common.Controls.Resources.OpenHand.cur"));
            _grabHandCursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("com.Quabenor.Common.Controls.Resources.Hand.cur"));
        }

        protected float? ScaleFromEvmetixToWin;

        private Nullable<int> _mouseXOnDown, _mouseYOnDown;
        private readonly Cursor _openHandCursor, _grabHandCursor;

        public static float InternalCoordinatesInInches = 677f;

        #region StrokeData
        protected GraphicsPath _sourceStrokeGraphicsPath;
        protected GraphicsPath _workingStrokeGraphicsPath;
        #endregion

        /// <summary>
        /// Returns a bounding bos around the ink points, if they actually fall within this control (aka if they are on the page that is currently shown)
        /// </summary>
        /// <param name="strokePointNumber"></param>
        /// <param name="strokePointEndNumber"></param>
        /// <returns></returns>
        private Nullable<RectangleF> GetStrokePointAreaInWinCoords(GraphicsPath path, int strokePointNumber, int strokePointEndNumber)
        {
            //if these points arent within our array bounds, then we dont have to update the ui.
            if ((strokePointNumber > _lastStrokePoint || strokePointEndNumber < _firstStrokePoint) 
                || strokePointEndNumber - strokePointNumber == 0)
                return null;

            GraphicsPath dirty;
            GraphicsPathHelper.GraphicsPathSub(path, out dirty, strokePointEndNumber - strokePointNumber,
                                             strokePointNumber);

            RectangleF cleared;
            lock (_transformLock)
            {
                if (_currentTransform == null)
                    return null;
                dirty.Transform(_currentTransform); //scales and repositions into window space
            }
            cleared = dirty.GetBounds();
            cleared.Inflate(1, 1);
            dirty.Dispose();

            return cleared;
        }

        #region Highlighting
        private Dictionary<string, PointHighlightArea> MasterHighlights
        {
            get { return _masterHighlights; }
        }

        /// <summary>
        /// A common way to retrieve only a single type of Highlight
        /// </summary>
        /// <param name="highlightType"></param>
        /// <returns></returns>
        public List<PointHighlightArea> GetHighlightsForType(string highlightType)
        {
            var ret = new List<PointHighlightArea>();
            lock (_highlightLock)
            {
                if (MasterHighlights.Count < 1)
                    return ret;
                bool locked = false;
                while (!locked)
                {
                    try
                    {
                        foreach (var kvp in MasterHighlights)
                        {
                            if (kvp.Key.StartsWith(highlightType))
                                ret.Add(kvp.Value);
                        }
                        locked = true;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(100);
                    }
                }
                
            }
            return ret;
        }

        /// <summary>
        /// Collects the highlights that start or end within the given point range, null if there are none
        /// </summary>
        /// <param name="highlights"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        private void GetHighlights(out Dictionary<string, PointHighlightArea> highlights, int startPoint, int endPoint)
        {
            lock (_highlightLock)
            {
                if (MasterHighlights.Count < 1)
                {
                    highlights = null;
                    return;
                }
                highlights = null;
                foreach (var kvp in MasterHighlights)
                {
                    if ((kvp.Value.StartPoint >= startPoint && kvp.Value.StartPoint <= endPoint) ||
                        (kvp.Value.EndPoint >= startPoint && kvp.Value.EndPoint <= endPoint))
                    {
                        if (highlights == null)
                            highlights = new Dictionary<string, PointHighlightArea>();
                        highlights.Add(kvp.Value.HighlightID, kvp.Value);
                    }
                }
            }
        }

        protected PointHighlightArea GetHighlight(string id)
        {
            lock (_highlightLock)
            {
                if (MasterHighlights.ContainsKey(id))
                    return MasterHighlights[id];
                return null;
            }
        }

        /// <summary>
        /// Allows changing of the backcol of a highlight without removing it and readding it
        /// </summary>
        /// <param name="id">the unique identifier for the area (theres some helper methods to get this value)</param>
        /// <param name="newArea"></param>
        protected void SetHighlight(string id, PointHighlightArea newArea)
        {
            lock (_highlightLock)
            {
                if (!MasterHighlights.ContainsKey(id))
                    throw new ArgumentOutOfRangeException("id");

                Dictionary<string, PointHighlightArea> newHighlights = new Dictionary<string, PointHighlightArea>(MasterHighlights);
                newHighlights[id] = newArea;
                _masterHighlights = newHighlights;
            }
        }

        /// <summary>
        /// Returns true if the current highlights contain the unique id (aka this stroke can be found at different zooms / etc.,
        /// the id is unique withing the store, NOT within the page or the source stroke data)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool HasHighlight(string id)
        {
            lock (_highlightLock)
            {
                return MasterHighlights.ContainsKey(id);
            }
        }

        /// <summary>
        /// Call this when you want to strip highlights of their presentations (type dependant) but leave the highlight logically
        /// Used when you are about to called HighlightScroll and dont want the peviously highlighted item to stay highlighted
        /// </summary>
        /// <param name="highlightID"></param>
        public void ResetHighlightStyle(string highlightID)
        {
            lock (_highlightLock)
            {
                if (MasterHighlights == null || MasterHighlights.Count < 1)
                    return;
                foreach (var kvp in MasterHighlights)
                {
                    if (kvp.Key.Equals(highlightID))
                        kvp.Value.ResetHighlight();
                    ChangeHighlight(kvp.Value.HighlightID, kvp.Value.StartPoint, kvp.Value.EndPoint);
                }
            }
        }

        /// <summary>
        /// Call this when you want to strip highlights of their presentations (type dependant) but leave the highlight logically
        /// </summary>
        public void ResetHighlightStyleForType(string highlightType)
        {
            lock (_highlightLock)
            {
                if (MasterHighlights == null || MasterHighlights.Count < 1)
                    return;
                foreach (var kvp in MasterHighlights)
                {
                    if (kvp.Key.StartsWith(highlightType))
                        kvp.Value.ResetHighlight();
                    ChangeHighlight(kvp.Value.HighlightID, kvp.Value.StartPoint, kvp.Value.EndPoint);
                }
            }
        }

        /// <summary>
        /// Allows the user of this control to update the highlight position and size to fit it to the correct position on screen as needed
        /// </summary>
        /// <param name="id">the unique identifier for the area (theres some helper methods to get this value)</param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        public void ChangeHighlight(string id, Nullable<int> startPoint, Nullable<int> endPoint)
        {
            lock (_highlightLock)
            {
                if (startPoint == null && endPoint == null)
                    throw new ArgumentException("Cant have both start and end stroke as null");

                var hilite = GetHighlight(id);
                if (hilite == null)
                    return;
                //assume no changes if there arent any
                if (hilite.StartPoint == startPoint.GetValueOrDefault(hilite.StartPoint) &&
                    hilite.EndPoint == endPoint.GetValueOrDefault(hilite.EndPoint))
                    return;

                var newHilite = hilite.Clone(); //important because the stored highlight keeps the old values for invalidating the proper area on screen

                newHilite.StartPoint = startPoint.GetValueOrDefault(newHilite.StartPoint);
                newHilite.EndPoint = endPoint.GetValueOrDefault(newHilite.EndPoint);
                SetHighlight(newHilite.HighlightID, newHilite);

                if (_firstStrokePoint < newHilite.StartPoint && _lastStrokePoint < newHilite.StartPoint //off the end
                    || newHilite.EndPoint > _lastStrokePoint && _firstStrokePoint > newHilite.EndPoint
                    || newHilite.StartPoint > _lastStrokePoint)
                    return; //off the page, no need to change display

                Rectangle invalidationArea = new Rectangle();
                if(hilite.StartPoint != newHilite.StartPoint)
                {
                    var old = GetStrokePointAreaInWinCoords(_sourceStrokeGraphicsPath, Math.Max(Math.Min(newHilite.StartPoint, hilite.StartPoint) - 1, 0), Math.Max(Math.Max(newHilite.StartPoint, hilite.StartPoint), _sourceStrokeGraphicsPath.PointCount));
                    if (old.HasValue)
                        invalidationArea = invalidationArea.IsEmpty ? Rectangle.Ceiling(old.Value) : Rectangle.Union(Rectangle.Ceiling(old.Value), invalidationArea);
                }
                if(hilite.EndPoint != newHilite.EndPoint)
                {
                    var old = GetStrokePointAreaInWinCoords(_sourceStrokeGraphicsPath, Math.Max(Math.Min(newHilite.EndPoint, hilite.EndPoint) - 1, 0), Math.Max(Math.Max(newHilite.EndPoint, hilite.EndPoint), _sourceStrokeGraphicsPath.PointCount));
                    if (old.HasValue)
                        invalidationArea = invalidationArea.IsEmpty ? Rectangle.Ceiling(old.Value) : Rectangle.Union(Rectangle.Ceiling(old.Value), invalidationArea);
                }

                if (!invalidationArea.IsEmpty)
                {
                    Dictionary<string, PointHighlightArea> highlights;
                    GetHighlights(out highlights, Math.Min(newHilite.StartPoint, hilite.StartPoint),
                                  Math.Max(newHilite.EndPoint, hilite.EndPoint));
                    if (highlights != null)
                    {
                        float maxWidth = 4f;
                        foreach (var kvp in highlights)
                        {
                            if (kvp.Value.HighlightPenSize > maxWidth)
                                maxWidth = kvp.Value.HighlightPenSize;
                        }

                        invalidationArea.X -= (int)maxWidth;
                        invalidationArea.Y -= (int)maxWidth;
                        invalidationArea.Width += (int)(maxWidth * 2);
                        invalidationArea.Height += (int)(maxWidth * 2);
                    }
                    Invalidate(invalidationArea);
                }
                else
                    Invalidate();
            }
        }

        /// <summary>
        /// Removes the specified highlight from the current stored highlights.
        /// </summary>
        private void RemoveHighlight(HighlightArea highlight, bool refresh)
        {
            //don't remove null highlights, since ther's no need to.
            if (highlight == null)
                return;

            var theActualHilite = GetHighlight(highlight.HighlightID);
            if (theActualHilite == null)
                throw new ArgumentOutOfRangeException("highlight");

            var startPoint = theActualHilite.StartPoint;
            var endPoint = theActualHilite.EndPoint;
            
            lock (_highlightLock)
            {
                MasterHighlights.Remove(highlight.HighlightID);
            }

            if (refresh)
                RefreshHighlightArea(theActualHilite, startPoint, endPoint);
        }

        /// <summary>
        /// Fires a repaint on areas which would normally be obscured by highlight areas
        /// </summary>
        /// <param name="area"></param>
        /// <param name="oldStartPoint"></param>
        /// <param name="oldEndPoint"></param>
        private void RefreshHighlightArea(PointHighlightArea area, int oldStartPoint, int oldEndPoint)
        {
            if (area.StartPoint > _lastStrokePoint || area.EndPoint < _firstStrokePoint)
                return;

            var refreshArea = GetStrokePointAreaInWinCoords(_sourceStrokeGraphicsPath, oldStartPoint, oldEndPoint);
            if (refreshArea != null)
                Invalidate(Rectangle.Ceiling(refreshArea.Value));
            else
                Invalidate();
        }

        /// <summary>
        /// Removes the specified highlight from the current stored highlights
        /// </summary>
        public void RemoveHighlight(string highlightID)
        {
            var dead = GetHighlight(highlightID);
            RemoveHighlight(dead, true);
            Invalidate();
        }

        /// <summary>
        /// Removes the specified highlight from the current stored highlights
        /// </summary>
        public void RemoveHighlight(PointHighlightArea highlight)
        {
            RemoveHighlight(highlight, true);
        }

        /// <summary>
        /// Removes (and to be redrawn later) all highlights
        /// </summary>
        public void ClearHighlights()
        {
            lock (_highlightLock)
            {
                MasterHighlights.Clear();
            }

            Invalidate(); //could be an area thats needed, who knows?
        }

        /// <summary>
        /// Returns true if any highlight starts with the given type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool HasHighlghtType(string type)
        {
            lock (_highlightLock)
            {
                foreach (var key in MasterHighlights.Keys)
                {
                    if (key.StartsWith(type))
                        return true;
                }
            }
            return false;
        }

        //Clears only highlights which contain the same string at the begginning of their max because thats how we track highlight types. for non layered
        //drawings.
        public void ClearHighlightsByType(string type)
        {
            lock (_highlightLock)
            {
                string[] keys = new string[MasterHighlights.Keys.Count];
                MasterHighlights.Keys.CopyTo(keys, 0);
                foreach (string key in keys)
                {
                    if (key.StartsWith(type))
                        MasterHighlights.Remove(key);
                }
                if (InvokeRequired)
                    BeginInvoke(new MethodInvoker(Refresh));
                else
                    Refresh();
            }
        }

        /// <summary>
        /// Returns an empty list if theres no value
        /// </summary>
        /// <param name="pointNumber"></param>
        /// <returns></returns>
        public List<PointHighlightArea> GetHighlightsForPoint(int pointNumber)
        {
            var ret = new List<PointHighlightArea>();
            lock (_highlightLock)
            {
                if (MasterHighlights == null || MasterHighlights.Count < 1)
                    return ret;
                foreach (var area in MasterHighlights.Values)
                {
                    if((area.StartPoint >= pointNumber || area.EndPoint >= pointNumber) && area.StartPoint <= pointNumber)
                        ret.Add(area);
                }
            }
            return ret;
        }

        /// <summary>
        /// Adds a new highlight to the total highlight set. Calls refresh so they are shown correctly.
        /// </summary>
        /// <param name="newHighlight"></param>
        public void AddHighlight(PointHighlightArea newHighlight)
        {
            AddHighlight(newHighlight, true);
        }

        /// <summary>
        /// Adds a new highlight to the total highlight set.
        /// </summary>
        /// <param name="newHighlight"></param>
        /// <param name="refresh"></param>
        public void AddHighlight(PointHighlightArea newHighlight, bool refresh)
        {
            lock(_highlightLock)
            {
                if (MasterHighlights.ContainsKey(newHighlight.HighlightID))
                    return; //already in here, silent fail like in c++

                lock (_highlightLock)
                {
                    MasterHighlights.Add(newHighlight.HighlightID, newHighlight);
                    if (refresh)
                        RefreshHighlightArea(newHighlight, newHighlight.StartPoint, newHighlight.EndPoint);
                }
            }
        }
        #endregion
    }
}
