/*
 * Runs at most one background installer worker per pen and re-raises the workers' progress and
 * completion notifications as pen queue events. ProcessQueueForPen starts a worker for a pen that
 * has none, subscribes the processor to it, announces it, and then starts it. Worker item and
 * group callbacks are turned into the matching Pen* event args and passed on, with the worker as
 * sender. When a worker completes it is unsubscribed, removed from the shared list and disposed,
 * and the stopped events are raised. The worker list is both the state and the lock object; its
 * change from empty to one worker, and back to empty, frames the overall started and stopped
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using com.Quabenor.Desktop.Database.Engine;

namespace com.Quabenor.Desktop.Controllers.FileItemInstaller
{
    /// <summary>
    /// Singleton created once by the static constructor; callers reach it only through Instance,
    /// because the instance constructor is private.
    /// </summary>
    internal class FileItemInstallerProcessor
    {
        #region Static Fields

        private static readonly FileItemInstallerProcessor _instance;

        #endregion

        #region Fields

        /// <summary>
        /// Workers that are currently running, with at most one per pen ID. The list is also the
        /// lock for every add, remove and duplicate check, so starting and completing workers
        /// cannot interleave.
        /// </summary>
        private List<FileItemInstallerWorker> _fileItemInstallerWorkerList = new List<FileItemInstallerWorker>();

        #endregion

        #region Events

        public event EventHandler<PenQueueTransferStartedEventArgs> PenQueueTransferStarted;
        public event EventHandler<PenQueueTransferStoppedEventArgs> PenQueueTransferStopped;
        public event EventHandler<PenQueueTransferWorkerStartedEventArgs> PenQueueTransferWorkerStarted;
        public event EventHandler<PenQueueTransferWorkerStoppedEventArgs> PenQueueTransferWorkerStopped;
        public event EventHandler<PenQueueItemTransferStartedEventArgs> PenQueueItemTransferStarted;
        public event EventHandler<PenQueueItemTransferStatusEventArgs> PenQueueItemTransferStatus;
        public event EventHandler<PenQueueItemTransferStoppedEventArgs> PenQueueItemTransferStopped;
        public event EventHandler<PenQueueGroupTransferStartedEventArgs> PenQueueGroupTransferStarted;
        public event EventHandler<PenQueueGroupTransferStatusEventArgs> PenQueueGroupTransferStatus;
        public event EventHandler<PenQueueGroupTransferStoppedEventArgs> PenQueueGroupTransferStopped;

        #endregion

        #region Constructors

        static FileItemInstallerProcessor()
        {
            _instance = new FileItemInstallerProcessor();
        }

        private FileItemInstallerProcessor()
        {
            
        }

        #endregion

        #region Properties

        public static FileItemInstallerProcessor Instance
        {
            get 
            {
                return _instance;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false and does nothing, with no events and no new worker, when the pen already
        /// has a running worker. Otherwise it returns true after starting one. All of the work,
        /// including the event handlers it raises, runs while the list lock is held.
        /// </summary>
        public bool ProcessQueueForPen(int penID)
        {
            lock (_fileItemInstallerWorkerList)
            {
                // Return false if a worker already exists for this pen
                foreach (var installerWorker in _fileItemInstallerWorkerList)
                {
                    if (installerWorker.PenID == penID)
                    {
                        return false;
                    }
                }
                
                // Subscribing before RunWorkerAsync means no callback from this worker can run
                // before the processor is listening.
                var newWorker = new FileItemInstallerWorker(penID);

                newWorker.QueueWorkerItemTransferStarted += newWorker_QueueWorkerItemTransferStarted;
                newWorker.QueueWorkerItemTransferStatus += newWorker_QueueWorkerItemTransferStatus;
                newWorker.QueueWorkerItemTransferStopped += newWorker_QueueWorkerItemTransferStopped;
                newWorker.QueueWorkerGroupTransferStarted += newWorker_QueueWorkerGroupTransferStarted;
                newWorker.QueueWorkerGroupTransferStatus += newWorker_QueueWorkerGroupTransferStatus;
                newWorker.QueueWorkerGroupTransferStopped += newWorker_QueueWorkerGroupTransferStopped;
                newWorker.RunWorkerCompleted += newWorker_RunWorkerCompleted;

                _fileItemInstallerWorkerList.Add(newWorker);

                // A count of one just after the add means the list was empty, so this is the first
                // active worker. For example, if pens 5 and 7 are queued in that order, only the
                // call for pen 5 raises PenQueueTransferStarted.
                if (_fileItemInstallerWorkerList.Count == 1)
                {
                    // if this is the first thread, fire a 'PenQueueTransferStarted' event
                    var handler = PenQueueTransferStarted;
                    if (handler != null)
                    {
                        handler(this, new PenQueueTransferStartedEventArgs());
                    }
                }

                var workerStartedHandler = PenQueueTransferWorkerStarted;
                if (workerStartedHandler != null)
                {
                    var args = new PenQueueTransferWorkerStartedEventArgs(penID);
                    workerStartedHandler(this, args);
                }

                // The worker is started last, so the overall and per-worker started notifications
                // go out before its run begins.
                newWorker.RunWorkerAsync();
            }

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each forwarding handler takes a local copy of the event, so a subscriber leaving between
        /// the null check and the call cannot cause a null invocation. It passes the worker on as
        /// sender instead of this, so listeners can tell which worker reported.
        /// </summary>
        private void newWorker_QueueWorkerItemTransferStarted(object sender, QueueWorkerItemTransferStartedEventArgs e)
        {
            var handler = PenQueueItemTransferStarted;
            if (handler != null)
            {
                var args = new PenQueueItemTransferStartedEventArgs(e.PenID, e.PenAppID);
                handler(sender, args);
            }
        }

        /// <summary>
        /// Byte counts are forwarded as the worker reported them; the processor does not check or
        /// compute them.
        /// </summary>
        private void newWorker_QueueWorkerItemTransferStatus(object sender, QueueWorkerItemTransferStatusEventArgs e)
        {
            var handler = PenQueueItemTransferStatus;
            if (handler != null)
            {
                var args = new PenQueueItemTransferStatusEventArgs(e.PenID, e.PenAppID, e.BytesTotal,
                                                                 e.BytesTransferred);
                handler(sender, args);
            }
        }

        private void newWorker_QueueWorkerItemTransferStopped(object sender, QueueWorkerItemTransferStoppedEventArgs e)
        {
            var handler = PenQueueItemTransferStopped;
            if (handler != null)
            {
                var args = new PenQueueItemTransferStoppedEventArgs(e.PenID, e.PenAppID, e.StopReason);
                handler(sender, args);
            }
        }

        /// <summary>
        /// Group events carry a group name rather than an item ID; otherwise they follow the same
        /// pattern as the item events.
        /// </summary>
        private void newWorker_QueueWorkerGroupTransferStarted(object sender, QueueWorkerGroupTransferStartedEventArgs e)
        {
            var handler = PenQueueGroupTransferStarted;
            if (handler != null)
            {
                var args = new PenQueueGroupTransferStartedEventArgs(e.PenID, e.GroupName);
                handler(sender, args);
            }
        }

        /// <summary>
        /// ItemsTotal and ItemsTransferred are copied through unchanged, so the progress ratio is
        /// whatever the worker reports.
        /// </summary>
        private void newWorker_QueueWorkerGroupTransferStatus(object sender, QueueWorkerGroupTransferStatusEventArgs e)
        {
            var handler = PenQueueGroupTransferStatus;
            if (handler != null)
            {
                var args = new PenQueueGroupTransferStatusEventArgs(e.PenID, e.GroupName, e.ItemsTotal,
                                                                 e.ItemsTransferred);
                handler(sender, args);
            }
        }

        private void newWorker_QueueWorkerGroupTransferStopped(object sender, QueueWorkerGroupTransferStoppedEventArgs e)
        {
            var handler = PenQueueGroupTransferStopped;
            if (handler != null)
            {
                var args = new PenQueueGroupTransferStoppedEventArgs(e.PenID, e.GroupName, e.StopReason);
                handler(sender, args);
            }
        }

        /// <summary>
        /// Handles the worker thread being completed - removes event hooking and removes from the liset
        /// Also fires the corrct event to let the rest of the app know that the thread has completed or stopped
        /// </summary>
        private void newWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (_fileItemInstallerWorkerList)
            {
                // Result is read only for a run that had no error and was not cancelled, because
                // RunWorkerCompletedEventArgs.Result throws in those two cases. A failed or
                // cancelled run leaves result null, so the stopped event reports Success false and
                // an empty group list.
                var result = (e.Error == null && !e.Cancelled) ? (PenQueueTransferWorkerReturnArgs)e.Result : null;

                // Unsubscribing drops the processor's references from this worker before the
                // worker is disposed.
                var worker = (FileItemInstallerWorker)sender;
                worker.QueueWorkerItemTransferStarted -= newWorker_QueueWorkerItemTransferStarted;
                worker.QueueWorkerItemTransferStatus -= newWorker_QueueWorkerItemTransferStatus;
                worker.QueueWorkerItemTransferStopped -= newWorker_QueueWorkerItemTransferStopped;

                worker.RunWorkerCompleted -= newWorker_RunWorkerCompleted;

                // Removing the worker frees its pen ID, so a later ProcessQueueForPen call for the
                // same pen can start a new worker.
                _fileItemInstallerWorkerList.Remove(worker);

                // The pen ID is read before Dispose so that it comes from the worker while it is
                // still live.
                long penID = worker.PenID;

                worker.Dispose();

                var workerStoppedHandler = PenQueueTransferWorkerStopped;
                if (workerStoppedHandler != null)
                {
                    // Listeners always get a non-null group list: the worker's UpdatedGroupList on
                    // a good run, otherwise a new empty list.
                    var args = new PenQueueTransferWorkerStoppedEventArgs(penID, result != null && result.Success,
                                                                          result != null ? result.UpdatedGroupList : new List<string>());
                    workerStoppedHandler(this, args);
                }

                // An empty list after the removal means this was the last active worker. This
                // mirrors the first-worker check in ProcessQueueForPen, so every overall started
                // event is paired with one overall stopped event.
                if (_fileItemInstallerWorkerList.Count == 0)
                {
                    // if this is the last thread, fire a 'PenQueueTransferStopped' event
                    var handler = PenQueueTransferStopped;
                    if (handler != null)
                    {
                        handler(this, new PenQueueTransferStoppedEventArgs());
                    }
                }
            }

        }

        #endregion

        #region Custom EventArgs Definitions and Enums

        /// <summary>
        /// Stop reasons carried by the item and group stopped event args, so listeners can tell a
        /// normal finish from an abort or a failure.
        /// </summary>
        public enum ItemTransferStoppedReasonType
        {
            Finished,
            Aborted,
            Failed
        }

        #endregion
    }

    #region Custom Event Args

    /// <summary>
    /// Carries no data; the event itself signals that the first worker became active.
    /// </summary>
    internal class PenQueueTransferStartedEventArgs : EventArgs
    {
        public PenQueueTransferStartedEventArgs()
        {

        }
    }

    /// <summary>
    /// Carries no data; the event signals that the last active worker has completed.
    /// </summary>
    internal class PenQueueTransferStoppedEventArgs : EventArgs
    {
        public PenQueueTransferStoppedEventArgs()
        {

        }
    }

    internal class PenQueueTransferWorkerStartedEventArgs : EventArgs
    {
        public PenQueueTransferWorkerStartedEventArgs(long penID)
        {
            PenID = penID;
        }

        public long PenID { get; set; }
    }

    /// <summary>
    /// Built by the processor when a worker completes. Success is false for a failed or cancelled
    /// run.
    /// </summary>
    internal class PenQueueTransferWorkerStoppedEventArgs : EventArgs
    {
        public PenQueueTransferWorkerStoppedEventArgs(long penID, bool success, List<string> updatedGroupList)
        {
            PenID = penID;
            Success = success;
            UpdatedGroupList = updatedGroupList;
        }

        public long PenID { get; set; }

        public bool Success { get; set; }

        /// <summary>
        /// the list of groups updated to the pen from the queue
        /// </summary>
        public List<string> UpdatedGroupList { get; set; }
    }

    internal class PenQueueItemTransferStartedEventArgs : EventArgs
    {
        public PenQueueItemTransferStartedEventArgs(long penID, long penAppID)
        {
            PenID = penID;
            PenAppID = penAppID;
        }

        public long PenID { get; private set; }

        public long PenAppID { get; private set; }
    }

    /// <summary>
    /// Progress for one item as two raw byte counts, total and transferred, both stored as int.
    /// </summary>
    internal class PenQueueItemTransferStatusEventArgs : EventArgs
    {
        public PenQueueItemTransferStatusEventArgs(long penID, long penAppID, int bytesTotal,
                                                   int bytesTransferred)
        {
            PenID = penID;
            PenAppID = penAppID;
            BytesTotal = bytesTotal;
            BytesTransferred = bytesTransferred;
        }

        public long PenID { get; private set; }

        public long PenAppID { get; private set; }

        public int BytesTotal { get; private set; }

        public int BytesTransferred { get; private set; }
    }

    /// <summary>
    /// StopReason has a public setter, unlike the other properties here, so a listener can change
    /// it after the event is raised.
    /// </summary>
    internal class PenQueueItemTransferStoppedEventArgs : EventArgs
    {
        public PenQueueItemTransferStoppedEventArgs(long penID, long penAppID,
            FileItemInstallerProcessor.ItemTransferStoppedReasonType stopReason)
        {
            PenID = penID;
            PenAppID = penAppID;
            StopReason = stopReason;
        }

        public long PenID { get; private set; }

        public long PenAppID { get; private set; }

        public FileItemInstallerProcessor.ItemTransferStoppedReasonType StopReason { get; set; }
    }

    internal class PenQueueGroupTransferStartedEventArgs : EventArgs
    {
        public PenQueueGroupTransferStartedEventArgs(long penID, string groupName)
        {
            PenID = penID;
            GroupName = groupName;
        }

        public long PenID { get; private set; }

        public string GroupName { get; private set; }
    }

    /// <summary>
    /// Progress for a group, counted in items rather than bytes.
    /// </summary>
    internal class PenQueueGroupTransferStatusEventArgs : EventArgs
    {
        public PenQueueGroupTransferStatusEventArgs(long penID, string groupName, int itemsTotal,
                                                   int itemsTransferred)
        {
            PenID = penID;
            GroupName = groupName;
            ItemsTotal = itemsTotal;
            ItemsTransferred = itemsTransferred;
        }

        public long PenID { get; private set; }

        public string GroupName { get; private set; }

        public int ItemsTotal { get; private set; }

        public int ItemsTransferred { get; private set; }
    }

    /// <summary>
    /// Like the item stopped args, but keyed by group name and with a StopReason that can be
    /// changed after construction.
    /// </summary>
    internal class PenQueueGroupTransferStoppedEventArgs : EventArgs
    {
        public PenQueueGroupTransferStoppedEventArgs(long penID, string groupName, 
            FileItemInstallerProcessor.ItemTransferStoppedReasonType stopReason)
        {
            PenID = penID;
            GroupName = groupName;
            StopReason = stopReason;
        }

        public long PenID { get; private set; }

        public string GroupName { get; private set; }

        public FileItemInstallerProcessor.ItemTransferStoppedReasonType StopReason { get; set; }
    }
    #endregion
}
