/*
 * Data types nested in PenService that carry pen data and event information. Snapshot classes copy
 * values out of SDK objects (hardware, change lists) when they are built, so later SDK refreshes
 * don't change them. The event argument classes carry progress, failure, docking and state
 * details; PenStateEventArgs is the base every ChangePenState argument must derive from.
 * DfuPenInstallInfo and AttachedPenData hold the service's per-pen bookkeeping.
 */
using System;
using System.Collections.Generic;

using GARTATRO.PenCommSdk;
using GARTATRO.PenCommSdk.Interop;
using GARTATRO.PenCommSdk.PulseExceptions;

using com.Quabenor.Desktop.PenCommLD;

using com.Quabenor.Desktop.Pen.Exceptions;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Plugins;
using com.Quabenor.Desktop.Utilities.Threads;

namespace com.Quabenor.Desktop.Pen
{
    public static partial class PenService
    {
        /// <summary>
        /// The pen's major type (0 while the pen reports none).
        /// </summary>
        public enum PenType
        {
            UnSet = 0,
            Pencil = 1
        }

        /// <summary>
        /// Built after Hardware.Update. SerialNumber is PenID as text, and PenAttached ignores a
        /// pen whose value is empty or "0".
        /// </summary>
        public class PenHardwareData
        {
            public string SerialNumber { get; private set; }
            public MemoryData Memory { get; private set; }
            public BatteryData Battery { get; private set; }
            public VersionData Version { get; private set; }

            public PenHardwareData(PulseHardware pulseHardware)
            {
                SerialNumber = pulseHardware.PenID.ToString();
                Memory = new MemoryData(pulseHardware);
                Battery = new BatteryData(pulseHardware);
                Version = new VersionData(pulseHardware);
            }

            /// <summary>
            /// Raw UInt64 values copied from PulseHardware; GetPenFreeMemory reports Free.
            /// </summary>
            public class MemoryData
            {
                public UInt64 PenSize { get; private set; }
                public UInt64 System { get; private set; }
                public UInt64 Application { get; private set; }
                public UInt64 Files { get; private set; }
                public UInt64 Free { get; private set; }

                internal MemoryData(PulseHardware pulseHardware)
                {
                    PenSize = pulseHardware.PenSize;
                    Free = pulseHardware.MemoryFree;
                    Application = pulseHardware.MemoryApplication;
                    Files = pulseHardware.MemoryFiles;
                    System = pulseHardware.MemorySystem;
                }
            }

            /// <summary>
            /// Battery readings are kept as the strings the SDK returns, with no parsing.
            /// </summary>
            public class BatteryData
            {
                public String Voltage { get; private set; }
                public String Level { get; private set; }
                public String Temperature { get; private set; }

                internal BatteryData(PulseHardware pulseHardware)
                {
                    Voltage = pulseHardware.BatteryVoltage;
                    Level = pulseHardware.BatteryLevel;
                    Temperature = pulseHardware.BatteryTemperature;
                }
            }

            public class VersionData
            {
                public String SoftwareRev { get; private set; }
                public String SoftwareSvnBranch { get; private set; }
                public String SoftwareSvnRev { get; private set; }
                public String SoftwareModified { get; private set; }
                public String BootloaderSvnRev { get; private set; }

                internal VersionData(PulseHardware pulseHardware)
                {
                    SoftwareRev = pulseHardware.SoftwareRev;
                    SoftwareSvnBranch = pulseHardware.SoftwareSvnBranch;
                    SoftwareSvnRev = pulseHardware.SoftwareSvnRev;
                    SoftwareModified = pulseHardware.SoftwareModified;
                    BootloaderSvnRev = pulseHardware.BootloaderSvnRev;
                }

                /// <summary>
                /// Computed again on every read from SoftwareRev and SoftwareSvnRev.
                /// </summary>
                public String FirmwareVersion
                {
                    get { return ExtractFirmwareVersion(); }
                }

