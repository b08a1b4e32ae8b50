using System;
using System.Collections.Generic;
using System.Linq;

namespace ValreNex.Utilities.Cache
{
    /// <summary>
    /// Process-wide store, and every read or change of Store happens under lock(Store). Group names
    /// compare case-insensitively; keys inside a group compare case-sensitively.
    /// </summary>
    public static class CacheProvider
    {
        static readonly IDictionary<string, Dictionary<string, ICacheValue>> Store = new Dictionary<string, Dictionary<string, ICacheValue>>(StringComparer.OrdinalIgnoreCase);

        //Added variables for Cache performance tracking.
        static int accessCount = 0;
        static int hitCount = 0;
        static int missCount = 0;
        /// <summary>
        /// Number of Fetch calls between expiry sweeps. The 200,000th call runs CleanCache, which
        /// resets the counters.
        /// </summary>
        private static int maxAccessBeforeClearTest = 200000;


        /// <summary>
        /// Clears all objects from the cache.
        /// </summary>
        public static void Clear()
        {
            lock (Store)
            {
                Store.Clear();

                //Added variables for Cache performance tracking.
                accessCount = 0;
                hitCount = 0;
                missCount = 0;
            }
        }

        /// <summary>
        /// Clears the objects in the specified cache group from the cache.
        /// </summary>
        /// <param name="cacheGroup"></param>
        public static void ClearCacheGroup(string cacheGroup)
        {
            lock (Store)
            {
                if (Store.ContainsKey(cacheGroup))
                {
                    Store.Remove(cacheGroup);
                }
            }
        }

