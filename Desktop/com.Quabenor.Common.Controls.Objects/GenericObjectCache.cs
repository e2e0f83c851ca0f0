using System;
using System.Collections.Generic;

namespace com.Quabenor.Common.Controls.Objects
{
    /// <summary>
    /// A cache that stores objects using weak references to allow garbage collection.
    /// When an object is requested that has been collected, a new instance is created and cached in its place.
    /// </summary>
    public class GenericObjectCache<Key, Value> where Value : new()
    {
        /// <summary>
        ///A map that provides fast lookups on the objects given to the cache via weak references so that we don't keep strong references to something that we don't actually need any longer.
        ///</summary>
        private readonly Dictionary<Key, WeakReference> cache;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericObjectCache&lt;Key, Value&gt;"/> class.
        /// </summary>
        public GenericObjectCache()
        {
            cache = new Dictionary<Key, WeakReference>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericObjectCache&lt;Key, Value&gt;"/> class with the specified capacity.
        /// </summary>
        /// <param name="capacity"></param>
        public GenericObjectCache(int capacity)
        {
            cache = new Dictionary<Key, WeakReference>(capacity);
        }

        /// <summary>
        /// Allows the cache to work like a classic indexer object that has both getters and setters, storing values using a weak 
        /// reference.  The setting works like a normal setter, while the getter returns the cached value if it is still alive, 
        /// and otherwise creates a new Value and stores it as a weak reference.
        /// </summary>
        /// <value></value>
        public Value this[Key key]
        {
            get
            {
                WeakReference reference;
                var target = cache.TryGetValue(key, out reference) ? reference.Target : null;
                if (target == null)
                {
                    var newValue = default(Value) == null ? new Value() : default(Value);
                    this[key] = newValue;
                    return newValue;
                }

                return (Value) target;
            }
            set
            {
                var buf = new WeakReference(value, false);
                cache[key] = buf;
            }
        }

        /// <summary>
        /// Determines whether [is obj alive] [the specified key].
        /// </summary>
        /// <param name="key"> The key.</param>
        /// <returns>
        /// 	<c>true</c> if [is obj alive] [the specified key]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsObjAlive(ref Key key)
        {
            return cache.ContainsKey(key) && cache[key].IsAlive;
        }

        /// <summary>
        /// Gets the number of total alive objects in the cache.  Used for testing.
        /// </summary>
        /// <returns></returns>
        public int NumberOfAliveObjectsInCache()
        {
            int count = 0;
            foreach (var item in cache)
            {
                if (item.Value.IsAlive)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Checks if the key exisits in the cache.
        /// </summary>
        /// <param name="keyToCheck"></param>
        /// <returns></returns>
        public bool DoesKeyExist(Key keyToCheck)
        {
            return cache.ContainsKey(keyToCheck);
        }

        /// <summary>
        /// Checks to see if the a weak reference has been passed in.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool DoesObjectExist(WeakReference obj)
        {
            return cache.ContainsValue(obj);
        }
    }
}
