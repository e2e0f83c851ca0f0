using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.DataControls {
	/// <summary>
	/// DataGridView cell used by DataGridViewVistaButtonColumn. Draws a sexy button for you.
	/// </summary>
	public class DataGridViewVistaButtonCell : DataGridViewButtonCell {
		public bool ButtonClicked { get; private set; }

		public bool ButtonDisabled { get; set; }

		private bool _mouseDown = false;

		#region bg arrgs
		private Color _gradientStartColorNormal = Color.FromArgb(28, 55, 82);
		private Color _gradientStartColorHover = Color.FromArgb(47, 92, 138);
		private Color _gradientStartColor = Color.FromArgb(28, 55, 82);
		private Color _gradientEndColor = Color.FromArgb(41, 119, 182);

		private Color _pressedColor = Color.Black;
		private Color _disabledColor = Color.LightGray;

		private int _leftMargin = 30;
		private int _rightMargin = 30;
		private int _topMargin = 2;
		private int _bottomMargin = 3;
		#endregion

		/// <summary>
		/// The inner rectangle that defines where the button is.
		/// </summary>
		private Rectangle _rect {
			get {
				return new Rectangle(_leftMargin, _topMargin, Size.Width - _leftMargin - _rightMargin, Size.Height - _topMargin - _bottomMargin);
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DataGridViewVistaButtonCell()
			: base() {
			ButtonClicked = false;
		}

		//sets the bg color of the button
		//gets called on MOUSEMOVE events
		//handles draggin/mouseups over buttons which causes it to repaint
		protected override void OnMouseMove(System.Windows.Forms.DataGridViewCellMouseEventArgs e) {
			if (_rect.Contains(e.Location)) {
				//mouseinside
				_gradientStartColor = _gradientStartColorHover;
			}
			else {
				_gradientStartColor = _gradientStartColorNormal;
			}
			DataGridView.Invalidate();
		}

		//fixes issue in win2003 server (OnMouseMove not firing.)
		protected override void OnMouseLeave(int rowIndex) {
			_mouseDown = false;
			ButtonClicked = false;
			_gradientStartColor = _gradientStartColorNormal;
			DataGridView.Invalidate();
		}
		//sets the bg color of the button
		//gets called on LEFT MOUSE BUTTON DOWN  events, not mouse up
		//handles draggin/mouseups over buttons which causes it to repaint
		protected override void OnMouseDown(System.Windows.Forms.DataGridViewCellMouseEventArgs e) {
			if (_rect.Contains(e.Location)) {
				_mouseDown = true;
				ButtonClicked = true;
			}
		}
		//sets the bg color of the button
		//gets called on LEFT MOUSE BUTTON UP events,
		//handles draggin/mouseups over buttons which causes it to repaint
		protected override void OnMouseUp(System.Windows.Forms.DataGridViewCellMouseEventArgs e) {
			_mouseDown = false;
			ButtonClicked = false;
		}

		/// <summary>
		/// Overrides button painting, uses _gradientStartColor and _gradientEndColor for the background
		/// color and _pressedColor when pressed.
		/// </summary>
		protected override void Paint(System.Drawing.Graphics graphics
						, System.Drawing.Rectangle clipBounds
						, System.Drawing.Rectangle cellBounds
						, int rowIndex
						, DataGridViewElementStates elementState
						, object value
						, object formattedValue
						, string errorText
						, DataGridViewCellStyle cellStyle
						, DataGridViewAdvancedBorderStyle advancedBorderStyle
						, DataGridViewPaintParts paintParts) {

			using (Brush brush = new SolidBrush(cellStyle.BackColor)) {
				graphics.FillRectangle(brush, cellBounds);
			}

			Rectangle usableRect = _rect;
			if (usableRect.Width <= 0 || usableRect.Height <= 0) return;

			using (Image buttonImage = new Bitmap(usableRect.Width, usableRect.Height)) {
					using (Bitmap bmp = new Bitmap(usableRect.Width, usableRect.Height)) {
						using (Graphics imageGraphics = Graphics.FromImage(buttonImage)) {
							Rectangle rect = new Rectangle(cellBounds.X + _leftMargin, cellBounds.Y + _topMargin
								, cellBounds.Width - _leftMargin - _rightMargin
								, cellBounds.Height - _topMargin - _bottomMargin);

							if (ButtonDisabled) {
								using (Brush brush = new SolidBrush(_disabledColor)) {
									imageGraphics.FillRectangle(brush, 0, 0, usableRect.Width, usableRect.Height);
								}
							}
							else if (_mouseDown) {
								using (Brush brush = new SolidBrush(_pressedColor)) {
									imageGraphics.FillRectangle(brush, 0, 0, usableRect.Width, usableRect.Height);
								}
							}
							else {
								using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, usableRect.Width, usableRect.Height), _gradientEndColor, _gradientStartColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical)) {
									imageGraphics.FillRectangle(brush, 0, 0, usableRect.Width, usableRect.Height);
								}
							}

							using (Label l = new Label() { AutoSize = false, Width = usableRect.Width, Height = usableRect.Height
								, TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.Transparent, Image = buttonImage
								, Text = (string)value, ForeColor = Color.White }) {

							//draw the image to the bitmap.
							l.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
							graphics.DrawImage(bmp, rect);
							}
						}
					}
			}
		}
	}
}
