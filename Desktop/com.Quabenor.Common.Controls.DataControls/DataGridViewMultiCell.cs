using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.Quabenor.Common.Controls.DataControls
{
	#region DataGridViewMultiCell
	public class DataGridViewMultiCell : DataGridViewCell
	{
		bool _mouseIsHoving;
		public bool MouseIsHoving
		{
			get
			{
				return _mouseIsHoving;
			}
			set
			{
				if (value != _mouseIsHoving)
				{
					_mouseIsHoving = value;
                    ((DataGridViewMultiColumn)OwningColumn).DataGridView.InvalidateCell(this);
				}
			}
		}

		bool _mouseDown;
		public bool MouseDown 
		{
			get
			{
				return _mouseDown;
			}
			set
			{
				if (value != _mouseDown)
				{
					_mouseDown = value;
                    ((DataGridViewMultiColumn)OwningColumn).DataGridView.InvalidateCell(this);
				}
			}
		}


		#region ViewTypeChanged

		private EventHandler<ViewTypeChangedEventArgs> _viewTypeChanged;

		/// <summary>
		/// Fires when the value is changed, and the new value causes the ViewType to change.
		/// </summary>
		public event EventHandler<ViewTypeChangedEventArgs> ViewTypeChanged
		{
			add
			{
				lock (this)
					_viewTypeChanged += value;
			}
			remove
			{
				lock (this)
					_viewTypeChanged -= value;
			}
		}
		#endregion

		#region ViewType property

        private ValueData _currentValue = new ValueData();
        public ValueData CurrentValue
        {
			set
			{
				if (value.View != CurrentValue.View)
				{
					_viewTypeChanged?.Invoke(this, new ViewTypeChangedEventArgs(CurrentValue.View, value.View));
                }
				_currentValue = value;
			}
			get
			{
				return _currentValue;
			}
		}

        public ViewType CurrentViewType
        {
            get
            {
                return CurrentValue.View;
            }
        }

		#region Properties for individual view types

		public TextCellType TextCell {get; set;}

		public ProgressBarCellType ProgressBarCell {get; set;}

		public ImageCellType ImageCell {get; set;}

		public ButtonCellType ButtonCell {get; set;}
		#endregion
		#endregion

		public override Type FormattedValueType
		{
			get
			{
				return typeof(ValueData);
			}
		}




		DataGridViewMultiColumn.CellPropertiesType _cellProperties;
		public DataGridViewMultiColumn.CellPropertiesType CellProperties
		{
			get
			{
				if (_cellProperties == null)
				{
					_cellProperties = ((DataGridViewMultiColumn)OwningColumn).CellProperties.Clone();
                    DataGridView.InvalidateCell(this);
                }
				return _cellProperties;
			}
		}
		public bool HasCellProperties
		{
			get
			{
                return (_cellProperties != null);
			}
		}


		public DataGridViewMultiCell()
		{
			Init();
		}

        ViewType _lastViewType;

		private void Init()
		{
			TextCell = new TextCellType(this);
			ProgressBarCell = new ProgressBarCellType(this);
			ImageCell = new ImageCellType(this);
			ButtonCell = new ButtonCellType(this);
		}

		protected override Rectangle GetContentBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
		{
            switch (CurrentViewType)
            {
            case ViewType.Button:
                return ButtonCell.GetContentBounds(rowIndex);
            case ViewType.Image:
                return ImageCell.GetContentBounds(rowIndex);
            case ViewType.Text:
                return TextCell.GetContentBounds(rowIndex);
            default:
                return base.GetContentBounds(graphics, cellStyle, rowIndex);
            }
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
            if (DataGridView == null)
            {
                return;
            }

			base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & (~(DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ErrorIcon)));

			//See if the value passed in is a ValueData
			ValueData vd = formattedValue as ValueData;
			if (vd != null)
			{
                switch (vd.View)
                {
                case ViewType.Text:
                    TextCell.Paint(vd.TextValues, graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
					break;
                case ViewType.ProgressBar:
                    ProgressBarCell.Paint(vd.ProgressBarValues, graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
					break;
                case ViewType.Image:
                    ImageCell.Paint(vd.ImageValues, graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
					break;
                case ViewType.Button:
                    ButtonCell.Paint(vd.ButtonValues, graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
					break;
                default:
                    //We don't draw anything here, it is a blank cell.
					break;
				}
			}
		}

		protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
		{
            //If the view type is one that shows the hand cursor, check whether the mouse is over the content
            //before changing the mouse
            var passOne = ((DataGridViewMultiColumn)OwningColumn).ShowCursorViewTypeList.Contains(CurrentViewType);
            if (passOne)
			{
                Rectangle rectButton = GetContentBounds(e.RowIndex);
                if (rectButton.Contains(e.Location))
                {
                    Cursor.Current = Cursors.Hand;
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                }

			}
			else
			{
				Cursor.Current = Cursors.Default;
			}



			if (GetContentBounds(e.RowIndex).Contains(e.Location))
			{
				MouseIsHoving = true;
			}
			else
			{
				MouseIsHoving = false;
			}

		}
		protected override void OnMouseLeave(int rowIndex)
		{
			MouseIsHoving = false;
			MouseDown = false;
		}
		protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
		{
			if (GetContentBounds(e.RowIndex).Contains(e.Location))
			{
				MouseDown = true;
			}
		}
		protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
		{
			MouseDown = false;
		}

		public class TextCellType
		{
			private DataGridViewMultiCell _parent;

			DataGridViewMultiColumn ParentColumn
			{
				get
				{
					return (DataGridViewMultiColumn)_parent.OwningColumn;
				}
			}

			public TextCellType(DataGridViewMultiCell parent)
			{
				_parent = parent;
				Init();
			}

			private void Init()
			{
			}

			public Rectangle GetContentBounds(int rowIndex)
			{
				DataGridViewMultiCell.ValueData vd = _parent.CurrentValue;
				if (vd != null)
				{
					if (vd.TextValues != null)
					{
						if (!string.IsNullOrEmpty(vd.TextValues.Text))
						{
							Size size = _parent.GetSize(rowIndex);
							Padding padding = ParentColumn.DefaultCellStyle.Padding;
							Size sizeStr = TextRenderer.MeasureText(vd.TextValues.Text, ParentColumn.DefaultCellStyle.Font);

							switch (ParentColumn.DefaultCellStyle.Alignment)
							{
							case DataGridViewContentAlignment.MiddleCenter:
								{
									int left = size.Width / 2 - sizeStr.Width / 2;
									int top = size.Height / 2 - sizeStr.Height / 2;
									return new Rectangle(left, top, sizeStr.Width, sizeStr.Height);
								}
							case DataGridViewContentAlignment.MiddleLeft:
							default:
								{
									int left = padding.Left;
									int top = size.Height / 2 - sizeStr.Height / 2;
									return new Rectangle(left, top, sizeStr.Width, sizeStr.Height);
								}
							case DataGridViewContentAlignment.MiddleRight:
								{
									int left = size.Width - sizeStr.Width - padding.Right;
									int top = size.Height / 2 - sizeStr.Height / 2;
									return new Rectangle(left, top, sizeStr.Width, sizeStr.Height);
								}
							}
						}
					}
				}
				return new Rectangle(0, 0, 0, 0);
			}

			public void Paint(ValueData valueData, Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				//Fill the cell with the background color.
				using (Brush bckBrush = new SolidBrush(cellStyle.BackColor))
				{
					graphics.FillRectangle(bckBrush, cellBounds);
				}


				//Paint the text
				{
					TextFormatFlags format = TextFormatFlags.WordEllipsis | TextFormatFlags.LeftAndRightPadding;

					//Check the alignment.
					switch (ParentColumn.DefaultCellStyle.Alignment)
					{
					case DataGridViewContentAlignment.MiddleCenter:
						{
							format |= TextFormatFlags.HorizontalCenter;
							break;
						}
					case DataGridViewContentAlignment.MiddleLeft:
						{
							break;
						}
					case DataGridViewContentAlignment.MiddleRight:
						{
							format |= TextFormatFlags.Right;
							break;
						}
					}

                    //Find the right foreground color
					Color foreColor = ParentColumn.CellProperties.TextCellProperties.ForeColor;
					if (_parent.MouseIsHoving)
                    {
						foreColor = ParentColumn.CellProperties.TextCellProperties.HoverForeColor;
                    }

					TextRenderer.DrawText(graphics, valueData.Text, _parent.DataGridView.Font, cellBounds, foreColor, format | TextFormatFlags.VerticalCenter);
				}
			}

			public class ValueData
			{
				public string Text {get;set;}

			}
		}

		public class ProgressBarCellType
		{
			private DataGridViewMultiCell _parent;
			public Color ProgDrawColor { get; set; }
			public Color FreeDrawColor { get; set; }
			public int LeftMargin { get; set; }
			public int RightMargin { get; set; }
			public int TopMargin { get; set; }
			public int BottomMargin { get; set; }

			/// <summary>
			/// The time between animation updates, in milliseconds.  Bigger number is slower.
			/// </summary>
			public int AnimationIntervalMilliseconds {get;set;}

			/// <summary>
			/// The number of steps to do animation in.  Bigger number is slower.
			/// </summary>
			public int AnimationCount {get;set;}

			/// <summary>
			/// The number of the current step in the animation sequence.
			/// </summary>
			public int CurrentAnimationCount {get;set;}

			public ProgressBarCellType(DataGridViewMultiCell parent)
			{
				_parent = parent;
				Init();
			}

			int _timerKey;
			bool _timerStarted;

			/// <summary>
			/// This is a collection of our timer objects.  Code elsewhere guarantees that we'll only set up one timer for each timer
			/// interval that we create.
			/// </summary>
			static readonly Dictionary<int, System.Windows.Forms.Timer> _timerList = new Dictionary<int, System.Windows.Forms.Timer>();

			private void Init()
			{
				ProgDrawColor = Color.LimeGreen;
				FreeDrawColor = Color.LightGray;
				LeftMargin = 4;
				RightMargin = 5;
				TopMargin = 3;
				BottomMargin = 4;
				AnimationIntervalMilliseconds = 40;
				AnimationCount = 20;

				_parent.ViewTypeChanged += new EventHandler<ViewTypeChangedEventArgs>(_parent_ViewTypeChanged);
			}

			private void _parent_ViewTypeChanged(object sender, ViewTypeChangedEventArgs e)
			{
				if (e.NewViewType == ViewType.ProgressBar)
				{
					StartTimer();
				}
				else if (e.OldViewType == ViewType.ProgressBar)
				{
					StopTimer();
				}

			}

			internal void StartTimer()
			{
				lock (_timerList)
				{
					//If our timer is already started, bail now.
					if (this._timerStarted)
					{
						return;
					}

					//Mark our timer as started.
					this._timerStarted = true;

					this._timerKey = this.AnimationIntervalMilliseconds << 8 + this.AnimationCount;

					if (_timerList.ContainsKey(_timerKey))
					{
						//Since a timer for our cell's animation interval and count exists already, just all this cell to the existing timer
						Timer timer = _timerList[_timerKey];
						List<DataGridViewMultiCell> cells = (List<DataGridViewMultiCell>)timer.Tag;
						cells.Add(this._parent);
					}
					else
					{
						//Since a timer for our cell's animation interval and count doesn't exist already, create a new timer, set it up properly, then
						//add it to the list, then start it.
						Timer timer = new Timer();
						timer.Interval = this.AnimationIntervalMilliseconds;
						timer.Tick += new EventHandler(timer_Tick);
						List<DataGridViewMultiCell> cells = new List<DataGridViewMultiCell>();
						cells.Add(this._parent);
						timer.Tag = cells;
						_timerList.Add(this._timerKey, timer);
						timer.Start();
					}
				}
			}

			internal void StopTimer()
			{
				lock (_timerList)
				{
					//If our timer is already stopped, bail now.
					if (!this._timerStarted)
					{
						return;
					}

					//Clear the started flag.
					this._timerStarted = false;

					//If there are no timers in the list, there's nothing for us to do.  (This case can't happen because we bail at the start of
					//this sub if this timer isn't started, but the logic is a little too complex to follow all the time, so we'll be paranoid
					//for future programmers).
					if (_timerList.Count == 0)
					{
						return;
					}

					if (_timerList.ContainsKey(this._timerKey))
					{
						Timer timer = _timerList[this._timerKey];
						List<DataGridViewMultiCell> cells = (List<DataGridViewMultiCell>)timer.Tag;
						cells.Remove(this._parent);
						if (cells.Count == 0)
						{
							timer.Stop();
							timer.Tick -= new EventHandler(timer_Tick);
							_timerList.Remove(this._timerKey);
						}
					}
				}
			}

			private static void timer_Tick(object sender, EventArgs e)
			{
				try
				{
					lock (_timerList)
					{
						List<DataGridViewMultiCell> cells = (List<DataGridViewMultiCell>)((Timer)sender).Tag;

						int newAnimationCount = cells[0].ProgressBarCell.CurrentAnimationCount + 1;
						if (newAnimationCount > cells[0].ProgressBarCell.AnimationCount)
						{
							newAnimationCount = 0;
							((Timer)sender).Interval = 2000;
						}
						else
						{
							((Timer)sender).Interval = cells[0].ProgressBarCell.AnimationIntervalMilliseconds;
						}

						DataGridViewMultiCell[] cellsArray = cells.ToArray();
						for (int i = 0; i < cellsArray.Length; i++)
						{
							//If the parent cell has been reset (eg, them grid has been cleared and the cell removed) then
							//remove it from the list.  If we have no more cells in our list, we'll close the timer (in
							//StopTimer).
							if (cellsArray[i].DataGridView == null)
							{
                                cellsArray[i].ProgressBarCell.StopTimer();
							}
							else
							{
								cellsArray[i].ProgressBarCell.CurrentAnimationCount = newAnimationCount;
                            }
						}
						cellsArray[0].DataGridView.InvalidateColumn(cellsArray[0].ColumnIndex);
					}
				}
				catch
				{
				}
			}

			public void Paint(ValueData valueData, Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				//Calculate the bounds of the progress bar
				Rectangle ProgRect = new Rectangle(cellBounds.X + LeftMargin, cellBounds.Y + TopMargin, cellBounds.Width - LeftMargin - RightMargin, cellBounds.Height - TopMargin - BottomMargin);

				//Start by getting a smaller rectangle by excluding the outside edges (which will be drawn by Windows).
                Rectangle remainingRect = new Rectangle(ProgRect.Left + 1, ProgRect.Top + 1, ProgRect.Width - 1, ProgRect.Height - 1);

				//Get the area outside of the margin rect and paint that the backcolor.  This way we take care of painting the margins (which
				//we do ourselves) AND painting the background color of this cell.
				using (Brush backBrush = new SolidBrush(cellStyle.BackColor))
				{
					//Draw the background area above the progress bar rect.
					graphics.FillRectangle(backBrush, cellBounds.Left, cellBounds.Top, cellBounds.Width, ProgRect.Top - cellBounds.Top);

					//Draw the background area below the progress bar rect.
					graphics.FillRectangle(backBrush, cellBounds.Left, ProgRect.Bottom + 1, cellBounds.Width, cellBounds.Bottom - ProgRect.Bottom - 1);

					//Draw the background area to the left of the progress bar rect.
					graphics.FillRectangle(backBrush, cellBounds.Left, cellBounds.Top, ProgRect.Left - cellBounds.Left, cellBounds.Height);

					//Draw the background area to the right of the progress bar rect.
					graphics.FillRectangle(backBrush, ProgRect.Right + 1, cellBounds.Top, cellBounds.Right - ProgRect.Right, cellBounds.Height);
				}


				//Percent done of the download.
				float percentCompleted = valueData.BytesTotal == 0 ? 0 : ((float)valueData.BytesCurrent) / ((float)valueData.BytesTotal);

				//How wide our hilighted area should be	
				int completedWidth = (int)(percentCompleted * remainingRect.Width);

				//How wide our free area should be
				int freeWidth = remainingRect.Width - completedWidth;

				//Setup the two rectangles.  The hilighted one starts hard against the left margin, and the free one starts hard against the
				//right edge of the hilighted one.
				Rectangle completedRect = new Rectangle(remainingRect.Left, remainingRect.Top, completedWidth, remainingRect.Height);
				Rectangle freeRect = new Rectangle(completedRect.Right, remainingRect.Top, freeWidth, remainingRect.Height);

				//Divide each rect up into top and bottom halves (for better progress bar effects).
				Rectangle completedRectTop = new Rectangle(completedRect.Left, completedRect.Top, completedRect.Width, completedRect.Height / 2);
				Rectangle freeRectTop = new Rectangle(freeRect.Left, freeRect.Top, freeRect.Width, freeRect.Height / 2);


				//If our hilighted area is more than 0 px wide, draw it with a linear gradient to make it look raised.
				if (completedRectTop.Width > 0)
				{
					using (LinearGradientBrush brush = new LinearGradientBrush(completedRectTop, cellStyle.BackColor, ProgDrawColor, LinearGradientMode.Vertical))
					{
						brush.WrapMode = WrapMode.TileFlipX;
						graphics.FillRectangle(brush, completedRect);
					}
				}

				//If our free / incomplete area is more than 0 px wide, draw it with a linear gradient to make it look raised.
				if (freeRectTop.Width > 0)
				{
					using (LinearGradientBrush brush = new LinearGradientBrush(freeRectTop, cellStyle.BackColor, FreeDrawColor, LinearGradientMode.Vertical))
					{
						brush.WrapMode = WrapMode.TileFlipX;
						graphics.FillRectangle(brush, freeRect);
					}
				}

				//Draw the "white band" animating back and forth across the progress bar
				//See how tal the animation bar should be
				int animationWidthHeight = remainingRect.Height * 2;

				//See how wide the animation bar increment is
				int animationWidthIncrement = remainingRect.Width / this.AnimationCount;

				//Create the display bounds for our animation bar.
				Rectangle animationBoundsRect = new Rectangle(remainingRect.Left - animationWidthHeight / 2 + CurrentAnimationCount * animationWidthIncrement, remainingRect.Top, animationWidthHeight, remainingRect.Height);

				Rectangle animationWhiteLeftRect = new Rectangle(animationBoundsRect.Left, animationBoundsRect.Top, animationBoundsRect.Width / 2, animationBoundsRect.Height);

				Color animationTransparentWhite = Color.FromArgb(0, Color.White);
				Color animationOpaqueWhite = Color.FromArgb(100, Color.White);

				//Draw the left / top of the ball
				using (LinearGradientBrush brush = new LinearGradientBrush(animationWhiteLeftRect, animationTransparentWhite, animationOpaqueWhite, LinearGradientMode.Horizontal))
				{
					brush.WrapMode = WrapMode.TileFlipX;
					Region oldClip = graphics.Clip;
					graphics.Clip = new Region(remainingRect);
					graphics.FillRectangle(brush, animationBoundsRect);
					graphics.Clip = oldClip;
				}

				//Paint the border around the progress bar.
				using (Pen borderPen = new Pen(Color.LightGray))
				{
					graphics.DrawRectangle(borderPen, ProgRect);
				}
			}

			public class ValueData
			{
				public ulong BytesCurrent {get;set;}
				public ulong BytesTotal {get;set;}
			}
		}

		public class ImageCellType
		{
			private DataGridViewMultiCell _parent;

			public ImageCellType(DataGridViewMultiCell parent)
			{
				_parent = parent;
				Init();
			}

			private void Init()
			{
			}

			/// <summary>
			/// Given the current value, returns the bounds of the image to be drawn
			/// </summary>
			/// <param name="rowIndex"></param>
			/// <returns></returns>
			public Rectangle GetContentBounds(int rowIndex)
			{
				DataGridViewMultiCell.ValueData vd = _parent.CurrentValue;
				if (vd != null)
				{
					if (vd.ImageValues != null)
					{
						if (vd.ImageValues.Image != null)
						{
							Size size = _parent.GetSize(rowIndex);
							int left = size.Width / 2 - vd.ImageValues.Image.Width / 2;
							int top = size.Height / 2 - vd.ImageValues.Image.Height / 2;

							return new Rectangle(left, top, vd.ImageValues.Image.Width, vd.ImageValues.Image.Height);
						}
					}
				}
				return new Rectangle(0, 0, 0, 0);
			}

			public void Paint(ValueData valueData, Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				////Fill the cell with the background color.
				using (SolidBrush bckBrush = new SolidBrush(cellStyle.BackColor))
				{
					graphics.FillRectangle(bckBrush, cellBounds);
				}

				//Draw the image centered in the cell.
				if (valueData.Image == null)
				{
					return;
				}
				int left = cellBounds.Left + cellBounds.Width / 2 - valueData.Image.Width / 2;
				int top = cellBounds.Top + cellBounds.Height / 2 - valueData.Image.Height / 2;
				graphics.DrawImage(valueData.Image, left, top);
			}

			public class ValueData
			{
				public Image Image { get; set; }
			}

		}

		public class ButtonCellType
		{
			private DataGridViewMultiCell _parent;

			DataGridViewMultiCell ParentCell
			{
				get
				{
					return _parent;
				}
			}
			DataGridViewMultiColumn ParentColumn
			{
				get
				{
					return (DataGridViewMultiColumn)_parent.OwningColumn;
				}
			}

			DataGridViewMultiColumn.ButtonCellPropertiesType Properties
			{
				get
				{
					if (ParentCell.HasCellProperties)
					{
						return ParentCell.CellProperties.ButtonCellProperties;
					}
					else
					{
						return ParentColumn.CellProperties.ButtonCellProperties;
					}
				}
			}

			public Rectangle GetContentBounds(int rowIndex)
			{
				return new Rectangle(this.Properties.LeftMargin, this.Properties.TopMargin, _parent.GetSize(rowIndex).Width - this.Properties.LeftMargin - this.Properties.RightMargin, _parent.GetSize(rowIndex).Height - this.Properties.TopMargin - this.Properties.BottomMargin);
			}

			public ButtonCellType(DataGridViewMultiCell parent)
			{
				_parent = parent;

				Init();
			}

			private void Init()
			{
			}

			/// <summary>
			/// Given the bounding rectangle of a cell, this computes the GraphicsPath that
			/// can be used to draw a button with rounded corners
			/// </summary>
			/// <param name="rect"></param>
			/// <returns></returns>
			private GraphicsPath GetButtonPath(Rectangle rect)
			{
				int width = rect.Width - 1;
				int height = rect.Height - 1;
				int radius = 3;
				GraphicsPath path = new GraphicsPath();
				Rectangle r = new Rectangle(0, height - radius * 2, radius * 2, radius * 2);

				path.AddArc(r, 90, 90);
				path.AddLine(0, height - radius, 0, radius);
				r = new Rectangle(0, 0, radius * 2, radius * 2);
				path.AddArc(r, 180, 90);
				path.AddLine(radius, 0, width - radius, 0);
				r = new Rectangle(width - radius * 2, 0, radius * 2, radius * 2);
				path.AddArc(r, 270, 90);
				path.AddLine(width, radius, width, height - radius);
				r = new Rectangle(width - radius * 2, height - radius * 2, radius * 2, radius * 2);
				path.AddArc(r, 0, 90);
				path.AddLine(width - radius, height, radius, height);
				path.CloseFigure();
				return path;
			}

			public void Paint(ValueData valueData, Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
			{
				//Derive the absolute cellBounds of the button given the left and top margins.
				Rectangle ProgRect = new Rectangle(cellBounds.X + this.Properties.LeftMargin, cellBounds.Y + this.Properties.TopMargin, cellBounds.Width - this.Properties.LeftMargin - this.Properties.RightMargin, cellBounds.Height - this.Properties.TopMargin - this.Properties.BottomMargin);

				//Get the area outside of the margin rect and paint that the backcolor.  This way we take care of painting the margins (which
				//we do ourselves) AND painting the background color of this cell.
				using (Brush backBrush = new SolidBrush(cellStyle.BackColor))
				{
					//Draw the background area above the button rect.
					graphics.FillRectangle(backBrush, cellBounds.Left, cellBounds.Top, cellBounds.Width, ProgRect.Top - cellBounds.Top);

					//Draw the background area below the button rect.
					graphics.FillRectangle(backBrush, cellBounds.Left, ProgRect.Bottom + 1, cellBounds.Width, cellBounds.Bottom - ProgRect.Bottom - 1);

					//Draw the background area to the left of the button rect.
					graphics.FillRectangle(backBrush, cellBounds.Left, cellBounds.Top, ProgRect.Left - cellBounds.Left, cellBounds.Height);

					//Draw the background area to the right of the button rect.
					graphics.FillRectangle(backBrush, ProgRect.Right + 1, cellBounds.Top, cellBounds.Right - ProgRect.Right, cellBounds.Height);
				}

				//We need to create our bitmap and our temporary graphics.
				Rectangle buttonRect = ProgRect;
				if (buttonRect.Width <= 0 || buttonRect.Height <= 0)
				{
					return;
				}
				using (Image img	= new Bitmap(buttonRect.Width, buttonRect.Height))
				{
					using (Bitmap resImg = new Bitmap(buttonRect.Width, buttonRect.Height))
					{
						using (Graphics gphics = Graphics.FromImage(img))
						{

							DataGridViewMultiColumn.ButtonCellPropertiesType.PropertiesType settings = null;
							if (valueData.ButtonDisabled)
							{
								settings = this.Properties.DisabledProperties;
							}
							else
							{
								if (ParentCell.MouseDown)
								{
									settings = this.Properties.PressedProperties;
								}
								else
								{
									if (ParentCell.MouseIsHoving)
									{
										settings = this.Properties.HoverProperties;
									}
									else
									{
										settings = this.Properties.NormalProperties;
									}
								}
							}

							if (settings.UseGradient)
							{
								using (Brush buttonFillBrush = new LinearGradientBrush(new Rectangle(0, 0, buttonRect.Width, buttonRect.Height), settings.GradientStartColor, settings.GradientEndColor, LinearGradientMode.Vertical))
								{
									if (settings.UseRoundCorners)
									{
										using(GraphicsPath path = GetButtonPath(buttonRect))
										{
											using (Brush backBrush = new SolidBrush(cellStyle.BackColor))
											{
												gphics.FillRectangle(backBrush, 0, 0, img.Width, img.Height);
											}
											SmoothingMode oldSmoothing = gphics.SmoothingMode;
											gphics.SmoothingMode = SmoothingMode.AntiAlias;
											gphics.FillPath(buttonFillBrush, path);
											gphics.SmoothingMode = oldSmoothing;
										}
									}
									else
									{
										gphics.FillRectangle(buttonFillBrush, 0, 0, buttonRect.Width, buttonRect.Height);
									}
								}
							}
							else
							{
								using (Brush buttonFillBrush = new SolidBrush(settings.ButtonColor))
								{
									if (settings.UseRoundCorners)
									{
										using (GraphicsPath path = GetButtonPath(buttonRect))
										{
											using (Brush backBrush = new SolidBrush(cellStyle.BackColor))
											{
												gphics.FillRectangle(backBrush, 0, 0, img.Width, img.Height);
											}
											SmoothingMode oldSmoothing = gphics.SmoothingMode;
											gphics.SmoothingMode = SmoothingMode.AntiAlias;
											gphics.FillPath(buttonFillBrush, path);
											gphics.SmoothingMode = oldSmoothing;
										}
									}
									else
									{
										gphics.FillRectangle(buttonFillBrush, 0, 0, buttonRect.Width, buttonRect.Height);
									}
								}
							}
							Label lbl = new Label();

							lbl.AutoSize = false;
							lbl.Width = buttonRect.Width;
							lbl.Height = buttonRect.Height;
							lbl.TextAlign = ContentAlignment.MiddleCenter;
							lbl.BackColor = Color.Transparent;
							lbl.Image = img;

							lbl.Text = valueData.ButtonText;
							lbl.ForeColor = settings.TextColor;
							lbl.DrawToBitmap(resImg, new Rectangle(0, 0, resImg.Width, resImg.Height));
							lbl.Dispose();

							//Because progRect is a factored rect
							graphics.DrawImage(resImg, ProgRect);
						}
					}
				}
			}

			public class ValueData
			{
				public string ButtonText {get;set;}
				public bool ButtonDisabled {get;set;}
			}
		}

		public enum ViewType
		{
			None,
			Text,
			Image,
			ProgressBar,
			Button
		}

		public class ViewTypeChangedEventArgs : EventArgs
		{
			public ViewType OldViewType {get; private set;}
			public ViewType NewViewType {get; private set;}

			public ViewTypeChangedEventArgs(ViewType oldViewType, ViewType newViewType)
			{
				OldViewType = oldViewType;
				NewViewType = newViewType;
			}
		}


		public class ValueData
		{
			public ViewType View {get;set;}
			public TextCellType.ValueData TextValues { get; set; }
			public ProgressBarCellType.ValueData ProgressBarValues { get; set; }
			public ImageCellType.ValueData ImageValues { get; set; }
			public ButtonCellType.ValueData ButtonValues { get; set; }

			public ValueData()
			{
				TextValues = new TextCellType.ValueData();
				ProgressBarValues = new ProgressBarCellType.ValueData();
				ImageValues = new ImageCellType.ValueData();
				ButtonValues = new ButtonCellType.ValueData();
			}
		}

		#region DataGridViewCellMouseEventArgs

		public class DataGridViewCellMouseLeaveEventArgs : EventArgs
		{
			public int RowIndex {get;private set;}

			public DataGridViewCellMouseLeaveEventArgs(int rowIndex)
			{
				RowIndex = rowIndex;
			}
		}

		#endregion

	}
	#endregion

}
