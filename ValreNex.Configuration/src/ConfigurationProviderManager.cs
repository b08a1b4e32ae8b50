/*
 * Holds the configured providers and answers setting lookups by asking them in turn. The provider
 * instances are created lazily, once, the first time any member that needs them runs. Each entry
 * of the information list is instantiated from its assembly, given this manager's logger, and
 * traced. A failing entry is logged and skipped. GetValue walks the providers in list order, so
 * earlier entries take precedence over later ones.
 */
namespace ValreNex.Configuration
{
    using System;
    using System.Collections.Generic;

    class ConfigurationProviderManager
    {
        /// <summary>
        /// Object to guard creation and use of the connection provider list;
        /// necessary to avoid deadlock or inconsistent provider collection.
        /// </summary>
        private readonly object m_ProviderSetGuard = new object();
        /// <summary>
        /// Stays null until the first successful build, and stays null after a failed build, so the
        /// next access tries again.
        /// </summary>
        private List<IConfigurationProvider> m_ConfigurationProviderSet = null;
        /// <summary>
        /// Information required to create connection string provider instances.
        /// Not public because we create the provider instances on demand.
        /// </summary>
        private readonly ProviderInfo[] m_ProviderInfoList;
        /// <summary>
        /// Given to providers only while the set is built; assigning Logger afterwards does not
        /// reach providers that were already created.
        /// </summary>
        private IConfigurationLogger m_Logger;

        public ConfigurationProviderManager(ProviderInfo[] providers)
            : this(providers, null) { }

        public ConfigurationProviderManager(ProviderInfo[] providers, IConfigurationLogger logger)
        {
            if (providers == null)
            {
                throw new ArgumentNullException("providers");
            }

            m_ProviderInfoList = providers;
            m_Logger = logger;
        }

        public IConfigurationProvider[] Providers
        {
            get
            {
                // A copy of the list, so callers cannot add or remove providers.
                return this.ConfigurationProviderSet.ToArray();
            }
        }

        public string[] ProviderTypeNames
        {
            get
            {
                // Reading this property also triggers provider creation when it has not happened
                // yet.
                string[] names = new string[this.ConfigurationProviderSet.Count];

                for (int index = 0; index < names.Length; index++)
                {
                    names[index] = this.ConfigurationProviderSet[index].GetType().FullName;
                }

                return names;
            }
        }

        public IConfigurationLogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }

        /// <summary>
        /// Gets the collection of configuration providers.
        /// </summary>
        private List<IConfigurationProvider> ConfigurationProviderSet
        {
            get
            {
                // Checked once without the lock so that reads after the build never wait, and once
                // again inside it so that two threads racing here build the set only once.
                if (this.m_ConfigurationProviderSet == null)
                {
                    lock (m_ProviderSetGuard)
                    {
                        if (this.m_ConfigurationProviderSet == null)
                        {
                            // The set is filled in a local list and published only when it is
                            // complete, so other threads never see a partial set.
                            List<IConfigurationProvider> list = new List<IConfigurationProvider>();

                            foreach (ProviderInfo info in m_ProviderInfoList)
                            {
                                try
                                {
                                    IConfigurationProvider provider = (IConfigurationProvider)info.CreateInstance(this.Logger);
                                    SetConfigurationLogger(provider);
                                    list.Add(provider);
                                    info.WriteLoadTrace(this.Logger);
                                }
                                catch (Exception ex)
                                {
                                    // A provider that fails to load is logged and left out; the
                                    // remaining entries are still tried.
                                    info.WriteExceptionTrace(this.Logger, ex);
                                }
                            }

                            if (list.Count == 0)
                            {
                                // With zero usable providers every lookup would fail, so the build
                                // fails instead and the field stays null.
                                throw new ConfigurationProviderException("Could not locate any configuration providers.");
                            }

                            m_ConfigurationProviderSet = list;
                        }
                    }
                }

                return m_ConfigurationProviderSet;
            }
        }

        public string GetValue(string sectionName, string key, bool throwIfKeyMissing)
        {
            string value = null;
            bool found = false;

            foreach (IConfigurationProvider provider in ConfigurationProviderSet)
            {
                try
                {
                    // value is passed by reference to each provider in turn until one reports the
                    // key as found.
                    found = provider.GetValue(sectionName, key, ref value);

                    if (found)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    if (this.Logger != null)
                    {
                        this.Logger.Write(this.GetType().Name, ex,
                            "Error reading configuration: provider={0}; section={1}; key={2}; error={3}",
                            provider.GetType().FullName, sectionName, key, ex.Message);
                    }
                }
            }

            // Without the throw flag, a key no provider found returns whatever value then holds,
            // null if no provider assigned it.
            if (throwIfKeyMissing && !found)
            {
                throw new ConfigurationKeyNotFoundException(key, sectionName);
            }

            return value;
        }

        private void SetConfigurationLogger(IConfigurationProvider provider)
        {
            // Only providers implementing IConfigurationDiagnostic receive the logger; others are
            // added without one.
            if (provider is IConfigurationDiagnostic)
            {
                ((IConfigurationDiagnostic)provider).Logger = this.Logger;
            }
        }
   }
}
