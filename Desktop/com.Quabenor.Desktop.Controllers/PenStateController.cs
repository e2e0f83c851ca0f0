using System;
using System.Collections.Generic;
using System.Linq;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Plugins;

namespace com.Quabenor.Desktop.Controllers
{
    /// <summary>
    /// All state changes for pen go through this object to make sure they
    /// are run in a thread safe way.  This will also allow for queueing of states
    /// </summary>
    static class PenStateController
    {
        private static Dictionary<long, List<QueuedState>> _penStateList = new Dictionary<long,List<QueuedState>>();

        /// <summary>
        /// Hook into putting pen back to ready state. When this event fires,
        /// go onto the queue and see if there is something else to execute
        /// </summary>
        static PenStateController()
        {
            PenService.PenStateChanged += new EventHandler<PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);
        }

        /// <summary>
        /// Look at the queue and see if they something worth launching
        /// </summary>
        /// <param name="penID"></param>
        private static void ProcessNextStateRequestForPen(long penID)
        {
            lock (_penStateList)
            {
                // is the pen in an idle state?
                if (PenService.GetPenState(penID) != PenState.Idle)
                {
                    return;
                }

                // see if there is anything in the queue.  If so, use it
                if (_penStateList.ContainsKey(penID) && _penStateList[penID].Count > 0)
                {
                    // get the first queued state in line
                    QueuedState state = _penStateList[penID][0];

                    // yank it from the queue and launch it
                    _penStateList[penID].RemoveAt(0);

                    // set the state - pass in the original args, or create a fresh one
                    PenService.PenStateEventArgs args = state.Args ?? new PenService.PenStateEventArgs((long?)penID, null, null);
                    PenService.ChangePenState(state.State, args);
                }
            }
        }

        /// <summary>
        /// Default set state for pen.
        /// </summary>
        /// <param name="penID"></param>
        /// <param name="state"></param>
        public static void QueueStateForPen(long penID, PenState penState)
        {
            QueueStateForPen(penID, penState, null);
        }

        /// <summary>
        /// Default set state for pen with state specific arguments
        /// </summary>
        /// <param name="penID"></param>
        /// <param name="state"></param>
        public static void QueueStateForPen(long penID, PenState penState, PenService.PenStateEventArgs args)
        {
            lock (_penStateList)
            {
                // see if the queue doesn't have an entry for this pen
                if (!_penStateList.ContainsKey(penID)) _penStateList.Add(penID, new List<QueuedState>());

                // add it on the bottom of the queue
                _penStateList[penID].Add(new QueuedState(penState, args));

                // see if is idle - if so, launch it
                if (PenService.GetPenState(penID) == PenState.Idle)
                {
                    // see what gets launched
                    ProcessNextStateRequestForPen(penID);
                }
            }
        }

        private static void ClearQueuedStatesForPen(long penID)
        {
            lock (_penStateList)
            {
                if (_penStateList.ContainsKey(penID)) _penStateList.Remove(penID);
            }            
        }

        /// <summary>
        /// When the pen goes idle, launch the next queued state;
        /// when the pen disconnects, clear its queue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
        {
            switch (e.NewState)
            {
                case PenState.Idle:
                    {
                        if (e.StateSpecificArgs.DatabaseID != null)
                        {
                            ProcessNextStateRequestForPen(e.StateSpecificArgs.DatabaseID.Value);
                        }
                    } break;

                case PenState.Removing:
                    {
                        if (e.StateSpecificArgs.DatabaseID != null)
                        {
                            ClearQueuedStatesForPen(e.StateSpecificArgs.DatabaseID.Value);
                        }
                    } break;
            }
        }

        /// <summary>
        /// Represents a state on the queue
        /// </summary>
        private class QueuedState
        {
            public QueuedState(PenState state, PenService.PenStateEventArgs args)
            {
                State = state;
                Args = args;
            }

            public PenState State { get; set; }
            public PenService.PenStateEventArgs Args { get; set; }
        }
    }
}
