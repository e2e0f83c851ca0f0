/*
 * Wraps a recording as a grid row, and sorts application manager rows by a column index from 0 to
 * 5. Sorting happens in place, and the list is reversed for descending order. Each column maps to
 * a static comparison. The update and transfer columns first reduce each item to a flag or rank
 * through helper methods.
 */
namespace com.Quabenor.Desktop.CustomControls.DataControls
{
	using VersionHelper = com.Quabenor.Desktop.Utilities.Helpers.VersionHelper;
	using com.Quabenor.Desktop.Database.Models;
	using com.Quabenor.Desktop.Utilities.Helpers;
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>
	/// Grid data item describing a single recording.
	/// </summary>
	internal class RecordingsGridDataItem : IGridDataItem
	{
		/// <summary>
		/// Returns the row itself, so callers holding the interface get this same object.
		/// </summary>
		public IGridDataItem Instance
		{
			get { return this; }
		}

		/// <summary>
		/// Copies the model's values once, mapping DateRecorded to DateModified and
		/// DurationInMilliseconds to Duration; later changes to the model are not seen.
		/// </summary>
		public RecordingsGridDataItem(RecordingsModel model)
		{
			ID = model.ID;
			PenID = model.PenID;
			Name = model.Name;
			DateModified = model.DateRecorded;
			Duration = model.DurationInMilliseconds;
			Size = model.Size;
		}

		public long ID { get; private set; }

		public long PenID { get; private set; }

		public string Name { get; set; }

		public long Duration { get; set; }

		public DateTime DateModified { get; set; }

		public long Size { get; set; }
	}

	/// <summary>
	/// Sorts the application manager grid by the selected column.
	/// </summary>
	internal class ApplicationManagerGridDataSorter : LSGridDataSorter<ApplicationManagerGridDataItem>
	{
		public override List<ApplicationManagerGridDataItem> Sort(List<ApplicationManagerGridDataItem> dataList)
		{
			// With no sort order or a negative column index, the list comes back in its original
			// order.
			if (SortOrder == SortOrder.None || SortColumnIndex < 0)
			{
				return dataList;
			}

			// sortedList is the caller's own list, so Sort and Reverse change dataList too; an
			// index above 5 leaves it unsorted, though still reversed when descending.
			List<ApplicationManagerGridDataItem> sortedList = dataList;
			switch (SortColumnIndex)
			{
				case 0:
					sortedList.Sort(new Comparison<ApplicationManagerGridDataItem>(Comparer_Update));
					break;
				case 1:
					sortedList.Sort(new Comparison<ApplicationManagerGridDataItem>(Comparer_Name));
					break;
				case 2:
					sortedList.Sort(new Comparison<ApplicationManagerGridDataItem>(Comparer_Version));
					break;
				case 3:
					sortedList.Sort(new Comparison<ApplicationManagerGridDataItem>(Comparer_Size));
					break;
				case 4:
					sortedList.Sort(new Comparison<ApplicationManagerGridDataItem>(Comparer_Status));
					break;
				case 5:
					sortedList.Sort(new Comparison<ApplicationManagerGridDataItem>(Comparer_Transfer));
					break;
			}

			if (sortedList == null)
			{
				return dataList;
			}

			if (SortOrder == SortOrder.Descending)
			{
				sortedList.Reverse();
			}
			return sortedList;
		}

		/// <summary>
		/// True when a newer local version is waiting to be transferred to the pen.
		/// </summary>
		private static bool IsUpdateAvailable(ApplicationManagerGridDataItem item)
		{
			// Counts only when the item is both local and on the pen, the local group version
			// compares greater, and no transfer is running, queued or aborted.
			return item.Local
				&& item.OnPen
				&& VersionHelper.Compare(item.LocalGroupVersion, item.GroupVersion) > 0
				&& !item.Transferring
				&& !item.Pending
				&& !item.Aborted;
		}

		private static int Comparer_Update(ApplicationManagerGridDataItem item1, ApplicationManagerGridDataItem item2)
		{
			bool update1 = IsUpdateAvailable(item1);
			bool update2 = IsUpdateAvailable(item2);
			// Arguments are swapped so items with an update (true) sort before those without in
			// ascending order.
			return update2.CompareTo(update1);
		}

		private static int Comparer_Name(ApplicationManagerGridDataItem item1, ApplicationManagerGridDataItem item2)
		{
			return item1.GroupName.CompareTo(item2.GroupName);
		}

		private static int Comparer_Version(ApplicationManagerGridDataItem item1, ApplicationManagerGridDataItem item2)
		{
			// Swapped arguments put higher group versions first in ascending order.
			return VersionHelper.Compare(item2.GroupVersion, item1.GroupVersion);
		}

		private static int Comparer_Size(ApplicationManagerGridDataItem item1, ApplicationManagerGridDataItem item2)
		{
			return item1.Size.CompareTo(item2.Size);
		}

		private static int Comparer_Status(ApplicationManagerGridDataItem item1, ApplicationManagerGridDataItem item2)
		{
			// false sorts before true, so items not on the pen come first in ascending order.
			return item1.OnPen.CompareTo(item2.OnPen);
		}

		/// <summary>
		/// Ranks an item by its transfer state.
		/// </summary>
		private static int GetTransferRank(ApplicationManagerGridDataItem item)
		{
			const int rankActive = 1;
			const int rankAvailable = 2;
			const int rankOther = 4;

			// Checked before the active test, so a queued item with no bytes done is not ranked as
			// active; for example, a pending item with 0 bytes gives 4, and with 512 bytes gives
			// 1.
			if (item.Pending && item.TransferBytesCompleted == 0ul)
				return rankOther;
			if (item.Transferring || item.Pending || item.Aborted)
				return rankActive;
			if (item.Completed)
				return rankOther;
			if (!item.OnPen && item.Local)
				return rankAvailable;
			if (item.OnPen && !item.Locked)
				return rankAvailable;
			return rankOther;
		}

		private static int Comparer_Transfer(ApplicationManagerGridDataItem item1, ApplicationManagerGridDataItem item2)
		{
			// A lower rank sorts first: active transfers, then available items, then everything
			// else.
			return GetTransferRank(item1).CompareTo(GetTransferRank(item2));
		}

		public ApplicationManagerGridDataSorter()
		{
		}
	}
}
