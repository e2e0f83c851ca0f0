/*
 * Wraps a pen SDK's PulsePens object behind one shared PenComm instance that tracks which pens are
 * held exclusively and forwards pen attach and detach callbacks as .NET events. Callers run
 * Initialize before the lookups, which search the same PulsePens object by handle or by the string
 * form of the hardware ID. Locking goes through a LockCollection keyed by PenHandle, and
 * PenLockedEvent or PenUnlockedEvent is raised after each lock or unlock call returns.
 * GetLockedPen locks a pen and returns a LockedPen whose Dispose releases it. StartEventHandling
 * and StopEventHandling connect and disconnect the SDK callbacks.
 */
using System;
using GARTATRO.PenCommSdk;
using com.Quabenor.Common.Controls.Locking;

namespace com.Quabenor.Desktop.PenCommLD
{
    /// <summary>
    /// A single-instance class that provides all pen communication support.
    /// </summary>
    public sealed class PenComm
    {

        public event EventHandler<PenLockedEventArgs>   PenLockedEvent;
        public event EventHandler<PenUnlockedEventArgs> PenUnlockedEvent;

        /// <summary>
        /// Holds the lock state for every pen; TryLockPen, LockPen, UnlockPen and IsPenLocked all
        /// delegate here, so this is the single source of truth for which handles are held.
        /// </summary>
        private LockCollection<PenHandle> _lockedPenCollection = new LockCollection<PenHandle>();

        /// <summary>
        /// When TryLock reports failure, no PenLockedEvent is raised and false is returned; the
        /// timeout is passed through unchanged to the collection.
        /// </summary>
        public bool TryLockPen(PenHandle penHandle, int millisecondsTimeout)
        {
            
            if(_lockedPenCollection.TryLock(penHandle, millisecondsTimeout))
            {
                OnPenLocked(penHandle);
                return true;
            }
            return false;
        }

        public void LockPen(PenHandle penHandle)
        {
            _lockedPenCollection.Lock(penHandle);
            OnPenLocked(penHandle);
        }

        /// <summary>
        /// The unlocked event follows the Unlock call, so it is not raised if Unlock throws;
        /// LockedPen.Dispose reaches this method.
        /// </summary>
        public void UnlockPen(PenHandle penHandle)
        {
            _lockedPenCollection.Unlock(penHandle);
            OnPenUnlocked(penHandle);
        }

        public bool IsPenLocked(PenHandle penHandle)
        {
            return _lockedPenCollection.IsLocked(penHandle);
        }

        public PulsePen GetPen(PenHandle penHandle)
        {
            return _pulsePens.GetPenByPenHandle(penHandle);
        }

