using System.Windows.Forms;


namespace com.Quabenor.Common.Controls.DataControls {
	/// <summary>
	/// A super-cool image column, that contains an image, text underneath  or above or in wherever the cell is.
	/// </summary>
	public class DataGridViewActionImageTextColumn : DataGridViewImageColumn {
		public DataGridViewActionImageTextColumn()
			: base() {
			// Every new cell in this column is cloned from this template, so its cells are
			// DataGridViewActionImageTextCell.
			CellTemplate = new DataGridViewActionImageTextCell();
		}
	}

}
