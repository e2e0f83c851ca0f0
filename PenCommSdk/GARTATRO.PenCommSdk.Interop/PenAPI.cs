using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GARTATRO.PenCommSdk.Interop {
	/// <summary>
	/// P/Invoke declarations for PenCommSdk.dll. The imports use the DllImport default calling
	/// convention, while the callback delegates are declared Cdecl; each must match its native
	/// declaration. Strings marshal as ANSI, and because SetLastError is true,
	/// Marshal.GetLastWin32Error is valid right after each call.
	/// </summary>
	public static class PenAPI {
		/// <summary>
		/// Name of the native dll
		/// </summary>
		const string PENCOMM_DLL_NAME = "PenCommSdk.dll";

		/*************************************************************
		 *                   Internal definitions
		 ************************************************************/

		public const int MAX_PENLET_NAME_LEN = 64;
		public const int MAX_PENLET_CLASS_LEN = 256;
		public const int MAX_PENLET_PATH_LEN = 128;
		public const int MAX_PENLET_CATEGORY_LEN = 256;
		public const int MAX_PENLET_GROUP_LEN = 128;
		public const int MAX_PENLET_VERSION_LEN = 16;
		public const int MAX_GUID_LEN = 48;
		public const int MAX_BATTERY_VOLT_LEN =	7;
		public const int MAX_BATTERY_LEVEL_LEN = 5;
		public const int MAX_BATTERY_TEMP_LEN =	4;
		public const int MAX_MEMORY_LEN = 13;
		public const int MAX_VERSION_LEN = 32;
		public const int MAX_TIME_LEN =	21;
		/// <summary>
		/// 30 * 1000 = 30000 ms. The constant is a uint to match the uint timeoutMs of pcStartObex
		/// and pcInstallPenlet.
		/// </summary>
		public const uint DEFAULT_CONNECTION_TIMEOUT = 30*1000; //< 30 secs
		public const int MAX_PULSE_VER_LEN = 84;
		public const int MAX_PENSTATE_LEN = 25;
		public const int MAX_RESPONSETEXT_LEN = 50;

		public const int MAX_PENID_LEN = 24;
		public const int MAX_PENLETS_COUNT_LEN = 12;
		public const int MAX_PENLET_ATTRIB_VAL_LEN = 256;

		//PEN SDK Max Devices
		public const int MAX_PENS = 20;
		//Window maximum size of path
		public const int MAX_PATH = 260;

		//App definition
		public const int MAX_DESKTOP_APP_DESC = 256;
		public const int MAX_DESKTOP_APP_VER = 32;

		//Callback definitions
		public const int EVENTS_ALL = (int)(PenEventTypes.PenEventAttached | PenEventTypes.PenEventDetached |
											PenEventTypes.PenEventComplete | PenEventTypes.PenEventDataAvail |
											PenEventTypes.PenEventNewPenlet | PenEventTypes.PenEventDataProgress);
		/// <summary>
		/// EVENTS_DEVICE is 0x1 | 0x2 = 0x3 and EVENTS_DESKTOPSDK is 0x4 | 0x8 | 0x10 | 0x20 =
		/// 0x3C. The two masks never overlap, and together they equal EVENTS_ALL, 0x3F. A new event
		/// bit must be added to EVENTS_ALL and to one of these two, or no mask will select it.
		/// </summary>
		public const int EVENTS_DEVICE = (int)(PenEventTypes.PenEventAttached | PenEventTypes.PenEventDetached);
		public const int EVENTS_DESKTOPSDK = (int)(PenEventTypes.PenEventComplete | PenEventTypes.PenEventDataAvail |
											PenEventTypes.PenEventNewPenlet | PenEventTypes.PenEventDataProgress);

		/*************************************************************
		 *                       Enumerations
		 ************************************************************/

		/// <summary>
		/// Defines what action to take when new pen data chunk is received.
		/// Applies when the AutoStart is enabled for a Penlet
		/// </summary>
		public enum AutoStartTypes : int {
			/// <summary>
			/// Values are not contiguous: Disabled is 100 and distinct from NotSet (0). A range
			/// check must not assume 0 to 3.
			/// </summary>
			NotSet					= 0,	// Autostart is not set
			StartAlways				= 1,	// SDK receives all data from the pen
			StartNewDataOnly		= 2,	// SDK receives only new data
			StartNewDataOrNewPen	= 3,	// SDK receives only new data or for new pen
			Disabled				= 100	// Autostart is turned off
		}

		/// <summary>
		/// Change List Callback method signature 
		/// <param name="startTime">Start time starting which change list was fetched</param>
		/// <param name="lspInfo">The lsp information object (managed)</param>
		/// <param name="lspPageInfo">The lsp page information object (managed)</param>
		/// <param name="userData">Any user data (typically PenId)</param>
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void ChangeListCallback(ulong startTime,[In, Out, MarshalAs(UnmanagedType.LPStruct)] PenLspInfo lspInfo, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PenLspPageInfo lspPageInfo, IntPtr userData);

		/// <summary>
		/// Data Callback method signature
		/// <param name="penId">The pen id</param>
		/// <param name="penletHandle">The registered Penlet handle</param>
		/// <param name="pos">The position of the progress indicator (can be less than buffer size)</param>
		/// <param name="total">The total expected amount of data</param>
		/// <param name="bufSize">The amount of data available in the buffer</param>
		/// <param name="buffer">The data stream buffer</param>
		/// <param name="userParam">User parameter passed while registering callback</param>
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate DataOpTypes DataCallback(PenId penId, PenletHandle penletHandle, int pos, int total, int bufSize, StringBuilder buffer, IntPtr userParam);

		/// <summary>
		/// Denotes the action to take depending on the received data status
		/// </summary>
		public enum DataOpTypes : int {
			/// <summary>
			/// This is returned from DataCallback across the native boundary as an int, so the
			/// numbers 0, 1 and 2 must stay fixed.
			/// </summary>
			Continue		= 0, // All is well, just continue
			AbortAndRetry	= 1, // CRC error has occured, library can retry
			AbortAndRemove	= 2  // Data is unknown, received data will be removed and further data will be aborted
		}

		/// <summary>
		/// Typedef of PenCommInterfaceCallback defines the method signature to use for PenComm callback
		/// <param name="buffer">The data buffer</param>
		/// <param name="size">The buffer size</param>
		/// <param name="userData">Any user data parameter</param>
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void LSPCommandCallback(String buffer, int size, IntPtr userData);

		/// <summary>
		/// Pen Event Callback method signature
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void PenEventCallback(PenHandle penHandle, PenEventTypes eventType, int dataSize, IntPtr data, IntPtr userData);

		/// <summary>
		/// Events fired by SDK. Use the enum values as mask to register callback.
		/// Additional info containing pen handle is stored in the PenCommEvent object
		/// </summary>
		public enum PenEventTypes : int {
			/// <summary>
			/// Each member is a single bit, so members can be ORed into the regEventBitMask of
			/// pcRegisterEventCallback. A new event needs an unused power of two. PenEventUnknown
			/// is 0, so no mask can ever select it.
			/// </summary>
			PenEventUnknown = 0x0,			// Unspecified event
			PenEventAttached = 0x1,			// Pen attached
			PenEventDetached = 0x2,			// Pen detached
			PenEventComplete = 0x4,			// Last Async call has completed
			PenEventDataAvail = 0x8,		// Pen data is available for read
			PenEventNewPenlet = 0x10,		// New penlet is installed on the device
			PenEventDataProgress = 0x20		// Data transfer progress
		}

		public enum PenPropertyKeys : int {
			PenId = 0x0,
			/// <summary>
			/// Apart from PenId (0), every key is an offset from 0x8000: LastCrash is 0x8001 and
			/// PenType is 0x8006. These values are cast to the int property argument of
			/// pcSetPenProperty and pcGetPenProperty, so they must not be renumbered.
			/// </summary>
			WeddingRing = 0x8000,
			LastCrash = (WeddingRing+1),
			LastPenletChange = (WeddingRing+2),
			UserTime = (WeddingRing+3),
			RtcTime = (WeddingRing+4),
			MemoryInfo = (WeddingRing+5),
			PenType = (WeddingRing+6),
			/// <summary>
			/// The keys jump from +6 to +16 (0x8010). Values in the gap are not defined here and
			/// must not be filled in by counting on.
			/// </summary>
			UserCert = (WeddingRing+16),
			PenName = (WeddingRing+17)
		}

		/// <summary>
		/// Returns response from all the SDK functions
		/// </summary>
		public enum PenResponseCode : int {
			/// <summary>
			/// Only LS_OK (0) and LS_EOF (1) are non-negative; every other code here is negative. A
			/// sign test therefore separates those two from the rest of the list.
			/// </summary>
			LS_OK = 0,
			LS_EOF = 1,
			LS_OUT_OF_MEMORY = -1,
			LS_PARSE_ERROR = -2,
			LS_DEVICE_ERROR = -3,
			LS_ILLEGAL_ARGUMENT = -4,
			LS_FILE_OPEN_ERROR = -5,
			LS_DATA_INVALID = -6,
			LS_IO_ERROR = -7,
			LS_IOCTL_ERROR = -8,
			LS_IOCTL_RESP_ERR = -9,
			LS_PEN_LOCKED = -100,
			LS_PEN_PENDING_REMOVAL = -101,
			LS_PEN_NOTFOUND = -102,
			LS_PEN_STATE_INVALID = -103,
			LS_PEN_SERVICE_INVALID = -104,
			LS_PEN_OUT_OF_SPACE = -105,
			LS_DFU_STATE_INVALID = -204,
			LS_DFU_STATUS_INVALID = -205,
			LS_DFU_FILE_INVALID = -206,
			LS_PIPE_OPEN_ERROR = -305,
			LS_PIPE_MAX = -306,
			LS_PIPE_TIMEOUT = -307,
			LS_PIPE_IO_ERROR = -308,
			LS_PIPE_RESP_ERROR = -309,
			LS_SERVICE_UNAVAILABLE = -400,
			LS_SERVICE_UNKNOWN_CMD = -401,
			LS_OBEX_CONNECT_ERROR = -1001,
			LS_OBEX_OUT_OF_MEMORY = -1002,
			LS_OBEX_TRANSFER_ABORT = -1003,
			LS_OBEX_MEM_ERROR = -1004,
			LS_OBEX_SERVICE_ERROR = -1005,
			LS_OBEX_NOT_FOUND = -1006,
			LS_OBEX_CONFLICT = -1007,
			LS_OBEX_INTERNAL_ERROR = -1008,
			LS_OBEX_BAD_REQUEST = -1009,
			LS_OBEX_DATABASE_LOCKED = -1010,
			LS_OBEX_OTHER_ERROR = -1998,
			LS_OBEX_UNDEFINED = -1999,
			LS_OBEX_QUERY_TOO_LONG = -2000,
			LS_DRIVER_ERROR_CDC = -8001,
			LS_DRIVER_ERROR_VENDOR = -8002,
			LS_UNEXPECTED_ERROR = -9999
		}

		/// <summary>
		/// Current Pen state
		/// </summary>
		public enum PenStateTypes : int {
			/// <summary>
			/// No values are given, so members are numbered 0 to 6 by position. The native side
			/// sees those numbers, so inserting or reordering a member shifts every later state.
			/// </summary>
			PenStateUnknown,			//!< Unspecified state (Unsupported on future generation pens)
			PenStateNormal,				//!< The normal operation state of the SDK
			PenStateDfuDetach,			//!< For pen detach (detach). State to allow pen to detach gracefully.
			PenStateDfu,				//!< For pen to be logically detached (no change required to be made by app code)
			PenStateDfuDownload,		//!< For pen to receive the DFU (detach error)
			PenStatePendingRemoval,		//!< When pen is created/re-enumerated after DFU (can speed up pen recovery by PC host service restart)
			PenStateRemoved				//!< Removed pen state, send will cause a crash
		}

		/// <summary>
		/// Pen type and memory size info
		/// </summary>
		public enum PenTypeTypes : int {
			/// <summary>
			/// Type codes sit in the low 16 bits and sizes start at bit 16, so a size and a type
			/// can share one int without collision, e.g. 0x2 | 0x20000 = 0x20002. Type codes are
			/// not single bits (Beetle 0x3 equals Pulse | Chameleon), so compare them as whole
			/// values rather than testing bits.
			/// </summary>
			Pulse = 0x1,
			Chameleon = 0x2,
			Beetle = 0x3,

			MemSize_1GB = 0x10000,
			MemSize_2GB = 0x20000,
			MemSize_4GB = 0x40000
		}

		/// <summary>
		/// Pre-defined attribute key names
		/// </summary>
		public enum PenletAttribType : int {
			/// <summary>
			/// Keys start at 1, so 0 is not a valid attribute type.
			/// </summary>
			Category = 0x01,	//!< Attribute is for Category
			Group = 0x02,		//!< Attribute is for Group
			GroupVersion = 0x03,//!< Attribute is for Group version
			Locked = 0x04,		//!< Attribute is for Penlet lock
			Private = 0x05,		//!< Attribute is for Penlet privacy
			Name = 0x06,		//!< Attribute is for Penlet name
			Version = 0x07		//!< Attribute is for Penlet version
		}

		/// <summary>
		/// The PenletInfo Callback 
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int PenletInfoCallback([In, Out, MarshalAs(UnmanagedType.LPStruct)] PenletInfo penletInfo, IntPtr userParam);

		/// <summary>
		/// Connection progress callback
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int ProgressCallback(PenHandle penHandle, int total, int progress, IntPtr userData);

		//Penlet registration
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int RegAppCallback(AppHandle p_appHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RegAppInfo regAppInfo, IntPtr userData);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int RegPenletCallback(AppHandle p_appHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RegPenletInfo regPenletInfo, IntPtr userData);

		/*************************************************************
		 *                  Native Methods
		 ************************************************************/

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcLibraryInit();

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcLibraryDeInit();

		/// <summary>
		/// The native library keeps this delegate and may call it after this call returns. The
		/// marshaller keeps it alive only for the duration of the call, so the caller must hold a
		/// managed reference to it until pcLibraryDeInit, or the function pointer is left dangling.
		/// The same applies to every other callback passed to these imports.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcRegisterEventCallback(PenEventCallback callback, IntPtr userData, Int32 regEventBitMask);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcFindPulse(ref int iPenCount);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcConfigureLogging(bool bEnableLogging, String szLogFile);

		/// <summary>
		/// The native side receives only verLen as the buffer size. The buffer itself is allocated
		/// from szVer's capacity, so verLen must not exceed szVer.Capacity. The same rule holds for
		/// every StringBuilder paired with a length argument in this class.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcVersion([In, Out, MarshalAs(UnmanagedType.LPStruct)] PenSdkVersionInfo versionInfo, StringBuilder szVer, int verLen);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcServiceVersion([In, Out, MarshalAs(UnmanagedType.LPStruct)] PenSdkVersionInfo versionInfo, StringBuilder szVer, int verLen);

		/// <summary>
		/// penStateText needs a capacity of at least stateLen; the state is also returned as a
		/// number through the ref.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenState(PenHandle penHandle, ref PenStateTypes penState, StringBuilder penStateText, int stateLen);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenStateText(PenStateTypes penState, StringBuilder penStateText, int stateLen);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcStartObex(ref ServiceHandle serviceHandle, PenHandle penHandle, uint timeoutMs);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcStopObex(ServiceHandle serviceHandle);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcAbort(ServiceHandle serviceHandle);

		/// <summary>
		/// This returns a count, not a PenResponseCode, so it must not be compared against LS_OK.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern int pcGetPenCount();

		/// <summary>
		/// This returns a plain int, not a PenResponseCode. arraySize is the only bound the native
		/// side gets, so it must not exceed penHandles.Length. MAX_PENS (20) is the declared device
		/// limit for sizing the array.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern int pcGetPenHandles(PenHandle[] penHandles, int arraySize);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenInfo(PenHandle penHandle, ServiceHandle serviceHandle,
			ProgressCallback callback, IntPtr userData,
			StringBuilder XmlOut, int size);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenId(PenHandle penHandle, ref UInt64 penId, ServiceHandle serviceHandle, StringBuilder penSerial, int penSerialLen);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetBatteryStatus(PenHandle penHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PenBatteryStatus batteryData);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetMemoryStatus(PenHandle penHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PenMemoryStatus memoryData, int memoryDataSize, ServiceHandle serviceHandle);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetVersionInfo(PenHandle penHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PenVersionInfo versionInfo);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenType(PenHandle penHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PenTypeInfo penType, StringBuilder penTypeStr, int penTypeStrLen);

		/// <summary>
		/// This overload takes a raw pointer that the caller allocates and reads itself. The ref
		/// overload below lets the marshaller write the new handle back directly. Both bind to the
		/// same native entry point.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcDfuDetach(PenHandle penHandle, IntPtr newPenHandle, bool isDebug);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcDfuDetach(PenHandle penHandle, ref PenHandle newPenHandle, bool isDebug);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcDfuDownload(PenHandle penHandle, string firmwareFile, ProgressCallback callback, IntPtr userData);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenletInfo(PenHandle penHandle, ServiceHandle serviceHandle, ProgressCallback callback, IntPtr userData, StringBuilder penletInfo, int size);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenletCount(PenHandle penHandle, ref int penletCount);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenletItem(PenHandle penHandle, int penletIndex, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PenletInfo penletInfo);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcInstallPenlet(PenHandle penHandle, ServiceHandle serviceHandle, string penletPath, string certIdentifer, string certSignature, uint timeoutMs, ProgressCallback callback, IntPtr userData);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcUninstallPenlet(PenHandle penHandle, ServiceHandle serviceHandle, string className);

		/// <summary>
		/// pairCount is passed separately from the array, so it must not exceed attribPairs.Length.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcSetPenletAttrib(PenHandle penHandle, ServiceHandle serviceHandle, string className, [In, Out] PenletAttribPair[] attribPairs, Int32 pairCount);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcInstallCertificate(PenHandle penHandle, ServiceHandle serviceHandle, string certificate, int size);

		/// <summary>
		/// time is passed by ref, so its value after the call may differ from the value passed in.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetChangeList(PenHandle penHandle, ServiceHandle serviceHandle, ref ulong time, ChangeListCallback dataCallback, ProgressCallback progressCallback, IntPtr userData, StringBuilder changeList, int size);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenData(PenHandle penHandle, ServiceHandle serviceHandle, string penlet, ulong time, string destFile, ProgressCallback callback, IntPtr userData, string appParam);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcPutPenData(PenHandle penHandle, ServiceHandle serviceHandle, string penlet, string srcFile, ProgressCallback callback, IntPtr userData);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcLSPCommand(PenHandle penHandle, ServiceHandle serviceHandle, string penlet, string command, LSPCommandCallback dataCallback, ProgressCallback progressCallback, IntPtr userData);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcSetWeddingRing(PenHandle penHandle, ServiceHandle serviceHandle, byte[] weddingRing);

		/// <summary>
		/// Unlike pcSetWeddingRing, which takes a managed byte[], this takes an IntPtr. The caller
		/// supplies the unmanaged buffer, copies the result out of it and releases it.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetWeddingRing(PenHandle penHandle, ServiceHandle serviceHandle, IntPtr weddingRing);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcSetPenProperty(PenHandle penHandle, ServiceHandle serviceHandle, int propery, byte[] value, int valueSize);

		/// <summary>
		/// valueSize gives the native side the length of value. The size actually produced comes
		/// back through actualSize, which can differ from valueSize.
		/// </summary>
		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetPenProperty(PenHandle penHandle, ServiceHandle serviceHandle, int propery, byte[] value, int valueSize, ref int actualSize);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetRtcTime(PenHandle penHandle, ServiceHandle serviceHandle, ref ulong time);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetUserTime(PenHandle penHandle, ServiceHandle serviceHandle, ref ulong userTime, ref ulong rtcTime);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcSetUserTime(PenHandle penHandle, ServiceHandle serviceHandle, ulong userTime, ulong rtcTime);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcPenCommand(PenHandle penHandle, ServiceHandle serviceHandle, string command, string outputFile);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcPenMasterReset(PenHandle penHandle, ServiceHandle serviceHandle);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcPenRemoveUserData(PenHandle penHandle, ServiceHandle serviceHandle);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcPenFlushFS(PenHandle penHandle, ServiceHandle serviceHandle);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetDebugRam(PenHandle penHandle, ServiceHandle serviceHandle, string debugFile, bool filterJava);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetRealtimeDebug(PenHandle penHandle, ServiceHandle serviceHandle, string debugFile, bool filterJava);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetDebugRamList(PenHandle penHandle, ServiceHandle serviceHandle, string debugFile);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcLogEvent(string eventCategory, string eventText);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetResponseText(PenResponseCode penResponseCode, StringBuilder respBuf, Int32 respBufLen);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcRegisterApp(PenHandle penHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RegAppInfo regAppInfo);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcUnRegisterApp(AppHandle penHandle);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcListRegisteredApps(RegAppCallback registeredAppCallback, IntPtr userData);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetRegisteredApp(AppHandle appHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RegAppInfo regAppInfo);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcSetRegisteredApp(AppHandle appHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RegAppInfo regAppInfo);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcRegisterPenlet(PenletHandle penletHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RegPenletInfo regPenletInfo);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcUnRegisterPenlet(PenletHandle penletHandle);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcListRegisteredPenlets(AppHandle appHandle, PenId penId, RegPenletCallback regPenletCallback, IntPtr userData);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcGetRegisteredPenlet(PenletHandle p_penletHandle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RegPenletInfo regPenletInfo);

		[DllImport(PENCOMM_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern PenResponseCode pcRegisterDataCallback(AppHandle appHandle, DataCallback dataCallback, IntPtr userData);
	}
}
