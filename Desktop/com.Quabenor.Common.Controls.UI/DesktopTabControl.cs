using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A tab control that draws its tabs in its own colours for the selected and the other tabs.
    /// </summary>
    public class DesktopTabControl : TabControl
    {
        public DesktopTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
            BackgroundColor = SystemColors.Control;
            InsideBorderColor = SelectedTabBorderColor = UnselectedTabBorderColor = Color.Gray;
            SelectedTabBackgroundColor = UnSelectedTabBackgroundColor = Color.White;
            SelectedTabTextColor = UnselectedTabTextColor = Color.Black;
        }

        public Color BackgroundColor { get; set; }
        public Color InsideBorderColor { get; set; }
        public Color SelectedTabBackgroundColor { get; set; }
        public Color SelectedTabBorderColor { get; set; }
        public Color SelectedTabTextColor { get; set; }
        public Color UnSelectedTabBackgroundColor { get; set; }
        public Color UnselectedTabBorderColor { get; set; }
        public Color UnselectedTabTextColor { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            bool selected = e.Index == SelectedIndex;
            Rectangle tab = e.Bounds;
            using (var back = new SolidBrush(BackgroundColor))
                e.Graphics.FillRectangle(back, tab);
            tab.Inflate(-1, 0);
            using (var fill = new SolidBrush(selected ? SelectedTabBackgroundColor : UnSelectedTabBackgroundColor))
            using (var border = new Pen(selected ? SelectedTabBorderColor : UnselectedTabBorderColor))
            using (var inside = new Pen(InsideBorderColor))
            {
                e.Graphics.FillRectangle(fill, tab);
                e.Graphics.DrawRectangle(border, tab.X, tab.Y, tab.Width - 1, tab.Height - 1);
                if (!selected)
                    e.Graphics.DrawLine(inside, tab.Left, tab.Bottom - 1, tab.Right, tab.Bottom - 1);
            }
            if (e.Index >= 0 && e.Index < TabPages.Count)
                TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, tab, selected ? SelectedTabTextColor : UnselectedTabTextColor,
                                      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            base.OnDrawItem(e);
        }
    }
}
