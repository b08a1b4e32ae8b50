/*
 * Answers connection-string and timeout queries by delegating to one connection provider, chosen
 * lazily from an ordered list of provider descriptions. Both public queries call
 * LoadConnectionStringProvider first; the chosen provider is then cached, so the search happens
 * once per manager. Lookup errors are written to the optional logger, when one is set, and then
 * rethrown unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValreNex.Configuration
{
    /// <summary>
    /// This class represents the entry point for obtaining
    /// and changing connection string and timeout values.
    /// </summary>
    internal class ConnectionProviderManager
    {
        /// <summary>
        /// Stays null until the first query loads a provider; after that it is reused for every
        /// later call.
        /// </summary>
        private IConnectionProvider m_ConnectionProvider;
        private readonly ProviderInfo[] m_ProviderInfoList;
        private IConfigurationLogger m_Logger;


        public ConnectionProviderManager(ProviderInfo[] providers)
            : this(providers, null)
        {
        }

        public ConnectionProviderManager(ProviderInfo[] providers, IConfigurationLogger logger)
        {
            // A null list is rejected here, but an empty list is accepted and only fails on the
            // first query, with ConfigurationProviderException.
            if (providers == null)
            {
                throw new ArgumentNullException("providers");
            }

            m_ProviderInfoList = providers;
            m_Logger = logger;
        }

        public string ProviderTypeName
        {
            get
            {
                // Before any query has run this reports a placeholder text instead of a type name.
                string name = m_ConnectionProvider != null ? m_ConnectionProvider.GetType().FullName : "not initialized";
                return name;
            }
        }

        public IConfigurationLogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Log and throw - ok")]
        public string GetConnectionString(string databaseName)
        {
            // Runs outside the try, so a failed load is not logged here; past this point the field
            // is non-null, which the catch block relies on.
            LoadConnectionStringProvider();
            try
            {
                string connectionString = m_ConnectionProvider.GetConnectionString(databaseName);
                return connectionString;
            }
            catch (Exception exception)
            {
                if (Logger != null)
                {
                    Logger.Write(GetType().Name, exception,
                        "Error reading connection string: provider={0}; dbname={1}; error={2}",
                        m_ConnectionProvider.GetType().FullName, databaseName, exception.Message);
                }

                // A bare throw keeps the provider's original stack trace for the caller.
                throw;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Log and throw - ok")]
        public int GetTimeoutSeconds(string databaseName)
        {
            LoadConnectionStringProvider();
            try
            {
                int timeout = m_ConnectionProvider.GetTimeoutSeconds(databaseName);
                return timeout;
            }
            catch (Exception exception)
            {
                if (Logger != null)
                {
                    Logger.Write(GetType().Name, exception,
                        "Error reading timeout: provider={0}; dbname={1}; error={2}",
                        m_ConnectionProvider.GetType().FullName, databaseName, exception.Message);
                }

                throw;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "We need to do a 'best efforts' enumeration of all connection providers")]
        private void LoadConnectionStringProvider()
        {
            if (m_ConnectionProvider == null)
            {
                // Entries are tried in array order; an exception while creating or setting one up
                // is traced and the next entry is tried, and the loop stops at the first entry
                // that gets through without throwing.
                foreach (ProviderInfo provider in m_ProviderInfoList)
                {
                    try
                    {
                        m_ConnectionProvider = (IConnectionProvider) provider.CreateInstance(Logger);
                        SetConfigurationLogger(m_ConnectionProvider);
                        provider.WriteLoadTrace(Logger);
                    }
                    catch (Exception exception)
                    {
                        provider.WriteExceptionTrace(Logger, exception);
                        continue;
                    }

                    break;
                }

                // Reached when the list is empty or every entry failed.
                if (m_ConnectionProvider == null)
                {
                    throw new ConfigurationProviderException("Could not locate a connection string provider.");
                }
            }
        }

        private void SetConfigurationLogger(IConnectionProvider provider)
        {
            // Only providers that implement IConfigurationDiagnostic receive the logger this way;
            // others just get what CreateInstance was given.
            if (provider is IConfigurationDiagnostic)
            {
                ((IConfigurationDiagnostic) provider).Logger = Logger;
            }
        }
    }
}
