/*
 * Replaces the standard trackbar's painting with its own drawing. The constructor turns on owner
 * painting and builds a default thumb image, using the visual-style thumb when one exists or a
 * hand-drawn black triangle otherwise. OnPaint makes sure a thumb image exists, outlines the
 * display area, and fills a thumb-sized rectangle at an x position proportional to Value. The tick
 * style sets which way the default thumb points and where DrawTicks places marks.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace com.Quabenor.Common.Controls.UI {
	public class DesktopTrackbar : System.Windows.Forms.TrackBar {
		public enum DesktopTickStyle {
			Bottom, Top, Center
		};


		#region Private member variables
		private Image _tickSelectorImage;
		private Rectangle? _lastThumbPosition;
		private DesktopTickStyle _tickStyle;
		#endregion


		#region Public properties

		/// <summary>
		/// Style of tick marks (appear below track only by default)
		/// </summary>
		public DesktopTickStyle TickStyle {
			get { return _tickStyle; }
			set {
				_tickStyle = value;
				// A default thumb is built only when no image is set, so an existing or
				// caller-supplied image is kept.
				if (_tickSelectorImage == null) {
					CreateDefaultSelector(TickStyle == DesktopTickStyle.Top);
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Image to represent the thumb paddle of the track
		/// </summary>
		public Image TickSelectorImage {
			get { return _tickSelectorImage; }
			set {
				_tickSelectorImage = value;
				Invalidate();
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Generates a VistaFull thumb selector image
		/// </summary>
		/// <param name="FlipOnHorizon">Whether to rotate 180 degrees (Good for thumb-up shapes when Tick Style is Top)</param>
		private void CreateDefaultSelector(bool FlipOnHorizon) {
			// Without visual styles the triangle runs from (4,0) to (Width-8,0) to an apex at
			// (Width/2-2, Height/2-Margin.Top); with a zero top margin that is (4,0), (12,0) and
			// (8,9) on this 20x18 bitmap.
			Bitmap tmp = new Bitmap(20, 18, PixelFormat.Format32bppArgb);
			if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.TrackBar.ThumbBottom.Normal)) {
				using (Graphics g = Graphics.FromImage(tmp))
				{
					VisualStyleRenderer vsr = new VisualStyleRenderer(VisualStyleElement.TrackBar.ThumbBottom.Normal);
					vsr.DrawBackground(g, new Rectangle(0, 0, tmp.Width, tmp.Height));
				}
			}
			else {
				//Draw the thumb down-pointing arrow ourselves
				Graphics g = Graphics.FromImage(tmp);
				g.SmoothingMode = SmoothingMode.AntiAlias;
				using (SolidBrush sb = new SolidBrush(Color.Black)) {
					g.FillPolygon(sb, new Point[] {
						new Point(4, 0),
						new Point(tmp.Width - 8, 0), 
						new Point(tmp.Width / 2 - 2, tmp.Height / 2 - this.Margin.Top),
						new Point(4, 0) });
				}
			}
			// Rotate180FlipX amounts to a vertical flip, which turns the downward thumb to point
			// up for top ticks.
			if (FlipOnHorizon) {
				//Thumb up
				tmp.RotateFlip(RotateFlipType.Rotate180FlipX);
				_tickSelectorImage = tmp;
			}
			else {
				_tickSelectorImage = tmp;
			}
		}
		#endregion
		#region Constructor
		public DesktopTrackbar()
			: base() {
			// UserPaint sends all drawing through OnPaint, ResizeRedraw repaints on every resize,
			// and AllPaintingInWmPaint skips a separate background erase.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
			// Allows a Transparent BackColor, which DrawBackground then leaves unfilled.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			UpdateStyles();
			if (_tickSelectorImage == null) {
				CreateDefaultSelector(TickStyle == DesktopTickStyle.Top);
			}
		}
		#endregion
		#region Protected methods

		/// <summary>
		/// Margin.Top sets the position of the top tick row, so a change triggers a repaint.
		/// </summary>
		protected override void OnMarginChanged(EventArgs e) {
			Invalidate();
			base.OnMarginChanged(e);
		}
		protected override void OnValueChanged(EventArgs e) {
			base.OnValueChanged(e);
		}

		/// <summary>
		/// Draw the back-of-the-slider
		/// </summary>
		/// <param name="g"></param>
		protected void DrawTrack(Graphics g) {
			int trackThickness = 2;
			// The 2-pixel track is centred vertically and inset by half the thumb width at each
			// end; a 200-pixel area with a 20-pixel thumb gives a track starting at x=10 that is
			// 180 pixels wide.
			int trackY = DisplayRectangle.Height / 2;
			int trackXOffset = _tickSelectorImage.Width / 2;
			int trackWidth = DisplayRectangle.Width - (trackXOffset + _tickSelectorImage.Width / 2);

			Rectangle trackBar = new Rectangle(trackXOffset, trackY - trackThickness / 2, trackWidth, trackThickness);
			TrackBarRenderer.DrawHorizontalTrack(g, trackBar);
		}

		/// <summary>
		/// Draw tick marks along the track, on the correct side of the area
		/// </summary>
		/// <param name="g"></param>
		protected void DrawTicks(Graphics g) {
			int trackYMiddle = DisplayRectangle.Height / 2;
			int tickHeight = 10;
			int trackXOffset = _tickSelectorImage.Width / 2;
			int trackWidth = DisplayRectangle.Width - (trackXOffset + _tickSelectorImage.Width / 2);
			// Integer division: a 0..10 range with frequency 1 gives 10 intervals of 180/10 = 18
			// pixels, and the inclusive loop draws 11 marks; a range smaller than the frequency
			// still gives one interval.
			int nTicks = Math.Max(1, (Maximum - Minimum) / TickFrequency);
			int tickIncrement = trackWidth / nTicks;
			int tickWidth = 5;
			Rectangle tickRect;
			switch (_tickStyle) {
				case DesktopTickStyle.Bottom:
					tickRect = new Rectangle(trackXOffset, DisplayRectangle.Bottom - tickHeight, tickWidth, tickHeight);
					break;
				case DesktopTickStyle.Top:
					tickRect = new Rectangle(trackXOffset, DisplayRectangle.Top + Margin.Top, tickWidth, tickHeight);
					break;
				default:
					tickRect = new Rectangle(trackXOffset, trackYMiddle - tickHeight / 2, tickWidth, tickHeight);
					break;
			}

			for (int i = 0; i <= nTicks; i++) {
				TrackBarRenderer.DrawHorizontalTicks(g, tickRect, 1, EdgeStyle.Etched);
				tickRect.X += tickIncrement;
			}
		}

		/// <summary>
		/// Draw the slider thumb
		/// </summary>
		/// <param name="g"></param>
		protected void DrawThumb(Graphics g) {
			if (_tickSelectorImage == null) return;
			Rectangle sliderRect = new Rectangle(0, 0, _tickSelectorImage.Width, _tickSelectorImage.Height); ;
			int trackWidth = DisplayRectangle.Width;
			trackWidth -= _tickSelectorImage.Width;
			// The long cast keeps the product from overflowing int. With 180 pixels of travel,
			// Value 5 in a 0..10 range puts the thumb at x=90, and an empty range pins it at 0.
			sliderRect.X += (Maximum > Minimum) ? (int)((long)trackWidth * (Value - Minimum) / (Maximum - Minimum)) : 0;
			g.FillRectangle(System.Drawing.Brushes.Red, sliderRect);
			_lastThumbPosition = sliderRect;
		}

		protected void DrawBackground(Graphics g) {
			if (BackColor == Color.Transparent) return;
			using (SolidBrush sb = new SolidBrush(BackColor)) {
				g.FillRectangle(sb, DisplayRectangle);
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			if (_tickSelectorImage == null) {
				CreateDefaultSelector(TickStyle == DesktopTickStyle.Top);
			}
			// When themed trackbar rendering is not available, nothing at all is painted.
			if (!TrackBarRenderer.IsSupported)
				return;
			e.Graphics.DrawRectangle(System.Drawing.Pens.Black, DisplayRectangle);
			DrawThumb(e.Graphics);
		}
		#endregion
	}
}
