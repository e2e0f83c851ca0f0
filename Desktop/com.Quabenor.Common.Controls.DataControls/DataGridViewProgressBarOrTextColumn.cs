/*
 * Paints a DataGridView column whose cells show either centered text or a two-part gradient
 * progress bar, chosen per cell by a ValueData object supplied as the formatted value. The column
 * installs the cell as its template. Paint reads ValueData.View and hands off to PaintText or
 * PaintProgressBar. The bar's inset and colors come from the cell's margin and color properties,
 * which Init sets to their defaults.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.Quabenor.Common.Controls.DataControls
{
    public class DataGridViewProgressBarOrTextColumn : DataGridViewColumn
    {
        public DataGridViewProgressBarOrTextColumn()
        {
            // Every cell this column creates is cloned from this template, so all of them paint
            // through DataGridViewProgressBarOrTextCell.
            this.CellTemplate = new DataGridViewProgressBarOrTextCell();
        }
    }

    public class DataGridViewProgressBarOrTextCell : DataGridViewCell
    {
        public enum ViewType
        {
            ProgressBar,
            Text
        }

        public Color ProgDrawColor { get; set; }
        public Color FreeDrawColor { get; set; }
        public Int32 LeftMargin { get; set; }
        public Int32 RightMargin { get; set; }
        public Int32 TopMargin { get; set; }
        public Int32 BottomMargin { get; set; }

        public override Type FormattedValueType
        {
            get
            {
                // Paint casts the formatted value to this type with "as", so any formatted value
                // that is not a ValueData makes the cell paint nothing.
                return typeof(ValueData);
            }
        }

        public DataGridViewProgressBarOrTextCell() : base()
        {
            Init();
        }

        /// <summary>
        /// With these defaults a 100x22 cell gives a bar rectangle of 91x11 (100-4-5 wide, 22-5-6
        /// high), offset 4 right and 5 down.
        /// </summary>
        private void Init()
        {
            ProgDrawColor = Color.LimeGreen;
            FreeDrawColor = Color.LightGray;
            LeftMargin = 4;
            RightMargin = 5;
            TopMargin = 5;
            BottomMargin = 6;
        }

        /// <summary>
        /// Nothing is painted, not even the background, when the cell has no grid, the formatted
        /// value is not a ValueData, or View is not a defined enum value. The grid check also
        /// matters because PaintText reads DataGridView.Font.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // sanity check
            if (null == this.DataGridView)
            {
                return;
            }

            ValueData valueData = formattedValue as ValueData;
            if (null != valueData)
            {
                switch (valueData.View)
                {
                    case ViewType.Text:
                        PaintText(valueData, graphics, clipBounds, cellBounds, rowIndex, 
                            elementState, value, formattedValue, errorText, cellStyle, 
                            advancedBorderStyle, paintParts);
                        break;

                    case ViewType.ProgressBar:
                        PaintProgressBar(valueData, graphics, clipBounds, cellBounds, rowIndex,
                            elementState, value, formattedValue, errorText, cellStyle, 
                            advancedBorderStyle, paintParts);
                        break;

                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Clears the whole cell with the style's back color, then draws Text centered in the
        /// grid's font. The text is always black, whatever the cell style's fore color or selection
        /// state.
        /// </summary>
        private void PaintText(ValueData valueData, Graphics graphics, Rectangle clipBounds,
                Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState,
                object value, object formattedValue, string errorText, 
                DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
                DataGridViewPaintParts paintParts)
        {
            using (SolidBrush bg = new SolidBrush(cellStyle.BackColor))
            {
                graphics.FillRectangle(bg, cellBounds);
            }

            // text
            TextRenderer.DrawText(graphics, valueData.Text, this.DataGridView.Font,
                cellBounds, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void PaintProgressBar(ValueData valueData, Graphics graphics, Rectangle clipBounds,
                Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState,
                object value, object formattedValue, string errorText,
                DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
                DataGridViewPaintParts paintParts)
        {
            // Margins are subtracted from the cell bounds, so the bar and its border sit inside
            // the cell with the background left untouched around them.
            Rectangle newRect = new Rectangle(cellBounds.X + this.LeftMargin, 
                cellBounds.Y + this.TopMargin, cellBounds.Width - this.LeftMargin - this.RightMargin,
                cellBounds.Height - this.TopMargin - this.BottomMargin);

            // progress (completed)
            float percentDone = valueData.BytesTotal == 0 ? 0f : (float)valueData.BytesCurrent / (float)valueData.BytesTotal;
            // The zero check leaves the bar empty when BytesTotal is 0. Example: 250 of 1000 bytes
            // on a 91-pixel bar gives 0.25*91 = 22.75, truncated to 22.
            int barWidth = (int)(percentDone * newRect.Width);

            // progress (free)
            int barWidthRemaining = newRect.Width - barWidth;

            // progressbar rects
            Rectangle progRect = new Rectangle(newRect.Left, newRect.Top, barWidth, newRect.Height);
            // The free part starts at the progress part's right edge, so both fills together span
            // the bar width exactly, e.g. 22 + 69 = 91.
            Rectangle freeRect = new Rectangle(progRect.Right, newRect.Top, barWidthRemaining, newRect.Height);

            // draw progress
            LinearGradientBrush progressBrush = new LinearGradientBrush(new Point(progRect.Left, progRect.Top),
                new Point(progRect.Left, progRect.Top + progRect.Height / 2),
                cellStyle.BackColor, ProgDrawColor);
            // The gradient runs from the top edge to the bar's vertical middle, blending the cell
            // back color into ProgDrawColor. The wrap mode decides how the brush repeats beyond
            // that span.
            progressBrush.WrapMode = WrapMode.TileFlipX;
            graphics.FillRectangle(progressBrush, progRect);
            
            // draw free
            progressBrush = new LinearGradientBrush(new Point(freeRect.Left, freeRect.Top),
                new Point(freeRect.Left, freeRect.Top + freeRect.Height / 2),
                cellStyle.BackColor, FreeDrawColor);
            progressBrush.WrapMode = WrapMode.TileFlipX;
            graphics.FillRectangle(progressBrush, freeRect);

            // draw borders
            using (Pen borderPen = new Pen(Color.LightGray))
            {
                // The border is drawn after both fills so it stays visible over them.
                graphics.DrawRectangle(borderPen, newRect);
            }
        }

        /// <summary>
        /// Per-cell payload: View picks the branch in Paint, Text is used only by the text view,
        /// and BytesCurrent/BytesTotal only by the progress bar.
        /// </summary>
        public class ValueData
        {
            public ViewType View { get; set; }
            public String Text { get; set; }
            public UInt64 BytesTotal { get; set; }
            public UInt64 BytesCurrent { get; set; }
        }
    }
}
