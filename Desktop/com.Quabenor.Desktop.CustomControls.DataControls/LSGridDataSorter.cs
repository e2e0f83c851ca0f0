using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    /// <summary>
    /// Base class for sorting the data of a grid view
    /// </summary>
    /// <typeparam name="T">Type of grid item to do sorting</typeparam>
    internal abstract class LSGridDataSorter<T>
    {
        #region Public Members

        /// <summary>
        /// Gets the index of the sorting column
        /// </summary>
        public int SortColumnIndex { get; private set; }

        /// <summary>
        /// Gets the method of sorting
        /// </summary>
        public SortOrder SortOrder { get; private set; }

        /// <summary>
        /// Initializes the grid data for sorting
        /// </summary>
        public void Initialize(LSGridView gridView, int sortColumnIndex, SortOrder sortOrder)
        {
            // initialize
            this._gridView = gridView;
            this.SortColumnIndex = sortColumnIndex;
            this.SortOrder = sortOrder;
            
            // update the glyphs
            this.UpdateSortGlyphs();
        }

        /// <summary>
        /// Determines what is to be sorted and sorts it
        /// </summary>
        /// <param name="dataList">List of items to sort</param>
        public abstract List<T> Sort(List<T> dataList);

        /// <summary>
        /// Updates the sort glyph for the grid view
        /// </summary>
        public void UpdateSortGlyphs()
        {
            // An index below zero or past the last column leaves every existing glyph as it is
            // rather than clearing them. Initialize must run first so the grid view is set.
            if ((this.SortColumnIndex >= 0) && (this.SortColumnIndex < this._gridView.Columns.Count))
            {
                // clear the other sort glyphs
                foreach (DataGridViewColumn column in this._gridView.Columns)
                {
                    // Clearing every header first means only one column shows an arrow, so the
                    // previously sorted column loses its glyph.
                    column.HeaderCell.SortGlyphDirection = SortOrder.None;
                }

                // set this sort glyph
                this._gridView.Columns[this.SortColumnIndex].HeaderCell.SortGlyphDirection = this.SortOrder;
            }
        }

        /// <summary>
        /// Sets the grid data sorter to use this column index
        /// </summary>
        public void ChangeSort(int sortColumnIndex)
        {
            // Clicking the current column again flips Ascending to Descending; any other order,
            // including None, becomes Ascending.
            if (sortColumnIndex == this.SortColumnIndex)
            {
                // toggle the sort order
                this.SortOrder = (this.SortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                // A newly chosen column always starts ascending, whatever the previous order was.
                this.SortOrder = SortOrder.Ascending;
                this.SortColumnIndex = sortColumnIndex;
            }

            // This only refreshes the headers; the data is reordered only when Sort is called.
            this.UpdateSortGlyphs();
        }
        #endregion

        #region Protected Members

        /// <summary>
        /// Reference to the grid view
        /// </summary>
        protected LSGridView _gridView;

        #endregion
    }
}
