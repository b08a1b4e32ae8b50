using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValreNex.Configuration.IONEnterprise
{
    /// <summary>
    /// Resolves a database alias to a connection string and a timeout from the product registry,
    /// key Databases\&lt;alias&gt; with the values Server, InitialCatalog and Timeout. Serves as
    /// the connection provider named in the [ConnectionProviders] section of Configuration.dat.
    /// The connection uses Windows authentication.
    /// </summary>
    public class ConnectionStringProvider : IConnectionStringBuilder, IConnectionProvider
    {
        private const string DATABASES_REGISTRY_KEY = "Databases";
        private const string SERVER_VALUE = "Server";
        private const string INITIAL_CATALOG_VALUE = "InitialCatalog";
        private const string TIMEOUT_VALUE = "Timeout";

        /// <summary>
        /// Seconds, used when the alias key holds no Timeout value.
        /// </summary>
        private const int DEFAULT_TIMEOUT_SECONDS = 30;

        /// <summary>
        /// Another spelling of an alias, looked up when the alias itself has no key.
        /// </summary>
        private static readonly Dictionary<string, string> AlternateAliases = new Dictionary<string, string>
        {
            { "IONNetwork", "ION_Network" }
        };

        private IProductRegistry _productRegistry;

        /// <summary>
        /// The installed product's registry, opened on the first lookup.
        /// </summary>
        private IProductRegistry ProductRegistry
        {
            get { return _productRegistry ?? (_productRegistry = new ProductRegistry()); }
        }

        /// <summary>
        /// Returns the connection string for the given alias.
        /// </summary>
        /// <exception cref="ConfigurationKeyNotFoundException">Thrown if the alias is not configured.</exception>
        public string GetConnectionString(string alias)
        {
            return BuildConnectionString(alias);
        }

        /// <summary>
        /// Returns the command timeout, in seconds, for the given alias.
        /// </summary>
        /// <exception cref="ConfigurationKeyNotFoundException">Thrown if the alias is not configured.</exception>
        public int GetTimeoutSeconds(string databaseName)
        {
            return (int) GetDatabaseTimeout(databaseName);
        }

        public string BuildConnectionString(string alias)
        {
            ConnectionInformation information = GetConnectionInformation(alias);

            var builder = new SqlConnectionStringBuilder
                {
                    DataSource = information.Server,
                    InitialCatalog = information.InitialCatalog,
                    IntegratedSecurity = true
                };
            return builder.ToString();
        }

        public long GetDatabaseTimeout(string alias)
        {
            return ProductRegistry.GetRegistryValue(GetAliasKey(alias), TIMEOUT_VALUE, DEFAULT_TIMEOUT_SECONDS);
        }

        public bool ConnectionStringExists(string alias)
        {
            return FindAliasKey(alias) != null;
        }

        private ConnectionInformation GetConnectionInformation(string alias)
        {
            string aliasKey = GetAliasKey(alias);

            return new ConnectionInformation
                {
                    Server = ProductRegistry.GetRegistryValue<string>(aliasKey, SERVER_VALUE, null),
                    InitialCatalog = ProductRegistry.GetRegistryValue(aliasKey, INITIAL_CATALOG_VALUE, string.Empty)
                };
        }

        /// <summary>
        /// Returns the registry subkey of the alias, which must hold a Server value.
        /// </summary>
        private string GetAliasKey(string alias)
        {
            string aliasKey = FindAliasKey(alias);
            if (aliasKey == null)
            {
                throw new ConfigurationKeyNotFoundException(SERVER_VALUE, DATABASES_REGISTRY_KEY + "\\" + alias);
            }

            return aliasKey;
        }

        private string FindAliasKey(string alias)
        {
            if (string.IsNullOrEmpty(alias))
            {
                return null;
            }

            string aliasKey = DATABASES_REGISTRY_KEY + "\\" + alias;
            string alternateAlias;
            if (ProductRegistry.GetRegistryValue<string>(aliasKey, SERVER_VALUE, null) == null &&
                AlternateAliases.TryGetValue(alias, out alternateAlias))
            {
                aliasKey = DATABASES_REGISTRY_KEY + "\\" + alternateAlias;
            }

            return ProductRegistry.GetRegistryValue<string>(aliasKey, SERVER_VALUE, null) != null ? aliasKey : null;
        }
    }
}
