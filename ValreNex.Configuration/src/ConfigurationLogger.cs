namespace ValreNex.Configuration
{
    using System;
    using System.Text;
    using System.IO;
    using System.Diagnostics;

    /// <summary>
    /// Sends diagnostics to Trace and optionally to a per-process file. The two outputs are
    /// switched independently, so a message can go to either, both or neither.
    /// </summary>
    public class ConfigurationLogger : IConfigurationLogger
    {
        /// <summary>
        /// Format to apply to log output when tracing.
        /// </summary>
        private const string c_TraceFormat = "[{0}] {1}: {2}";

        /// <summary>
        /// Format to apply to log output when logging to file.
        /// </summary>
        private const string c_FileFormat = "{0}: {1}";

        /// <summary>
        /// Format for the diagnostic log file name; inserts the current process name.
        /// </summary>
        public const string ConfigurationLogFileFormat = "Configuration.{0}.log";

        /// <summary>
        /// This value in a configuration log setting indicates all processes should be logged.
        /// </summary>
        public const string LogAllProcesses = "All";

        /// <summary>
        /// This value in a configuration log setting indicates log output should be verbose.
        /// </summary>
        public const string LogVerbose = "Verbose";

        /// <summary>
        /// All configuration diagnotic log settings are separated by commas.
        /// </summary>
        public const char LogSettingDelimiter = ',';

        #region Instance Members

        private bool m_TraceEnabled;
        private bool m_FileEnabled;

        private string m_LogFilename;
        private string m_ProcessName;
        private bool m_VerboseLogFile;

        #endregion

        #region Constructors

        /// <summary>
        /// Both outputs start disabled, so nothing is written until TraceEnabled is set or SetLog
        /// enables the file.
        /// </summary>
        public ConfigurationLogger()
        {
        }

        /// <summary>
        /// Initialize a new instance of the ConfigurationLogger class.
        /// </summary>
        /// <param name="trace">
        /// True to enable display of diagnostic messages.
        /// </param>
        /// <param name="logSetting">
        /// Null or empty to not create a diagnostic log file.
        /// All to create a diagnostic log file for all processes.
        /// A process name in the list to create the diagnostic
        /// log file for only that process.
        /// </param>
        public ConfigurationLogger(bool trace, string logSetting)
        {
            this.TraceEnabled = trace;
            this.SetLog(logSetting);
        }

        #endregion

        /// <summary>
        /// Gets or sets the flag to enable the display of diagnostic trace messages.
        /// </summary>
        /// <value>
        /// True to write diagnostic messages to the Trace output.
        /// </value>
        public bool TraceEnabled
        {
            get { return m_TraceEnabled; }
            set { m_TraceEnabled = value; }
        }

        /// <summary>
        /// The lowercased app domain friendly name with any directory part removed, cached after
        /// the first read. It appears in trace lines and in the log file name.
        /// </summary>
        public string ProcessName
        {
            get
            {
                if (m_ProcessName == null)
                {
                    string p = AppDomain.CurrentDomain.FriendlyName.ToLowerInvariant();
                    m_ProcessName = Path.GetFileName(p);
                }
                return m_ProcessName;
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating if log messages should be verbose.
        /// This flag is enabled when a "Verbose" log setting is provided.
        /// </summary>
        public bool VerboseLogFile
        {
            get { return m_VerboseLogFile; }
            set { m_VerboseLogFile = value; }
        }

        /// <summary>
        /// Enables or disables diagnostic output to a log file.
        /// </summary>
        /// <param name="setting">
        /// A comma separated list of process names.
        /// If the setting is empty or null, log file support is disabled.
        /// If the setting is 'All', log file support enabled for all processes.
        /// If the setting is 'Verbose', detailed file logging of exceptions is enabled.
        /// If the setting is a process name, log file support is enabled
        /// for just that process.
        /// </param>
        /// <returns>True if the log file will be created, false otherwise.</returns>
        public bool SetLog(string setting)
        {
            string[] fields;

            if (!string.IsNullOrEmpty(setting))
            {
                // Entries are compared as split, without trimming, so "All, Verbose" leaves "
                // Verbose" unmatched. Matching ignores case and order, and unknown entries are
                // ignored. Example: "myapp.exe,Verbose" in a process named myapp.exe enables the
                // file with verbose exception detail.
                fields = setting.Split(LogSettingDelimiter);

                foreach (string field in fields)
                {
                    // These flags are only ever set here, never cleared, so calling SetLog again
                    // with an empty setting leaves earlier file logging on.
                    if (field.Equals(LogAllProcesses, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_FileEnabled = true;
                        continue;
                    }

                    if (field.Equals(this.ProcessName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_FileEnabled = true;
                        continue;
                    }

                    if (field.Equals(LogVerbose, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_VerboseLogFile = true;
                        continue;
                    }
                }

                // The filename is set whenever the file flag is set, which WriteFile depends on.
                if (m_FileEnabled)
                {
                    m_LogFilename = this.BuildConfigurationLogFilename();
                }
            }

            return m_FileEnabled;
        }

        /// <summary>
        /// Writes a diagnostic message to the trace and log streams.
        /// </summary>
        /// <param name="sender">Name of the component sending the message.</param>
        /// <param name="format">Message string with optional formatting pattern.</param>
        /// <param name="args">Formatting arguments to be applied to the message pattern.</param>
        public void Write(string sender, string format, params object[] args)
        {
            // The format is applied separately for each output. Even with no args the text goes
            // through string.Format, so literal braces must be doubled.
            if (m_TraceEnabled)
            {
                this.WriteTrace(sender, string.Format(format, args));
            }
            if (m_FileEnabled)
            {
                this.WriteFile(sender, string.Format(format, args));
            }
        }

        /// <summary>
        /// Writes a diagnostic exception message to the appropriate logs.
        /// </summary>
        /// <param name="sender">Name of the component sending the message.</param>
        /// <param name="exception">Exception to send to the log.</param>
        /// <param name="format">Message string with optional formatting pattern.</param>
        /// <param name="args">Formatting arguments to be applied to the message pattern.</param>
        public void Write(string sender, Exception exception, string format, params object[] args)
        {
            // The message goes to every enabled output; exception detail goes only to the file.
            this.Write(sender, format, args);

            if (m_FileEnabled)
            {
                WriteFileException(sender, exception);
            }
        }

        /// <summary>
        /// Builds a log filename for this process, which is based on the application name.
        /// </summary>
        /// <returns>Log filename.</returns>
        private string BuildConfigurationLogFilename()
        {
            // Example: process "myapp.exe" gives Configuration.myapp.exe.log in the directory
            // returned by Locator.GetAssemblyCodebaseDirectory.
            string filename = string.Format(ConfigurationLogFileFormat, this.ProcessName);
            string logPath = Locator.GetAssemblyCodebaseDirectory();
            return Path.Combine(logPath, filename);
        }

        /// <summary>
        /// Writes a diagnostic message to the trace.
        /// </summary>
        /// <param name="sender">Name of the component sending the message.</param>
        /// <param name="message">Message to be sent to the trace.</param>
        private void WriteTrace(string sender, string message)
        {
            Trace.WriteLine(string.Format(c_TraceFormat, this.ProcessName, sender, message));
        }

        /// <summary>
        /// Writes a diagnostic message to the log file.
        /// </summary>
        /// <param name="sender">Name of the component sending the message.</param>
        /// <param name="message">Message to be sent to the log.</param>
        private void WriteFile(string sender, string message)
        {
            this.WriteFile(string.Format(c_FileFormat, sender, message));
        }

        private void WriteFileException(string sender, Exception exception)
        {
            // Verbose formats the whole exception, which includes its type, stack trace and inner
            // exceptions; otherwise only Message is written.
            if (m_VerboseLogFile)
            {
                this.WriteFile(string.Format(c_FileFormat, sender, exception));
            }
            else
            {
                this.WriteFile(string.Format(c_FileFormat, sender, exception.Message));
            }
        }

        /// <summary>
        /// Does the low level actions of opening, writing, flushing, and closing
        /// the file.
        /// </summary>
        /// <param name="message"></param>
        private void WriteFile(string message)
        {
            // Reached only through the file paths, which run while m_FileEnabled is true, and
            // SetLog sets the filename whenever it sets that flag.
            if (string.IsNullOrEmpty(m_LogFilename))
            {
                throw new InvalidOperationException("Log filename is not set.");
            }

            try
            {
                // Opened, appended and closed for each message, so no handle is held between
                // writes. ASCII encoding turns characters outside that range into '?'.
                using (StreamWriter stream = new StreamWriter(
                    m_LogFilename, true, Encoding.ASCII))
                {
                    stream.WriteLine(message);
                    stream.Flush();
                }
            }
            catch (Exception ex)
            {
                // A failed write turns file logging off for the rest of the logger's life and
                // forces tracing on. The failure and all later messages then appear in the trace
                // instead of being lost or retried.
                m_FileEnabled = false;
                m_TraceEnabled = true;
                this.WriteTrace(this.GetType().Name, "Error writing to log file " + m_LogFilename + ": " + ex.Message);
            }
        }
    }
}
