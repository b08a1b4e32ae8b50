namespace ValreNex.Configuration
{
    /// <summary>
    /// The interface required by all configuration storage providers.
    /// </summary>
    public interface IConfigurationProvider
    {
        /// <summary>
        /// Returns the value associated with a key in a section.  By definition
        /// a null section name implies. The method returns true if the key was found,
        /// and false if it was not.  The provider should guarantee that value is unchanged
        /// (and hence will still contain the default value passed in by the application)
        /// if the value is not found.
        /// </summary>
        /// <param name="sectionName">The section name to search.</param>
        /// <param name="key">The name of the key to search for.</param>
        /// <param name="value">The value associated with the key/section name pair.</param>
        /// <returns>true if the key/section name pair are found, false otherwise.</returns>
        /// <exception cref="ConfigurationProviderException">
        /// This exception is thrown by a configuration provider if
        /// the underlying medium is corrupt (e.g., there is an errant character in a file).  The
        /// <see cref="ConfigurationFormatException"/> is a specific sub-type of this exception type
        /// that is used to indicate that a configuration file is malformed.
        /// </exception>
        bool GetValue(string sectionName, string key, ref string value);
    }
}
