/*
 * Draws a progress bar for a grid cell. GetFormattedValue reads a three-element ulong array
 * holding a percent, the current bytes and the total bytes, and paints a two-tone gradient bar. It
 * then lays the bar and a caption onto a Label and captures that as a bitmap for the image cell to
 * show. Margin and TextOverride shape the output on every format call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace com.Quabenor.Common.Controls.DataControls
{
    public class DataGridViewProgressCell : DataGridViewImageCell
    {
        /// <summary>
        /// Defaults to the "X of Y bytes" text if not set.
        /// </summary>
        public string TextOverride { get; set; }

        public int Margin { get; set; }

        public DataGridViewProgressCell() : base()
        {
            // The default 0 is not a ulong[], so a new cell formats as an empty bar reading "0 of
            // 0 bytes".
            this.ValueType = typeof(int);
            this.Value = 0;

            Margin = 4;

            TextOverride = null;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Any value that isn't a ulong[], including null, is treated as three zeros.
            if (!(value is ulong[]))
            {
                value = new ulong[3];
            }

            // Element 0 is a whole percent, so 50 becomes 0.5.
            float percent = (float)(((ulong[])value)[0]) / 100.0f;
            ulong cur = ((ulong[])value)[1];
            ulong max = ((ulong[])value)[2];

            int width = OwningColumn.Width - Margin * 2;
            // Integer math: a 22-pixel row gives 22 / 5 * 2 = 8 pixels of bar height.
            int height = OwningRow.Height / 5 * 2;
            // With a 108-pixel column and Margin 4, width is 100, so at 50 percent the green part
            // and the gray remainder are each 50 pixels.
            int barWidth = (int)(percent * width);
            int barWidthAlt = width - barWidth;

            Color bStart = Color.LimeGreen;
            Color aStart = cellStyle.BackColor; 

            Color bEnd = Color.LightGray;
            Color aEnd = cellStyle.BackColor;

            Bitmap bmp = new Bitmap(width, height);
            Bitmap labelBmp = new Bitmap(width, OwningRow.Height);

            using (Graphics g = Graphics.FromImage(bmp))
            {
                //define how images are copied over.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;

                //Gradient brush is "top to bottom" fades in the middle
                Brush startGroup1 = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(0, height / 2), aStart, bStart);
                Brush endGroup1 = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, height / 2), new Point(0, height), bStart, aStart);

                g.FillRectangle(startGroup1, new Rectangle(0, 0, barWidth, height / 2));
                g.FillRectangle(endGroup1, new Rectangle(0, height / 2, barWidth, height - height / 2));
                startGroup1.Dispose();
                endGroup1.Dispose();

                startGroup1 = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new Point(0, height / 2), aEnd, bEnd);
                endGroup1 = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, height / 2), new Point(0, height), bEnd, aEnd);

                g.FillRectangle(startGroup1, new Rectangle(barWidth, 0, barWidthAlt, height / 2));
                g.FillRectangle(endGroup1, new Rectangle(barWidth, height / 2, barWidthAlt, height / 2));
                startGroup1.Dispose();
                endGroup1.Dispose();
            }

            //add the text
            string text = string.Format("{0} of {1} bytes", cur, max);

            if (TextOverride != null)
            {
                text = TextOverride;
            }

            Label l = new Label();
            l.AutoSize = false;
            l.Width = OwningColumn.Width;
            l.Height = OwningRow.Height;
            l.TextAlign = ContentAlignment.BottomCenter;
            l.BackColor = cellStyle.BackColor;
            l.Image = bmp;
            l.ImageAlign = ContentAlignment.TopCenter;
            l.Text = text;
            
            Font f = l.Font;
            l.Font = new Font(f.FontFamily, 6.5f);

            // The label is drawn shifted right by Margin. Anything past labelBmp's width, which is
            // the column width minus both margins, is clipped.
            l.DrawToBitmap(labelBmp, new Rectangle(Margin, 0, labelBmp.Width, labelBmp.Height));

            // l.Font now returns the 6.5-point font created above, which is disposed explicitly
            // after the label.
            Font smallFont = l.Font;
            l.Dispose();
            smallFont.Dispose();
            // The bar is already rendered into labelBmp, so it can be released; labelBmp is
            // returned and left to the caller.
            bmp.Dispose();

            return labelBmp;
        }
    }
}
