using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom;
using System.Dynamic;

namespace BeldeVia
{
    /// <summary>
    /// Caching class that should be used for all modules.
    /// </summary>
    /// <typeparam name="KEY"></typeparam>
    /// <typeparam name="VALUE"></typeparam>
    public class Cache<KEY, VALUE> where KEY : class
    {
        #region Attributes
        /// <summary>
        /// Called with the key whenever an entry is missing, expired or the cache is disabled; its
        /// result is stored as is, so a default VALUE is cached like any other.
        /// </summary>
        private Func<KEY, VALUE> updateFunct;
        private readonly object cacheMutex = new object();
        /// <summary>
        /// Each value is stored with the local time it was computed, which drives both expiry and
        /// eviction.
        /// </summary>
        private Dictionary<KEY, Tuple<VALUE, DateTime>> cachedItems = new Dictionary<KEY, Tuple<VALUE, DateTime>>();
        public bool Enabled { get; internal set; }
        /// <summary>
        /// Timeout before the cached element is invalidated
        /// </summary>
        public TimeSpan? Timeout { get; private set; }
        #endregion
        #region Constructors
        public Cache(Func<KEY, VALUE> fct, bool enable, TimeSpan? timeout = null, int maxEntries=100)
        {
            this.updateFunct=fct;
            this.Enabled=enable;
            Timeout = timeout;
            MaxEntries=maxEntries;
        }
        #endregion
        #region Methods

        public int MaxEntries { get; }

        /// <summary>
        /// Must run under cacheMutex; GetValue already holds it, and the lock here is re-entrant on
        /// the same thread.
        /// </summary>
        private void Update(KEY key)
        {
            if (key == null)
            {
                throw new ArgumentException("key cannot be nul");
            }
            lock (cacheMutex)
            {
                //do we have to update the value
                if (cachedItems.ContainsKey(key) && Enabled && (Timeout == null || DateTime.Now - cachedItems[key].Item2 < Timeout))
                {
                    return;
                }
                // Eviction happens before the insert, so the count never exceeds MaxEntries;
                // refreshing an existing key at the limit still evicts one entry.
                if(cachedItems.Count>=MaxEntries)
                {
                    removeOldestEntry();
                }
                // If updateFunct throws, nothing is stored and the exception reaches the caller.
                cachedItems[key] = new Tuple<VALUE, DateTime>(updateFunct(key), DateTime.Now);
            }
        }

        /// <summary>
        /// Evicts the entry with the earliest computation time; ties keep the first one met in
        /// enumeration order.
        /// </summary>
        private void removeOldestEntry()
        {
            if(cachedItems.Count>0)
            {
                lock (cacheMutex)
                {
                    var oldest = cachedItems.First();
                    foreach (var x in cachedItems)
                    {
                        if (x.Value.Item2 < oldest.Value.Item2)
                            oldest = x;
                    }
                    cachedItems.Remove(oldest.Key);
                }
            }
        }

        /// <summary>
        /// Invalidates the cache.
        /// </summary>
        /// <param name="key">If the key is not null then only this key will be cleared</param>
        public void Invalidate(KEY key = null)
        {
            // A disabled cache stores nothing through GetValue, so there is nothing to clear.
            if (!Enabled)
                return;
            lock (cacheMutex)
            {
                if (key == null)
                {
                    cachedItems.Clear();
                }
                else
                {
                    if (cachedItems.ContainsKey(key))
                        cachedItems.Remove(key);
                }
            }
        }
        /// <summary>
        /// Retrieve a cached element based on provided key.
        /// It will be updated automatically based on the object's configuration and the KEY reference 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public VALUE GetValue(KEY key)
        {
            VALUE value;
            if (key == null)
            {
                throw new ArgumentException("key cannot be null");
            }
            if (Enabled)
            {
                // The lookup runs inside the lock so no other thread can evict or invalidate the
                // key between Update and the read.
                lock (cacheMutex)
                {
                    Update(key);
                    value = cachedItems[key].Item1;
                }
            }
            else
            {
                // A disabled cache calls the update function on every request and keeps no entry.
                return updateFunct(key);
            }
            return value;
        }
        #endregion
    }
}
