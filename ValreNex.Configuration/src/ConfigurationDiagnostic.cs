using System;
namespace ValreNex.Configuration
{
    /// <summary>
    /// Provides Logger property and diagnostic logging methods
    /// for derived component types.
    /// </summary>
    public abstract class ConfigurationDiagnostic : IConfigurationDiagnostic
    {
        /// <summary>
        /// Null by default. Both Write overloads check it, so derived types may log unconditionally
        /// and output is dropped until a logger is assigned.
        /// </summary>
        private IConfigurationLogger m_Logger;

        /// <summary>
        /// Gets the name of the provider to use in log output.
        /// </summary>
        protected abstract string ProviderName { get; }

        #region IConfigurationDiagnostic Members

        /// <summary>
        /// Gets or sets the diagnostic logger.
        /// </summary>
        /// <value>
        /// The logger of type IConfigurationLogger to use for 
        /// diagnostic output.
        /// </value>
        public IConfigurationLogger Logger
        {
            get
            {
                return m_Logger;
            }
            set
            {
                m_Logger = value;
            }
        }

        #endregion

        /// <summary>
        /// Writes a message to the diagnostic logger.
        /// </summary>
        /// <param name="format">String formatting pattern.</param>
        /// <param name="args">Formatting pattern arguments.</param>
        protected void Write(string format, params object[] args)
        {
            if (m_Logger != null)
            {
                // ProviderName is passed as the sender, so each entry names the component that
                // wrote it.
                m_Logger.Write(ProviderName, format, args);
            }
        }

        /// <summary>
        /// Writes an exception message to the diagnostic logger.
        /// </summary>
        /// <param name="exception">The exception to be logged.</param>
        /// <param name="format">String formatting pattern.</param>
        /// <param name="args">Formatting pattern arguments.</param>
        protected void Write(Exception exception, string format, params object[] args)
        {
            if (m_Logger != null)
            {
                m_Logger.Write(ProviderName, exception, format, args);
            }
        }

    }
}
