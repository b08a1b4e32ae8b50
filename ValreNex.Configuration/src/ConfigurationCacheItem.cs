/*
 * Pairs a cached string with its UTC creation time; Age is recomputed from that stamp on every
 * read, so it keeps growing.
 */
using System;

namespace ValreNex.Configuration
{
    public class ConfigurationCacheItem
    {
        private readonly DateTime _creationTime;

        public string Value { get; private set; }

        public TimeSpan Age
        {
          get { return DateTime.UtcNow - _creationTime; }
        }

        public ConfigurationCacheItem(string value)
        {
            _creationTime = DateTime.UtcNow;
            Value = value;
        }
    }
}