                private String ExtractFirmwareVersion()
                {
                    if (!String.IsNullOrEmpty(SoftwareRev))
                    {
                        try
                        {
                            Int32 lastDashPos = SoftwareRev.LastIndexOf("-") + 1;
                            string rev1 = SoftwareRev.Substring(lastDashPos, 2);
                            string rev2 = SoftwareRev.Substring(lastDashPos + 2, 2);
                            string rev3 = SoftwareRev.Substring(lastDashPos + 4, 2);

                            Int32 rev1Num = Int32.Parse(rev1);
                            Int32 rev2Num = Int32.Parse(rev2);
                            Int32 rev3Num = Int32.Parse(rev3);

                            return String.Format("{0}.{1}.{2}.{3}", rev1Num, rev2Num, rev3Num, SoftwareSvnRev);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                        }
                    }

                    return "unknown";
                }
            }
        }

        #region LDLspInfoItem

        /// <summary>
        /// Copies an LspInfoItem's Guid, ClassName, Title and every page into LDPenLspPageInfo
        /// objects, so the result stays valid after the pen lock is released.
        /// </summary>
        public class LDLspInfoItem
        {
            internal LDLspInfoItem(LspInfoItem item)
            {
                Guid = item.Guid;
                ClassName = item.ClassName;
                Title = item.Title;
                Pages = new List<LDPenLspPageInfo>();
                foreach (PenLspPageInfo pageInfo in item.Pages)
                {
                    Pages.Add(new LDPenLspPageInfo(pageInfo));
                }
            }

            public String Guid { get; private set; }
            public String ClassName { get; private set; }
            public List<LDPenLspPageInfo> Pages { get; internal set; }
            public String Title { get; private set; }
        }

        #endregion

        #region LDPenLspPageInfo

        /// <summary>
        /// Per-page copy; EndTime is cast to UInt64.
        /// </summary>
        public class LDPenLspPageInfo
        {
            internal LDPenLspPageInfo(PenLspPageInfo item)
            {
                Copy = item.Copy;
                EndTime = (UInt64)item.EndTime;
                Page = item.Page;
                PageAddress = item.PageAddress;
            }

            public Int32 Copy { get; private set; }
            public UInt64 EndTime { get; private set; }
            public Int32 Page { get; private set; }
            public UInt64 PageAddress { get; private set; }
        }

        #endregion

        #region ProgressStartEventArgs

        /// <summary>
        /// Raised before a transfer starts, with only the pen's database ID.
        /// </summary>
        public class ProgressStartEventArgs : EventArgs
        {
            public Int64 PenDatabaseID { get; private set; }

            public ProgressStartEventArgs(Int64 penDatabaseID)
            {
                PenDatabaseID = penDatabaseID;
            }
        }

        #endregion

        #region ProgressStatusEventArgs

        /// <summary>
        /// Total and Progress are passed through unscaled from the SDK progress callback.
        /// </summary>
        public class ProgressStatusEventArgs : EventArgs
        {
            public Int64 PenDatabaseID { get; private set; }
            public Int32 Total { get; private set; }
            public Int32 Progress { get; private set; }

            public ProgressStatusEventArgs(Int64 penDatabaseID, Int32 total, Int32 progress)
            {
                PenDatabaseID = penDatabaseID;
                Total = total;
                Progress = progress;
            }
        }

        #endregion

        #region PenCommunicationFailureEventArgs

        /// <summary>
        /// Shared by every handler of one failure event. The Cancel setter only accepts a change
        /// from false to true.
        /// </summary>
        public class PenCommunicationFailureEventArgs : EventArgs
        {
            private bool _cancel;

            public String PenName { get; set; }
            public Int64? DatabaseID { get; set; }
            public bool Cancel
            {
                get { return _cancel; }
                // Once true, Cancel stays true: if handler A sets true and handler B then sets
                // false, the value remains true, so any handler can stop the retry loop.
                set { if (!_cancel) _cancel = value; }
            }

