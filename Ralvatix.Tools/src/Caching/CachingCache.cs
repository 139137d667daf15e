/*
 * Keeps keyed objects in one process-wide dictionary with optional expiry and dependency links.
 * Expiry is lazy: nothing runs in the background, and an item is checked and dropped only when Get
 * reaches it. Removing an item, whether explicitly or on expiry, also removes each item whose key
 * appears in its own DependencyKeys, and this repeats for those items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

// This cache is not thread-safe. It is the consumers' responsibility to synchronize access if 
// multiple threads are using it.

namespace Ralvatix.Tools.Caching
{
    public sealed class Cache
    {
        #region Public

        /// <summary>
        /// The static constructor builds this shared instance. The implicit public constructor
        /// still lets callers create other caches, each with its own dictionary.
        /// </summary>
        public static readonly Cache Instance;

        static Cache()
        {
            Instance = new Cache();
        }

        public readonly object SyncRoot = new object();

        /// <summary>
        /// A zero span and DateTime.MinValue are sentinels meaning no expiry. IsExpired skips any
        /// check whose field equals its sentinel.
        /// </summary>
        public static readonly TimeSpan NoSlidingExpiration = TimeSpan.Zero;

        public static readonly DateTime NoAbsoluteExpiration = DateTime.MinValue;

        #region AddItem Overloads

        public object AddItem(string key,
                              object item)
        {
            return (AddItem(key, item, NoAbsoluteExpiration, NoSlidingExpiration, new string[] { }));
        }

        public object AddItem(string key,
                              object item,
                              DateTime absoluteExpiration)
        {
            return (AddItem(key, item, absoluteExpiration, NoSlidingExpiration, new string[] { }));
        }

        public object AddItem(string key,
                              object item,
                              TimeSpan slidingExpiration)
        {
            return (AddItem(key, item, NoAbsoluteExpiration, slidingExpiration, new string[] { }));
        }

        /// <summary>
        /// An existing key keeps its CacheItem but has every field overwritten. Re-adding therefore
        /// restarts StartTime and replaces the old dependency list. AbsoluteExpiration is compared
        /// with DateTime.UtcNow, so it must be given in UTC.
        /// </summary>
        public object AddItem(string key,
                              object item,
                              DateTime absoluteExpiration,
                              TimeSpan slidingExpiration,
                              string[] dependencyKeys)
        {
            Constraints.ParameterNotNullOrEmpty(key, "key");
            Constraints.ParameterNotNull(item, "item");
            Constraints.ParameterNotNull(dependencyKeys, "dependencyKeys");

            CacheItem cacheItem;
            if (!_items.TryGetValue(key, out cacheItem))
            {
                // Key does not exist, so add the new value
                cacheItem = new CacheItem();
                _items.Add(key, cacheItem);
            }

            // Set the properties on the cache item
            cacheItem.Value             = item;
            cacheItem.AbsoluteExpiration = absoluteExpiration;
            cacheItem.SlidingExpiration = slidingExpiration;
            cacheItem.StartTime          = DateTime.UtcNow;
            cacheItem.DependencyKeys     = dependencyKeys;

            return (item);
        }

        #endregion

        public object Get(string key)
        {
            Constraints.ParameterNotNullOrEmpty(key, "key");

            CacheItem cacheItem;
            object retVal = null;
            // Example: an item added at 10:00 UTC with a 5-minute sliding span is read at 10:06.
            // IsExpired is true, so the entry and its dependencies are removed and null is
            // returned. StartTime is not refreshed here, so reads do not extend the span.
            if (_items.TryGetValue(key, out cacheItem))
            {
                // The item has expired, so remove it from the cache
                if (cacheItem.IsExpired)
                    InternalRemove(key);
                else
                    retVal = cacheItem.Value;
            }
            return (retVal);
        }

        public object Remove(string key)
        {
            Constraints.ParameterNotNullOrEmpty(key, "key");

            return InternalRemove(key);
        }

        /// <summary>
        /// Clears every entry at once, without the dependency cascade.
        /// </summary>
        public void Reset()
        {
            _items.Clear();
        }


        public object this[string key]
        {
            get
            {
                return Get(key);
            }
            set
            {
                AddItem(key, value);
            }
        }


        /// <summary>
        /// Includes expired entries until a Get reaches and removes them.
        /// </summary>
        public int Count
        {
            get
            {
                return (_items.Count);
            }
        }

        #endregion

        #region Private/Internal

        private readonly Dictionary<string, CacheItem> _items = new Dictionary<string, CacheItem>();

        private IEnumerable<string> GetDependentCacheItems(CacheItem from)
        {
            // Yields keys that appear in from.DependencyKeys and are also present now; listed keys
            // that are no longer cached are ignored.
            return _items.Where(cacheItem => from.DependencyKeys.Contains(cacheItem.Key)).Select(cacheItem => cacheItem.Key);
        }

        private object InternalRemove(string key)
        {
            CacheItem item;
            // The key is removed before recursing, so cyclic links still end. If A lists B and B
            // lists A, removing A removes B, and B's pass no longer finds A.
            if (_items.TryGetValue(key, out item))
            {
                // Remove the item
                _items.Remove(key);

                // Remove any dependent items as well (the keys are taken first: removing changes _items)
                foreach (var dependentRemoveKey in GetDependentCacheItems(item).ToArray())
                    InternalRemove(dependentRemoveKey);

                return item.Value;
            }
            return null;
        }

        #endregion

    }

    #region CacheItem

    internal sealed class CacheItem
    {
        public DateTime StartTime = DateTime.UtcNow;
        public DateTime AbsoluteExpiration = DateTime.MinValue;
        public TimeSpan SlidingExpiration = TimeSpan.Zero;
        public string[] DependencyKeys = new string[0];

        public object Value;

        public bool IsExpired
        {
            get
            {
                var currentTime = DateTime.UtcNow;
                // && binds tighter than ||, so this reads: a sliding span is set and the time
                // since StartTime exceeds it, or an absolute time is set and has already passed.
                return (SlidingExpiration != Cache.NoSlidingExpiration &&
                       ((currentTime - StartTime) > SlidingExpiration) ||
                       (AbsoluteExpiration != Cache.NoAbsoluteExpiration && AbsoluteExpiration < currentTime));
            }
        }
    }

    #endregion
}
