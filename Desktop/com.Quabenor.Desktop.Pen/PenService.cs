/*
 * Wraps the shared PenComm connection as a static service that tracks attached pens, moves them
 * through a state machine, and offers per-pen operations keyed by database ID or serial number.
 * Attach and detach callbacks from PenComm are moved onto work items. On attach, the service reads
 * the pen's initial data, stores an AttachedPenData under the pen handle and moves the pen to
 * Verifying. From then on, transitions go through ChangePenState, which updates that record and
 * raises PenStateChanged on a queued work item. The service's own PenStateChanged handler finishes
 * verification, maps the database ID to the handle and derives the idle, docked and undocked
 * events. Most operations resolve a handle, hold a LockedPen for the SDK call, and log exceptions
 * while returning false, null or 0. Firmware install switches the pen into DFU mode, re-keys its
 * record to the DFU handle, and waits for the pen to reattach normally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using GARTATRO.PenCommSdk;
using GARTATRO.PenCommSdk.Interop;
using GARTATRO.PenCommSdk.PulseExceptions;
using static GARTATRO.PenCommSdk.Interop.PenAPI;

using com.Quabenor.Desktop.PenCommLD;

using com.Quabenor.Desktop.Pen.Exceptions;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Utilities.Threads;

 
namespace com.Quabenor.Desktop.Pen
{
    public static partial class PenService
    {
        #region Public definitions
        /// <summary>
        /// Category tag passed with the Logger.LogCategory calls in this class, so its messages can
        /// be filtered together.
        /// </summary>
        public const String LoggingCategory = "PENSERVICE";
        #endregion


        #region Member Variables

        /// <summary>
        /// Holds, per database ID, the state a pen was in when ChangePenState moved it to Removing.
        /// Each removal overwrites the entry, and nothing in this class removes entries, so
        /// GetLastRemovalPenState can still report the state after the pen is gone.
        /// </summary>
        private static readonly Dictionary<long, PenState> _databaseIdToLastRemovalPenState = new Dictionary<long, PenState>();
        /// <summary>
        /// Per database ID, a first-in-first-out list of states waiting to be applied.
        /// QueuePenStateChange appends to it. Each time ChangePenState lands a pen on Idle, the
        /// front entry is taken off and applied. Access is guarded by locking this dictionary.
        /// </summary>
        private static readonly Dictionary<long, List<PenState>> _databaseIdToQueuedPenStateChanges = new Dictionary<long, List<PenState>>();

        /// <summary>
        /// The one PenComm instance used by every call here. Pen access goes through its
        /// GetLockedPen, which returns a disposable LockedPen that is held for the length of each
        /// using block.
        /// </summary>
        private static readonly PenComm _penComm = PenComm.Instance;

        /// <summary>
        /// Attached pens keyed by SDK handle. Each record holds the current state, the serial
        /// number and, once the pen is verified, its database ID. Entries are added in PenAttached,
        /// re-keyed during firmware update when the handle changes, and removed on detach or when
        /// the pen enters Ignoring. Where this map and the database-ID map are both locked, this
        /// one is taken first.
        /// </summary>
        private static readonly Dictionary<PenHandle, AttachedPenData> _attachedPenCollection = new Dictionary<PenHandle, AttachedPenData>();
        /// <summary>
        /// Reverse lookup from database ID to the current handle. It is filled on the Verified
        /// transition and remapped when a firmware update swaps handles. An unmapped ID resolves to
        /// PenHandle.Zero(), which callers treat as not connected.
        /// </summary>
        private static readonly Dictionary<Int64, PenHandle> _databaseIdToPenHandleCollection = new Dictionary<Int64, PenHandle>();

        #endregion

         #region Private enums

        /// <summary>
        /// Property identifiers cast to int and handed unchanged to the SDK PropertyGet and
        /// PropertySet calls.
        /// </summary>
        enum PenPropertyType
        {
            UserCert = 32784,
            PenName = 32785,
            UserUniqueID = 32786
        }

        #endregion

        /// <summary>
        /// Reads a property through a lock the caller already holds, so it can run inside a larger
        /// locked sequence such as verification. The SDK reports the valid length separately. When
        /// the returned string is longer than that, it is cut to length: a 10-character result with
        /// actualLength 7 keeps the first 7 characters. The SDK's success flag is returned as is.
        /// </summary>
        private static bool GetPenProperty(LockedPen penLock, PenHandle penHandle, PenPropertyType property, out String data)
        {
            if (penLock == null)
                throw new ArgumentNullException("PenLock cannot be null");

            int actualLength = 0;
            bool retval = penLock.Pen.PropertyGet((int)property, out data, ref actualLength);

            if (!String.IsNullOrEmpty(data) && actualLength < data.Length)
                data = data.Remove(actualLength);

            return retval;
        }

        /// <summary>
        /// Overload that takes and releases its own lock for a single read.
        /// </summary>
        private static bool GetPenProperty(PenHandle penHandle, PenPropertyType property, out String data)
        {
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                return GetPenProperty(penLock, penHandle, property, out data);
            }
        }

        /// <summary>
        /// Writes through the caller's lock when one is given. Otherwise it takes a temporary lock
        /// for just this write, so code that already holds the pen, such as
        /// AddVerifiedPenImplementation, does not request it again.
        /// </summary>
        private static bool SetPenProperty(LockedPen penLock, PenHandle penHandle, PenPropertyType property, String data)
        {
            if (penLock != null)
                return penLock.Pen.PropertySet((int)property, data);

            using (LockedPen tempPenLock = _penComm.GetLockedPen(penHandle))
            {
                return tempPenLock.Pen.PropertySet((int)property, data);
            }
        }

        /// <summary>
        /// Returns the property text, or String.Empty when the SDK reports failure. A zero handle
        /// throws InvalidOperationException instead, which lets callers tell a disconnected pen
        /// from an unreadable property.
        /// </summary>
        private static String GetPenProperty(PenHandle penHandle, PenPropertyType property)
        {
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            String data;
            if (GetPenProperty(penHandle, property, out data))
                return data;

            return String.Empty;
        }

        /// <summary>
        /// Entry point by database ID. An unmapped ID becomes PenHandle.Zero() and reaches the
        /// not-connected exception in the handle overload.
        /// </summary>
        private static String GetPenProperty(Int64 penID, PenPropertyType property)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            return GetPenProperty(penHandle, property);
        }

        /// <summary>
        /// Takes a lock and delegates to the lock-aware overload. Unlike the getter it does no
        /// zero-handle check, so the serial-number setters below pass their handle straight
        /// through.
        /// </summary>
        private static Boolean SetPenProperty(PenHandle penHandle, PenPropertyType property, String data)
        {
            using(LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                return SetPenProperty(penLock, penHandle, property, data);
            }
        }

        /// <summary>
        /// Checks the mapping before writing, so a pen with no mapped handle throws
        /// InvalidOperationException rather than returning false.
        /// </summary>
        private static Boolean SetPenProperty(Int64 penID, PenPropertyType property, String data)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            return SetPenProperty(penHandle, property, data);
        }

        /// <summary>
        /// Get the user certificate from the pen
        /// </summary>
        /// <param name="penID"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Pen is not connected</exception>
        public static String GetUserCert(Int64 penID)
        {
            return GetPenProperty(penID, PenPropertyType.UserCert);
        }

        /// <summary>
        /// Returns the SDK's write result, and throws InvalidOperationException when the database
        /// ID has no handle.
        /// </summary>
        public static Boolean SetUserCert(Int64 penID, String name)
        {
            return SetPenProperty(penID, PenPropertyType.UserCert, name);
        }


        /// <summary>
        /// Get the User UniqueID
        /// </summary>
        /// <param name="penID"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Pen is not connected</exception>
        public static String GetUserUniqueID(Int64 penID)
        {
            return GetPenProperty(penID, PenPropertyType.UserUniqueID);
        }

        public static Boolean SetUserUniqueID(Int64 penID, String uniqueID)
        {
            return SetPenProperty(penID, PenPropertyType.UserUniqueID, uniqueID);
        }

        /// <summary>
        /// The serial-number variants resolve the handle through PenComm.GetPenHandleBySerialNumber
        /// rather than the database-ID map, so they do not depend on the pen having reached
        /// Verified.
        /// </summary>
        public static String GetUserCertFromPenSerialNumber(String penSN)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            return GetPenProperty(penHandle, PenPropertyType.UserCert);
        }

        public static Boolean SetUserCertFromPenSerialNumber(String penSN, String data)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            return SetPenProperty(penHandle, PenPropertyType.UserCert, data);
        }

        public static String GetPenNameFromPenSerialNumber(String penSN)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            return GetPenProperty(penHandle, PenPropertyType.PenName);
        }

        public static Boolean SetPenNameFromPenSerialNumber(String penSN, String data)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            return SetPenProperty(penHandle, PenPropertyType.PenName, data);
        }

        public static String GetUserUniqueIDFromPenSerialNumber(String penSN)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            return GetPenProperty(penHandle, PenPropertyType.UserUniqueID);
        }

        public static Boolean SetUserUniqueIDFromPenSerialNumber(String penSN, String data)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            return SetPenProperty(penHandle, PenPropertyType.UserUniqueID, data);
        }

        /// <summary>
        /// Discards the minor type and returns only the major type.
        /// </summary>
        public static Int32 GetPenType(String penSN)
        {
            Int32 minorType;
            return GetPenType(penSN, out minorType);
        }

        /// <summary>
        /// Reads the pen's type pair under the lock. minorType is set to 0 first, so it stays 0 if
        /// the SDK call throws; the major type returned is then also 0, after the error is logged.
        /// A serial number with no handle throws InvalidOperationException.
        /// </summary>
        public static Int32 GetPenType(String penSN, out Int32 minorType)
        {
            minorType = 0;

            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    var penType = penLock.Pen.PenType;
                    minorType = penType.MinorType;
                    return penType.MajorType;
                }
                catch (Exception ex)
                {
                    Logger.LogCategory(String.Format("PenService.GetPenType() threw: {0}", ex.Message), LoggingCategory);
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the constant "0" for any serial number without contacting the pen.
        /// </summary>
        public static String GetPenLocale(String penSN)
        {
            return "0";
        }

        /// <summary>
        /// Master Reset the pen
        /// </summary>
        /// <param name="penID"></param>
        /// <returns></returns>
        public static Boolean MasterReset(Int32 penID)
        {
            // A missing handle is only logged here, as in the serial-number overload. The zero
            // handle is still passed on to MasterReset(PenHandle).
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
            {
                Logger.LogCategory("PenService.MasterReset() - Pen is not connected", LoggingCategory);
            }

            return MasterReset(penHandle);
        }

        /// <summary>
        /// Deletes the strokes of one page, identified by notebook GUID, copy and page number,
        /// while holding the pen lock. Any exception is logged and becomes false.
        /// </summary>
        private static Boolean DeletePage(PenHandle penHandle, string guid, int copy, int page)
        {
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    Logger.LogCategory(String.Format("PenService.DataDeleteStrokes() SUCCESS (PenHandle:{0})", penHandle.ToString()), LoggingCategory);
                    return penLock.Pen.DataDeleteStrokes(guid, copy, page);
                }
                catch (Exception ex)
                {
                    Logger.LogCategory(String.Format("PenService.DataDeleteStrokes() threw: {0}", ex.Message), LoggingCategory);
                }
            }

            return false;
        }

        /// <summary>
        /// The public DeletePage overloads differ only in how they find the handle: by serial
        /// number through PenComm, or by database ID through the local map. Neither throws on a
        /// missing handle; both log and go on.
        /// </summary>
        public static Boolean DeletePage(String penSN, string guid, int copy, int page)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            if (penHandle == PenHandle.Zero())
            {
                Logger.LogCategory("PenService.MasterReset() - Pen is not connected", LoggingCategory);
            }

            return DeletePage(penHandle, guid, copy, page);
        }

        public static Boolean DeletePage(Int32 penID, string guid, int copy, int page)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
            {
                Logger.LogCategory("PenService.MasterReset() - Pen is not connected", LoggingCategory);
            }

            return DeletePage(penHandle, guid, copy, page);
        }

        public static Boolean MasterReset(String penSN)
        {
            PenHandle penHandle = GetPenHandleFromPenSerialNumber(penSN);
            if (penHandle == PenHandle.Zero())
            {
                Logger.LogCategory("PenService.MasterReset() - Pen is not connected", LoggingCategory);
            }

            return MasterReset(penHandle);
        }

        /// <summary>
        /// Shared implementation. It takes the pen lock, asks the pen to master reset and returns
        /// the pen's result, or returns false after logging if the SDK throws.
        /// </summary>
        private static Boolean MasterReset(PenHandle penHandle)
        {
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    Logger.LogCategory(String.Format("PenService.MasterReset() SUCCESS (PenHandle:{0})", penHandle.ToString()), LoggingCategory);
                    return penLock.Pen.MasterReset();
                }
                catch (Exception ex)
                {
                   Logger.LogCategory(String.Format("PenService.MasterReset() threw: {0}", ex.Message), LoggingCategory);
                }
            }
            return false;
        }

        /// <summary>
        /// remove User defined data from the pen. This would remove notebooks, pen name, certificate...etc
        /// </summary>
        /// <param name="penID"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Pen is not connected</exception>
        public static Boolean WipeUserDataFromPen(Int64 penID)
        {
            // Unlike MasterReset, a pen with no mapped handle throws InvalidOperationException.
            // Once the pen is locked, RemoveUserData's result is returned, or false if it throws.
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    Logger.LogCategory(String.Format("PenService.WipeUserDataFromPen() SUCCESS (PenHandle:{0})", penHandle.ToString()), LoggingCategory);
                    return penLock.Pen.RemoveUserData();
                }
                catch (Exception ex)
                {
                    Logger.LogCategory(String.Format("PenService.WipeUserDataFromPen() threw: {0}", ex.Message), LoggingCategory);
                }
            }
            return false; 
        }

        /// <summary>
        /// Int32 overload: returns the pen's user time, or 0 when the SDK call throws. An int
        /// argument binds here and a long argument binds to the Int64 overload below, so the
        /// failure value (0 here, null there) depends on the argument's compile-time type.
        /// </summary>
        public static ulong GetUserTime(Int32 penID)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    Logger.LogCategory(String.Format("PenService.UserTimeGet() SUCCESS (penID:{0})", penID.ToString()), LoggingCategory);
                    return penLock.Pen.UserTimeGet();
                }
                catch (Exception ex)
                {
                    Logger.LogCategory(String.Format("PenService.UserTimeGet() threw: {0}", ex.Message), LoggingCategory);
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes the value as given. AddVerifiedPenImplementation uses the same units when it sets
        /// the time: milliseconds since the Unix epoch.
        /// </summary>
        public static Boolean SetUserTime(Int32 penID, ulong userTime)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    Logger.LogCategory(String.Format("PenService.UserTimeSet() SUCCESS (penID:{0})", penID.ToString()), LoggingCategory);
                    return penLock.Pen.UserTimeSet(userTime);
                }
                catch (Exception ex)
                {
                    Logger.LogCategory(String.Format("PenService.UserTimeSet() threw: {0}", ex.Message), LoggingCategory);
                }
            }
            return false;
        }

        /// <summary>
        /// Retires a notebook by GUID. leaveSessions is forwarded to DataRetire unchanged, and the
        /// result is logged together with the arguments. Exceptions go to Logger.LogError rather
        /// than to the service category, and false is returned.
        /// </summary>
        public static Boolean DeleteNotebook(Int32 penID, String notebookGUID, String notebookName, bool leaveSessions)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    bool result = penLock.Pen.DataRetire(notebookGUID, leaveSessions);
                    Logger.LogCategory(String.Format("DataRetire called for pen '{0}' and for notebook '{1}', with leavesessions=.{2}. Result was ={3}",penID,notebookGUID,leaveSessions,result), LoggingCategory);
                    return result;
                }
                catch (Exception ex)
                {
                    Logger.LogError(String.Format("DataRetire threw: {0}", ex.Message));
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false rather than throwing when the pen is not connected. The session ID in the
        /// query is the GUID with its first four characters removed, so "abcd1234" becomes "1234".
        /// A GUID shorter than four characters makes Remove throw, and the catch turns that into
        /// false.
        /// </summary>
        public static Boolean DeleteSession(Int64 penID, String sessionGUID)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
            {
                return false; 
            }

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    String queryString = "deleteSession?sessionId=" + sessionGUID.Remove(0, 4);
                    return penLock.Pen.DataCommand("Paper Replay", queryString);
                }
                catch (Exception ex)
                {
                    Logger.LogError(String.Format("DataCommand threw: {0}", ex.Message));
                }
            }
            return false;
        }

        /// <summary>
        /// Throws when the pen is not connected. When the SDK call throws it returns null rather
        /// than an empty list, so callers must check for null.
        /// </summary>
        public static List<String> ListSessions(Int32 penID)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected"); 

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    return penLock.Pen.ListSessions();
                }
                catch( Exception ex )
                {
                    Logger.LogError(String.Format("ListSessions threw: {0}", ex.Message));
                }
            }
            return null; 
        }

        /// <summary>
        /// Returns the state recorded at this pen's last removal, or null if no removal has been
        /// recorded for the ID.
        /// </summary>
        public static PenState? GetLastRemovalPenState(Int64 penID)
        {
            if (_databaseIdToLastRemovalPenState.ContainsKey(penID))
            {
                return _databaseIdToLastRemovalPenState[penID];
            }
            return null;
        }

        /// <summary>
        /// Appends to the pen's queue, creating the queue on first use. Duplicates are kept, so
        /// queuing a state twice applies it twice, unless ChangePenState skips one because the
        /// state is unchanged.
        /// </summary>
        public static void QueuePenStateChange(Int64 penID, PenState state)
        {
            lock (_databaseIdToQueuedPenStateChanges)
            {
                if (!_databaseIdToQueuedPenStateChanges.ContainsKey(penID))
                {
                    _databaseIdToQueuedPenStateChanges.Add(penID, new List<PenState>());
                }
                _databaseIdToQueuedPenStateChanges[penID].Add(state);
            }
        }

        /// <summary>
        /// Takes one queued state off and applies it with the given args. It does nothing when the
        /// queue is empty or absent. ChangePenState schedules this each time a pen with a database
        /// ID enters Idle, so queued states are applied one per arrival at Idle.
        /// </summary>
        public static void TransitionToNextQueuedPenState(Int64 penID, EventArgs args)
        {
            PenState? state = GetNextQueuedPenStateChange(penID);
            if (state != null)
            {
                ChangePenState(state.Value, args);
            }
        }

        /// <summary>
        /// Takes the front entry off while holding the queue lock, so two concurrent callers cannot
        /// receive the same state. An emptied list stays in the dictionary.
        /// </summary>
        private static PenState? GetNextQueuedPenStateChange(Int64 penID)
        {
            lock (_databaseIdToQueuedPenStateChanges)
            {
                if (_databaseIdToQueuedPenStateChanges.ContainsKey(penID) && _databaseIdToQueuedPenStateChanges[penID].Count > 0)
                {
                    PenState state = _databaseIdToQueuedPenStateChanges[penID][0];
                    _databaseIdToQueuedPenStateChanges[penID].RemoveAt(0);
                    return state;
                }
            }
            return null;
        }

        #region  Events (published for external consumption)

        // NOTE - All events are tagged with MethodImplAttribute (Synchronized).  
        // This results in the compiler automatically putting a lock around the event raising code, ensuring that it always runs on a single thread

        public static event EventHandler<PenStateChangedEventArgs> PenStateChanged;

        #region Progress Events

        /// <summary>
        /// Progress events for GetData. Start is raised before the pen is locked, Status comes from
        /// the SDK progress callback, and End is raised after the lock is released, carrying the
        /// success flag.
        /// </summary>
        public static event EventHandler<ProgressStartEventArgs> GetDataStart;
        public static event EventHandler<ProgressStatusEventArgs> GetDataStatus;
        public static event EventHandler<ProgressEndEventArgs> GetDataEnd;
        /// <summary>
        /// Progress events shared by penlet install, penlet uninstall and firmware install.
        /// Firmware download reports its Status through the same callback.
        /// </summary>
        public static event EventHandler<ProgressStartEventArgs> TransferPenletStart;
        public static event EventHandler<ProgressStatusEventArgs> TransferPenletStatus;
        public static event EventHandler<ProgressEndEventArgs> TransferPenletEnd;

        #endregion

        /// <summary>
        /// Raised when SDK reads fail during attachment or verification. Handlers set Cancel to
        /// stop the retry loop. With no handlers, the loop stops after the first failure.
        /// </summary>
        public static event EventHandler<PenCommunicationFailureEventArgs> PenCommunicationFailure;
        /// <summary>
        /// Raised by PenService_PenStateChanged on transitions into and out of Idle.
        /// </summary>
        public static event EventHandler<PenStateEventArgs> PenEnteredIdleState;
        public static event EventHandler<PenStateEventArgs> PenLeftIdleState;
        /// <summary>
        /// Raised from PenDetached, with PenID -1 when the pen never received a database ID.
        /// </summary>
        public static event EventHandler<PenUndockedEventArgs> PenUndocked;
        /// <summary>
        /// Raised after the Verified transition, once AddVerifiedPenImplementation has returned.
        /// </summary>
        public static event EventHandler<PenDockedAndVerifiedEventArgs> PenDockedAndVerified; 

        #endregion

        #region Public methods

        /// <summary>
        /// Subscribes to PenComm's attach and detach events and to this class's own PenStateChanged
        /// before it starts event handling and initializes PenComm, so pens reported during
        /// start-up are handled. Any exception is logged and the method returns normally, so only
        /// the log shows that start-up failed.
        /// </summary>
        public static void Initialize(String penCommLogFilePath)
        {
            try
            {
                // If PenComm is restarted, it does not use the same log file (it appends a -#) so it needs to be set again
                _penComm.InitializeLogging(penCommLogFilePath);

                _penComm.PenAttachedEvent += _penComm_PenAttachedEvent;
                _penComm.PenDetachedEvent += _penComm_PenDetachedEvent;

                PenStateChanged += PenService_PenStateChanged;

                _penComm.StartEventHandling();
                _penComm.Initialize();
            }
            catch (Exception ex)
            {
                Logger.LogCategory(String.Format("!!!PenComm Initialization Failed: {0}", ex.Message),LoggingCategory);
                return;
            }

            Logger.LogCategory(String.Format("Service Initialized"), LoggingCategory);
        }
        
        public static String GetPenCommVersion()
        {
            return _penComm.GetVersion();
        }

        /// <summary>
        /// These raisers pass null as the sender and carry only the database ID; the docking date
        /// and RTC fields are null.
        /// </summary>
        private static void OnPenEnteredIdleState(Int64 penID)
        {
            if (PenEnteredIdleState != null)
            {
                PenEnteredIdleState(null, new PenStateEventArgs(penID, null, null));
            }
        }

        private static void OnPenLeftIdleState(Int64 penID)
        {
            if (PenLeftIdleState != null)
            {
                PenLeftIdleState(null, new PenStateEventArgs(penID, null, null));
            }
        }

        private static void OnPenUndocked(Int64 penID,string penSN)
        {
            if (PenUndocked != null)
            {
                PenUndocked(null, new PenUndockedEventArgs(penID, penSN));
            }
        }

        private static void OnPenDockedAndVerified(Int64 penID)
        {
            if (PenDockedAndVerified != null)
            {
                PenDockedAndVerified(null, new PenDockedAndVerifiedEventArgs(penID));
            }
        }

        /// <summary>
        /// Two lookups, each under its own lock: database ID to handle, then handle to attached
        /// record. Returns Unknown when the ID was never verified or its handle is no longer
        /// attached.
        /// </summary>
        public static PenState GetPenState(Int64 penID)
        {
            PenHandle penHandle = PenHandle.Zero();

            lock (_databaseIdToPenHandleCollection)
            {
                if (_databaseIdToPenHandleCollection.ContainsKey(penID))
                {
                    penHandle = _databaseIdToPenHandleCollection[penID];
                }
                else
                {
                    return PenState.Unknown;
                }
            }


            lock (_attachedPenCollection)
            {
                if (_attachedPenCollection.ContainsKey(penHandle))
                {
                    return _attachedPenCollection[penHandle].State;
                }
            }
            return PenState.Unknown;

        }

        /// <summary>
        /// Callers compare the result with PenHandle.Zero() to detect a pen that is not found.
        /// </summary>
        public static PenHandle GetPenHandleFromPenSerialNumber(String penSN)
        {
            return _penComm.GetPenHandleBySerialNumber(penSN);
        }

        /// <summary>
        /// True only when the tracked state is Idle. A pen that is not tracked reports Unknown, and
        /// so false.
        /// </summary>
        public static Boolean PenInIdleState(Int64 penID)
        {
            return GetPenState(penID) == PenState.Idle;
        }

        #endregion

        #region Private methods

        #region Pen Event Callbacks
        /// <summary>
        /// Subscribed in Initialize, and run on the work item that DoPenStateChanged queues.
        /// Besides deriving the idle events, it finishes the Verified transition by mapping the ID,
        /// logging the last removal state, running the remaining checks and raising
        /// PenDockedAndVerified. It also drops the handle on Ignoring and turns
        /// CheckForAvailablePenInstalls straight into Idle.
        /// </summary>
        private static void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
        {
            // Raise synthetic "Idle" ready event when pen enters "Idle"
            if (e.NewState == PenState.Idle && e.OldState != PenState.Idle)
            {
                // The cast requires StateSpecificArgs.DatabaseID to be non-null for any transition
                // into or out of Idle.
                OnPenEnteredIdleState((Int64)e.StateSpecificArgs.DatabaseID);
            }

            // Raise synthetic "NotIdle" ready event when pen leaves "Idle"
            if (e.OldState == PenState.Idle && e.NewState != PenState.Idle)
            {
                OnPenLeftIdleState((Int64)e.StateSpecificArgs.DatabaseID);
            }

            if (e.NewState == PenState.Verified)
            {
                // The args for Verified must be VerificationPenEventArgs with DatabaseID filled
                // in; otherwise the direct cast throws InvalidCastException.
                var verifyPenEventArgs = (VerificationPenEventArgs)e.StateSpecificArgs;
                
                lock (_databaseIdToPenHandleCollection)
                {
                    // Dictionary.Add throws if the ID is already mapped, so an earlier handle for
                    // this ID must have been removed by PenDetached first.
                    _databaseIdToPenHandleCollection.Add((Int64)verifyPenEventArgs.DatabaseID, verifyPenEventArgs.PenHandle);
                }
                lock (_attachedPenCollection)
                {
                    // Copies the database ID onto the attached record, so later lookups by handle,
                    // such as progress callbacks and detach, can find it.
                    _attachedPenCollection[verifyPenEventArgs.PenHandle].DatabaseID = verifyPenEventArgs.DatabaseID;
                }
                lock (_databaseIdToLastRemovalPenState)
                {
                    if (_databaseIdToLastRemovalPenState.ContainsKey(verifyPenEventArgs.DatabaseID.Value))
                    {
                        Logger.LogCategory("Last Smartpen Removal State: " + _databaseIdToLastRemovalPenState[verifyPenEventArgs.DatabaseID.Value].ToString(), LoggingCategory);
                    }
                    else
                    {
                        Logger.LogCategory("Last Smartpen Removal State: N/A", LoggingCategory);
                    }
                }

                // Runs the time, wedding ring and pen name checks synchronously on this work item.
                // With updatePenAppList false, an app list update is requested only if the wedding
                // ring had to be rewritten.
                AddVerifiedPenImplementation(verifyPenEventArgs, false);

                OnPenDockedAndVerified(verifyPenEventArgs.DatabaseID.Value);
            }
            else if (e.NewState == PenState.Ignoring)
            {
                // Once the handle is removed here, later ChangePenState calls for this pen find no
                // record and return without raising events.
                var ignoringPenArgs = (IgnoringPenEventArgs)e.StateSpecificArgs;
                lock (_attachedPenCollection)
                {
                    if (_attachedPenCollection.ContainsKey(ignoringPenArgs.PenHandle))
                    {
                        _attachedPenCollection.Remove(ignoringPenArgs.PenHandle);
                    }
                }
            }

            if (e.NewState == PenState.CheckForAvailablePenInstalls)
            {
                // not used in standalone app, so transition back to idle for anyone listening
                ChangePenState(PenState.Idle, e.StateSpecificArgs);
            }
        }

        /// <summary>
        /// Resolves the database ID and returns PenComm's lock for that handle. An unmapped ID is
        /// passed on as PenHandle.Zero().
        /// </summary>
        internal static LockedPen GetLockedPen(Int64 databaseID)
        {
            return _penComm.GetLockedPen(GetPenHandleFromPenDatabaseID(databaseID));
        }
        #endregion

        #region External Access

        /// <summary>
        /// Queues the certificate check on a work item and returns at once, so failures are not
        /// reported to the caller. That includes the not-connected exception from GetUserCert.
        /// </summary>
        public static void UpdateVerifiedPen(int databaseID, string userCert)
        {
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate
            {
                UpdateVerifiedPenImplementation(databaseID, userCert);
            });
        }

        /// <summary>
        /// Refreshes the SDK hardware object under the lock, then copies it into a PenHardwareData
        /// snapshot before the lock is released. If the refresh fails, the error is logged and null
        /// is returned.
        /// </summary>
        public static PenHardwareData GetPenHardwareData(Int64 penDatabaseID)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Smartpen is not connected");

            PenHardwareData output;

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    penLock.Pen.Hardware.Update();
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.GetChangeList[Update] threw: " + ex.Message, LoggingCategory);
                    return null;
                }


                output = new PenHardwareData(penLock.Pen.Hardware);
            }

            return output;
        }

        /// <summary>
        /// Returns 0 when the hardware read failed, so 0 cannot tell an empty memory from a failed
        /// read. The not-connected exception from GetPenHardwareData still propagates.
        /// </summary>
        public static UInt64 GetPenFreeMemory(Int64 penDatabaseID)
        {
            PenHardwareData hardwareData = GetPenHardwareData(penDatabaseID);
            if (hardwareData != null && hardwareData.Memory != null)
                return hardwareData.Memory.Free;

            return 0;
        }

        /// <summary>
        /// Int64 overload: returns null when the SDK call throws, where the Int32 overload returns
        /// 0.
        /// </summary>
        public static UInt64? GetUserTime(Int64 penDatabaseID)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Smartpen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    UInt64 userTime = penLock.Pen.UserTimeGet();
                    return userTime;
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.GetUserTime threw: " + ex.Message, LoggingCategory);
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes two files: the RAM dump to fileName, and the debug list to the same name with
        /// ".log" replaced by ".list.log", so "crash.log" also yields "crash.list.log".
        /// String.Replace changes every occurrence, and a name without ".log" sends both calls to
        /// the same path.
        /// </summary>
        public static bool GetCrashLog(Int64 penDatabaseID, String fileName)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Smartpen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    penLock.Pen.DebugRam(fileName, false);
                    penLock.Pen.DebugList(fileName.Replace(".log", ".list.log"));
                    return true;

                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.GetCrashLog[Update] threw: " + ex.Message, LoggingCategory);
                    return false;
                }
            }
        }

        /// <summary>
        /// Asks the pen for changes since the given time and copies each Lsp entry into an
        /// LDLspInfoItem. Returns null when the update throws, but an empty list when it succeeds
        /// with no changes. time goes by ref to the SDK, but the caller's own argument is passed by
        /// value and does not change.
        /// </summary>
        public static List<LDLspInfoItem> GetChangeList(Int64 penDatabaseID, UInt64 time)
        {
            List<LDLspInfoItem> items = new List<LDLspInfoItem>();
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Smartpen is not connected");
            
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    penLock.Pen.ChangeList.Update(ref time);
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.GetChangeList[Update] threw: " + ex.Message, LoggingCategory);
                    return null;
                }

                foreach (LspInfoItem item in penLock.Pen.ChangeList.Lsps)
                {
                    items.Add(new LDLspInfoItem(item));
                }
            }

            return items;
        }

        /// <summary>
        /// Overload with no app parameter.
        /// </summary>
        public static bool GetData(int penDatabaseID, String penletGUID, UInt64 time, String destFileName)
        {
            return GetData(penDatabaseID, penletGUID, time, destFileName, null);
        }

        public static bool GetData(int penDatabaseID, String penletGUID, UInt64 time, String destFileName, String appParam)
        {
            //doesnt use GetLockedPen because that function has its own lock, and we need to make sure that we lock through 
            //the progress callbacks
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Smartpen is not connected");

            // Start is raised before the pen is locked. A missing handle throws before any
            // progress event. Once Start has been raised, End always follows with the result, even
            // after an SDK exception.
            EventHandler<PenService.ProgressStartEventArgs> startEvent = GetDataStart;
            if (startEvent != null)
                startEvent(null, new PenService.ProgressStartEventArgs(penDatabaseID));

            bool success;

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    // Only the no-app-parameter path trims destFileName; with an app parameter the
                    // name is passed as given.
                    if (String.IsNullOrEmpty(appParam))
                    {
                        success = penLock.Pen.DataGet(penletGUID, ref time, destFileName.Trim(), GetDataProgressCallback, null);
                    }
                    else
                    {
                        success = penLock.Pen.DataGet(penletGUID, ref time, destFileName, GetDataProgressCallback, null, appParam);
                    }

                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.GetData() threw: " + ex.Message, LoggingCategory);
                    success = false;
                }
            }

            EventHandler<PenService.ProgressEndEventArgs> endEvent = GetDataEnd;
            if (endEvent != null)
                endEvent(null, new PenService.ProgressEndEventArgs(penDatabaseID, success));

            return success;
        }

        /// <summary>
        /// Raises TransferPenletStart for the given pen. Penlet install, penlet uninstall and
        /// firmware install all use it.
        /// </summary>
        private static void DoProgressStartEvent(Int64 penDatabaseID)
        {
            EventHandler<PenService.ProgressStartEventArgs> startEvent = TransferPenletStart;
            if (startEvent != null)
                startEvent(null, new PenService.ProgressStartEventArgs(penDatabaseID));
        }

        private static void DoProgressEndEvent(Int64 penDatabaseID, bool result)
        {
            EventHandler<PenService.ProgressEndEventArgs> endEvent = TransferPenletEnd;
            if (endEvent != null)
                endEvent(null, new PenService.ProgressEndEventArgs(penDatabaseID, result));
        }

        /// <summary>
        /// Open a service handle on the pen. This does an open on the pen, and effectively locks out penlets from running, and prevents a bunch of PENSDK locks
        /// NOTE: This locked pen needs to open, do its thing, and immediately close!!!!
        /// </summary>
        /// <param name="penID"></param>
        /// <returns>the service handle, or null on failure</returns>
        public static object OpenServiceHandle(long penID)
        {
            Logger.LogCategory("PenService.OpenServiceHandle for penID: " + penID.ToString(), LoggingCategory);
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
            {
                Logger.LogCategory("PenService.OpenServiceHandle FAILED for penID:" + penID.ToString() + " - invalid or no penhandle", LoggingCategory);
                return null;
            }

            // The handle is returned boxed as object, so callers need no SDK type. Pass it back to
            // CloseServiceHandle, and optionally to InstallPenlet, UninstallPenlet or
            // SetPenletProperties. null means the open failed or the pen was not mapped.
            ServiceHandle serviceHandle = ServiceHandle.Zero();
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    serviceHandle = penLock.Pen.Open();
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.OpenServiceHandle for penID:" + penID.ToString() + " THREW:" + ex.Message, LoggingCategory);
                    return null;
                }
            }
            Logger.LogCategory("PenService.OpenServiceHandle SUCCESS for penID:" + penID.ToString() + ", handle:" + serviceHandle.ToString(), LoggingCategory);
            return serviceHandle;
        }

        /// <summary>
        /// safely closes a service from a given pen
        /// This results in locks if the pen is locked by another process/thread, so the calling code need to handle this gracefully
        /// </summary>
        /// <param name="penID"></param>
        /// <param name="serviceHandle"></param>
        public static void CloseServiceHandle(long penID, object serviceHandle)
        {
            // not locked open, so we cant call close
            if (serviceHandle == null)
                return;

            Logger.LogCategory("PenService.CloseServiceHandle for penID: " + penID.ToString() + ", handle:" + serviceHandle.ToString(), LoggingCategory);

            // The cast assumes the object came from OpenServiceHandle. A zero handle means nothing
            // was opened, so the call returns.
            if ((ServiceHandle)serviceHandle == ServiceHandle.Zero())
                return;

            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                return;

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                // A null lock is logged and the close is skipped.
                if (penLock == null)
                {
                    Logger.LogCategory("PenService.CloseServiceHandle for penID: " + penID.ToString() + ", handle:" + serviceHandle.ToString() + " FAILED - null pen", LoggingCategory);
                    return;
                }

                try
                {
                    penLock.Pen.Close((ServiceHandle)serviceHandle);
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.CloseServiceHandle for penID: " + penID.ToString() + ", handle:" + serviceHandle.ToString() + " THREW:" + ex.Message, LoggingCategory);
                    return;
                }
            }
        }

        /// <summary>
        /// Install a penlet, or if firmware, install firmware on the penlet
        /// </summary>
        /// <param name="penDatabaseID"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool InstallPenlet(Int64 penDatabaseID, String filePath)
        {
            // Installs without a service handle; the zero handle selects the plain Install call.
            return InstallPenlet(penDatabaseID, filePath, ServiceHandle.Zero());
        }

        /// <summary>
        /// Returns false without raising progress events when the pen is not mapped;
        /// UninstallPenlet throws in the same case. Otherwise Start and End bracket the install,
        /// and SDK progress arrives as TransferPenletStatus. A non-zero service handle from
        /// OpenServiceHandle is forwarded to the SDK.
        /// </summary>
        public static bool InstallPenlet(Int64 penDatabaseID, String filePath, object serviceHandleObject)
        {
            ServiceHandle serviceHandle = (ServiceHandle)serviceHandleObject;

            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                return false;

            DoProgressStartEvent(penDatabaseID);

            bool success;
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    if (serviceHandle != ServiceHandle.Zero())
                    {
                        success = penLock.Pen.Penlets.Install(filePath, InstallPenletProgressCallback, null, serviceHandle);
                    }
                    else
                    {
                        success = penLock.Pen.Penlets.Install(filePath, InstallPenletProgressCallback, null);
                    }
                }
                catch (Exception ex)
                {
                    String errorMessage = "PenService.InstallPenlet() threw: " + ex.Message;
                    // The inner exception's message, when there is one, is added to the log line.
                    if (ex.InnerException != null)
                        errorMessage += " InnerEx: " + ex.InnerException.Message;

                    Logger.LogCategory(errorMessage, LoggingCategory);
                    success = false;
                }
            }

            DoProgressEndEvent(penDatabaseID, success);

            return success;
        }

        /// <summary>
        /// Uninstall a penlet. This doesnt work for FW (no way to uninstal FW, other than to install the same FW, or a different
        /// FW on the pen.
        /// </summary>
        /// <param name="penDatabaseID"></param>
        /// <param name="GUID"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Pen is not connected</exception>
        public static bool UninstallPenlet(Int32 penDatabaseID, String GUID)
        {
            return UninstallPenlet(penDatabaseID, GUID, ServiceHandle.Zero());
        }

        /// <summary>
        /// Brackets the call with progress events the same way as InstallPenlet, but a missing
        /// handle throws InvalidOperationException before Start is raised.
        /// </summary>
        public static bool UninstallPenlet(Int32 penDatabaseID, String GUID, object serviceHandleObject)
        {
            ServiceHandle serviceHandle = (ServiceHandle)serviceHandleObject;

            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Smartpen is not connected");

            DoProgressStartEvent(penDatabaseID);

            bool success;
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    if (serviceHandle != ServiceHandle.Zero())
                    {
                        success = penLock.Pen.Penlets.UnInstall(GUID, serviceHandle);
                    }
                    else
                    {
                        success = penLock.Pen.Penlets.UnInstall(GUID);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.UninstallPenlet() threw: " + ex.Message, LoggingCategory);
                    success = false;
                }
            }

            DoProgressEndEvent(penDatabaseID, success);

            return success;
        }

        /// <summary>
        /// Adapters with the SDK's progress signature that route progress to the matching status
        /// event.
        /// </summary>
        private static Int32 GetDataProgressCallback(PenHandle penHandle, Int32 total, Int32 progress, IntPtr userData)
        {
            return ProgressCallback(GetDataStatus, penHandle, total, progress, userData);
        }

        private static Int32 InstallPenletProgressCallback(PenHandle penHandle, Int32 total, Int32 progress, IntPtr userData)
        {
            return ProgressCallback(TransferPenletStatus, penHandle, total, progress, userData);
        }

        /// <summary>
        /// Maps the SDK handle to its database ID, and raises the status event only when the handle
        /// is attached. Returns 0, the same keep-going value that PenletUpdateProgressCallback
        /// uses.
        /// </summary>
        private static Int32 ProgressCallback(EventHandler<ProgressStatusEventArgs> eventHandler, PenHandle penHandle, Int32 total, Int32 progress, IntPtr userData)
        {
            Int64 penDatabaseID = GetPenDatabaseIDFromPenHandle(penHandle);
            if (penDatabaseID > -1)
            {
                EventHandler<ProgressStatusEventArgs> statusEvent = eventHandler;
                if (statusEvent != null)
                    statusEvent(null, new ProgressStatusEventArgs(penDatabaseID, total, progress));
            }

            return 0;
        }

        /// <summary>
        /// Returns -1 when the handle is not attached. For an attached handle, .Value requires
        /// DatabaseID to be set, which happens on the Verified transition.
        /// </summary>
        internal static Int64 GetPenDatabaseIDFromPenHandle(PenHandle penHandle)
        {
            Int64 penDatabaseID = -1;
            lock (_attachedPenCollection)
            {
                if (_attachedPenCollection.ContainsKey(penHandle))
                {
                    penDatabaseID = _attachedPenCollection[penHandle].DatabaseID.Value;
                }
            }

            return penDatabaseID;
        }

        /// <summary>
        /// True only when the ID maps to a handle that is still attached and is not in Removing or
        /// Ignoring.
        /// </summary>
        public static bool GetPenConnected(Int64 penDatabaseID)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            bool result = (penHandle != PenHandle.Zero());
            if (result)
            {
                if (!_attachedPenCollection.ContainsKey(penHandle))
                    return false;

                result = (_attachedPenCollection[penHandle].State != PenState.Removing && _attachedPenCollection[penHandle].State != PenState.Ignoring);
            }
            return result;
        }

        /// <summary>
        /// returns true if Pen is physically connected, even if we havent verified and linked the pen
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static Boolean GetPenPhysicallyConnected(String penSN)
        {
            // Any exception from the lookup is swallowed and reported as not connected.
            try
            {
                PulsePen pen = _penComm.GetPenBySerialNumber(penSN);
                return (pen != null);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns PenHandle.Zero() for unknown IDs. The public methods compare against this value
        /// to decide that a pen is not connected.
        /// </summary>
        private static PenHandle GetPenHandleFromPenDatabaseID(Int64 penDatabaseID)
        {
            PenHandle penHandle = PenHandle.Zero();

            lock (_databaseIdToPenHandleCollection)
            {
                if (_databaseIdToPenHandleCollection.ContainsKey(penDatabaseID))
                {
                    penHandle = _databaseIdToPenHandleCollection[penDatabaseID];
                }
            }

            return penHandle;
        }

        private static List<PenletItem> UpdatePenlets(ProgressCallback callback, Int64 penID)
        {
            List<PenletItem> updatedPenletItems;

            // we want to make sure we have this function under a lock, AND validate the items we send over for penlets (its getting bad groupversions
            using (LockedPen penLock = GetLockedPen(penID))
            {
                try
                {
                    penLock.Pen.Penlets.Update(callback, IntPtr.Zero);
                }
                catch (SdkConnectionIOError ex)
                {
                    throw new PenIOErrorException("UpdatePenlets failed with IO error", ex);
                }
                catch (SdkConnectionNotOpen ex)
                {
                    throw new PenIOErrorException("UpdatePenlets failed with ConnectionNotOpen error", ex);
                }


                List<PenletItem> penletItems = penLock.Pen.Penlets.Items;

                List<PenletItem> sanitizedPenletItems = new List<PenletItem>(); ;

                foreach (PenletItem penLetItem in penletItems)
                {
                    if (!String.IsNullOrEmpty(penLetItem.GroupName) && !String.IsNullOrEmpty(penLetItem.GroupVersion))
                    {
                        bool foundError = false;

                        try
                        {
                            // Parsed only to test validity; the Version object is discarded.
                            Version ver = new Version(penLetItem.GroupVersion);
                        }
                        catch
                        {
                            foundError = true;
                        }

                        if (!foundError)
                            sanitizedPenletItems.Add(penLetItem);
                    }
                }

                updatedPenletItems = sanitizedPenletItems;
            }

            return updatedPenletItems;
        }

        #region Pen Event Functions

        /// <summary>
        /// Finishes verification. It computes and logs the pen's birth date, then, under one pen
        /// lock, corrects the user time, wedding ring and pen name. If communication fails and the
        /// handlers stop retrying, the pen moves to Removing. Otherwise it moves to FirmwareCheck,
        /// carrying the docking times and whether an app list update is needed.
        /// </summary>
        private static void AddVerifiedPenImplementation(VerificationPenEventArgs args, bool updatePenAppList)
        {
            // The birth date is the dock time minus the pen's RTC value in milliseconds: an RTC of
            // 86,400,000 with a dock time of noon gives noon on the previous day. The cast
            // requires PenDockedRTCTime to be set. The Unix-epoch placeholder is used only in the
            // log line, and only if the subtraction throws.
            double diff = (double)args.PenDockedRTCTime;
            DateTime adjustedDockPenDateTime = new DateTime(1970, 1, 1, 0, 0, 0); ;
            try
            {
                adjustedDockPenDateTime = ((DateTime)args.PenDockedDateTime).AddMilliseconds(diff * (-1));
            }
            catch (Exception)
            {
                Logger.LogCategory("Error calculating pen Birth, pen RTC has been reported as:" + (ulong)args.PenDockedRTCTime,LoggingCategory);
            }

            //using hte adjusted time above to print out the correct age of the pen //
            Logger.LogCategory(string.Format("Verified Smartpen {0}, Firmware {4},RTC Time on Smartpen:{1}, Dock Time {2}, Smartpen BirthDate {3}",
                                    args.DatabaseID, args.PenDockedRTCTime, args.PenDockedDateTime, adjustedDockPenDateTime, args.HardwareData.Version.FirmwareVersion),LoggingCategory);

            bool requireAppListUpdate = false;
            bool lostPenCommAndContinueValidation = true;
            bool lostPenCommConnection = true;

            using (LockedPen penLock = _penComm.GetLockedPen(args.PenHandle))
            {
                // Repeats the whole block while communication fails and the
                // PenCommunicationFailure handlers leave Cancel false. The user-time and pen-name
                // steps catch their own errors, so only wedding ring read and write failures reach
                // the outer catch and trigger the retry decision.
                while (lostPenCommAndContinueValidation)
                {
                    try
                    {
                        // verify that the time is set before we pass it to ontrack
                        try
                        {
                            ulong utTime = penLock.Pen.UserTimeGet();
                            DateTime utDateTime = new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(utTime);
                            // User time is read as milliseconds after the Unix epoch. A year
                            // before the threshold is taken as unset and replaced by the PC's
                            // local time in the same units.
                            if (utDateTime.Year < 2008)
                            {
                                Logger.LogCategory("Pen Date is < 2008 (" + utDateTime + "), assuming not set and setting pen to windows system time", LoggingCategory);
                                ulong newUTTime = (ulong)DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
                                penLock.Pen.UserTimeSet(newUTTime);
                            }
                        }
                        catch (Exception)
                        {
                            Logger.LogCategory("!!!Unable to set pens date/time, skipping over date time set.", LoggingCategory);
                        }

                        // fix the wedding ring if its missing
                        string weddingRing = penLock.Pen.WeddingRingGet();
                        // If the pen's value differs from the one in the verification args, the
                        // pen is overwritten and an app list update is flagged.
                        if (weddingRing != args.WeddingRing)
                        {
                            penLock.Pen.WeddingRingSet(args.WeddingRing);
                            requireAppListUpdate = true;
                        }

                        // verify the pen name is correctly entered
                        try
                        {
                            String data;
                            GetPenProperty(penLock, args.PenHandle, PenPropertyType.PenName, out data);
                            // args.PenName must be non-null here. A null name throws, and the
                            // catch below handles it like a read error.
                            if (!args.PenName.Equals(data))
                            {
                                SetPenProperty(penLock, args.PenHandle, PenPropertyType.PenName, args.PenName);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogCategory("!!! Error reading/writing Pen Name:" + ex.Message + ", skipping set/get of pen name",LoggingCategory);
                        }

                        lostPenCommAndContinueValidation = false;
                        lostPenCommConnection = false;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                        if (DoPenCommunicationFailure(args.PenName, args.DatabaseID))
                        {
                            lostPenCommAndContinueValidation = false;
                        }
                    }
                }
            }

            // Set only when the loop ended through the failure handler. The Removing transition
            // records the pen's current state as its last removal state. If the handle is no
            // longer attached, the indexer throws KeyNotFoundException, which is logged.
            if (lostPenCommConnection)
            {
                try
                {
                    Logger.LogCategory("Critical failure communicating with smartpen " + args.DatabaseID + ", handle " + args.PenHandle + " during validation, ignoring pen",LoggingCategory);
                    ChangePenState(PenState.Removing, new PenStateEventArgs(_attachedPenCollection[args.PenHandle].DatabaseID, null, null));
                }
                catch (Exception)
                {
                    Logger.LogCategory("Pen was removed from attached pencollection but was not in the collection",LoggingCategory);
                }
                return;
            }

            // RequireAppListUpdate is true when the wedding ring was rewritten or the caller asked
            // for it. The casts require the docking time and RTC value to be set.
            var initializeEventArgs = new PenInitializeEventArgs(requireAppListUpdate ? true : updatePenAppList, (long)args.DatabaseID, (DateTime)args.PenDockedDateTime, (ulong)args.PenDockedRTCTime);

            ChangePenState(PenState.FirmwareCheck, initializeEventArgs);
        }

        /// <summary>
        /// Compares the certificate stored on the pen with the given one and writes only when they
        /// differ. Both calls throw InvalidOperationException if the ID has no handle.
        /// </summary>
        private static void UpdateVerifiedPenImplementation(int databaseID, string userCert)
        {
            Logger.LogCategory(String.Format("Updated verified smartpen {0}", databaseID), LoggingCategory);

            String data = GetUserCert(databaseID);

            if (data != userCert)
                SetUserCert(databaseID, userCert);
        }

        /// <summary>
        /// Copies the handler list, then passes its invocation to
        /// CurrentCultureThreadPool.CultureQueueUserWorkItem instead of calling it inline.
        /// Subscribers such as PenService_PenStateChanged therefore run on that work item, and each
        /// change becomes its own work item.
        /// </summary>
        private static void DoPenStateChanged(PenState oldState, PenState newState, PenStateEventArgs stateArgs)
        {
            EventHandler<PenStateChangedEventArgs> handler = PenStateChanged;
            if (handler != null)
            {
                WaitCallback callback = delegate
                {
                    handler(null, new PenStateChangedEventArgs(oldState, newState, stateArgs));
                };

                CurrentCultureThreadPool.CultureQueueUserWorkItem(callback);
            }
        }
        
        /// <summary>
        /// Returns whether retrying should stop: true when there are no subscribers, otherwise the
        /// Cancel flag after every handler has run. Cancel can only go from false to true, so any
        /// handler that cancels wins.
        /// </summary>
        private static bool DoPenCommunicationFailure(String penName, Int64? penDBID)
        {
            EventHandler<PenCommunicationFailureEventArgs> handler = PenCommunicationFailure;
            if (handler != null)
            {
                PenCommunicationFailureEventArgs args = new PenCommunicationFailureEventArgs(penName, penDBID);
                handler(null, args);
                return args.Cancel;
            }
            return true;
        }

        /// <summary>
        /// Central state transition. The pen is found by database ID, or by the handle in
        /// VerificationPenEventArgs, or by handle through PenHandleEvent when the ID is null. The
        /// method returns silently when the pen is not attached or is already in newState, so a
        /// repeated transition raises nothing. Entering Removing records the previous state;
        /// entering Idle schedules the pen's next queued state.
        /// </summary>
        public static void ChangePenState(PenState newState, EventArgs stateArgs)
        {
            if (stateArgs == null)
                throw new ArgumentNullException("stateArgs");
            if (!(stateArgs is PenStateEventArgs))
                throw new ArgumentException("EventArgs must derive from PenStateEventArgs", "stateArgs");

            var args = (PenStateEventArgs)stateArgs;

            PenState oldState = PenState.Unknown;
            if(args.DatabaseID != null)
            {
                lock (_attachedPenCollection)
                {
                    PenHandle penHandle;
                    // Verification args carry the handle directly, because the database-ID map may
                    // not contain this pen yet.
                    if (!(stateArgs is VerificationPenEventArgs))
                        penHandle = GetPenHandleFromPenDatabaseID((Int64)args.DatabaseID);
                    else
                        penHandle = ((VerificationPenEventArgs)stateArgs).PenHandle;

                    if (!_attachedPenCollection.ContainsKey(penHandle))
                    {
                        return;
                    }
                    else
                    {
                        if (newState == _attachedPenCollection[penHandle].State)
                        {
                            //we want to return because we added a normal return state, which every pen does
                            return;
                        }
                        oldState = _attachedPenCollection[penHandle].State;
                        _attachedPenCollection[penHandle].State = newState;
                    }


                }

                // Keyed by database ID, so only pens that already have one get a removal record.
                lock (_databaseIdToLastRemovalPenState)
                {
                    if (newState == PenState.Removing)
                    {
                        Logger.LogCategory("Pen Removal State: " + oldState.ToString(), LoggingCategory);
                        if (!_databaseIdToLastRemovalPenState.ContainsKey((Int64)args.DatabaseID))
                        {
                            _databaseIdToLastRemovalPenState.Add((Int64)args.DatabaseID, oldState);
                        }
                        else
                        {
                            _databaseIdToLastRemovalPenState[(Int64)args.DatabaseID] = oldState;
                        }
                    }
                }

            }
            else if (stateArgs is PenHandleEvent)
            {
                // Pens without a database ID, such as one still verifying or being ignored, are
                // found by the handle in their args.
                lock (_attachedPenCollection)
                {
                    PenHandle penHandle = ((PenHandleEvent)stateArgs).PenHandle;

                    if (!_attachedPenCollection.ContainsKey(penHandle))
                    {
                        return;
                    }
                    else
                    {
                        if (newState == _attachedPenCollection[penHandle].State)
                        {
                            //we want to return because we added a normal return state, which every pen does
                            return;
                        }
                        oldState = _attachedPenCollection[penHandle].State;
                        _attachedPenCollection[penHandle].State = newState;
                    }


                }
            }

            // This point is also reached when DatabaseID is null and the args carry no handle. In
            // that case no record was updated, and the event reports Unknown as the old state.
            DoPenStateChanged(oldState, newState, (PenStateEventArgs)stateArgs);

            // Entering Idle takes the next queued state on a separate work item. For example, with
            // FirmwareCheck queued for pen 5, pen 5's next arrival at Idle applies FirmwareCheck.
            if (newState == PenState.Idle)
            {
                if (args.DatabaseID != null)
                {
                    WaitCallback callback = delegate
                    {
                        TransitionToNextQueuedPenState((Int64)args.DatabaseID, args);
                    };
                    CurrentCultureThreadPool.CultureQueueUserWorkItem(callback);
                }
            }
        }

        /// <summary>
        /// PenComm callbacks are moved onto work items, so the attach work, with its pen I/O and
        /// retries, does not run inside the PenComm callback.
        /// </summary>
        private static void _penComm_PenAttachedEvent(object sender, PenCommLD.PenComm.PenAttachedEventArgs e)
        {
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate
            {
                PenAttached((PenHandle)e.PenHandle);
            });
        }

        private static void _penComm_PenDetachedEvent(object sender, PenCommLD.PenComm.PenDetachedEventArgs e)
        {
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate
            {
                PenDetached((PenHandle)e.PenHandle);
            });
        }

        /// <summary>
        /// Gets information about the pen that is needed before validation
        /// </summary>
        /// <param name="penHandle">used for performing the lookups</param>
        /// <param name="penName">out parameter for pen name</param>
        /// <param name="weddingRing">out parameter for wedding ring</param>
        /// <param name="userCert">out parameter for user cert</param>
        /// <param name="penHardwareData">out paramater for penhardware data</param>
        /// <param name="rtcTime">out paramater for pen RTC time (needed for pen age)</param>
        /// <param name="dockPenDateTime">out paramater for pen DateTime (needed for pen age)</param>
        private static void GetInitialPenInformation(PenHandle penHandle, out String penName, out String weddingRing, out String userCert, out PenHardwareData penHardwareData, out ulong rtcTime, out DateTime dockPenDateTime)
        {
            // An unknown handle yields empty strings, null hardware data and the current time,
            // without throwing. PenAttached then ignores the pen because the hardware data is
            // null.
            PulsePen pen = _penComm.GetPen(penHandle);
            if (pen == null)
            {
                penName = String.Empty;
                weddingRing = String.Empty;
                userCert = String.Empty;
                penHardwareData = null;
                rtcTime = 0;
                dockPenDateTime = DateTime.Now;
                return;

            }

            // Reads everything under one lock. An SDK exception is logged and rethrown, so
            // PenAttached's retry loop can consult the PenCommunicationFailure handlers.
            using (LockedPen penLock = _penComm.GetLockedPen(pen))
            {
                try
                {
                    penLock.Pen.Hardware.Update();
                    rtcTime = penLock.Pen.RtcTime();
                    dockPenDateTime = DateTime.Now;
                    weddingRing = penLock.Pen.WeddingRingGet();
                    GetPenProperty(penLock, penLock.Pen.PenHandle, PenPropertyType.PenName, out penName);
                    GetPenProperty(penLock, penLock.Pen.PenHandle, PenPropertyType.UserCert, out userCert);                    
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.PenAttached threw: " + ex.Message, LoggingCategory);
                    throw;
                }

                penHardwareData = new PenHardwareData(penLock.Pen.Hardware);
            }
        }

        /// <summary>
        /// Decides whether a newly attached pen is returning from a firmware update started by
        /// InstallFirmware, matching on the serial number from its hardware. If so, it takes the
        /// dictionary entry and moves the existing record from the DFU handle to the new handle,
        /// keeping its state and database ID without a Removing transition. It then remaps the
        /// database ID and sets FinishedEvent to wake PerformDfuTransfer.
        /// </summary>
        private static bool HandlePenInDFUMode(PenHandle penHandle)
        {
            PulsePen pen = _penComm.GetPen(penHandle);
            if (pen == null)
            {
                return false;
            }

            String penSerialNumber = pen.Hardware.PenID.ToString();
            DfuPenInstallInfo dfuInfo;

            lock (_dfuPenDictionary)
            {
                if (!_dfuPenDictionary.ContainsKey(penSerialNumber))
                {
                    return false;
                }
                dfuInfo = _dfuPenDictionary[penSerialNumber];
                _dfuPenDictionary.Remove(penSerialNumber);
            }


            // remove the old one...this is just cleanup, just get rid of it...
            // don't transition to removing, THIS IS NOT THE HARDWARE
            AttachedPenData attachedPen;
            lock (_attachedPenCollection)
            {
                // The indexer requires the DFU handle to still be attached; InstallFirmware put
                // the record there before waiting.
                attachedPen = _attachedPenCollection[dfuInfo.DfuPenHandle];
                _attachedPenCollection.Remove(dfuInfo.DfuPenHandle);
                _attachedPenCollection.Add(pen.PenHandle, attachedPen);

                lock (_databaseIdToPenHandleCollection)
                {
                    _databaseIdToPenHandleCollection[(Int64)_attachedPenCollection[pen.PenHandle].DatabaseID] = pen.PenHandle;
                }
            }

            dfuInfo.FinishedEvent.Set();
            return true;

        }

        /// <summary>
        /// Builds the attached record for a new handle, retrying the initial reads while the
        /// PenCommunicationFailure handlers keep Cancel false. A pen returning from firmware update
        /// is passed to HandlePenInDFUMode and is not verified again. A pen whose hardware data is
        /// missing, or whose serial number is empty or "0", is ignored. Otherwise the record is
        /// added and the pen moves to Verifying.
        /// </summary>
        private static void PenAttached(PenHandle penHandle)
        {
            Logger.LogCategory(String.Format("Smartpen Attached with handle {0}", penHandle), LoggingCategory);
            String penName = string.Empty;
            String weddingRing = String.Empty;
            String userCert = String.Empty;
            UInt64 rtcTime = 0;
            DateTime dockPenDateTime = DateTime.MinValue;
            PenHardwareData penHardwareData = null;
            Boolean retry = true;
            Boolean failedToCommunicateDevice = true;

            while (retry)
            {
                try
                {
                    GetInitialPenInformation(penHandle, out penName, out weddingRing, out userCert, out penHardwareData, out rtcTime, out dockPenDateTime);

                    if (HandlePenInDFUMode(penHandle))
                    {
                        return;
                    }
                    else
                    {
                        failedToCommunicateDevice = false;
                        retry = false;
                    }
                }
                catch (Exception)
                {
                    if (DoPenCommunicationFailure(penName, null))
                    {
                        retry = false;
                    }
                }
            }

            if (failedToCommunicateDevice)
            {
                Logger.LogCategory("***Critical failure communicating with smartpen (handle " + penHandle + ") during attachment, ignoring pen",LoggingCategory);
            }
            else
            {
                if (penHardwareData == null || String.IsNullOrEmpty(penHardwareData.SerialNumber) || penHardwareData.SerialNumber == "0")
                {
                    Logger.LogCategory("***Critical failure communicating with smartpen (handle " + penHandle + ") during attachment, serial number was 0, ignoring pen",LoggingCategory);
                    return;
                }
                var pen = new AttachedPenData();
                pen.SerialNumber = penHardwareData.SerialNumber;

                lock (_attachedPenCollection)
                {
                    // Add throws if the handle is already present.
                    _attachedPenCollection.Add(penHandle, pen);
                }

                var eventArgs = new VerificationPenEventArgs(weddingRing, userCert, penName, penHardwareData, penHandle, dockPenDateTime, rtcTime, pen.SerialNumber);
                // The args have no database ID yet, so ChangePenState finds the record through the
                // handle.
                ChangePenState(PenState.Verifying, eventArgs);
            }
        }

        /// <summary>
        /// Holds the attached-collection lock for the whole sequence: it raises PenUndocked, moves
        /// the pen to Removing, then drops both map entries. The Removing call must come before the
        /// removals, because ChangePenState finds the record through those maps. ChangePenState
        /// takes the same lock again, which works because C# lock is re-entrant on one thread.
        /// </summary>
        private static void PenDetached(PenHandle penHandle)
        {
            Logger.LogCategory(String.Format("Smartpen Detached with handle {0}", penHandle),LoggingCategory);

            //If the pen has been verified and given a database ID, also send its database ID in 
            //the event so that anyone wishing to access the penCollection can use our function
            //GetPenCollection to access the passed in database ID.
            lock (_attachedPenCollection)
            {
                if (!_attachedPenCollection.ContainsKey(penHandle))
                    return;

                // Undocked is raised first, while the record still exists, and carries -1 when the
                // pen has no database ID.
                if (_attachedPenCollection[penHandle].DatabaseID != null)
                    OnPenUndocked((long)_attachedPenCollection[penHandle].DatabaseID, _attachedPenCollection[penHandle].SerialNumber);
                else
                    OnPenUndocked(-1,_attachedPenCollection[penHandle].SerialNumber);


                ChangePenState(PenState.Removing, new PenStateEventArgs(_attachedPenCollection[penHandle].DatabaseID, null, null));

                if (_attachedPenCollection[penHandle].DatabaseID != null)
                {
                    Int64? databaseId = _attachedPenCollection[penHandle].DatabaseID;
                    _databaseIdToPenHandleCollection.Remove((long)databaseId);
                }

                _attachedPenCollection.Remove(penHandle);
            }
        }

        #endregion

        #region DFU Functions

        //This is a collection to keep track of which pen when running in firmware ota mode belongs to which pen, as when
        // a pen transitions into DFU mode, it loses its pen serial number, and at that point becomes indeterminate
        private static readonly Dictionary<String, DfuPenInstallInfo> _dfuPenDictionary = new Dictionary<String, DfuPenInstallInfo>();

        /// <summary>
        /// Install FW onto a pen. This will download, reboot the pen, and upload to the pen
        /// </summary>
        /// <param name="penID">Pen database ID</param>
        /// <param name="filePath">File Path</param>
        /// <returns>True on success/False on failure</returns>
        public static Boolean InstallFirmware(Int32 penID, String filePath)
        {
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
            {
                Logger.LogCategory("InstallFirmware failed - penHandle not in list  (penID:" + penID.ToString() + ")",LoggingCategory);
                return false; 
            }

            // The serial number is read before detaching, because it is the key that later matches
            // the pen when it reattaches.
            String penSerialNumber;
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                if (penLock == null)
                {
                    Logger.LogCategory("InstallFirmware failed - unable to get penHandle  (penID:" + penID.ToString() + ")",LoggingCategory);
                    return false;                    
                }
                penSerialNumber = penLock.Pen.Hardware.PenID.ToString();
            }

            // From here, TransferPenletStart and TransferPenletEnd bracket the whole firmware
            // update. A missing handle before this point returns false without progress events.
            DoProgressStartEvent(penID);

            bool success = false;

            PenHandle dfuPenHandle = PenHandle.Zero();
            // On success, dfuPenHandle holds the handle under which the pen reappeared in DFU
            // mode.
            bool dfuDetachSuccess = PerformDfuDetach(penHandle, ref dfuPenHandle, penID);
            Logger.LogCategory("DfuDetach result:" + dfuDetachSuccess.ToString() + " (penID:" + penID.ToString() + ", oldPenHandle:" + penHandle.ToString() + ", dfuPenHandle:" + dfuPenHandle.ToString() + ")",LoggingCategory);
            if (dfuDetachSuccess)
            {
                lock (_dfuPenDictionary)
                {
                    // Keyed by serial number. Add throws if an update for the same serial number
                    // is already registered.
                    _dfuPenDictionary.Add(penSerialNumber, new DfuPenInstallInfo(penHandle, dfuPenHandle, new AutoResetEvent(false), filePath));
                }

                //make sure the attached collection has the new dfu penhandle in it
                lock (_attachedPenCollection)
                {
                    // Re-keys the record to the DFU handle, so detach and the later reattach find
                    // it, and points the database ID at the DFU handle.
                    AttachedPenData pen = _attachedPenCollection[penHandle];
                    _attachedPenCollection.Remove(penHandle);
                    _attachedPenCollection.Add(dfuPenHandle, pen);

                    lock (_databaseIdToPenHandleCollection)
                    {
                        _databaseIdToPenHandleCollection[(Int64)_attachedPenCollection[dfuPenHandle].DatabaseID] = dfuPenHandle;
                    }
                }

                if (dfuDetachSuccess)
                {
                    success = PerformDfuTransfer(penSerialNumber, penID);
                    Logger.LogCategory("DfuTransfer result:" + success.ToString() + " (penID:" + penID.ToString() + ")",LoggingCategory);
                }
            }

            // On any failure, the pen is detached through whichever handle now holds its record.
            // The leftover dictionary entry is dropped, so a later attach of this serial number is
            // not taken as a firmware return.
            if (!dfuDetachSuccess || !success)
            {
                if (dfuDetachSuccess)
                    PenDetached(dfuPenHandle);
                else
                    PenDetached(penHandle);

                if (_dfuPenDictionary.ContainsKey(penSerialNumber))
                    _dfuPenDictionary.Remove(penSerialNumber);
            }


            DoProgressEndEvent(penID, success);

            return success;
        }

        /// <summary>
        /// Holds _dfuDetachLock for the whole detach, because the attach signal and the captured
        /// handle are single static fields. The DFU attach handler is subscribed before
        /// FirmwareDetach and removed in finally. The event is reset first, so an old signal is not
        /// taken for this pen. It waits up to 10 × 1000 ms = 10 s for the pen to reappear and
        /// returns false on refusal, timeout or exception.
        /// </summary>
        private static Boolean PerformDfuDetach(PenHandle penHandle, ref PenHandle dfuPenHandle, int penID)
        {
            lock (_dfuDetachLock)
            {
                try
                {

                    _penComm.PenDfuAttachedEvent += _penComm_PenDfuAttachedEvent;

                    using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
                    {

                        _dfuAttachEvent.Reset();

                        Int32 dfuTimeStart = Environment.TickCount;

                        bool detachResult = penLock.Pen.FirmwareDetach();

                        if (!detachResult)
                        {
                            Logger.LogCategory("PerformDfuDetach call failed (penID:" + penID.ToString() + ")",LoggingCategory);
                            return false;
                        }

                        if (_dfuAttachEvent.WaitOne(10 * 1000, false))
                        {
                            // Elapsed milliseconds from Environment.TickCount, logged for
                            // diagnostics.
                            dfuTimeStart = Environment.TickCount - dfuTimeStart;
                            Logger.LogCategory("PerformDfuDetach (penID:" + penID.ToString() + ") time:" + dfuTimeStart.ToString(),LoggingCategory);
                            dfuPenHandle = _dfuDetachPenHandle;
                            return true;
                        }

                        Logger.LogCategory("PerformDfuDetach TIMED OUT (penID:" + penID.ToString() + ")",LoggingCategory);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PerformDfuDetach (penID:" + penID.ToString() + ") threw: " + ex.Message,LoggingCategory);
                }
                finally
                {
                    _penComm.PenDfuAttachedEvent -= _penComm_PenDfuAttachedEvent;
                }
                dfuPenHandle = PenHandle.Zero();
                return false;
            }
        }

        /// <summary>
        /// Serializes PerformDfuDetach callers, since they share the two fields below.
        /// </summary>
        private static object _dfuDetachLock = new Object();
        /// <summary>
        /// Set by _penComm_PenDfuAttachedEvent and awaited by PerformDfuDetach. It auto-resets, so
        /// one signal releases one wait.
        /// </summary>
        private static AutoResetEvent _dfuAttachEvent = new AutoResetEvent(false);
        /// <summary>
        /// Handle captured from the latest DFU attach; read after the event fires.
        /// </summary>
        private static PenHandle _dfuDetachPenHandle = PenHandle.Zero();

        /// <summary>
        /// The handle is stored before the event is set, so the waiting thread reads the new handle
        /// once it wakes.
        /// </summary>
        private static void _penComm_PenDfuAttachedEvent(object sender, PenComm.PenAttachedEventArgs e)
        {
            _dfuDetachPenHandle = (PenHandle)e.PenHandle;
            _dfuAttachEvent.Set();
        }


        /// <summary>
        /// Downloads the firmware file to the pen through its DFU handle, reporting progress as
        /// TransferPenletStatus. It then waits up to 5 × 60 × 1000 ms = 5 minutes for
        /// HandlePenInDFUMode to signal that the pen reattached normally. A missing dictionary
        /// entry, a failed download, a timeout or an exception each give false.
        /// </summary>
        private static Boolean PerformDfuTransfer(String penSerialNumber, int penID)
        {
            try
            {
                if (!_dfuPenDictionary.ContainsKey(penSerialNumber))
                {
                    return false;
                }

                DfuPenInstallInfo dfuInfo = _dfuPenDictionary[penSerialNumber];

                bool result = false;
                using (LockedPen penLock = _penComm.GetLockedPen(dfuInfo.DfuPenHandle))
                {
                    result =  penLock.Pen.FirmwareDownload(dfuInfo.FilePath, InstallPenletProgressCallback, null);
                }

                if (result && dfuInfo.FinishedEvent.WaitOne(5 * 60 * 1000, false)) // the pen may never come back in normal mode
                {
                    //success! pen is back to normal mode and verified
                    return true; 

                }
            }
            catch (Exception ex)
            {
                Logger.LogCategory("PerformDfuTransfer (penID:" + penID.ToString() + ") threw: " + ex.Message,LoggingCategory);
            }

             return false;          
        }
        #endregion

        #endregion

        /// <summary>
        /// Refreshes with a progress callback that returns 0 every time and converts each validated
        /// item to PenletData. A PenIOErrorException from the refresh propagates to the caller.
        /// </summary>
        public static List<PenletData> UpdatePenlets(Int64 penID)
        {
            List<PenletItem> items = UpdatePenlets(PenletUpdateProgressCallback, penID);

            List<PenletData> penlets = new List<PenletData>();
            if (items != null)
            {
                foreach (PenletItem item in items)
                {
                    penlets.Add(new PenletData(item));
                }
            }

            return penlets;
        }

        private static Int32 PenletUpdateProgressCallback(PenHandle penHandle, Int32 total, Int32 progress, IntPtr userData)
        {
            return 0; // stop = 1, keep going=0
        }

        /// <summary>
        /// Set the Penlet Properties for a specific Penlet
        /// </summary>
        /// <param name="penDatabaseID"></param>
        /// <param name="GUID"></param>
        /// <param name="propertyType"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Pen is not connected</exception>
        private static bool SetPenletProperty(Int64 penDatabaseID, String GUID, PenletAttribType propertyType, String newValue)
        {
            // Sends a single attribute pair. The boolean setters below pass "true" or "false", the
            // same text SetPenletProperties produces.
            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penDatabaseID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            bool success = false;
            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    PenletAttribPairs attribs = new PenletAttribPairs();
                    attribs.Add(new PenletAttribPair(propertyType, newValue));

                    success = penLock.Pen.Penlets.SetAttribs(GUID, attribs);
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("PenService.SetPenletProperty() threw: " + ex.Message, LoggingCategory);
                    success = false;
                }
            }
            return success;
        }

        public static bool SetPenletGroupName(Int64 penDatabaseID, String GUID, String newValue)
        {
            return SetPenletProperty(penDatabaseID, GUID, PenletAttribType.Group, newValue);
        }

        public static bool SetPenletGroupVersion(Int64 penDatabaseID, String GUID, String newValue)
        {
            return SetPenletProperty(penDatabaseID, GUID, PenletAttribType.GroupVersion, newValue);
        }

        public static bool SetPenletCategory(Int64 penDatabaseID, String GUID, String newValue)
        {
            return SetPenletProperty(penDatabaseID, GUID, PenletAttribType.Category, newValue);
        }

        public static bool SetPenletName(Int64 penDatabaseID, String GUID, String newValue)
        {
            return SetPenletProperty(penDatabaseID, GUID, PenletAttribType.Name, newValue);
        }

        public static bool SetPenletVersion(Int64 penDatabaseID, String GUID, String newValue)
        {
            return SetPenletProperty(penDatabaseID, GUID, PenletAttribType.Version, newValue);
        }

        public static bool SetPenletLocked(Int64 penDatabaseID, String GUID, bool newValue)
        {
            return SetPenletProperty(penDatabaseID, GUID, PenletAttribType.Locked, newValue ? "true" : "false");
        }
         
        public static bool SetPenletPrivate(Int64 penDatabaseID, String GUID, bool newValue)
        {
            return SetPenletProperty(penDatabaseID, GUID, PenletAttribType.Private, newValue ? "true" : "false");
        }

        /// <summary>
        /// Overload with no service handle.
        /// </summary>
        public static bool SetPenletProperties(Int64 penID, String penletGUID, String groupName, String groupVersion, String category, String name, String version, bool? locked, bool? priv)
        {
            return SetPenletProperties(penID, penletGUID, groupName, groupVersion, category, name, version, locked, priv, null);
        }

        /// <summary>
        /// Builds one attribute pair per supplied value, skipping null or empty strings and null
        /// booleans. Boolean values are lowercased, so true becomes "true". With nothing to set it
        /// returns true before resolving the pen, so a disconnected pen goes unnoticed in that
        /// case. A non-null serviceHandle must be a ServiceHandle from OpenServiceHandle.
        /// </summary>
        public static bool SetPenletProperties(Int64 penID, String penletGUID, String groupName, String groupVersion, String category, String name, String version, bool? locked, bool? priv, object serviceHandle)
        {
            PenletAttribPairs attribs = new PenletAttribPairs();

            if (!String.IsNullOrEmpty(groupName))
                attribs.Add(new PenletAttribPair(PenletAttribType.Group, groupName));

            if (!String.IsNullOrEmpty(groupVersion))
                attribs.Add(new PenletAttribPair(PenletAttribType.GroupVersion, groupVersion));

            if (!String.IsNullOrEmpty(category))
                attribs.Add(new PenletAttribPair(PenletAttribType.Category, category));

            if (!String.IsNullOrEmpty(name))
                attribs.Add(new PenletAttribPair(PenletAttribType.Name, name));

            if (!String.IsNullOrEmpty(version))
                attribs.Add(new PenletAttribPair(PenletAttribType.Version, version));

            if (locked != null)
                attribs.Add(new PenletAttribPair(PenletAttribType.Locked, locked.ToString().ToLower()));

            if (priv != null)
                attribs.Add(new PenletAttribPair(PenletAttribType.Private, priv.ToString().ToLower()));

            if (attribs.Count == 0)
                return true;

            PenHandle penHandle = GetPenHandleFromPenDatabaseID(penID);
            if (penHandle == PenHandle.Zero())
                throw new InvalidOperationException("Pen is not connected");

            using (LockedPen penLock = _penComm.GetLockedPen(penHandle))
            {
                try
                {
                    if (serviceHandle != null)
                        return penLock.Pen.Penlets.SetAttribs((ServiceHandle)serviceHandle, penletGUID, attribs);
                    else
                        return penLock.Pen.Penlets.SetAttribs(penletGUID, attribs);

                }
                catch (Exception ex)
                {
                    // The exception is logged and execution falls through to false.
                    Logger.LogCategory("PenService.SetPenletProperty() threw: " + ex.Message, LoggingCategory);
                }
            }

            return false;
        }

        
        #endregion
    }
}
