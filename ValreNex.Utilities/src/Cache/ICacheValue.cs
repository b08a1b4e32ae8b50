/*
 * Contract for a cached payload with a UTC expiry and expiry check.
 */
using System;

namespace ValreNex.Utilities.Cache
{
    public interface ICacheValue
    {
        DateTime ExpirationUTC { get; }
        object Value { get; }
        bool Expired { get; }
    }
}
