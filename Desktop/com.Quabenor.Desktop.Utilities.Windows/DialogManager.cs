using System.Threading;

namespace com.Quabenor.Desktop.Utilities.Windows
{
    /// <summary>
    /// Lets one thread at a time show modal dialogs: a caller locks, shows its dialog(s) under the handle, and unlocks.
    /// The lock is re-entrant, so a dialog opened from a dialog of the same thread does not wait for itself.
    /// </summary>
    public class DialogManager
    {
        public class LockHandle
        {
        }

        private static readonly DialogManager _instance = new DialogManager();
        private readonly object _sync = new object();

        public static DialogManager CreateInstance()
        {
            return _instance;
        }

        public LockHandle Lock()
        {
            Monitor.Enter(_sync);
            return new LockHandle();
        }

        public void Unlock(LockHandle lockHandle)
        {
            if (lockHandle != null)
            {
                Monitor.Exit(_sync);
            }
        }
    }
}
