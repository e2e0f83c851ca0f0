/*
 * Plays one audio clip at a time through the native LSAudio2.dll, holding its opaque player handle
 * in static state guarded by a single lock. _audioHandle is the shared state. While it is
 * non-zero, Time, Gain and Speed forward to the native instance; otherwise they only store values
 * for the next Play. Play starts or resumes a clip, Stop pauses it but keeps the handle,
 * Uninitialize releases the handle, and the native end-of-clip callback clears it and rewinds the
 * stored time. While a clip runs, a timer raises PlayStatus every StatusCallbackInterval
 * milliseconds with the live position and the length read at start.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Timers;

namespace com.Quabenor.Desktop.Utilities.Audio
{
    /// <summary>
    /// New audio player based on sox library interop
    /// </summary>
    public static class LSAudioPlayer
    {
        /// <summary>
        /// Declares the stdcall entry points of LSAudio2.dll. Every call after
        /// LS_PlayAudioFileStart takes the opaque handle it returned, and the outer class makes
        /// each such call only after checking that the handle is non-zero.
        /// </summary>
        private class LSAudioInterop
        {
            /// <summary>
            /// Marshaled to native code as a stdcall function pointer that the library invokes when
            /// a clip finishes; the userdata given to LS_PlayAudioFileStart comes back as its
            /// argument.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate void EndOfClipCallback(IntPtr userdata);   // void (__stdcall *EndOfClipCallback)(void*)

            /// <summary>
            /// void* (*LS_PlayAudioFileStart)(const char* csFile, unsigned int time, double gain, double speed, void (*endOfClipCallback)(void*), void* userdata);
            /// </summary>
            /// <param name="strFile">ANSI OK</param>
            /// <param name="ms">time in ms to start playing the file at</param>
            /// <param name="gain">gain in the range -40.0 to 12.0</param>
            /// <param name="speed">speed in the range 0.5 to 2.0</param>
            /// <param name="callback">pointer to callback to be called when clip ends, optional.</param>
            /// <param name="userdata">free-use pointer passed back to callback if used</param>
            /// <returns>opaque handle to play audio instance</returns>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall, CharSet=CharSet.Ansi)]
            public static extern IntPtr LS_PlayAudioFileStart(
                [MarshalAs(UnmanagedType.LPStr)]string strFile,
                int ms,
                float gain,
                float speed,
                EndOfClipCallback callback,
                IntPtr userdata);

            /// <summary>
            /// void (*LS_PlayAudioFilePause)(void* player, int pause);
            /// </summary>
            /// <param name="phandle">handle returned by Start</param>
            /// <param name="pause">true to pause playback, false to resume if paused</param>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern void LS_PlayAudioFilePause(
                IntPtr phandle,
                Boolean pause);

            /// <summary>
            /// unsigned int (*LS_PlayAudioFileGetLength)(void* player);
            /// </summary>
            /// <param name="phandle">handle returned by Start</param>
            /// <returns>total duration of clip in ms</returns>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern int LS_PlayAudioFileGetLength(
                IntPtr phandle);

            /// <summary>
            /// unsigned int (*LS_PlayAudioFileGetTime)(void* player);
            /// </summary>
            /// <param name="phandle">handle returned by Start</param>
            /// <returns>time in clip that is currently playing</returns>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern int LS_PlayAudioFileGetTime(
                IntPtr phandle);

            /// <summary>
            /// void (*LS_PlayAudioFileSetTime)(void* player, unsigned int ms);
            /// </summary>
            /// <param name="phandle">handle returned by Start</param>
            /// <param name="ms">time to seek to</param>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern void LS_PlayAudioFileSetTime(
                IntPtr phandle,
                int ms);

            /// <summary>
            /// void (*LS_PlayAudioFileChangeGain)(void* player, double gain)
            /// </summary>
            /// <param name="phandle"></param>
            /// <param name="gain"></param>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern void LS_PlayAudioFileChangeGain(
                IntPtr phandle,
                float gain);

            /// <summary>
            /// void (*LS_PlayAudioFileChangeSpeed)(void* player, double speed);
            /// </summary>
            /// <param name="phandle"></param>
            /// <param name="speed"></param>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern void LS_PlayAudioFileChangeSpeed(
                IntPtr phandle,
                float speed);

            /// <summary>
            /// void (*LS_PlayAudioFileStop)(void* player)
            /// </summary>
            /// <param name="phandle"></param>
            [DllImport("LSAudio2.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern void LS_PlayAudioFileStop(
                IntPtr phandle);
        }

        /// <summary>
        /// Snapshot sent with each PlayStatus event, holding the current position and the clip
        /// length read when playback started, both in milliseconds; only this assembly can
        /// construct it.
        /// </summary>
        public class StatusEventArgs : EventArgs
        {
            internal StatusEventArgs(int time, int length)
            {
                TimeInMilliseconds = time;
                LengthInMilliseconds = length;
            }

            public int TimeInMilliseconds { get; private set; }
            public int LengthInMilliseconds { get; private set; }
        }

        /// <summary>
        /// Carries the stored position after a Time assignment, already clamped to zero or more.
        /// </summary>
        public class TimeChangedEventArgs : EventArgs
        {
            internal TimeChangedEventArgs(int time)
            {
                TimeInMilliseconds = time;
            }

            public int TimeInMilliseconds { get; private set; }
        }

        /// <summary>
        /// Defaults for the stored position, gain and speed; the min/max pairs are the inclusive
        /// ranges that the Gain and Speed setters clamp to.
        /// </summary>
        private const int _defaultTime = 0;
        private const float _defaultGain = 0F;
        private const float _defaultSpeed = 1.0F;
        private const float _minGain = -40F;
        private const float _maxGain = 12F;
        private const float _minSpeed = 0.5F;
        private const float _maxSpeed = 2.0F;
        /// <summary>
        /// Guards _audioHandle and the stored playback values. Time, the setters, Play, Stop,
        /// Uninitialize and the end-of-clip callback all take it, and the event handlers they raise
        /// run while it is still held.
        /// </summary>
        static object _lock = new object();
        /// <summary>
        /// Non-zero while a native player instance exists, including while paused by Stop. It is
        /// zero before the first Play, after Uninitialize, after a failed start and after the clip
        /// ends.
        /// </summary>
        static IntPtr _audioHandle = IntPtr.Zero;
        /// <summary>
        /// Last path passed to Play; the parameterless Play starts from it again when no handle
        /// exists.
        /// </summary>
        static string _filePath = null;
        static int _time = _defaultTime;
        static float _gain = _defaultGain;
        static float _speed = _defaultSpeed;
        /// <summary>
        /// Clip length fetched once right after a successful start; it is not reset when the clip
        /// ends.
        /// </summary>
        static int _LengthInMilliseconds = 0;
        static int _statusCallbackInterval = 100;
        /// <summary>
        /// The initial interval comes from _statusCallbackInterval, which is set on the line above
        /// because static initializers run in textual order. Elapsed fires on a thread-pool thread,
        /// not the UI thread.
        /// </summary>
        static System.Timers.Timer _statusTimer = new System.Timers.Timer((double)_statusCallbackInterval);
        public static event EventHandler PlayerStarted;
        public static event EventHandler PlayerStopped;
        public static event EventHandler PlayEnded;
        public static event EventHandler<StatusEventArgs> PlayStatus;
        public static event EventHandler<TimeChangedEventArgs> TimeValueChanged;

        /// <summary>
        /// Reads the live position from the native player while a handle exists; otherwise it
        /// returns the stored start position for the next Play.
        /// </summary>
        public static int Time
        {
            get
            {
                lock (_lock)
                {
                    if (_audioHandle != IntPtr.Zero)
                    {
                        return LSAudioInterop.LS_PlayAudioFileGetTime(_audioHandle);
                    }
                    else
                    {
                        return _time;
                    }
                }
            }
            set
            {
                lock (_lock)
                {
                    // Negative values are stored as zero, so -250 becomes 0. The value is kept for
                    // a later Play without a handle, and it is forwarded as a seek when a clip is
                    // loaded.
                    _time = value < 0 ? 0 : value;
                    if (_audioHandle != IntPtr.Zero)
                    {
                        LSAudioInterop.LS_PlayAudioFileSetTime(_audioHandle, _time);
                    }
                    // Raised on every assignment, even when the value does not change, while the
                    // lock is still held.
                    EventHandler<TimeChangedEventArgs> handler = TimeValueChanged;
                    if (handler != null)
                    {
                        handler(null, new TimeChangedEventArgs(_time));
                    }
                }
            }
        }

        public static float Gain
        {
            // Returns the stored value without querying the native player.
            get
            {
                return _gain;
            }

            set
            {
                lock (_lock)
                {
                    // Clamps into [-40, 12], so 20 becomes 12 and -55 becomes -40; the running
                    // clip receives the clamped value.
                    _gain = value < _minGain ? _minGain : value > _maxGain ? _maxGain : value;
                    if (_audioHandle != IntPtr.Zero)
                    {
                        LSAudioInterop.LS_PlayAudioFileChangeGain(_audioHandle, _gain);
                    }
                }
            }
        }

        public static float Speed
        {
            get
            {
                // Returns the stored value without querying the native player.
                return _speed;
            }

            set
            {
                lock (_lock)
                {
                    // Clamps into [0.5, 2.0], so 3 becomes 2.0 and 0.25 becomes 0.5.
                    _speed = value < _minSpeed ? _minSpeed : value > _maxSpeed ? _maxSpeed : value;
                    if (_audioHandle != IntPtr.Zero)
                    {
                        LSAudioInterop.LS_PlayAudioFileChangeSpeed(_audioHandle, _speed);
                    }
                }
            }
        }

        public static int StatusCallbackInterval
        {
            get
            {
                return _statusCallbackInterval;
            }

            // The value is stored as given, but the timer only takes values above zero because
            // System.Timers.Timer rejects a non-positive Interval. After setting 0, the getter
            // reports 0 while ticks continue at the previous interval.
            set
            {
                _statusCallbackInterval = value;
                if (value > 0)
                {
                    _statusTimer.Interval = value;
                }
            }
        }

        /// <summary>
        /// Holding the delegate in a static field keeps it from being garbage collected while the
        /// native library holds its function pointer for the end-of-clip call.
        /// </summary>
        private static LSAudioInterop.EndOfClipCallback callback = new LSAudioInterop.EndOfClipCallback(EndOfClipCallback);


        /// <summary>
        /// Hooks the timer handler once per process; the timer stays stopped until a Play succeeds.
        /// </summary>
        static LSAudioPlayer()
        {
            _statusTimer.Elapsed += new ElapsedEventHandler(_statusTimer_Elapsed);
        }

        /// <summary>
        /// Call when the handle is no longer needed and need to shutdown audio output
        /// </summary>
        public static void Uninitialize()
        {
            lock (_lock)
            {
                if (_audioHandle != IntPtr.Zero)
                {
                    // Releases the native instance. Afterwards Time reports _time, which still
                    // holds the last assigned start position rather than the live one, and a
                    // parameterless Play starts the stored file from there.
                    _statusTimer.Stop();
                    LSAudioInterop.LS_PlayAudioFileStop(_audioHandle);
                    _audioHandle = IntPtr.Zero;
                }
            }
        }

        public static bool Play()
        {
            lock (_lock)
            {
                // An existing handle means a clip is loaded, possibly paused by Stop, so this only
                // unpauses it and restarts the status ticks.
                if (_audioHandle != IntPtr.Zero)
                {
                    LSAudioInterop.LS_PlayAudioFilePause(_audioHandle, false);
                    _statusTimer.Start();
                    EventHandler handler = PlayerStarted;
                    if (handler != null)
                    {
                        handler(null, new EventArgs());
                    }
                    return true;
                } 
                else 
                {
                    // With no handle, for example after the clip ended and _time was reset to 0,
                    // this starts _filePath again from _time with the stored gain and speed.
                    return Play(_filePath, _time, _gain, _speed);
                }
            }
        }

        public static bool Play(string filePath)
        {
            // Starts the new file at position 0 and keeps the current gain and speed.
            return Play(filePath, _defaultTime, _gain, _speed);
        }

        public static bool Play(string filePath, int time, float gain, float speed)
        {
            lock(_lock)
            {
                // A clip that is already loaded is stopped and released before the new one starts,
                // so at most one native instance exists at a time.
                if (_audioHandle != IntPtr.Zero)
                {
                    LSAudioInterop.LS_PlayAudioFileStop(_audioHandle);
                    _audioHandle = IntPtr.Zero;
                    _statusTimer.Stop();
                }
                // These values are stored as given; the clamping done by the Time, Gain and Speed
                // setters does not happen on this path.
                _filePath = filePath;
                _time = time;
                _gain = gain;
                _speed = speed;
                // userdata is IntPtr.Zero, so the end-of-clip callback gets no context and works
                // only on the static state.
                _audioHandle = LSAudioInterop.LS_PlayAudioFileStart(filePath, _time, _gain, _speed, callback, IntPtr.Zero);
                if (_audioHandle != IntPtr.Zero)
                {
                    // Length is read once here and reused by every status tick.
                    _LengthInMilliseconds = LSAudioInterop.LS_PlayAudioFileGetLength(_audioHandle);
                    _statusTimer.Start();
                    EventHandler handler = PlayerStarted;
                    if (handler != null)
                    {
                        handler(null, new EventArgs());
                    }
                    return true;
                }
                else
                {
                    // A zero handle from the native start means failure. The stored path and
                    // values are kept, so a later parameterless Play tries them again.
                    return false;
                }
            }
        }

        public static void Stop()
        {
            lock (_lock)
            {
                // Throws when nothing is loaded; otherwise it pauses without releasing the handle,
                // so Play can resume from the same position.
                if (_audioHandle == IntPtr.Zero)
                {
                    throw new InvalidOperationException("No currently playing audio clip");
                }
                LSAudioInterop.LS_PlayAudioFilePause(_audioHandle, true);
                _statusTimer.Stop();
                EventHandler handler = PlayerStopped;
                if (handler != null)
                {
                    handler(null, new EventArgs());
                }
            }
        }

        /// <summary>
        /// callback function
        /// </summary>
        /// <param name="userdata"></param>
        private static void EndOfClipCallback(IntPtr userdata)
        {
            // Runs when the native library reports that the clip finished. It drops the handle
            // without calling LS_PlayAudioFileStop and rewinds the stored position to 0, so a
            // following parameterless Play replays the same file from the start.
            lock (_lock)
            {
                _statusTimer.Stop();
                _audioHandle = IntPtr.Zero;
                _time = _defaultTime;
                EventHandler handler = PlayEnded;
                if (handler != null)
                {
                    handler(null, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Each tick reads Time, which takes the lock and queries the native position, and pairs it
        /// with the length cached at start; the handler itself does not take the lock.
        /// </summary>
        static void _statusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            EventHandler<StatusEventArgs> handler = PlayStatus;
            if (handler != null)
            {
                handler(null, new StatusEventArgs(Time, _LengthInMilliseconds));
            }
        }
    }
}
