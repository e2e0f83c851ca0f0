using System.Globalization;
using System.Threading;

namespace com.Quabenor.Desktop.Utilities.Threads
{
    /// <summary>
    /// This uses the ThreadPool (static so only use for non-critical reasons) set the Threads culture before app executes
    /// </summary>
    public static class CurrentCultureThreadPool
    {
        /// <summary>
        /// Captured from whichever thread first touches this class, during static initialization.
        /// </summary>
        static CultureInfo _uIculture = Thread.CurrentThread.CurrentUICulture;
        static CultureInfo _culture = Thread.CurrentThread.CurrentCulture;


        /// <summary>
        /// Call before using if the standard Culture and UIculture need to be changed 
        /// from the initial state of the running application
        /// </summary>
        /// <param name="uIculture"></param>
        /// <param name="culture"></param>
        public static void InitializeCultures(CultureInfo uIculture, CultureInfo culture)
        {
            _uIculture = uIculture;
            _culture = culture;
        }


        public static void CultureQueueUserWorkItem(WaitCallback callback)
        {
            // Defaults are no state, Normal priority, and a background thread that does not hold
            // up shutdown.
            CultureQueueUserWorkItem(callback, null, ThreadPriority.Normal, true);
        }

        public static void CultureQueueUserWorkItem(WaitCallback callback, bool allowAppToShutdown)
        {
            CultureQueueUserWorkItem(callback, null, ThreadPriority.Normal, allowAppToShutdown);
        }

        public static void CultureQueueUserWorkItem(WaitCallback callback, ThreadPriority priority)
        {
            CultureQueueUserWorkItem(callback, null, priority, true);
        }

        public static void CultureQueueUserWorkItem(WaitCallback callback, ThreadPriority priority, bool allowAppToShutdown)
        {
            CultureQueueUserWorkItem(callback, null, priority, allowAppToShutdown);
        }

        public static void CultureQueueUserWorkItem(WaitCallback callback, object state)
        {
            CultureQueueUserWorkItem(callback, state, ThreadPriority.Normal, true);
        }

        public static void CultureQueueUserWorkItem(WaitCallback callback, object state, ThreadPriority priority, bool allowAppToShutDown)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                // A foreground thread keeps the process alive until the callback returns.
                if (!allowAppToShutDown)
                {
                    Thread.CurrentThread.IsBackground = false;
                }
                // Pool threads are reused, and culture, priority and IsBackground are not restored
                // afterwards. They stay on the thread for later work items.
                Thread.CurrentThread.CurrentUICulture = _uIculture;
                Thread.CurrentThread.CurrentCulture = _culture;
                Thread.CurrentThread.Priority = priority;

                callback(state);
            });
        }

    }
}