            public PenCommunicationFailureEventArgs(String penName, Int64? databaseID)
            {
                DatabaseID = databaseID;
                PenName = penName;
                _cancel = false;
            }
        }

        #endregion

        #region ProgressEndEventArgs

        /// <summary>
        /// Success is the final result of the operation, false when the SDK call threw.
        /// </summary>
        public class ProgressEndEventArgs : EventArgs
        {
            public Int64 PenDatabaseID { get; private set; }
            public bool Success { get; private set; }

            public ProgressEndEventArgs(Int64 penDatabaseID, bool success)
            {
                PenDatabaseID = penDatabaseID;
                Success = success;
            }
        }

        #endregion

      #region DfuPenInstallInfo

       /// <summary>
       /// One firmware install in progress. DfuPenHandle is the handle the pen took in DFU mode,
       /// and FilePath is what FirmwareDownload sends. FinishedEvent is set by HandlePenInDFUMode
       /// and awaited by PerformDfuTransfer.
       /// </summary>
       private class DfuPenInstallInfo
       {
          public DfuPenInstallInfo(PenHandle originalPenHandle, PenHandle dfuPenHandle, System.Threading.AutoResetEvent finishedEvent, String filePath)
          {
             OriginalPenHandle = originalPenHandle;
             DfuPenHandle = dfuPenHandle;
             FinishedEvent = finishedEvent;
             FilePath = filePath;
          }

          public PenHandle OriginalPenHandle { get; private set; }
          public PenHandle DfuPenHandle { get; private set; }
          public System.Threading.AutoResetEvent FinishedEvent { get; private set; }
          public String FilePath { get; private set; }
       }

      #endregion

        #region  Events (published for external consumption)

        /// <summary>
        /// StateSpecificArgs is the object given to ChangePenState. OldState is Unknown when no
        /// attached entry was updated.
        /// </summary>
        public class PenStateChangedEventArgs : EventArgs
        {
            public PenState OldState { get; private set; }
            public PenState NewState { get; private set; }
            public PenStateEventArgs StateSpecificArgs { get; private set; }

            public PenStateChangedEventArgs(PenState oldState, PenState newState, PenStateEventArgs args)
            {
                OldState = oldState;
                NewState = newState;
                StateSpecificArgs = args;
            }
        }

        #region Pen State Events

        /// <summary>
        /// Every state change argument must derive from this class, or ChangePenState throws.
        /// DatabaseID stays null until verification, and it decides how ChangePenState finds the
        /// pen.
        /// </summary>
        [Serializable()]
        public class PenStateEventArgs : EventArgs
        {
            public Int64? DatabaseID { get; set; }
            public DateTime? PenDockedDateTime { get; set; }
            public UInt64? PenDockedRTCTime { get; set; }

            public PenStateEventArgs(Int64? databaseID, DateTime? penDockedDateTime, UInt64? penDockedRTCTime)
            {
                DatabaseID = databaseID;
                PenDockedDateTime = penDockedDateTime;
                PenDockedRTCTime = penDockedRTCTime;
            }
        }

        /// <summary>
        /// PenID is -1 when the pen had no database ID.
        /// </summary>
        public class PenUndockedEventArgs : EventArgs
        {
            public Int64 PenID { get; private set; }
            public String SerialNumber { get; private set; }

            public PenUndockedEventArgs(long penID, string serialNumber)
            {
                PenID = penID;
                SerialNumber = serialNumber;
            }
        }

        public class PenDockedAndVerifiedEventArgs : EventArgs
        {
            public Int64 PenID { get;   private set;}
            public PenDockedAndVerifiedEventArgs(Int64 penID)
            {
                PenID = penID;
            }
        }

