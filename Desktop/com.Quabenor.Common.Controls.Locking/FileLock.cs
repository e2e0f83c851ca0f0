/*
 * Hands out an exclusive lock per key, each backed by an AutoResetEvent kept in a shared
 * dictionary. The event is created signaled the first time its key is asked for. TryLock and Lock
 * fetch or create it under the dictionary lock, then wait on it outside that lock. A successful
 * wait holds the key until Unlock sets the event again. FileLocker exposes one shared string-keyed
 * instance.
 */
using System.Collections.Generic;
using System.Threading;

namespace com.Quabenor.Common.Controls.Locking
{
    public class LockCollection<T>
    {
        /// <summary>
        /// Entries are added on first use and never removed; the dictionary itself is the monitor
        /// that guards every access to it.
        /// </summary>
        private readonly Dictionary<T, AutoResetEvent> _lockCollection = new Dictionary<T, AutoResetEvent>();

        /// <summary>
        /// Returns true is key is able to be locked, false if it is currently locked
        /// </summary>
        /// <param name="key"></param>
        /// <param name="millisecondsTimeout"></param>
        /// <returns></returns>
        public bool TryLock(T key, int millisecondsTimeout)
        {
            AutoResetEvent lockEvent;
            lock (_lockCollection)
            {
                if (!_lockCollection.ContainsKey(key))
                {
                    _lockCollection.Add(key, new AutoResetEvent(true));
                }
                lockEvent = _lockCollection[key];
            }

            // True means the event was signaled and is now reset, so the caller holds the key and
            // must call Unlock; a timeout of 0 only tests.
            return lockEvent.WaitOne(millisecondsTimeout, true);
        }

        /// <summary>
        /// you need to call unlock to unlock the key
        /// </summary>
        /// <param name="key"></param>
        public void Lock(T key)
        {
            AutoResetEvent lockEvent;
            lock (_lockCollection)
            {
                if (!_lockCollection.ContainsKey(key))
                {
                    _lockCollection.Add(key, new AutoResetEvent(true));
                }
                lockEvent = _lockCollection[key];
            }

            // The wait is outside the dictionary lock so that Unlock can still take that lock;
            // this blocks until the key is free.
            lockEvent.WaitOne();
        }

        public void Unlock(T key)
        {
            lock (_lockCollection)
            {
                if (_lockCollection.ContainsKey(key))
                {
                    // Releases at most one waiter; Unlock on a key never locked does nothing.
                    _lockCollection[key].Set();
                }
            }        
        }

        public bool IsLocked(T key)
        {
            lock (_lockCollection)
            {
                if (_lockCollection.ContainsKey(key))
                {
                    // A free key is taken by this zero-timeout try, so it is released again at
                    // once; C# locks are reentrant, so the nested lock inside these calls doesn't
                    // block.
                    if (TryLock(key, 0))
                    {
                        Unlock(key);
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }

    public class FileLocker : LockCollection<string>
    {
        private FileLocker()
        {
            
        }

        /// <summary>
        /// Created once at type initialization; CreateInstance returns this same object on every
        /// call.
        /// </summary>
        private static FileLocker _instance = new FileLocker();

        public static FileLocker CreateInstance()
        {
            return _instance;
        }
    }
}
