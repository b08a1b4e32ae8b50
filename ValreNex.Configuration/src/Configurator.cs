using System;

namespace ValreNex.Configuration
{
    /// <summary>
    /// This type provides access to the current application configuration settings
    /// as specified in the application's configuration file.
    /// </summary>
    public class Configurator
    {
        /// <summary>
        /// File name used by the parameterless constructor.
        /// </summary>
        public const string DefaultConfigurationProviderFile = "Configuration.dat";
        /// <summary>
        /// Seconds. Used when the provider file sets no configuration timeout.
        /// </summary>
        private const int c_DefaultConfigurationTimeout = 30;

        private readonly ConnectionProviderManager m_ConnectionManager;
        private readonly ConfigurationProviderManager m_ConfigurationManager;
        private readonly ConfigurationLogger m_ConfigurationLogger;
        private readonly int m_ConfigurationTimeout;

        /// <summary>
        /// Initializes a new instance of the <see cref="Configurator"/> class.
        /// </summary>
        public Configurator()
            : this(DefaultConfigurationProviderFile)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configurator"/> class.
        /// </summary>
        /// <param name="configurationProviderFile">The configuration provider file name.</param>
        public Configurator(string configurationProviderFile)
        {
            //
            // Get the information how to initialize all the providers
            //
            ConfigurationReader reader = new ConfigurationReader(configurationProviderFile);
            // The file is read in the constructor, so every new Configurator re-reads it and any
            // read error surfaces here. Reuse one instance when lookups are frequent.
            reader.Read();

            //
            // Initalize all loggers
            //
            m_ConfigurationLogger = new ConfigurationLogger(reader.TraceActive, reader.LogSetting);

            //
            // Set up the connection and configuration manager.
            //
            m_ConnectionManager = new ConnectionProviderManager(reader.ConnectionProviders, m_ConfigurationLogger);
            // Both managers share one logger, so connection and configuration diagnostics follow
            // the same trace and log settings. The connection manager loads its provider on the
            // first lookup, so a bad connection provider entry fails then, not in this
            // constructor.
            m_ConfigurationManager = new ConfigurationProviderManager(reader.ConfigurationProviders,
                                                                      m_ConfigurationLogger);

            //
            // Set the configuration timeout
            //
            m_ConfigurationTimeout = !reader.ConfigurationTimeout.HasValue
                                         ? c_DefaultConfigurationTimeout
                                         : reader.ConfigurationTimeout.Value;
        }

        /// <summary>
        /// Gets the timeout value for the current configuration database.
        /// </summary>
        public int ConfigurationTimeout
        {
            // This is 30 unless the provider file sets a value. Any value present is used as is,
            // including 0.
            get { return m_ConfigurationTimeout; }
        }


        /// <summary>
        /// Returns the connection string for the given database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>Returns the connection string for the given database.</returns>
        public string GetConnectionString(string databaseName)
        {
            // The first call may trigger the one-time load of the connection provider. Lookup
            // failures are logged and then rethrown.
            return m_ConnectionManager.GetConnectionString(databaseName);
        }

        /// <summary>
        /// Returns the timeout for the given database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>Returns the default connection timeout for the given database.</returns>
        public int GetTimeoutSeconds(string databaseName)
        {
            return m_ConnectionManager.GetTimeoutSeconds(databaseName);
        }


        /// <summary>
        /// Returns the value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public string GetValue(string sectionName, string key)
        {
            // Does not ask the manager to throw for a missing key. The defaulting overloads below
            // rely on this.
            return GetValue(sectionName, key, false);
        }

        /// <summary>
        /// Returns the value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <param name="throwIfMissing">Value indicating whether to throw exception is key is not found</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public string GetValue(string sectionName, string key, bool throwIfMissing)
        {
            string value = m_ConfigurationManager.GetValue(sectionName, key, throwIfMissing);
            return value;
        }

