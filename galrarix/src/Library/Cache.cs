using System;
using System.Collections.Generic;

namespace galrarix.Library
{
    /// <summary>
    /// A small in-memory cache of results that expire after a number of seconds. An entry is
    /// stored under a name and answers only a lookup with the same cache key (for example a user
    /// plus a hash of the password that was checked).
    /// </summary>
    public static class Cache
    {
        public class TimedCacheResult
        {
            public bool _found;
            public object _objectFound;
        }

        private class TimedCacheEntry
        {
            public string cacheKey;
            public object value;
            public DateTime expiresAt;
        }

        private static readonly Dictionary<string, TimedCacheEntry> _timedCache = new Dictionary<string, TimedCacheEntry>();

        public static TimedCacheResult TimedCacheGetDetail(string keyName, string cacheKey)
        {
            TimedCacheResult result = new TimedCacheResult();
            lock (_timedCache)
            {
                TimedCacheEntry entry;
                if (_timedCache.TryGetValue(keyName, out entry))
                {
                    if (entry.expiresAt < DateTime.UtcNow)
                    {
                        _timedCache.Remove(keyName);
                    }
                    else if (entry.cacheKey == cacheKey)
                    {
                        result._found = true;
                        result._objectFound = entry.value;
                    }
                }
            }
            return result;
        }

        public static void TimedCacheSet(string keyName, string cacheKey, object value, double expirySeconds)
        {
            lock (_timedCache)
            {
                _timedCache[keyName] = new TimedCacheEntry { cacheKey = cacheKey, value = value, expiresAt = DateTime.UtcNow.AddSeconds(expirySeconds) };
            }
        }
    }
}