        /// <summary>
        /// DatabaseID starts null, and PenHandleEvent lets ChangePenState find the pen by handle
        /// during Verifying. DatabaseID is settable and must be filled in before the pen is moved
        /// to Verified, because that handler reads DatabaseID.Value.
        /// </summary>
        [Serializable()]
        public class VerificationPenEventArgs : PenStateEventArgs, PenHandleEvent
        {
            public String WeddingRing { get; set; }
            public String UserCertificate { get; set; }
            public String PenName { get; set; }
            public PenHandle PenHandle { get; set; }
            public PenHardwareData HardwareData { get; private set; }
            public String SerialNumber { get; set; }

            public VerificationPenEventArgs(String weddingRing, String userCertificate, String penName, PenHardwareData penHardwareData, PenHandle penHandle, DateTime penDockedDateTime, ulong penDockedRTCTime, String serialNumber)
                :
                base(null, penDockedDateTime, penDockedRTCTime)
            {
                WeddingRing = weddingRing;
                UserCertificate = userCertificate;
                PenName = penName;
                HardwareData = penHardwareData;
                PenHandle = penHandle;
                SerialNumber = serialNumber;
            }
        }

        /// <summary>
        /// Copies the handle and serial number from verification args and leaves DatabaseID null,
        /// so ChangePenState finds the pen by handle. Moving to Ignoring then removes its attached
        /// entry.
        /// </summary>
        public class IgnoringPenEventArgs : PenStateEventArgs, PenHandleEvent
        {
            public PenHandle PenHandle
            {
                get;
                set;
            }

            public String SerialNumber
            {
                get;
                set;
            }

            public IgnoringPenEventArgs(VerificationPenEventArgs verifyEventArgs)
                : base(null, null, null)
            {
                this.PenHandle = verifyEventArgs.PenHandle;
                this.SerialNumber = verifyEventArgs.SerialNumber;
            }
        }

        /// <summary>
        /// Passed with FirmwareCheck; RequireAppListUpdate is set when verification rewrote the
        /// wedding ring or the caller asked for an update.
        /// </summary>
        public class PenInitializeEventArgs : PenStateEventArgs
        {
            public Boolean RequireAppListUpdate { get; protected set; }

            public PenInitializeEventArgs(Boolean requireAppListUpdate, Int64 databaseID, DateTime penDockedDateTime, UInt64 penDockedRTCTime)
                :
                base(databaseID, penDockedDateTime, penDockedRTCTime)
            {
                RequireAppListUpdate = requireAppListUpdate;
            }
        }

        /// <summary>
        /// ItemsToTransfer is a public field set from the constructor.
        /// </summary>
        public class TransferPenDataEventArgs : PenStateEventArgs
        {
            public List<PenExtractionDataAvailable> ItemsToTransfer;

            public TransferPenDataEventArgs(Int64 penID, List<PenExtractionDataAvailable> itemsToTransfer, DateTime penDockedDateTime, UInt64 penDockedRTCTime)
                :
                base(penID, penDockedDateTime, penDockedRTCTime)
            {
                ItemsToTransfer = itemsToTransfer;
            }
        }
        
        #endregion

        #endregion

        #region For internal use
       
        /// <summary>
        /// One record per attached handle. DatabaseID is null until the pen reaches Verified. State
        /// reads and writes go through the PenStateManager this record owns.
        /// </summary>
        internal class AttachedPenData
        {
            private readonly PenStateManager _penStateManager = new PenStateManager();

            public Int64? DatabaseID { get; internal set; }

            public string SerialNumber { get; internal set; }

            public PenState State
            {
                get { return _penStateManager.State; }
                internal set { _penStateManager.State = value; }
            }
        }

        /// <summary>
        /// Implemented by args that identify a pen by handle, letting ChangePenState find pens that
        /// have no database ID yet.
        /// </summary>
        internal interface PenHandleEvent
        {
            PenHandle PenHandle { get; set; }
        }

        #endregion
    }
}
