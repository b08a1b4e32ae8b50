namespace ValreNex.Configuration
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when failing to locate and retrieve a configuration key.
    /// </summary>
    public class ConfigurationKeyNotFoundException : ApplicationException
    {
        /// <summary>
        /// Initialize a new instance of the ConfigurationKeyNotFoundException class.
        /// </summary>
        public ConfigurationKeyNotFoundException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConfigurationKeyNotFoundException class
        /// with information about the missing key.
        /// </summary>
        /// <param name="keyName">Name of key that was not found.</param>
        /// <param name="sectionName">Name of the key's section that was examined.</param>
        public ConfigurationKeyNotFoundException(string keyName, string sectionName)
            : base(GetExceptionMessage(keyName, sectionName))
        {
        }

        /// <summary>
        /// Initialize a new instance of the ConfigurationKeyNotFoundException class.
        /// </summary>
        /// <param name="keyName">Name of key that was not found.</param>
        /// <param name="sectionName">Name of the key's section that was examined.</param>
        /// <param name="innerException"></param>
        public ConfigurationKeyNotFoundException(string keyName, string sectionName, Exception innerException)
            : base(GetExceptionMessage(keyName, sectionName), innerException)
        {
        }

        /// <summary>
        /// Initialize a new instance of the ConfigurationKeyNotFoundException class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public ConfigurationKeyNotFoundException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates a message to describe the condition that caused the
        /// exception to be thrown.
        /// </summary>
        /// <param name="keyName">Name of key that was not found.</param>
        /// <param name="sectionName">Name of the key's section that was examined.</param>
        /// <returns>A message describing the condition that caused the exception to be thrown.</returns>
        private static string GetExceptionMessage(string keyName, string sectionName)
        {
            // Static because it runs while the base constructor arguments are being built, before
            // the instance exists. The provider manager throws this exception when a key is
            // required and no provider reports it. Example: key "Timeout" and section "Database"
            // give "Configuration key 'Timeout' in section 'Database' not found." Null arguments
            // format as empty text.
            return string.Format("Configuration key '{0}' in section '{1}' not found.",
                keyName, sectionName);
        }

    }
}
