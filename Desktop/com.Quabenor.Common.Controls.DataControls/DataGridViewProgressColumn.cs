/*
 * A DataGridView image column whose new cells are copied from a DataGridViewProgressCell template.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace com.Quabenor.Common.Controls.DataControls
{
#pragma warning disable
    public class DataGridViewProgressColumn : DataGridViewImageColumn
    {
        public DataGridViewProgressColumn()
        {
            CellTemplate = new DataGridViewProgressCell();
        }
    }
}
