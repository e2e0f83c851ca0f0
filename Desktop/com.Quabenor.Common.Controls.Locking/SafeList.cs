/*
 * Wraps List<T> so that list operations run while holding one private monitor, letting several
 * threads share a list. Each hiding member takes the lock, forwards to the matching base member,
 * keeps any result in a local and releases the lock before returning. Lock and Unlock expose the
 * same monitor so a caller can hold it across several calls or an enumeration, and because the
 * monitor is reentrant the wrapped members still work inside such a block. The members hide rather
 * than override, so the lock is only taken when the call is made through a reference typed as
 * SafeList<T>.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace com.Quabenor.Common.Controls.Locking
{
    public class SafeList<T> : List<T>
    {
        /// <summary>
        /// The single monitor shared by every wrapped member and by Lock/Unlock; being private,
        /// outside code can only reach it through those two methods.
        /// </summary>
        readonly object _lock = new object();

        /// <summary>
        /// Constructors take no lock because the instance cannot be seen by another thread until
        /// construction finishes.
        /// </summary>
        public SafeList() : base() { }
        public SafeList(IEnumerable<T> collection) : base(collection) { }
        public SafeList(int capacity) : base(capacity) { }

        /// <summary>
        /// Holds the monitor until a matching Unlock, so a check followed by an action (for example
        /// Count then the indexer) cannot be interleaved with another thread's change; calls to
        /// wrapped members from the same thread re-enter the monitor instead of blocking.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter(_lock);
        }

        /// <summary>
        /// Must run on the thread that called Lock, once per Lock call; Monitor.Exit throws
        /// SynchronizationLockException when the calling thread does not own the monitor.
        /// </summary>
        public void Unlock()
        {
            Monitor.Exit(_lock);
        }

        /// <summary>
        /// The setter throws ArgumentOutOfRangeException when the value is below Count, and the
        /// exception propagates after the lock block releases the monitor.
        /// </summary>
        new public int Capacity
        {
            get
            {
                int val;
                lock (_lock)
                {
                    val = base.Capacity;
                }
                return val;
            }
            set
            {
                lock (_lock)
                {
                    base.Capacity = value;
                }
            }
        }

        /// <summary>
        /// The value is only a snapshot: another thread may change the list as soon as the lock is
        /// released.
        /// </summary>
        new public int Count
        {
            get
            {
                int val;
                lock (_lock)
                {
                    val = base.Count;
                }
                return val;
            }
        }

        /// <summary>
        /// Index checks happen under the lock, so an index valid when the caller read Count may be
        /// out of range here unless the caller holds Lock.
        /// </summary>
        new public T this[int index]
        {
            get
            {
                T val;
                lock (_lock)
                {
                    val = base[index];
                }
                return val;
            }
            set
            {
                lock (_lock)
                {
                    base[index] = value;
                }
            }
        }

        new public void Add(T item)
        {
            lock (_lock)
            {
                base.Add(item);
            }
        }

        /// <summary>
        /// The passed sequence is enumerated while the lock is held, so any code a lazy sequence
        /// runs also runs under it.
        /// </summary>
        new public void AddRange(IEnumerable<T> collection)
        {
            lock (_lock)
            {
                base.AddRange(collection);
            }
        }

        /// <summary>
        /// The returned wrapper reads the underlying list directly, so later changes show through
        /// it and its reads do not take this lock.
        /// </summary>
        new public ReadOnlyCollection<T> AsReadOnly()
        {
            ReadOnlyCollection<T> val;
            lock (_lock)
            {
                val = base.AsReadOnly();
            }
            return val;
        }

        /// <summary>
        /// Needs the list sorted by the same ordering; when the item is absent the result is the
        /// bitwise complement of its insertion point, e.g. searching 4 in [1,3,5] gives ~2 = -3.
        /// </summary>
        new public int BinarySearch(T item)
        {
            int val;
            lock (_lock)
            {
                val = base.BinarySearch(item);
            }
            return val;
        }

        new public int BinarySearch(T item, IComparer<T> comparer)
        {
            int val;
            lock (_lock)
            {
                val = base.BinarySearch(item, comparer);
            }
            return val;
        }

        /// <summary>
        /// Searches only positions index through index+count-1; an insertion point it reports as a
        /// complement is still an index into the whole list.
        /// </summary>
        new public int BinarySearch(int index, int count, T item, IComparer<T> comparer)
        {
            int val;
            lock (_lock)
            {
                val = base.BinarySearch(index, count, item, comparer);
            }
            return val;
        }

        new public void Clear()
        {
            lock (_lock)
            {
                base.Clear();
            }
        }

        new public bool Contains(T item)
        {
            bool val;
            lock (_lock)
            {
                val = base.Contains(item);
            }
            return val;
        }

        /// <summary>
        /// The converter runs under the lock for each element; the returned list is new and needs
        /// no locking of its own.
        /// </summary>
        new public List<TOutput> ConvertAll<TOutput>(System.Converter<T, TOutput> converter)
        {
            List<TOutput> val;
            lock (_lock)
            {
                val = base.ConvertAll(converter);
            }
            return val;
        }

        /// <summary>
        /// Throws if the array is too short for Count elements; the copy is consistent because no
        /// other wrapped member can run meanwhile.
        /// </summary>
        new public void CopyTo(T[] array)
        {
            lock (_lock)
            {
                base.CopyTo(array);
            }
        }

        new public void CopyTo(T[] array, int arrayIndex)
        {
            lock (_lock)
            {
                base.CopyTo(array, arrayIndex);
            }
        }

        new public void CopyTo(int index, T[] array, int arrayIndex, int count)
        {
            lock (_lock)
            {
                base.CopyTo(index, array, arrayIndex, count);
            }
        }

        /// <summary>
        /// Predicates passed here and below run under the lock, so other threads using this list
        /// wait until each callback returns.
        /// </summary>
        new public bool Exists(System.Predicate<T> match)
        {
            bool val;
            lock (_lock)
            {
                val = base.Exists(match);
            }
            return val;
        }

        /// <summary>
        /// Returns default(T) when nothing matches, which for value types cannot be told apart from
        /// a matching zero element.
        /// </summary>
        new public T Find(System.Predicate<T> match)
        {
            T val;
            lock (_lock)
            {
                val = base.Find(match);
            }
            return val;
        }

        new public List<T> FindAll(System.Predicate<T> match)
        {
            List<T> val;
            lock (_lock)
            {
                val = base.FindAll(match);
            }
            return val;
        }

        new public int FindIndex(System.Predicate<T> match)
        {
            int val;
            lock (_lock)
            {
                val = base.FindIndex(match);
            }
            return val;
        }

        new public int FindIndex(int startIndex, System.Predicate<T> match)
        {
            int val;
            lock (_lock)
            {
                val = base.FindIndex(startIndex, match);
            }
            return val;
        }

        /// <summary>
        /// Scans forward over count elements starting at startIndex, e.g. startIndex 2 and count 3
        /// checks positions 2, 3 and 4; -1 means no match.
        /// </summary>
        new public int FindIndex(int startIndex, int count, System.Predicate<T> match)
        {
            int val;
            lock (_lock)
            {
                val = base.FindIndex(startIndex, count, match);
            }
            return val;
        }

        new public T FindLast(System.Predicate<T> match)
        {
            T val;
            lock (_lock)
            {
                val = base.FindLast(match);
            }
            return val;
        }

        new public int FindLastIndex(System.Predicate<T> match)
        {
            int val;
            lock (_lock)
            {
                val = base.FindLastIndex(match);
            }
            return val;
        }

        new public int FindLastIndex(int startIndex, System.Predicate<T> match)
        {
            int val;
            lock (_lock)
            {
                val = base.FindLastIndex(startIndex, match);
            }
            return val;
        }

        /// <summary>
        /// Scans backward, so startIndex 5 and count 3 checks positions 5, 4 and 3.
        /// </summary>
        new public int FindLastIndex(int startIndex, int count, System.Predicate<T> match)
        {
            int val;
            lock (_lock)
            {
                val = base.FindLastIndex(startIndex, count, match);
            }
            return val;
        }

        /// <summary>
        /// The action runs under the lock for each element in turn.
        /// </summary>
        new public void ForEach(System.Action<T> action)
        {
            lock (_lock)
            {
                base.ForEach(action);
            }
        }

        /// <summary>
        /// Returns a new list holding the same element references as the range; the range is
        /// validated under the lock.
        /// </summary>
        new public List<T> GetRange(int index, int count)
        {
            List<T> val;
            lock (_lock)
            {
                val = base.GetRange(index, count);
            }
            return val;
        }

        new public int IndexOf(T item)
        {
            int val;
            lock (_lock)
            {
                val = base.IndexOf(item);
            }
            return val;
        }

        new public int IndexOf(T item, int index)
        {
            int val;
            lock (_lock)
            {
                val = base.IndexOf(item, index);
            }
            return val;
        }

        new public int IndexOf(T item, int index, int count)
        {
            int val;
            lock (_lock)
            {
                val = base.IndexOf(item, index, count);
            }
            return val;
        }

        /// <summary>
        /// An index equal to Count appends; larger values throw.
        /// </summary>
        new public void Insert(int index, T item)
        {
            lock (_lock)
            {
                base.Insert(index, item);
            }
        }

        new public void InsertRange(int index, IEnumerable<T> collection)
        {
            lock (_lock)
            {
                base.InsertRange(index, collection);
            }
        }

        new public int LastIndexOf(T item)
        {
            int val;
            lock (_lock)
            {
                val = base.LastIndexOf(item);
            }
            return val;
        }

        new public int LastIndexOf(T item, int index)
        {
            int val;
            lock (_lock)
            {
                val = base.LastIndexOf(item, index);
            }
            return val;
        }

        new public int LastIndexOf(T item, int index, int count)
        {
            int val;
            lock (_lock)
            {
                val = base.LastIndexOf(item, index, count);
            }
            return val;
        }

        /// <summary>
        /// Removes only the first equal element and returns false when none is found.
        /// </summary>
        new public bool Remove(T item)
        {
            bool val;
            lock (_lock)
            {
                val = base.Remove(item);
            }
            return val;
        }

        /// <summary>
        /// Returns the number of elements removed, zero when none match.
        /// </summary>
        new public int RemoveAll(System.Predicate<T> match)
        {
            int val;
            lock (_lock)
            {
                val = base.RemoveAll(match);
            }
            return val;
        }

        new public void RemoveAt(int index)
        {
            lock (_lock)
            {
                base.RemoveAt(index);
            }
        }

        new public void RemoveRange(int index, int count)
        {
            lock (_lock)
            {
                base.RemoveRange(index, count);
            }
        }

        new public void Reverse()
        {
            lock (_lock)
            {
                base.Reverse();
            }
        }

        new public void Reverse(int index, int count)
        {
            lock (_lock)
            {
                base.Reverse(index, count);
            }
        }

        /// <summary>
        /// The base sort is not stable, so elements that compare equal may change order.
        /// </summary>
        new public void Sort()
        {
            lock (_lock)
            {
                base.Sort();
            }
        }

        new public void Sort(System.Comparison<T> comparison)
        {
            lock (_lock)
            {
                base.Sort(comparison);
            }
        }

        new public void Sort(IComparer<T> comparer)
        {
            lock (_lock)
            {
                base.Sort(comparer);
            }
        }

        new public void Sort(int index, int count, IComparer<T> comparer)
        {
            lock (_lock)
            {
                base.Sort(index, count, comparer);
            }
        }

        /// <summary>
        /// Gives a snapshot array that callers can iterate without holding the lock.
        /// </summary>
        new public T[] ToArray()
        {
            T[] val;
            lock (_lock)
            {
                val = base.ToArray();
            }
            return val;
        }

        new public void TrimExcess()
        {
            lock (_lock)
            {
                base.TrimExcess();
            }
        }

        /// <summary>
        /// Returns true on an empty list because no element fails the predicate.
        /// </summary>
        new public bool TrueForAll(System.Predicate<T> match)
        {
            bool val;
            lock (_lock)
            {
                val = base.TrueForAll(match);
            }
            return val;
        }
    }
}
