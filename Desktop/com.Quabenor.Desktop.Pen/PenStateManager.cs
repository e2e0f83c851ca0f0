/*
 * Guards a single pen state value so that each assignment is checked against a static table of
 * allowed predecessor states. Reads return the stored value. Writes either log the transition and
 * store the new value, or log an error and throw InvalidPenStateTransitionException, leaving the
 * state unchanged.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Pen.Exceptions;

namespace com.Quabenor.Desktop.Pen
{
    /// <summary>
    /// This class controls the Pen state transitions that occur throughout the application,
    /// and throws an exception when an invalid transition has been made.
    /// </summary>
    internal class PenStateManager
    {
        private PenState _penState;
        /// <summary>
        /// Maps each target state to the states it may be entered from. Targets absent from the
        /// table, such as Idle, accept any current state. Unknown maps to an empty list, so
        /// assigning Unknown is always rejected.
        /// </summary>
        private static readonly Dictionary<PenState, List<PenState>> _validPreviousPenStateList = 
            new Dictionary<PenState, List<PenState>>()
                { 
                    {PenState.Unknown, new List<PenState>()},
                    {PenState.Verifying, new List<PenState>() {PenState.Unknown}},
                    {PenState.Verified, new List<PenState>() {PenState.Verifying}},
                    {PenState.FirmwareCheck, new List<PenState>() {PenState.Verified}},
                    {PenState.Initializing, new List<PenState>() {PenState.Verified, PenState.FirmwareCheck}},
                    {PenState.Initialized, new List<PenState>() {PenState.Initializing, PenState.CheckForUnfinishedGroupInstall, PenState.Idle }},
                    {PenState.TransferringFromPen, new List<PenState>() {PenState.Initialized, PenState.Idle}},
                    {PenState.TransferFromPenCompleted, new List<PenState>() {PenState.TransferringFromPen}},
                    {PenState.TransferringToPen, new List<PenState>() {PenState.Idle, PenState.TransferFromPenCompleted, PenState.Initialized}},
                    {PenState.TransferringToPenCompleted, new List<PenState>() {PenState.TransferringToPen}},
                    {PenState.TransferComplete, new List<PenState>() {PenState.TransferringToPenCompleted}},
                    {PenState.Ignoring, new List<PenState>() {PenState.Verifying}}
                };
        
        public const PenState LastStateBeforeIdle = PenState.CheckForAvailablePenInstalls;

        public PenState State 
        {
            get
            {
                return _penState;
            }
            set
            {
                // Example: from Verified, setting Initializing passes because Verified is listed
                // for it, while setting TransferringFromPen throws because only Initialized or
                // Idle may precede it.
                if (_validPreviousPenStateList.ContainsKey(value) && !_validPreviousPenStateList[value].Contains(_penState))
                {
                    Logger.LogCategory(String.Format("ERROR - Cannot Transition to {1} from {0}.", _penState, value), "PEN");
                    // Throwing before the assignment below keeps _penState at its previous value.
                    throw new InvalidPenStateTransitionException(String.Format("Cannot Transition to {1} from {0}.", _penState, value));

                }
                Logger.LogCategory(String.Format("Transitioning from Smartpen State {0} to {1}", _penState, value), "PEN");
                _penState = value;
            }
        }
    }
}
