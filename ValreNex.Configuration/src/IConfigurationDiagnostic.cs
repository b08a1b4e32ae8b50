namespace ValreNex.Configuration
{
    /// <summary>
    /// Interface required by all configuration providers and connection string
    /// providers.  The application can set the logger to be used to log
    /// initialization and provider errors.
    /// </summary>
    public interface IConfigurationDiagnostic
    {
        /// <summary>
        /// Property returns the configuration logger.  It will
        /// be called by the configuration manager to set the logger
        /// that the provider should log all trace and error messages
        /// to.
        /// </summary>
        IConfigurationLogger Logger { get; set; }
    }
}
