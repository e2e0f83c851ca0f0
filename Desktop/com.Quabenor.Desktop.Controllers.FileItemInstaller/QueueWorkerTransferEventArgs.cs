/*
 * Event arguments that report transfers to a pen at two levels: a single item and a named group.
 * Each level has started, status and stopped variants. An item is identified by pen ID and pen app
 * ID, and a group by pen ID and group name. Values are fixed in the constructors, except
 * StopReason, whose setter is public. The stopped variants are internal, so they can be used only
 * inside this assembly.
 */
using System;

using com.Quabenor.Common.Controls;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers.FileItemInstaller
{
    /// <summary>
    /// Marks the start of one item's transfer and carries only the identifiers.
    /// </summary>
    public class QueueWorkerItemTransferStartedEventArgs : EventArgs
    {
        public QueueWorkerItemTransferStartedEventArgs(long penID, long penAppID)
        {
            this.PenID = penID;
            this.PenAppID = penAppID;
        }
        public long PenID { get; private set; }
        public long PenAppID { get; private set; }
    }
    public class QueueWorkerItemTransferStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Byte counts are int, so a single item cannot report more than int.MaxValue bytes.
        /// </summary>
        public QueueWorkerItemTransferStatusEventArgs(long penID, long penAppID, int bytesTotal, int bytesTransferred)
        {
            this.PenID = penID;
            this.PenAppID = penAppID;
            this.BytesTotal = bytesTotal;
            this.BytesTransferred = bytesTransferred;
        }
        public long PenID { get; private set; }
        public long PenAppID { get; private set; }
        public int BytesTotal { get; private set; }
        public int BytesTransferred { get; private set; }
    }
    /// <summary>
    /// Internal, unlike the started and status variants for items.
    /// </summary>
    internal class QueueWorkerItemTransferStoppedEventArgs : EventArgs
    {
        public QueueWorkerItemTransferStoppedEventArgs(long penID, long penAppID, FileItemInstallerProcessor.ItemTransferStoppedReasonType stopReason)
        {
            this.PenID = penID;
            this.PenAppID = penAppID;
            this.StopReason = stopReason;
        }
        public long PenID { get; private set; }
        public long PenAppID { get; private set; }
        /// <summary>
        /// The public setter lets code that holds these arguments replace the reason after
        /// construction.
        /// </summary>
        public FileItemInstallerProcessor.ItemTransferStoppedReasonType StopReason { get; set; }
    }
    /// <summary>
    /// A group is keyed by its name instead of a pen app ID.
    /// </summary>
    public class QueueWorkerGroupTransferStartedEventArgs : EventArgs
    {
        public QueueWorkerGroupTransferStartedEventArgs(long penID, String groupName)
        {
            this.PenID = penID;
            this.GroupName = groupName;
        }
        public long PenID { get; private set; }
        public string GroupName { get; private set; }
    }
    public class QueueWorkerGroupTransferStatusEventArgs : EventArgs
    {
        /// <summary>
        /// These counts are whole items, not bytes. For example, 3 of 12 items means the group is a
        /// quarter done.
        /// </summary>
        public QueueWorkerGroupTransferStatusEventArgs(long penID, String groupName, int itemsTotal, int itemsTransferred)
        {
            this.PenID = penID;
            this.GroupName = groupName;
            this.ItemsTotal = itemsTotal;
            this.ItemsTransferred = itemsTransferred;
        }
        public long PenID { get; private set; }
        public string GroupName { get; private set; }
        public int ItemsTotal { get; private set; }
        public int ItemsTransferred { get; private set; }
    }
    internal class QueueWorkerGroupTransferStoppedEventArgs : EventArgs
    {
        public QueueWorkerGroupTransferStoppedEventArgs(long penID, String groupName, FileItemInstallerProcessor.ItemTransferStoppedReasonType stopReason)
        {
            this.PenID = penID;
            this.GroupName = groupName;
            this.StopReason = stopReason;
        }
        public long PenID { get; private set; }
        public string GroupName { get; private set; }
        /// <summary>
        /// Like the item variant, the reason can be changed after construction.
        /// </summary>
        public FileItemInstallerProcessor.ItemTransferStoppedReasonType StopReason { get; set; }
    }
}
