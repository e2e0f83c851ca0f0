/*
 * Turns the Windows WM_TIMECHANGE message into a static SystemTimeChanged event. A caller hands
 * window messages to ProcessWindowsMessage, and the event's handlers are then queued onto the main
 * form's UI thread. CreateInstance must run first with the main form: until then
 * ProcessWindowsMessage throws, and later calls keep the first form and return the same instance.
 */
using com.Quabenor.Desktop.Views;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Services
{
    class SystemNotificationService
    {
        public delegate void SystemTimeChangedEvent();

        private static SystemNotificationService _instance;
        private static MainForm _mainForm;

        private static SystemTimeChangedEvent _eventSystemTimeChanged;

        public static event SystemTimeChangedEvent SystemTimeChanged
        {
            // For a static accessor, Synchronized locks on the type, so concurrent subscribes and
            // unsubscribes can't lose a handler while the delegate is combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _eventSystemTimeChanged += value; // Add the event handler
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _eventSystemTimeChanged -= value; // Remove the event handler
            }
        }

        /// <summary>
        /// Raise the system time changed event.
        /// </summary>
        private static void DoSystemTimeChanged()
        {
            // Copying to a local keeps a concurrent unsubscribe between the null check and the
            // call from leaving a null delegate.
            SystemTimeChangedEvent handler = _eventSystemTimeChanged;
            if (handler != null)
            {
                // BeginInvoke posts the handlers to the form's UI thread and returns without
                // waiting for them.
                _mainForm.BeginInvoke((MethodInvoker)(() => handler()));
            }
        }

        public static void ProcessWindowsMessage(ref Message message)
        {
            if (_instance == null)
                throw new NotSupportedException("SystemNotificationService not initialized");

            if (message.Msg == Win32.User32.Messages.WM_TIMECHANGE)
            {
                DoSystemTimeChanged();
            }
        }

        public static bool IsInitialized()
        {
            return (_instance != null);
        }

        public static SystemNotificationService CreateInstance(MainForm mainForm)
        {
            // Only the first call stores the form; a second call's mainForm argument is ignored.
            if (_instance == null)
            {
                _instance = new SystemNotificationService();
                _mainForm = mainForm;
            }
            return _instance;
        }
    }
}
