namespace ValreNex.Configuration
{
    /// <summary>
    /// The base interface that all connection string providers
    /// must implement.
    /// </summary>
    public interface IConnectionProvider
    {
        string GetConnectionString(string databaseName);
        /// <summary>
        /// Returns seconds. ConnectionProviderManager logs any failure and then rethrows it.
        /// </summary>
        int GetTimeoutSeconds(string databaseName);
    }
}
