using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    /// <summary>
    /// The base of the desktop's grids: a grid whose columns the subclass makes (InitColumns, at creation) and whose rows
    /// are bound to its data (InitData).
    /// </summary>
    public abstract class LSGridView : DataGridView
    {
        internal bool IgnoreSelectionEvents;

        protected LSGridView()
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            InitColumns();
        }

        protected abstract void InitColumns();

        public abstract void InitData();

        public void ClearData()
        {
            DataSource = null;
        }
    }
}