        /// <summary>
        /// Clears the objects in the specified cache groups from the cache.
        /// </summary>
        /// <param name="cacheGroups"></param>
        public static void ClearCacheGroups(params string[] cacheGroups)
        {
            lock (Store)
            {
                foreach (var cacheGroup in cacheGroups)
                {
                    if (Store.ContainsKey(cacheGroup))
                    {
                        Store.Remove(cacheGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Cache a value that can only be accessed by the client that calls this method.  The client may 
        /// cache these values, but only if they specify a Universally Unique IDentifier.  Methods CachePrivate() and
        /// FetchPrivate() must be called with the same value to successfully use the cached value in the 
        /// Utilities cache.
        /// </summary>
        /// <param name="cacheGroup"></param>
        /// <param name="key"></param>
        /// <param name="privateUID"></param>
        /// <param name="value"></param>
        public static void CachePrivate(string cacheGroup, string key, string privateUID, ICacheValue value)
        {
            CacheProvider.Cache(cacheGroup, GetPrivateCacheKey(key, privateUID), value);
        }

        /// <summary>
        /// Fetches a value stored with CachePrivate().
        /// </summary>
        /// <param name="cacheGroup"></param>
        /// <param name="key"></param>
        /// <param name="privateUID"></param>
        /// <returns></returns>
        public static object FetchPrivate(string cacheGroup, string key, string privateUID)
        {
            return CacheProvider.Fetch(cacheGroup, GetPrivateCacheKey(key, privateUID));
        }

        /// <summary>
        /// Clears a value held in the private cache group.  Wraps ClearValue().  Makes sure that the same cache group is specified
        /// when the value is access so that no conflicts occur.
        /// </summary>
        /// <param name="cacheGroup"></param>
        /// <param name="key"></param>
        /// <param name="privateUID"></param>
        public static void ClearValuePrivate(string cacheGroup, string key, string privateUID)
        {
            CacheProvider.ClearValue(cacheGroup, GetPrivateCacheKey(key, privateUID));
        }

        /// <summary>
        /// Gets the actual key to be used for a Private cache item.  Includes the "PV_" prefix and the UUID.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="privateUID"></param>
        /// <returns></returns>
        public static string GetPrivateCacheKey(string key, string privateUID)
        {
            // For example, key "Sites" and UID "42" give "PV_Sites_42".
            return String.Format("PV_{0}_{1}", key, privateUID);
        }

        /// <summary>
        /// Cache a value.
        /// </summary>
        /// <param name="cacheGroup"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void Cache(string cacheGroup, string key, ICacheValue value)
        {
            // A null or empty key is ignored: nothing is stored or removed.
            if (String.IsNullOrEmpty(key))
            {
                return;
            }

            if (String.IsNullOrEmpty(cacheGroup))
            {
                // Same default as Fetch, so both sides of an unnamed group meet in "General".
                cacheGroup = "General";
            }

            lock (Store)
            {
                Dictionary<string, ICacheValue> group = null;

                if (Store.ContainsKey(cacheGroup))
                {
                    group = Store[cacheGroup];
                }
                else
                {
                    // The group is created even for a removal, so ClearValue on an unknown group
                    // leaves an empty group until the next sweep.
                    group = new Dictionary<string, ICacheValue>();
                    Store.Add(cacheGroup, group);
                }

                // A null or already expired value removes any existing entry instead of being
                // stored; ClearValue relies on this.
                if (!(value == null || value.Expired))
                {
                    if (group.ContainsKey(key))
                    {
                        group[key] = value;
                    }
                    else
                    {
                        group.Add(key, value);
                    }
                }
                else
                {
                    if (group.ContainsKey(key))
                    {
                        group.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Fetch a value.
        /// </summary>
        /// <param name="cacheGroup"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object Fetch(string cacheGroup, string key)
        {
            //Added logic for test and accessCount
            accessCount++;
            // The sweep runs before the lookup, on the calling thread.
            CleanCache();

            if (String.IsNullOrEmpty(cacheGroup))
            {
                cacheGroup = "General";
            }

            lock (Store)
            {
                if (!(cacheGroup == null || Store.ContainsKey(cacheGroup)))
                {
                    //Added logic for test and missCount
                    missCount++;
                    return null;
                }

                var group = Store[cacheGroup];

                // Unlike Cache, this does not filter out a null key, and Dictionary.ContainsKey
                // throws ArgumentNullException for it.
                if (!group.ContainsKey(key))
                {
                    //Added logic for test and missCount
                    missCount++;
                    return null;
                }

                var value = group[key];

                // Expired entries are also removed here when fetched, in addition to the periodic
                // sweep.
                if (value.Expired)
                {
                    group.Remove(key);
                    //Added logic for test and missCount
                    missCount++;
                    return null;
                }

                ++hitCount;
                // Returns the wrapped Value, so a cached null cannot be told apart from a miss.
                return value.Value;
            }
        }

        /// <summary>
        /// Clears a value
        /// </summary>
        /// <param name="cacheGroup"></param>
        /// <param name="key"></param>
        public static void ClearValue(string cacheGroup, string key)
        {
            Cache(cacheGroup, key, null);
        }

        private static void CleanCache()
        {
            // Tested outside the lock; the sweep itself runs under it.
            if (accessCount >= maxAccessBeforeClearTest)
            {
                lock (Store)
                {
                    List<string> groupsToRemove = new List<string>();

                    foreach (var groupKey in Store.Keys)
                    {
                        Dictionary<string, ICacheValue> group = Store[groupKey];

                        // Keys are gathered first because removing from a Dictionary while
                        // enumerating it throws.
                        List<string> keysToRemove = new List<string>();

                        foreach (var key in group.Keys)
                        {
                            if (group[key].Expired)
                            {
                                keysToRemove.Add(key);
                            }
                        }

                        foreach (var key in keysToRemove)
                        {
                            group.Remove(key);
                        }

                        // Groups left empty are dropped too, including those created only by
                        // removals.
                        if (group.Count == 0)
                        {
                            groupsToRemove.Add(groupKey);
                        }
                    }

                    foreach (var groupKey in groupsToRemove)
                    {
                        Store.Remove(groupKey);
                    }

                    accessCount = 0;
                    hitCount = 0;
                    missCount = 0;
                }
            }

        }
    }
}
