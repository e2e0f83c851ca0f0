using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.DataControls
{
    public class DataGridViewVistaButtonColumn : DataGridViewButtonColumn
    {
		/// <summary>
        /// Initializes a new instance of the DataGridViewVistaButtonColumn class
		/// </summary>
        public DataGridViewVistaButtonColumn() : base()
        {
            CellTemplate = new DataGridViewVistaButtonCell();
        }
    }
}
