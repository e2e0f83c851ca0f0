using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    /// <summary>
    /// A row of the application manager: an application (file group) on the desktop and/or on a pen, and its transfer.
    /// </summary>
    internal class ApplicationManagerGridDataItem : IGridDataItem
    {
        public ApplicationManagerGridDataItem(long penID, string groupName, string groupVersion)
        {
            PenDatabaseID = penID;
            GroupName = groupName;
            GroupVersion = groupVersion;
        }

        public IGridDataItem Instance
        {
            get { return this; }
        }

        public long PenDatabaseID { get; private set; }

        public string GroupName { get; set; }

        /// <summary>The version on the pen (empty if it is not on the pen).</summary>
        public string GroupVersion { get; set; }

        /// <summary>The version on the desktop (empty if it is not on the desktop).</summary>
        public string LocalGroupVersion { get; set; }

        public bool Local
        {
            get { return !string.IsNullOrEmpty(LocalGroupVersion); }
        }

        public bool OnPen
        {
            get { return !string.IsNullOrEmpty(GroupVersion); }
        }

        public bool IsSystem { get; set; }

        public bool Locked { get; set; }

        public bool Private { get; set; }

        public ulong Size { get; set; }

        public ulong LocalSize { get; set; }

        public PenFileItemModel.TransferStatusType TransferStatus { get; set; }

        public bool Transferring
        {
            get { return TransferStatus == PenFileItemModel.TransferStatusType.Transferring; }
        }

        public bool Pending
        {
            get { return TransferStatus == PenFileItemModel.TransferStatusType.Pending; }
        }

        public bool Aborted
        {
            get { return TransferStatus == PenFileItemModel.TransferStatusType.Aborted; }
        }

        public bool Completed
        {
            get { return TransferStatus == PenFileItemModel.TransferStatusType.Completed; }
        }

        public ulong TransferBytesCompleted { get; set; }

        public ulong TransferBytesCurrent { get; set; }

        public ulong TransferBytesTotal { get; set; }

        public int TransferPercent
        {
            get { return TransferBytesTotal == 0 ? 0 : (int)((TransferBytesCompleted + TransferBytesCurrent) * 100 / TransferBytesTotal); }
        }
    }
}
