/*
 * Caches string values by section and key in a two-level dictionary, reached through a lazily
 * created shared instance. Set and TryGet both lock the outer dictionary, so reads and writes from
 * different threads do not interleave. Entries expire once older than ItemLifetime, but expired
 * entries stay stored until Set overwrites them.
 */
using System;
using System.Collections.Generic;

namespace ValreNex.Configuration
{
  public class ConfigurationCache
  {
      private const int DEFAULT_CACHE_LIFETIME_MINUTES = 1;

      private static readonly object SingletonLock = new object();
      /// <summary>
      /// Volatile so that a thread passing the unlocked null check sees a fully constructed
      /// instance.
      /// </summary>
      private static volatile ConfigurationCache _instance;

      private readonly Dictionary<string, Dictionary<string, ConfigurationCacheItem>> _cache = new Dictionary
      <string, Dictionary<string, ConfigurationCacheItem>>();

      /// <summary>
      /// Gets an instance of this singleton.
      /// </summary>
      public static ConfigurationCache Instance
      {
        get
        {
          if (_instance == null)
          {
            lock (SingletonLock)
            {
              // Rechecked inside the lock so two threads that both saw null do not each create an
              // instance.
              if (_instance == null)
              {
                _instance = new ConfigurationCache();
              }
            }
          }

          return _instance;
        }
      }

      public TimeSpan ItemLifetime { get; set; }

      public ConfigurationCache()
      {
        ItemLifetime = TimeSpan.FromMinutes(DEFAULT_CACHE_LIFETIME_MINUTES);
      }

      public void Set(string section, string key, string value)
      {
        // Null, empty or whitespace keys are dropped without error.
        if (string.IsNullOrWhiteSpace(key))
        {
          return;
        }

        lock (_cache)
        {
          // Null and whitespace sections all become the empty string, so they share one bucket.
          var sectionName = CleanSectionName(section);
          var item = new ConfigurationCacheItem(value);

          Dictionary<string, ConfigurationCacheItem> dict;

          if (!_cache.TryGetValue(sectionName, out dict))
          {
            dict = new Dictionary<string, ConfigurationCacheItem>();
            _cache.Add(sectionName, dict);
          }

          dict[key] = item;
        }
      }

      /// <summary>
      /// The ref value is assigned only on a hit; on a miss or expiry the caller's variable keeps
      /// its previous content.
      /// </summary>
      public bool TryGet(string section, string key, ref string value)
      {
        var result = false;
        if (string.IsNullOrEmpty(key))
        {
          return false;
        }

        var sectionName = CleanSectionName(section);

        lock (_cache)
        {
          Dictionary<string, ConfigurationCacheItem> dict;

          if (_cache.TryGetValue(sectionName, out dict))
          {
            ConfigurationCacheItem item;

            if (dict.TryGetValue(key, out item))
            {
              // Age equal to the lifetime still counts as a hit; with the one-minute default, an
              // item 59 seconds old is returned and one 61 seconds old is not.
              if (item.Age <= ItemLifetime)
              {
                result = true;
                value = item.Value;
              }
            }
          }
        }
        return result;
      }

      private static string CleanSectionName(string input)
      {
        return string.IsNullOrWhiteSpace(input) ? string.Empty : input;
      }
      
  }
}
