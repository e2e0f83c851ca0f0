/*
 * Declares the native entry points for playing an audio file and exporting audio. Playback starts
 * with LS_PlayAudioFileStart, and the returned IntPtr handle is passed to the other
 * LS_PlayAudioFile calls through LS_PlayAudioFileStop. Export works the same way:
 * LS_ExportAudioBegin returns a handle that is used to poll LS_ExportAudioGetProgress and then
 * passed to LS_ExportAudioClose. Both flows can report completion through a Cdecl delegate that is
 * given an IntPtr of caller data.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32.SafeHandles;

namespace com.Quabenor.Desktop.Utilities.Audio
{
    /**
     * Calls to the native audio library.
     * The AACDLL.dll must be present and on the DLL search path at runtime.
     */
    internal static class LSAudioInterop
    {
        /// <summary>
        /// The runtime looks for this library when an import is first called, so a missing file
        /// raises DllNotFoundException at that call rather than when the class loads.
        /// </summary>
        private const string LSAUDIO_DLL_NAME = "AACDLL.dll";

        // ---------------------------------------------------------
        // Playback callbacks
        // ---------------------------------------------------------
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void EndOfClipCallback(IntPtr userdata);

        /// <summary>
        /// With no CharSet given, filename is marshalled as an ANSI string. Managed code must keep
        /// a reference to the callback delegate for as long as the native side may call it, or the
        /// garbage collector can reclaim it.
        /// </summary>
        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileStart", SetLastError = true)]
        internal static extern IntPtr LS_PlayAudioFileStart(string filename, int time_ms, float initial_gain, float initial_speed, EndOfClipCallback pEventHandler,
                                                            IntPtr callbackUserData);

        /// <summary>
        /// bPause is marshalled by default as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFilePause", SetLastError = true)]
        internal static extern void LS_PlayAudioFilePause(IntPtr hwave_aac, bool bPause);

        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileStop", SetLastError = true)]
        internal static extern void LS_PlayAudioFileStop(IntPtr hwave_aac);

        /// <summary>
        /// The position goes across as a 64-bit integer.
        /// </summary>
        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileSetTime", SetLastError = true)]
        internal static extern void LS_PlayAudioFileSetTime(IntPtr hwave_aac, long Time_ms);

        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileGetTime", SetLastError = true)]
        internal static extern int LS_PlayAudioFileGetTime(IntPtr hwave_aac);

        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileGetSize", SetLastError = true)]
        internal static extern int LS_PlayAudioFileGetSize(IntPtr hwave_aac);

        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileGetLength", SetLastError = true)]
        internal static extern int LS_PlayAudioFileGetLength(IntPtr hwave_aac);

        /// <summary>
        /// Because of SetLastError, Marshal.GetLastWin32Error can read the native error code right
        /// after any of these playback calls.
        /// </summary>
        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileGetStatus", SetLastError = true)]
        internal static extern uint LS_PlayAudioFileGetStatus(IntPtr hwave_aac);

        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileChangeGain", SetLastError = true)]
        internal static extern void LS_PlayAudioFileChangeGain(IntPtr hwave_aac, float gain);

        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_PlayAudioFileChangeSpeed", SetLastError = true)]
        internal static extern void LS_PlayAudioFileChangeSpeed(IntPtr hwave_aac, float speed);

        // ---------------------------------------------------------
        // Export Audio
        // ---------------------------------------------------------
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void EndOfExportCallback(IntPtr userData, int success);

        /// <summary>
        /// The returned value comes back as a plain int, and folderName is marshalled as an ANSI
        /// string.
        /// </summary>
        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_ExportAudioAvailableFormats", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int LS_ExportAudioAvailableFormats(string folderName); // returns formats     

        /// <summary>
        /// The EndOfExportCallback delegate must stay reachable until its callback has run. The
        /// export imports do not set SetLastError, so no Win32 error is captured for them.
        /// </summary>
        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_ExportAudioBegin", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr LS_ExportAudioBegin(string folderName, string outFileName, int format, int flags, EndOfExportCallback callback, IntPtr id); // returns export handle for subsequent calls

        /// <summary>
        /// Takes the handle from LS_ExportAudioBegin and is meant to be called repeatedly while the
        /// export runs.
        /// </summary>
        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_ExportAudioGetProgress", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int LS_ExportAudioGetProgress(IntPtr exportHandle);

        [DllImport(LSAUDIO_DLL_NAME, EntryPoint = "LS_ExportAudioClose", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void LS_ExportAudioClose(IntPtr exportHandle);
    }
}