        /// <summary>
        /// Matches by exact, case-sensitive string equality against PenID.ToString(), so the serial
        /// must be written exactly as that conversion produces it; the first match wins and null
        /// means no found pen matched.
        /// </summary>
        public PulsePen GetPenBySerialNumber(string penSerialNumber)
        {
            foreach(PulsePen pen in _pulsePens.Pens )
            {
                if(pen.Hardware.PenID.ToString() == penSerialNumber )
                {
                    return pen;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Same search as GetPenBySerialNumber, but a miss yields PenHandle.Zero() rather than
        /// null, so callers must compare against that value to detect failure.
        /// </summary>
        public PenHandle GetPenHandleBySerialNumber(string penSerialNumber)
        {
            foreach (PulsePen pen in _pulsePens.Pens)
            {
                if (pen.Hardware.PenID.ToString() == penSerialNumber)
                {
                    return pen.PenHandle;
                }
            }

            return PenHandle.Zero();

        }

        /// <summary>
        /// The pen is looked up before locking, so an unknown handle returns null without taking a
        /// lock; otherwise the lock is taken first and the caller owns it until the returned
        /// LockedPen is disposed.
        /// </summary>
        public LockedPen GetLockedPen(PenHandle penHandle)
        {
            PulsePen pen = GetPen(penHandle);

            if(pen != null)
            {
                LockPen(penHandle);
                return new LockedPen(pen, this);
            }            

            return null;
        }

        public LockedPen GetLockedPen(PulsePen pen)
        {
            // The pen argument is dereferenced directly, so it must not be null.
            return GetLockedPen(pen.PenHandle);
        }

        private void OnPenLocked(PenHandle penHandle)
        {
            // Copying the delegate to a local keeps a handler removed on another thread between
            // the null check and the call from causing a null invocation.
            EventHandler<PenLockedEventArgs> locked = PenLockedEvent;
            if (locked != null)
            {
                // The handle is passed as an int through an explicit cast, matching the int
                // property on the event args.
                locked(this, new PenLockedEventArgs((int)penHandle));
            }
        }
        private void OnPenUnlocked(PenHandle penHandle)
        {
            EventHandler<PenUnlockedEventArgs> unlocked = PenUnlockedEvent;
            if (unlocked != null)
            {
                unlocked(this, new PenUnlockedEventArgs((int)penHandle));
            }
        }

        public class PenLockedEventArgs : EventArgs
        {
            public int PenHandle { get; private set; }

            public PenLockedEventArgs(int penHandle)
            {
                PenHandle = penHandle;
            }
        }

        public class PenUnlockedEventArgs : EventArgs
        {
            public int PenHandle { get; private set; }

            public PenUnlockedEventArgs(int penHandle)
            {
                PenHandle = penHandle;
            }
        }

        /// <summary>
        /// Created once during type initialization; with the private constructor below, this is the
        /// only PenComm that exists.
        /// </summary>
        private static readonly PenComm _instance = new PenComm();

        /// <summary>
        /// Created as part of the single instance, so all lookups, logging and callbacks share this
        /// one SDK object.
        /// </summary>
        PulsePens _pulsePens = new PulsePens(false, null, true);

        /// <summary>
        /// The private constructor.  The single instance is reached through Instance.
        /// </summary>
        private PenComm() { }

        /// <summary>
        /// Provides the static access to the single PenComm instance.
        /// </summary>
        public static  PenComm Instance
        {
            get 
            {
                return _instance; 
            }
        }

        /// <summary>
        /// Initialize is called on the SDK object before Find; run this before any lookup or
        /// GetLockedPen call.
        /// </summary>
        public void Initialize()
        {
            _pulsePens.Initialize();
            _pulsePens.Find();
        }

        public void InitializeLogging(string logFilePath)
        {
            // Passes true together with the given path to the SDK's logging configuration.
            _pulsePens.ConfigureLogging(true, logFilePath);
        }

        #region IP4 attach/detach events
        /// <summary>
        /// Normal and DFU attach and detach each get their own event, one per SDK callback, while
        /// the DFU events reuse the same argument types.
        /// </summary>
        public event EventHandler<PenAttachedEventArgs> PenAttachedEvent;

        public event EventHandler<PenDetachedEventArgs> PenDetachedEvent;

        public event EventHandler<PenAttachedEventArgs> PenDfuAttachedEvent;

        public event EventHandler<PenDetachedEventArgs> PenDfuDetachedEvent;

        public class PenAttachedEventArgs : EventArgs
        {
            /// <summary>
            /// Stores the handle as a PenHandle and converts it back to int on read, so the int
            /// given to the constructor round-trips through both casts.
            /// </summary>
            PenHandle _penHandle;
            public int PenHandle { get { return (int)_penHandle; } }

            public PenAttachedEventArgs(int penHandle)
            {
                _penHandle = (PenHandle)penHandle;
            }
        }

        public class PenDetachedEventArgs : EventArgs
        {
            PenHandle _penHandle;
            public int PenHandle { get { return (int)_penHandle; } }

            public PenDetachedEventArgs(int penHandle)
            {
                _penHandle = (PenHandle)penHandle;
            }
        }

        /// <summary>
        /// Forwards the SDK callback as PenAttachedEvent, reducing the pen to its handle as an int.
        /// </summary>
        private void _pulsePens_PulsePenAttachNormalEvent(PulsePen pen)
        {
            EventHandler<PenAttachedEventArgs> dc = PenAttachedEvent;                           // copy to guard against multithreading issues
	        if (dc != null)
            {
                dc(this, new PenAttachedEventArgs((int)pen.PenHandle));
	        }
        }

        private void _pulsePens_PulsePenDetachNormalEvent(PulsePen pen)
        {
            EventHandler<PenDetachedEventArgs> dc = PenDetachedEvent;                           // copy to guard against multithreading issues
	        if (dc != null)
            {
                dc(this, new PenDetachedEventArgs((int)pen.PenHandle));
	        }
        }

        private void _pulsePens_PulsePenAttachDfuEvent(PulsePen pen)
        {
            EventHandler<PenAttachedEventArgs> dc = PenDfuAttachedEvent;                           // copy to guard against multithreading issues
            if (dc != null)
            {
                dc(this, new PenAttachedEventArgs((int)pen.PenHandle));
            }
        }

        private void _pulsePens_PulsePenDetachDfuEvent(PulsePen pen)
        {
            EventHandler<PenDetachedEventArgs> dc = PenDfuDetachedEvent;                           // copy to guard against multithreading issues
            if (dc != null)
            {
                dc(this, new PenDetachedEventArgs((int)pen.PenHandle));
            }
        }

        public void StartEventHandling()
        {
            // Unsubscribing first means calling Start twice does not attach each handler twice;
            // removing a handler that is not attached has no effect.
            StopEventHandling();
            _pulsePens.PulsePenAttachNormalEvent += new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenAttachNormalEvent);
            _pulsePens.PulsePenDetachNormalEvent += new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenDetachNormalEvent);
            _pulsePens.PulsePenAttachDfuEvent += new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenAttachDfuEvent);
            _pulsePens.PulsePenDetachDfuEvent += new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenDetachDfuEvent);
        }

