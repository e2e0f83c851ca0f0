using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls
{
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// A custom combobox that is used to list and select connected pens. 
    /// </summary>
    public class PenSelectorComboBox : ComboBox
    {
        /// <summary>
        /// Wrapper to store a string that has an icon identfier when in a Pen Selector Combo Box.
        /// This class is used to store and mark Pen name entries in the PenSelectorComboBox.
        /// </summary>
        public class ConnectedPenItem
        {
            /// <summary>
            /// Creates a ConnectedPenItem class
            /// </summary>
            /// <param name="name">The name of this connected pen</param>
            public ConnectedPenItem(string name)
            {
                Name = name;
            }

            /// <summary>
            /// Returns the name of this connected pen requested
            /// </summary>
            public string Name
            {
                get;
                set;
            }

            /// <summary>
            /// Returns the name of this ConnectedPenItem
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        private bool _dropDownOpen = false;
        private Color _textColor = Color.FromArgb(0x27, 0x33, 0x51);

        /// <summary>
        /// Creates the Pen selector combo box
        /// </summary>
        public PenSelectorComboBox()
        {
            BackColor = SystemColors.Control;
            DropDown += new EventHandler(PenSelectorComboBox_DropDown);
            DropDownClosed += new EventHandler(PenSelectorComboBox_DropDownClosed);
        }

        /// <summary>
        /// Updates the PenSelectorCombobox as pen is connected
        /// </summary>
        /// <param name="penName">The name of the Pen that has been connected</param>
        public void SetPenConnected(string penName)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate { SetPenConnected(penName); });
                return;
            }
            // ok now we're on the right thread.
            int idx = 0;
            foreach (Object item in Items)
            {
                if (item is String && item.ToString() == penName)
                {
                    Items[idx] = new ConnectedPenItem(penName);
                    this.DroppedDown = false;
                    this.Invalidate();
                    break;
                }
                idx++;
            }
        }

        /// <summary>
        /// Determines how many connected pens are listed in this combobox
        /// </summary>
        /// <returns>Number of connected Pens</returns>
        public int GetConnectedPenCount()
        {
            int count = 0;
            for (int i = 0; i < Items.Count; ++i)
            {
                if (Items[i] is ConnectedPenItem)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Selects a Pen in this combobox
        /// </summary>
        /// <param name="penName">The Pen to select</param>
        /// <remarks>If this Pen if already selected, call is ignored</remarks>
        public void SelectPen(string penName)
        {
            if (this.SelectedText.Equals(penName))
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate { SelectPen(penName); });
                return;
            }
            // ok now we're on the right thread.
            int idx = 0;
            foreach (Object item in Items)
            {
                if ((item is String && item.Equals(penName)) ||
                    (item is ConnectedPenItem && ((ConnectedPenItem)item).Name == penName))
                {
                    SelectedItem = Items[idx];
                    break;
                }
                idx++;
            }
        }

        /// <summary>
        /// Updates the combobox when a pen has been removed
        /// </summary>
        /// <param name="penName">Pen's name that has been removed from the controller</param>
        public void SetPenRemoved(string penName)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate { SetPenRemoved(penName); });
                return;
            }
            // ok now we're on the right thread.
            int idx = 0;
            foreach (Object item in Items)
            {
                if (item is ConnectedPenItem && ((ConnectedPenItem)item).Name == penName)
                {
                    Items[idx] = penName;
                    this.DroppedDown = false; // collapse now, we'll redraw only once.
                    this.Invalidate();
                    break;
                }
                idx++;
            }
        }

        private void PenSelectorComboBox_DropDown(object sender, EventArgs e)
        {
            _dropDownOpen = true;
        }

        private void PenSelectorComboBox_DropDownClosed(object sender, EventArgs e)
        {
            _dropDownOpen = false;
            this.Invalidate();
        }

        /// <summary>
        /// Draws the item display in the dropdown area
        /// </summary>
        /// <param name="e">event args</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if ((e.State & DrawItemState.Focus) != 0 || (e.State & DrawItemState.Selected) != 0)
            {
                PaintDropDownItemBackground(e.Graphics, e.Bounds, _dropDownOpen);
            }
            else
            {
                PaintDropDownItemBackground(e.Graphics, e.Bounds, false);
            }

            if (e.Index >= 0)
            {
                DrawItemText(e.Graphics, e.Bounds, Items[e.Index]);
            }
        }

        private void DrawItemText(Graphics g, Rectangle rect, object item)
        {
            Image connectedImage = com.Quabenor.Desktop.Resources.Art.Art.connected;
            int padding = 4;
            int textMarginX = padding;
            string text = item.ToString();

            using (Font f = new Font("Arial", 8.25f))
            {
                if (item is ConnectedPenItem)
                {
                    Rectangle connectedRect = new Rectangle(rect.X + padding,
                        rect.Y + (rect.Height / 2) - (connectedImage.Height / 2), connectedImage.Width, connectedImage.Height);
                    g.DrawImage(connectedImage, connectedRect);
                    textMarginX = connectedImage.Width + padding;
                }
                int textHeight = (int)g.MeasureString(text, f).Height;
                Rectangle textRect = new Rectangle(rect.X + textMarginX, rect.Y + (rect.Height - textHeight) / 2, rect.Width - textMarginX, textHeight);
                using (SolidBrush sb = new SolidBrush(_textColor))
                {
                    g.DrawString(text, f, sb, textRect);
                }
            }
        }

        protected void PaintDropDownItemBackground(Graphics g, Rectangle r, bool hasFocus)
        {
            using (Brush b = new SolidBrush(Color.FromArgb(0xff, 0xfb, 0xfc, 0xfe)))
            {
                g.FillRectangle(b, r);
            }

            if (hasFocus)
            {
                using (Brush b2 = new SolidBrush(Color.FromArgb(0x78, 0xb0, 0xde, 0xf6)))
                {
                    g.FillRectangle(b2, r);
                }
            }
        }
    }
}
