/*
 * Orders download manager grid rows by the column the user picked, using one comparison method per
 * column and reversing the result for descending order. The base class holds the current column
 * index and sort order. Sort reads them, casts the index to ColumnIndex, sorts the given list in
 * place and returns that same list. In ascending order the Update, Version and Status comparers
 * put updatable items first, the highest installed version first, and transferring items before
 * pending ones before available ones.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.Utilities.Helpers;


namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    using VersionHelper = com.Quabenor.Desktop.Utilities.Helpers.VersionHelper;
    /// <summary>
    /// Sorts the data items of the download manager grid view
    /// </summary>
    internal class DownloadManagerGridDataSorter : LSGridDataSorter<DownloadManagerGridDataItem>
    {
        #region Public Types

        /// <summary>
        /// Indexes of the download manager grid view columns
        /// </summary>
        public enum ColumnIndex
        {
            /// <summary>
            /// None is the starting sort column, so Sort returns the list untouched until a header
            /// is clicked.
            /// </summary>
            None = -1,
            /// <summary>
            /// These values must match the order in which the grid view adds its columns, because
            /// the clicked column index is cast straight to this enum.
            /// </summary>
            Update = 0,
            Name = 1,
            Version = 2,
            Status = 3
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines what is to be sorted and sorts it
        /// </summary>
        /// <param name="dataList">List of items to sort</param>
        public override List<DownloadManagerGridDataItem> Sort(List<DownloadManagerGridDataItem> dataList)
        {
            // validate
            if ((this.SortOrder == SortOrder.None) || (this.SortColumnIndex < 0))
            {
                // No sort order, or a negative column such as None, returns the input unchanged.
                return dataList;
            }

            // check what sort order to use
            List<DownloadManagerGridDataItem> sortedList = dataList;
            // sortedList refers to the same object as dataList, so List.Sort reorders the caller's
            // list as well.
            switch ((ColumnIndex)this.SortColumnIndex)
            {
                case ColumnIndex.Update:
                    {
                        sortedList.Sort(Comparer_Update);
                        break;
                    }

                case ColumnIndex.Name:
                    {
                        sortedList.Sort(Comparer_Name);
                        break;
                    }

                case ColumnIndex.Version:
                    {
                        sortedList.Sort(Comparer_Version);
                        break;
                    }

                case ColumnIndex.Status:
                    {
                        sortedList.Sort(Comparer_Status);
                        break;
                    }

                default:
                    // An index beyond Status leaves the list in its current order, which
                    // Descending below will still reverse.
                    break;
            }

            // validate
            if (sortedList == null)
            {
                return dataList;
            }

            // check if we need to reverse the results
            if (this.SortOrder == SortOrder.Descending)
            {
                // Descending is produced by reversing the ascending result, so a second click on
                // the same header flips whatever order the comparer gives.
                sortedList.Reverse();
            }

            return sortedList;
        }
        #endregion
        
        #region Comparer Methods

        /// <summary>
        /// An item counts as updatable when it has a store entry and either nothing is installed or
        /// the store version is newer than the installed one; the same rule drives the arrow image
        /// in the grid view.
        /// </summary>
        private static int Comparer_Update(DownloadManagerGridDataItem item1, DownloadManagerGridDataItem item2)
        {
            // first check which items need to be updated
            bool item1UpdateAvailable = false;
            if (item1.WebStoreDataItem != null)
            {
                if ((item1.DownloadManagerModel == null) ||
                    (VersionHelper.Compare(item1.WebStoreDataItem.DownloadVersion, item1.DownloadManagerModel.DownloadVersion) > 0))
                {
                    item1UpdateAvailable = true;
                }
            }

            bool item2UpdateAvailable = false;
            if (item2.WebStoreDataItem != null)
            {
                if ((item2.DownloadManagerModel == null) ||
                    (VersionHelper.Compare(item2.WebStoreDataItem.DownloadVersion, item2.DownloadManagerModel.DownloadVersion) > 0))
                {
                    item2UpdateAvailable = true;
                }
            }


            // The operands are swapped so that true sorts before false: with item1 updatable and
            // item2 not, false.CompareTo(true) is -1 and item1 comes first.
            return item2UpdateAvailable.CompareTo(item1UpdateAvailable);
        }

        private static int Comparer_Name(DownloadManagerGridDataItem item1, DownloadManagerGridDataItem item2)
        {
            // String.CompareTo uses culture-sensitive comparison of the display names.
            return item1.Name.CompareTo(item2.Name);
        }

        private static int Comparer_Version(DownloadManagerGridDataItem item1, DownloadManagerGridDataItem item2)
        {
            // Items without an installed model count as "0.0", so they sort after any installed
            // version.
            string item1Version = "0.0";
            if (item1.DownloadManagerModel != null)
            {
                item1Version = item1.DownloadManagerModel.DownloadVersion;
            }

            string item2Version = "0.0";
            if (item2.DownloadManagerModel != null)
            {
                item2Version = item2.DownloadManagerModel.DownloadVersion;
            }


            // The arguments are reversed so that higher versions come first in ascending order. As
            // in the update check, Compare is positive when its first argument is newer, so "2.1"
            // against "1.5" gives a negative result and "2.1" leads.
            return VersionHelper.Compare(item2Version, item1Version);
        }

        private static int Comparer_Status(DownloadManagerGridDataItem item1, DownloadManagerGridDataItem item2)
        {
            // Lower codes sort first: transferring items lead, then pending or downloaded ones,
            // then those showing a download or update button.
            int transferring = 1;
            int pending = 2;
            int available = 3;

            DownloadManagerGridDataItem[] itemArray = new DownloadManagerGridDataItem[]{item1, item2};

            int[] statusCode = new int[2];


            for (int i = 0; i < 2; i++)
            {
                DownloadManagerGridDataItem item = itemArray[i];

                // The checks run in the same order as the grid view's status formatting, so the
                // status shown and the sort key agree.
                if (item.Transferring)
                {
                    statusCode[i] = transferring;
                }  // if (item.Transferring)
                else if (item.UpdateAvailable)
                {
                    // Update and plain download share code 3, and the pending and downloaded cases
                    // below share code 2, so items within each pair compare equal and keep no
                    // fixed order.
                    statusCode[i] = available;
                }  // else if (item.UpdateAvailable)
                else if (item.DownloadAvailable)
                {
                    statusCode[i] = available;
                }  // else if (item.DownloadAvailable)
                else if (item.DownloadPending)
                {
                    statusCode[i] = pending;
                }  // else if (item.DownloadPending)
                else
                {
                    statusCode[i] = pending;
                }  // else
            }

            // For example, transferring (1) against available (3) gives -1, so the transferring
            // row comes first.
            return statusCode[0].CompareTo(statusCode[1]);
        }

        #endregion
    }

}
