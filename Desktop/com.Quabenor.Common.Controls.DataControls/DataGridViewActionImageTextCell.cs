/*
 * Draws a DataGridView cell as one bitmap that holds a status image and a line of colored text,
 * and both the image and the text color follow ActionStatus. While the status is DuringAction and
 * AutoAnimate is on, the cell joins a static WinForms Timer that it shares with every cell having
 * the same interval and frame count. On each tick the frame index advances once, is copied to
 * every cell on that timer, and those cells are invalidated so the grid repaints them through
 * GetFormattedValue in step. Leaving DuringAction takes the cell off its timer, and the timer
 * stops once it has no cells left.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace com.Quabenor.Common.Controls.DataControls
{
    public class DataGridViewActionImageTextCell : DataGridViewImageCell
    {
        public enum ActionStatusType
        {
            BeforeAction,
            DuringAction,
            AfterAction
        }

        public string Text { get; set; }
        public Image BeforeActionImage { get; set; }
        public Image AfterActionImage { get; set; }
        public List<Image> ActionImageFrameList { get; set; }

        public int Margin { get; set; }

        public Color TextColorBeforeAction { get; set; }
        public Color TextColorDuringAction { get; set; }
        public Color TextColorAfterAction { get; set; }

        public Color TransparentImageColor { get; set; }

        public int AnimationIntervalMilliseconds { get; set; }
        public int ImageIndex { get; set; }

        public bool AutoAnimate { get; set; }

        /// <summary>
        /// Shared by all instances and also used as the lock for timer bookkeeping. Each Timer's
        /// Tag holds the list of cells that timer animates.
        /// </summary>
        private static readonly Dictionary<int, Timer> _timerList = new Dictionary<int, Timer>();

        /// <summary>
        /// Computed in StartTimer and kept, so StopTimer leaves the same timer even if the interval
        /// or frame count changes later.
        /// </summary>
        private int _timerKey;
        /// <summary>
        /// Stops a cell from joining a timer twice. StartTimer returns early when this is set, and
        /// StopTimer does nothing unless it is set.
        /// </summary>
        private bool _timerStarted;

        private ActionStatusType _actionStatus;

        public ActionStatusType ActionStatus
        {
            get { return _actionStatus; }
            // Any status other than DuringAction stops the animation. With AutoAnimate off,
            // neither call is made and the timer is left as it was.
            set
            {
                _actionStatus = value;
                if (_actionStatus == ActionStatusType.DuringAction)
                {
                    if (AutoAnimate)
                    {
                        StartTimer();
                    }
                }
                else
                {
                    if (AutoAnimate)
                    {
                        StopTimer();
                    }
                }
            }
        }

        public DataGridViewActionImageTextCell()
        {
            ValueType = typeof (string);
            Value = 0;

            ActionImageFrameList = new List<Image>();
            Margin = 4;
            TextColorBeforeAction = Color.Green;
            TextColorDuringAction = Color.Blue;
            TextColorAfterAction = Color.Red;
            TransparentImageColor = Color.Black;
            AnimationIntervalMilliseconds = 100;
            AutoAnimate = true;
        }

        /// <summary>
        /// Wraps at the frame count: with 3 frames, index 2 becomes 3 and resets to 0. With an
        /// empty list the result is always 0.
        /// </summary>
        public int IncrementImageIndex()
        {
            ImageIndex++;
            if (ImageIndex >= ActionImageFrameList.Count)
            {
                ImageIndex = 0;
            }
            return ImageIndex;
        }


        private Color CurrentTextColor
        {
            get
            {
                switch (ActionStatus)
                {
                    case ActionStatusType.BeforeAction:
                        return TextColorBeforeAction;
                    case ActionStatusType.DuringAction:
                        return TextColorDuringAction;
                    default:
                        return TextColorAfterAction;
                }
            }
        }

        /// <summary>
        /// The cast does not copy, so MakeTransparent acts on the stored image itself for every
        /// later draw. During an action, the shared timer keeps the index inside the frame list.
        /// </summary>
        private Image GetCurrentImage()
        {
            Bitmap bmp;
            switch (ActionStatus)
            {
                case ActionStatusType.BeforeAction:
                    bmp = (Bitmap) BeforeActionImage;
                    break;
                case ActionStatusType.DuringAction:
                    bmp = (Bitmap) ActionImageFrameList[ImageIndex];
                    break;
                default:
                    bmp = (Bitmap) AfterActionImage;
                    break;
            }
            bmp.MakeTransparent(TransparentImageColor);
            return bmp;
        }


        private void StartTimer()
        {
            lock (_timerList)
            {
                if (_timerStarted)
                    return;
                _timerStarted = true;
                // Cells with the same interval and frame count share one timer: 100 ms and 8
                // frames give (100 << 8) + 8 = 25608.
                _timerKey = (AnimationIntervalMilliseconds << 8) + ActionImageFrameList.Count;
                if (_timerList.ContainsKey(_timerKey))
                {
                    var timer = _timerList[_timerKey];
                    var cells = (List<DataGridViewActionImageTextCell>) timer.Tag;
                    cells.Add(this);
                }
                else
                {
                    var timer = new Timer {Interval = AnimationIntervalMilliseconds};
                    timer.Tick += _timer_Tick;
                    var cells = new List<DataGridViewActionImageTextCell> {this};
                    timer.Tag = cells;
                    _timerList.Add(_timerKey, timer);
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// The last cell to leave stops the timer and removes its entry, so a later StartTimer with
        /// that key builds a new timer.
        /// </summary>
        private void StopTimer()
        {
            lock (_timerList)
            {
                if (_timerStarted)
                {
                    _timerStarted = false;
                    if (_timerList.Count == 0)
                        return;
                    if (_timerList.ContainsKey(_timerKey))
                    {
                        var timer = _timerList[_timerKey];
                        var cells = (List<DataGridViewActionImageTextCell>) timer.Tag;
                        cells.Remove(this);
                        if (cells.Count == 0)
                        {
                            timer.Stop();
                            _timerList.Remove(_timerKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first cell's index is advanced, and that value is copied to the other cells so
        /// all of them show the same frame. The loop walks an array copy because StopTimer removes
        /// cells from the Tag list while the loop runs, and StopTimer re-entering the lock is
        /// allowed on the same thread.
        /// </summary>
        private static void _timer_Tick(object sender, EventArgs e)
        {
            lock (_timerList)
            {
                var cells = (List<DataGridViewActionImageTextCell>) ((Timer) sender).Tag;
                int imageIndex = cells[0].IncrementImageIndex();
                DataGridViewActionImageTextCell[] range = cells.ToArray();
                for (int i = 0; i < range.Length; i++)
                {
                    if (range[i].DataGridView == null)
                    {
                        // We do not have datagridview instance here so we can not alter the image for all the cells, so it makes corresponding timer to stop
                        range[i].StopTimer();
                    }
                    else
                    {
                        range[i].ImageIndex = imageIndex;
                        // Invalidating makes the grid repaint the cell, which calls
                        // GetFormattedValue to render the new frame.
                        range[i].DataGridView.InvalidateCell(range[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a bitmap instead of text, sized to the cell inside the margins: column width
        /// 120, row height 30 and Margin 4 give 112 by 22. OwningColumn, OwningRow and
        /// BeforeActionImage must be set.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
                                                    TypeConverter valueTypeConverter,
                                                    TypeConverter formattedValueTypeConverter,
                                                    DataGridViewDataErrorContexts context)
        {
            int width = OwningColumn.Width - Margin*2;
            int height = OwningRow.Height - Margin*2;

            Bitmap bmp = new Bitmap(width, height);

            Control textLabel = new Label
                                  {
                                      AutoSize = false,
                                      Width = width,
                                      Height = height,
                                      TextAlign = ContentAlignment.MiddleLeft,
                                      ForeColor = CurrentTextColor,
                                      BackColor = cellStyle.BackColor,
                                      Text = value as string
                                  };


            // The text starts at Margin plus BeforeActionImage's width whatever the status, and
            // the label's back color comes from the cell style.
            textLabel.DrawToBitmap(bmp, new Rectangle(Margin + BeforeActionImage.Width, 0, bmp.Width, bmp.Height));
            textLabel.Dispose();

            Graphics g = Graphics.FromImage(bmp);
            // The image is drawn last, so it lies over the label's background where the two meet.
            g.DrawImage(GetCurrentImage(), new Point(Margin, Margin));
            g.Dispose();
            return bmp;
        }
    }
}
