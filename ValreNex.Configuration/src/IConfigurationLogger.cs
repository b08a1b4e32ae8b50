using System;

namespace ValreNex.Configuration
{
    /// <summary>
    /// The application developer can log diagnostic messages by implementing
    /// this interface and passing it to the Configurator class.
    /// </summary>
    public interface IConfigurationLogger
    {
        void Write(string provider, string format, params object[] args);
        /// <summary>
        /// Overload for a caught exception. The format and args are filled in string.Format style.
        /// </summary>
        void Write(string provider, Exception exception, string format, params object[] args);
    }
}
