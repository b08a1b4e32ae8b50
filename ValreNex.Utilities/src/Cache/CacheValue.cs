/*
 * Holds a cached object with an absolute UTC expiry fixed once at construction, so later reads can
 * test whether it has gone stale.
 */
using System;

namespace ValreNex.Utilities.Cache
{
    public class CacheValue : ICacheValue
    {
        public CacheValue(object value) : this(value, new TimeSpan(24, 0, 0)) { }

        public CacheValue(object value, TimeSpan timeToLive)
        {
            Value = value;
            ExpirationUTC = DateTime.UtcNow.Add(timeToLive);
        }

        #region Public
        public DateTime ExpirationUTC { get; private set; }
        public object Value { get; private set; }

        public bool Expired
        {
            get
            {
                // The comparison is strict, so at the exact expiry instant the value still counts
                // as live.
                return (ExpirationUTC < DateTime.UtcNow);
            }
        }
        #endregion
    }
}
