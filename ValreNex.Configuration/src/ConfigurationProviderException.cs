/*
 * Exception type that configuration code throws when no provider can be loaded or the provider
 * configuration file is empty or malformed.
 */
namespace ValreNex.Configuration
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when general errors occur while loading providers or their members.
    /// </summary>
    public class ConfigurationProviderException : ApplicationException
    {
        public ConfigurationProviderException()
            : base()
        {
        }

        public ConfigurationProviderException(string message)
            : base(message)
        {
        }

        public ConfigurationProviderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor that restores the exception's state from serialized data.
        /// </summary>
        public ConfigurationProviderException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

    }
}