        public void StopEventHandling()
        {
            // Removal works with fresh delegate instances because delegates compare equal when
            // they share the same target and method.
            _pulsePens.PulsePenAttachNormalEvent -= new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenAttachNormalEvent);
            _pulsePens.PulsePenDetachNormalEvent -= new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenDetachNormalEvent);
            _pulsePens.PulsePenAttachDfuEvent -= new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenAttachDfuEvent);
            _pulsePens.PulsePenDetachDfuEvent -= new PulsePens.PulsePenChangeCallback(_pulsePens_PulsePenDetachDfuEvent);        
        }

        #endregion

        /// <summary>
        /// Returns the DLL version number as a string
        /// </summary>
        /// <returns></returns>
         public string GetVersion()
        {
             string msg = null;

            // Version fills msg through the ref parameter; if it leaves the value unset, null is
            // returned.
            _pulsePens.Version(ref msg);

            return msg;
        }
    }


    /// <summary>
    /// An object that has controlled access to a PulsePen.
    /// Only one LockedPen object of the same PenHandle can exist at a time.
    /// </summary>
    /// <remarks>
    /// This uses The Dispose patten.  It can and should be called with the using() method.
    /// When this object is disposed, the pen is unlocked.
    /// </remarks>
    public class LockedPen : IDisposable
    {
        /// <summary>
        /// The PenComm that took the lock, used to release it on Dispose.
        /// </summary>
        private PenComm _penComm;

        /// <summary>
        /// Internal so that instances come from GetLockedPen, which takes the lock before
        /// constructing this wrapper.
        /// </summary>
        internal LockedPen(PulsePen pen, PenComm penComm)
	    {
            Pen = pen;
            _penComm = penComm;
	    }

        #region IDisposable Members

        public PulsePen Pen { get; internal set; }


        /// <summary>
        /// Unlock the PulsePen.
        /// </summary>
        public void Dispose()
        {
            // Releases through the same PenComm that locked the pen, which also raises
            // PenUnlockedEvent for the handle.
            _penComm.UnlockPen(Pen.PenHandle);
        }

	    #endregion
    }
}
