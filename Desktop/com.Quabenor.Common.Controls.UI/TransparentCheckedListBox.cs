using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A list of check boxes, each with its item data, on a background that may be transparent.
    /// </summary>
    public class TransparentCheckedListBox : FlowLayoutPanel
    {
        public class CheckChangedEventArgs : EventArgs
        {
            public bool NoItemsChecked { get; set; }
        }

        public event EventHandler<CheckChangedEventArgs> CheckChanged;

        public TransparentCheckedListBox()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
        }

        public void AddItem(string name, object itemData)
        {
            CheckBox box = new CheckBox { Text = name, Tag = itemData, AutoSize = true };
            box.CheckedChanged += (sender, e) =>
            {
                if (CheckChanged != null)
                {
                    CheckChanged(this, new CheckChangedEventArgs { NoItemsChecked = GetCheckedItemData().Count == 0 });
                }
            };
            Controls.Add(box);
        }

        public List<object> GetCheckedItemData()
        {
            return Controls.OfType<CheckBox>().Where(box => box.Checked).Select(box => box.Tag).ToList();
        }
    }
}
