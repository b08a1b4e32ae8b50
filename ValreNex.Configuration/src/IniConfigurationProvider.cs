/*
 * Keeps INI-style settings in memory as a map from section name to a map of key to value. The base
 * reader calls ReadSettingLine for each setting line while tracking the current section, and
 * GetValue then answers lookups from the stored maps.
 */
using System.Collections.Generic;

namespace ValreNex.Configuration
{
    public class IniConfigurationProvider : IniFileReader
    {
        private readonly Dictionary<string, Dictionary<string, string>> m_SettingsStore;

        protected string m_ProviderName;

        public IniConfigurationProvider(string filename)
            : base(filename)
        {
            m_SettingsStore = new Dictionary<string, Dictionary<string, string>>();
            m_ProviderName = "IniConfigurationProvider";
        }

        protected override string ProviderName
        {
            get { return m_ProviderName; }
        }

        #region IConfigurationProvider Members

        public string GetValue(string sectionName, string key)
        {
            string value = null;
            // If the key is missing, value stays null, so this overload returns null.
            GetValue(sectionName, key, ref value);

            return value;
        }

        public bool GetValue(string sectionName, string key, ref string value)
        {
            // When the key is not found, value is left as the caller passed it, so a default set
            // beforehand survives.
            bool result = false;

            // Lookups never create sections; only reading setting lines does. A null section
            // name means the settings that stand before any section header.
            Dictionary<string, string> section = GetSection(sectionName ?? NoSection, false);
            if (section != null)
            {
                if (section.ContainsKey(key))
                {
                    result = true;
                    value = section[key];
                }
            }

            return result;
        }

        #endregion

        protected override void ReadSettingLine(string line)
        {
            // Lines for which ParseAssignmentLine returns null are skipped; otherwise element 0 is
            // the key and element 1 the value.
            string[] result = ParseAssignmentLine(line);
            if (result != null)
            {
                Dictionary<string, string> configurationSection = GetSection(CurrentSection, createIfNotFound: true);
                // A key repeated within one section keeps the value from the later line.
                configurationSection[result[0]] = result[1];
            }
        }


        /// <summary>
        /// Returns the requested configuration section.
        /// </summary>
        /// <param name="sectionName">Name of the section to return.</param>
        /// <param name="createIfNotFound">createIfNotFound</param>
        private Dictionary<string, string> GetSection(string sectionName, bool createIfNotFound)
        {
            Dictionary<string, string> section = null;
            // Section names are matched with the dictionary's default string comparison, which is
            // case-sensitive.
            if (m_SettingsStore.ContainsKey(sectionName))
            {
                section = m_SettingsStore[sectionName];
            }
            else if (createIfNotFound)
            {
                section = new Dictionary<string, string>();
                m_SettingsStore[sectionName] = section;
            }

            return section;
        }
    }
}