        /// <summary>
        /// Returns the string value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public string GetString(string sectionName, string key)
        {
            // Asks the manager to throw when the key is missing, unlike GetValue(sectionName,
            // key).
            return GetValue(sectionName, key, throwIfMissing: true);
        }


        /// <summary>
        /// Returns the string value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <param name="defaultValue">The default value associated with the key if not found.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public string GetString(string sectionName, string key, string defaultValue)
        {
            // Only null triggers the default. An empty string found in the source is returned
            // unchanged.
            string value = GetValue(sectionName, key);
            if (value == null)
            {
                value = defaultValue;
            }

            return value;
        }


        /// <summary>
        /// Returns the <see cref="Int32"/> value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public int GetInt32(string sectionName, string key)
        {
            string str = GetValue(sectionName, key, throwIfMissing: true);
            // Convert.ToInt32 throws FormatException for non-numeric text and OverflowException
            // outside Int32 range, e.g. "3000000000".
            int value = Convert.ToInt32(str);
            return value;
        }


        /// <summary>
        /// Returns the <see cref="Int32"/> value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <param name="defaultValue">The default value associated with the key if not found.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        public int GetInt32(string sectionName, string key, int defaultValue)
        {
            int value = defaultValue;
            string str = GetValue(sectionName, key, false);
            int convValue;
            // TryParse fails on null, empty, non-numeric or out-of-range text, and each of these
            // keeps the default. For example, "abc" gives defaultValue and " 42 " gives 42, since
            // surrounding spaces are allowed.
            if (Int32.TryParse(str, out convValue))
            {
                value = convValue;
            }

            return value;
        }

        /// <summary>
        /// Returns the <see cref="Int64"/> value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public Int64 GetInt64(string sectionName, string key)
        {
            string str = GetValue(sectionName, key, throwIfMissing: true);
            // Same conversion rules as GetInt32, but with the Int64 range.
            Int64 value = Convert.ToInt64(str);
            return value;
        }

        /// <summary>
        /// Returns the <see cref="Int64"/> value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <param name="defaultValue">The default value associated with the key if not found.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public Int64 GetInt64(string sectionName, string key, Int64 defaultValue)
        {
            Int64 value = defaultValue;
            // The key is not required here, so a missing or unparsable value keeps defaultValue,
            // as in the GetInt32 overload.
            string str = GetValue(sectionName, key);
            Int64 convValue;
            if (Int64.TryParse(str, out convValue))
            {
                value = convValue;
            }

            return value;
        }

        /// <summary>
        /// Returns the <see cref="Boolean"/> value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public bool GetBool(string sectionName, string key)
        {
            string str = GetValue(sectionName, key, throwIfMissing: true);
            // Which spellings count as true or false is decided by BooleanValueParser.
            bool value = BooleanValueParser.Parse(str);
            return value;
        }

        /// <summary>
        /// Returns the <see cref="Boolean"/> value of an application configuration key.
        /// The key is assumed to be a null section name that exists
        /// in the application's configuration file (if the application uses
        /// the default configuration provider).
        /// </summary>
        /// <param name="sectionName">Name of the section in which the key is contained.</param>
        /// <param name="key">Name of the configuration key.</param>
        /// <param name="defaultValue">The default value associated with the key if not found.</param>
        /// <returns>Returns the value associated with <paramref name="sectionName"/> and <paramref name="key"/>.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// Thrown by the configured implementation or a provider
        /// (<see cref="ConfigurationProviderException"/>) class for any error associated with
        /// determining the value of the configuration key.
        /// </exception>
        /// <exception cref="ConfigurationFormatException">Thrown by the configured provider.</exception>
        public bool GetBool(string sectionName, string key, bool defaultValue)
        {
            bool value = defaultValue;
            string str = GetValue(sectionName, key);
            // Null or empty text skips parsing. value is passed by ref, so it keeps defaultValue
            // unless TryParse assigns it.
            if (!String.IsNullOrEmpty(str))
            {
                BooleanValueParser.TryParse(str, ref value);
            }

            return value;
        }
    }
}
