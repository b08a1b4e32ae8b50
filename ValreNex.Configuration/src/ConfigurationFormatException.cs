using System;
using System.Runtime.Serialization;

namespace ValreNex.Configuration
{
    /// <summary>
    /// This type should be thrown by implementors of the <see cref="IConfigurationProvider"/>
    /// interface, when they encounter a configuration file that is malformed or violates
    /// the expected input system.
    /// 
    /// This exception should have its Message property set to the file name, line number,
    /// and specific error condition.
    /// This exception cannot hold that additional state in and of itself.
    /// </summary>
    [Serializable]
    public class ConfigurationFormatException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationFormatException"/> class.
        /// </summary>
        public ConfigurationFormatException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationFormatException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ConfigurationFormatException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationFormatException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ConfigurationFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationFormatException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public ConfigurationFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
