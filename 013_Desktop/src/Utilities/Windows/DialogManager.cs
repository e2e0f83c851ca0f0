using System.Threading;

namespace com.Quabenor.Desktop.Utilities.Windows
{
    /// <summary>
    /// Lets one modal dialog at a time be open: a caller locks, shows its dialog(s) under the handle, and unlocks.
    /// </summary>
    public class DialogManager
    {
        public class LockHandle
        {
        }

        private static readonly DialogManager _instance = new DialogManager();
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private LockHandle _current;

        public static DialogManager CreateInstance()
        {
            return _instance;
        }

        public LockHandle Lock()
        {
            _semaphore.Wait();
            return _current = new LockHandle();
        }

        public void Unlock(LockHandle lockHandle)
        {
            if (lockHandle != null && lockHandle == _current)
            {
                _current = null;
                _semaphore.Release();
            }
        }
    }
}
