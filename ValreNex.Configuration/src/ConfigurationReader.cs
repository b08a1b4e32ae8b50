namespace ValreNex.Configuration
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reads the component's own INI file. The Settings section holds key=value pairs, while
    /// ConfigurationProviders and ConnectionProviders list one "assembly,type" pair per line. Call
    /// Read before using the properties; until then they hold their defaults.
    /// </summary>
    public class ConfigurationReader : IniFileReader
    {
        /// <summary>
        /// The section name used to specify connection string providers.
        /// </summary>
        public const string ConnectionProviderSection = "ConnectionProviders";
        /// <summary>
        /// The section name used to specify configuration providers.
        /// </summary>
        public const string ConfigurationProviderSection = "ConfigurationProviders";
        /// <summary>
        /// The section name used to specify general settings.
        /// </summary>
        public const string SettingsSection = "Settings";
        /// <summary>
        /// Setting key name for the timeout for loading configuration from a provider.
        /// </summary>
        public const string ConfigurationTimeoutKey = "ConfigurationTimeout";
        /// <summary>
        /// Setting key name for the diagnostic tracing tracing activation.
        /// </summary>
        public const string DiagnosticTraceKey = "Trace";
        /// <summary>
        /// Settting key name for diagnostic log catpuring.
        /// </summary>
        public const string DiagnosticLogKey = "Log";

        /// <summary>
        /// Number of fields in a provider information line.
        /// </summary>
        private const int c_ProviderLineFieldCount = 2;
        /// <summary>
        /// Index of the provider assembly file field.
        /// </summary>
        private const int c_AssemblyFileFieldIndex = 0;
        /// <summary>
        /// Index of the provider type name field.
        /// </summary>
        private const int c_TypeNameFieldIndex = 1;

        private readonly List<ProviderInfo> m_ConnectionProviders = new List<ProviderInfo>();
        private readonly List<ProviderInfo> m_ConfigurationProviders = new List<ProviderInfo>();
        private Nullable<int> m_ConfigurationTimeout;
        /// <summary>
        /// Flag display diagnostic trace output.
        /// </summary>
        private bool m_TraceActive;
        /// <summary>
        /// Flag to indicate the name of a diagnonstic log file to create
        /// or the special values All or Verbose.
        /// </summary>
        private string m_LogSetting;

        /// <summary>
        /// Initializes a new instance of the ConfigurationReader class.
        /// </summary>
        /// <param name="filename">Path of the configuration file in INI format to load.</param>
        public ConfigurationReader(string filename) : base(filename)
        {
            // Null means the file gave no ConfigurationTimeout, which is different from an
            // explicit value of zero.
            m_ConfigurationTimeout = null;

            // Enable trace by default so any problems before
            // the configuration file is read will display.
            this.Logger = new ConfigurationLogger(true, null);
        }

        /// <summary>
        /// Called when an INI file begins a section.
        /// </summary>
        /// <param name="sectionName">Name of the section that was opened.</param>
        protected override void BeginSection(string sectionName)
        {
            if (sectionName != ConfigurationProviderSection &&
                sectionName != ConnectionProviderSection &&
                sectionName != SettingsSection)
            {
                throw new ApplicationException(
                    string.Format("Section '{0}' is not recognized.", sectionName));
            }
        }

        protected override void ReadSettingLine(string line)
        {
            // Every line outside Settings is treated as a provider line, including lines before
            // any section header; AddProvider rejects those.
            if (this.CurrentSection == SettingsSection)
            {
                this.AddSetting(line);
            }
            else
            {
                this.AddProvider(line);
            }
        }

        /// <summary>
        /// Replaces the base reader's format exception with the provider-specific exception type.
        /// </summary>
        protected override System.ApplicationException GetEmptyFileException()
        {
            return new ConfigurationProviderException(
                string.Format("Configuration provider file '{0}' was empty.", this.Filename));
        }

        protected override ApplicationException GetProcessingException(int lineNumber, Exception exception)
        {
            return new ConfigurationProviderException(
                string.Format("Bad configuration provider file '{0}', line {1}: {2}",
                this.Filename, lineNumber, exception.Message));
        }

        private void AddSetting(string line)
        {
            // A line with no '=' or with an empty key yields null and is ignored without error.
            string[] fields = ParseAssignmentLine(line);

            if (fields != null)
            {
                switch (fields[0])
                {
                    // Repeated keys are allowed; the last one in the file wins.
                    case ConfigurationTimeoutKey:
                        m_ConfigurationTimeout = ParseTimeoutValue(ConfigurationTimeoutKey, fields[1]);
                        break;

                    case DiagnosticTraceKey:
                        // Text outside the accepted true/false lists leaves m_TraceActive as it
                        // was, which is false unless an earlier line set it.
                        BooleanValueParser.TryParse(fields[1], ref m_TraceActive);
                        break;

                    case DiagnosticLogKey:
                        // Stored as written; ConfigurationLogger.SetLog interprets it, not this
                        // class.
                        m_LogSetting = fields[1];
                        break;

                    default:
                        throw new ApplicationException("Unknown setting: " + fields[0]);
                }
            }
        }

        /// <summary>
        /// Parse errors are rewrapped as ApplicationException so the reader attaches the file line
        /// number. Any Int32 is accepted, including zero and negatives: "30" gives 30, while "30s"
        /// or an empty value throws.
        /// </summary>
        private static int ParseTimeoutValue(string timeoutSetting, string timeoutValue)
        {
            int timeout = 0;

            if (!string.IsNullOrEmpty(timeoutValue))
            {
                try
                {
                    timeout = Convert.ToInt32(timeoutValue);
                }
                catch (Exception ex)
                {
                    string message = string.Format("Value for {0} must be an integer: {1}", timeoutSetting, ex.Message);
                    throw new ApplicationException(message, ex);
                }
            }
            else
            {
                throw new ApplicationException("Value for " + timeoutSetting + " must be provided and be an integer.");
            }
            return timeout;
        }

        private void AddProvider(string line)
        {
            string[] fields = ParseCsvLine(line);

            // A type name containing a comma, such as an assembly-qualified name, splits into more
            // than two fields and is rejected.
            if (fields.Length != c_ProviderLineFieldCount)
            {
                string message = "Invalid provider information line, expected: <assembly file no ext>,<full type name>";
                throw new ApplicationException(message);
            }

            AddProvider(fields[0], fields[1]);
        }

        private void AddProvider(string assemblyFile, string typeName)
        {
            // Checked here rather than left to the ProviderInfo constructor, so the failure is an
            // ApplicationException and gets a line number.
            if (string.IsNullOrEmpty(assemblyFile))
            {
                throw new ApplicationException("The assembly file field cannot be empty.");
            }
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ApplicationException("The type name field cannot be empty.");
            }

            // Providers are appended in file order within each list.
            switch (this.CurrentSection)
            {
                case ConfigurationProviderSection:
                    this.AddConfigurationProvider(assemblyFile, typeName);
                    break;

                case ConnectionProviderSection:
                    this.AddConnectionProvider(assemblyFile, typeName);
                    break;

                default:
                    throw new ApplicationException("Invalid configuration file. A provider section line is required before provider information lines.");
            };
        }

        private void AddConnectionProvider(string assemblyFile, string typeName)
        {
            ConnectionProviderInfo info = new ConnectionProviderInfo(assemblyFile, typeName);
            m_ConnectionProviders.Add(info);
        }

        private void AddConfigurationProvider(string assemblyFile, string typeName)
        {
            ConfigurationProviderInfo info = new ConfigurationProviderInfo(assemblyFile, typeName);
            m_ConfigurationProviders.Add(info);
        }

        /// <summary>
        /// Returns a new array on each call. Changing it does not alter the reader's list, though
        /// the ProviderInfo objects are shared.
        /// </summary>
        public ProviderInfo[] ConnectionProviders
        {
            get
            {
                return m_ConnectionProviders.ToArray();
            }
        }

        public ProviderInfo[] ConfigurationProviders
        {
            get
            {
                return m_ConfigurationProviders.ToArray();
            }
        }

        /// <summary>
        /// Gets the configuration provider timeout value in seconds.
        /// </summary>
        public Nullable<int> ConfigurationTimeout
        {
            get { return m_ConfigurationTimeout; }
        }

        /// <summary>
        /// Gets the flag to indicate diagnostic message tracing.
        /// </summary>
        public bool TraceActive
        {
            get { return m_TraceActive; }
        }

        /// <summary>
        /// Gets the value of the diagnostic log setting key.
        /// </summary>
        public string LogSetting
        {
            get { return m_LogSetting; }
        }

        /// <summary>
        /// Gets the name of the configuration component. Used for diagnostics.
        /// </summary>
        protected override string ProviderName
        {
            get { return "ConfigurationReader"; }
        }

    }
}
