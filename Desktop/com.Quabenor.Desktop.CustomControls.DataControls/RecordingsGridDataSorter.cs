using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    /// <summary>
    /// Specialized sorting class for Recordings Grid
    /// Interesting mixture of stuff in order
    /// to preserve special behavior of NowPlaying
    /// column and ViewPages column:
    /// All non-playing entries come before the entry that
    /// is currently playing in sort order, unless the 
    /// playing entry is greater than all of them
    /// For pages, all entries that have no pages come
    /// before all entries that have pages
    /// </summary>
    class RecordingsGridDataSorter : LSGridDataSorter<RecordingsGridDataItem>
    {
        /// <summary>
        /// These values must match the grid's column positions, because SortColumnIndex is matched
        /// against them.
        /// </summary>
        private const int COLUMN_NOWPLAYING = 0;
        private const int COLUMN_VIEWPAGES = 1;
        private const int COLUMN_NAME = 2;
        private const int COLUMN_DURATION = 3;
        private const int COLUMN_TIMEMODIFIED = 4;
        private const int COLUMN_SIZE = 5;
        private const int COLUMN_ONPEN = 6;

        public override List<RecordingsGridDataItem> Sort(List<RecordingsGridDataItem> dataList)
        {
            // With no sort order or no column chosen, the list is returned untouched and never
            // reversed.
            if (SortOrder == SortOrder.None || SortColumnIndex < 0) return dataList;

            // Assignment shares the list rather than copying it, so the sort and the reversal
            // below change the caller's list in place.
            List<RecordingsGridDataItem> dataListCopy = dataList;
            switch (this.SortColumnIndex)
            {
                case COLUMN_NOWPLAYING:
                    dataListCopy.Sort(new Comparison<RecordingsGridDataItem>(Comparer_NowPlaying));
                    break;
                case COLUMN_VIEWPAGES:
                    dataListCopy.Sort(new Comparison<RecordingsGridDataItem>(Comparer_ViewPages));
                    break;
                case COLUMN_NAME:
                    dataListCopy.Sort(new Comparison<RecordingsGridDataItem>(Comparer_Name));
                    break;
                case COLUMN_DURATION:
                    dataListCopy.Sort(new Comparison<RecordingsGridDataItem>(Comparer_Duration));
                    break;
                case COLUMN_TIMEMODIFIED:
                    dataListCopy.Sort(new Comparison<RecordingsGridDataItem>(Comparer_TimeModified));
                    break;
                case COLUMN_SIZE:
                    dataListCopy.Sort(new Comparison<RecordingsGridDataItem>(Comparer_Size));                     
                    break;
                case COLUMN_ONPEN:
                    dataListCopy.Sort(new Comparison<RecordingsGridDataItem>(Comparer_OnPen));                    
                    break;
            }

            // If it doesn't sort for some reason, try using the unsorted list instead
            if (dataListCopy == null)
            {
                return dataList;
            }
            else
            {
                if (SortOrder == SortOrder.Descending)
                {
                    // Descending is the ascending result reversed, so the order of equal items
                    // flips too.
                    dataListCopy.Reverse();
                }
                return dataListCopy;
            }
        }


        /// <summary>
        /// Ranks the current recording above all others:
        /// highest when it is playing, next when it is
        /// paused or stopped, all other items lowest
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int Comparer_NowPlaying(RecordingsGridDataItem item1, RecordingsGridDataItem item2)
        {
            // With no current recording, every item weighs 0 and all items compare equal.
            RecordingsModel recordingOnPen = AudioService.CurrentRecordingModel;
            bool playing = AudioService.Playing;
            
            // Get complete models for the two items
            RecordingsModel model_1 = RecordingsTable.CreateInstance().GetRow(item1.ID);
            RecordingsModel model_2 = RecordingsTable.CreateInstance().GetRow(item2.ID);

            // Get the weights for these objects
            int weight_1 = 0;
            int weight_2 = 0;
            // Weights are 2 for the current recording while playing, 1 for it while paused or
            // stopped, and 0 for every other item. In ascending order, the current recording sorts
            // last. For example, playing against any other item gives 2 against 0 and returns 1.
            if (recordingOnPen != null && item1.ID == recordingOnPen.ID)
            {
                if (playing)
                    weight_1 = 2;
                else
                    weight_1 = 1;
            }

            if (recordingOnPen != null && item2.ID == recordingOnPen.ID)
            {
                if (playing)
                    weight_2 = 2;
                else
                    weight_2 = 1;
            }
            
            // Do comparison

            return weight_1.CompareTo(weight_2);
        }

        /// <summary>
        /// Compares the item that has pages to the item
        /// that does not
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int Comparer_ViewPages(RecordingsGridDataItem item1, RecordingsGridDataItem item2)
        {
            // Each comparison reads both rows from the table, so one sort does a lookup for every
            // comparison made.
            RecordingsModel model_1 = RecordingsTable.CreateInstance().GetRow(item1.ID);

            RecordingsModel model_2 = RecordingsTable.CreateInstance().GetRow(item2.ID);

            bool hasPages_1 = model_1 != null && model_1.Pages != null && model_1.Pages.Count > 0;
            bool hasPages_2 = model_2 != null && model_2.Pages != null && model_2.Pages.Count > 0;
           
            // Arguments are swapped so that an item with pages compares lower. In ascending order,
            // recordings with pages come first. A missing row or a null Pages counts as having no
            // pages.
            return hasPages_2.CompareTo(hasPages_1);
        }

        /// <summary>
        /// Name compare is straightforward
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int Comparer_Name(RecordingsGridDataItem item1, RecordingsGridDataItem item2)
        {
            return item1.Name.CompareTo(item2.Name);
        }

        /// <summary>
        /// Duration compare is straightforward
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int Comparer_Duration(RecordingsGridDataItem item1, RecordingsGridDataItem item2)
        {
            return item1.Duration.CompareTo(item2.Duration);
        }

        /// <summary>
        /// Modified time compare is straightforward
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int Comparer_TimeModified(RecordingsGridDataItem item1, RecordingsGridDataItem item2)
        {
            return item1.DateModified.CompareTo(item2.DateModified);
        }

        /// <summary>
        /// Size compare is straightforward
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int Comparer_Size(RecordingsGridDataItem item1, RecordingsGridDataItem item2)
        {
            return item1.Size.CompareTo(item2.Size);
        }
        
        /// <summary>
        /// PenID compare is straightforward except provides a break in PenID
        /// ordering if the Recording was deleted from the Pen
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private static int Comparer_OnPen(RecordingsGridDataItem item1, RecordingsGridDataItem item2)
        {
            if (item1.PenID.Equals(item2.PenID))
            {
                RecordingsModel model_1 = RecordingsTable.CreateInstance().GetRow(item1.ID);
                RecordingsModel model_2 = RecordingsTable.CreateInstance().GetRow(item2.ID);

                bool onPen_1 = model_1 != null && model_1.OnPen;
                bool onPen_2 = model_2 != null && model_2.OnPen;
                
                // Within the same PenID, the swapped arguments put recordings still on the pen
                // ahead of those that are not. A missing row counts as not on the pen.
                return onPen_2.CompareTo(onPen_1);
            }

            // PenID ordering takes precedence, and the on-pen state only breaks ties.
            return item1.PenID.CompareTo(item2.PenID);
        }
       
    }
}
