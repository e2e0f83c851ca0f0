/*
 * Creates a separate menu item that carries over this item's event handlers and a fixed set of
 * appearance, layout, merge and check-state properties, leaving the original unchanged.
 */
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI {
	public class ClonableToolStripMenuItem : ToolStripMenuItem {
		public ClonableToolStripMenuItem() : base() {
		}

		public ToolStripMenuItem Clone() {
			ClonableToolStripMenuItem newItem = new ClonableToolStripMenuItem();
			
			// Adds every delegate registered in this item's event list to the new item, so
			// handlers such as Click that were subscribed on the original also run for the copy.
			newItem.Events.AddHandlers(Events);

			//default
			newItem.AccessibleName = AccessibleName;
			newItem.AccessibleRole = AccessibleRole;
			newItem.Alignment = Alignment;
			newItem.AllowDrop = AllowDrop;
			newItem.Anchor = Anchor;
			newItem.AutoSize = AutoSize;
			newItem.AutoToolTip = AutoToolTip;
			newItem.BackColor = BackColor;
			// Reference-type values such as the images, Font and Tag are assigned rather than
			// duplicated, so both items share the same objects.
			newItem.BackgroundImage = BackgroundImage;
			newItem.BackgroundImageLayout = BackgroundImageLayout;
			newItem.Checked = Checked;
			newItem.CheckOnClick = CheckOnClick;
			newItem.CheckState = CheckState;
			newItem.DisplayStyle = DisplayStyle;
			newItem.Dock = Dock;
			newItem.DoubleClickEnabled = DoubleClickEnabled;
			newItem.Enabled = Enabled;
			newItem.Font = Font;
			newItem.ForeColor = ForeColor;
			newItem.Image = Image;
			newItem.ImageAlign = ImageAlign;
			newItem.ImageScaling = ImageScaling;
			newItem.ImageTransparentColor = ImageTransparentColor;
			newItem.Margin = Margin;
			newItem.MergeAction = MergeAction;
			newItem.MergeIndex = MergeIndex;
			newItem.Name = Name;
			newItem.Overflow = Overflow;
			newItem.Padding = Padding;
			newItem.RightToLeft = RightToLeft;
			newItem.ShortcutKeys = ShortcutKeys;
			newItem.ShowShortcutKeys = ShowShortcutKeys;
			newItem.Tag = Tag;
			newItem.Text = Text;
			newItem.TextAlign = TextAlign;
			newItem.TextDirection = TextDirection;
			newItem.TextImageRelation = TextImageRelation;
			newItem.ToolTipText = ToolTipText;
			newItem.Available = Available;
			// Size is copied only when auto-sizing is off, because an auto-sized item computes its
			// own size.
			if (!AutoSize) newItem.Size = Size;

			return newItem;
		}
	}
}
