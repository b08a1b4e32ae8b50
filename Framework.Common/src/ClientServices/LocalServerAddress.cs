/*
 * Builds absolute URIs for the local server and its named services from settings under the
 * "Server" configuration item. The base address is read once and cached in a per-instance
 * ConcurrentDictionary. Service addresses are cached under keys derived from the service name, and
 * relative service settings are resolved against the base address. The path overloads start from
 * these cached addresses and then replace or append the URI path.
 */
using System;
using System.Collections.Concurrent;


namespace Framework.Common.ClientServices
{
    public class LocalServerAddress : ConfigurationClient
    {
        public enum ServiceName
        {
            SystemDataService,
            WebServices,
            ReportDataService
        }

        #region Constants and Fields

        private const string CONFIG_ITEM_TYPE = "Web Framework";
        private const string CONFIG_ITEM = "Server";
        private const string CONFIG_KEY_LOCAL_SERVER_ADDRESS = "LocalServerAddress";

        private const string DEFAULT_LOCAL_SERVER = "http://localhost/";
        
        // Key's for the various addresses.
        private const string LOCAL_SERVER_ADDRESS_KEY = "LocalServerAddress";

        /// <summary>
        /// Caches resolved URIs per instance, keyed by the base key or by "LocalServerAddress_"
        /// plus a service name; entries are never removed, so an existing instance does not see
        /// later configuration changes.
        /// </summary>
        private ConcurrentDictionary<string, Uri> baseAddresses = new ConcurrentDictionary<string, Uri>();

        #endregion

        #region Constructors and Destructors

        public LocalServerAddress()
            : base(CONFIG_ITEM_TYPE)
        {
        }

        #endregion

        #region Public Methods

        public Uri GetAddress()
        {
            Uri address;

            if (!this.baseAddresses.TryGetValue(LocalServerAddress.LOCAL_SERVER_ADDRESS_KEY, out address))
            {
                address = new Uri(this.GetSetting(LocalServerAddress.CONFIG_ITEM, LocalServerAddress.LOCAL_SERVER_ADDRESS_KEY, LocalServerAddress.DEFAULT_LOCAL_SERVER));
                this.baseAddresses.TryAdd(LocalServerAddress.LOCAL_SERVER_ADDRESS_KEY, address);
            }

            return address;
        }

        public Uri GetAddress(string path)
        {
            path = string.IsNullOrEmpty(path) ? string.Empty : path;

            var uriBuilder = new UriBuilder(this.GetAddress()) { Path = path };

            return uriBuilder.Uri;
        }

        public Uri GetServiceAddress(string serviceName)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException("serviceName");
            }

            Uri address;
            // For example, WebServices gives the key "LocalServerAddress_WebServices", which
            // serves as both the setting name and the cache key.
            string serviceNameKey = string.Format("{0}_{1}", LocalServerAddress.LOCAL_SERVER_ADDRESS_KEY, serviceName);

            if (!this.baseAddresses.TryGetValue(serviceNameKey, out address))
            {
                string value = this.GetSetting(LocalServerAddress.CONFIG_ITEM, serviceNameKey, string.Empty);

                if (!Uri.TryCreate(value, UriKind.Absolute, out address))
                {
                    Uri relative;

                    if (!Uri.TryCreate(value, UriKind.Relative, out relative))
                    {
                        throw new InvalidOperationException("Cannot parse the address for the service name: " + serviceName);
                    }

                    address = new Uri(this.GetAddress(), relative);
                }

                this.baseAddresses.TryAdd(serviceNameKey, address);
            }

            return address;
        }

        public Uri GetServiceAddress(string serviceName, string path)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentNullException("serviceName");
            }

            path = string.IsNullOrEmpty(path) ? string.Empty : path;

            var uriBuilder = new UriBuilder(this.GetServiceAddress(serviceName));

            // Drops the trailing slash of the service path when the appended path already starts
            // with one, so "/ws/" plus "/x" becomes "/ws/x" instead of "/ws//x".
            if (!string.IsNullOrEmpty(uriBuilder.Path) &&
                 uriBuilder.Path.EndsWith("/", StringComparison.InvariantCultureIgnoreCase) &&
                 path.StartsWith("/", StringComparison.InvariantCultureIgnoreCase))
            {
                uriBuilder.Path = uriBuilder.Path.TrimEnd('/');
            }
            else if (string.IsNullOrEmpty(uriBuilder.Path))
            {
                uriBuilder.Path = string.Empty;
            }

            uriBuilder.Path += path;

            return uriBuilder.Uri;
        }

        public Uri GetServiceAddress(ServiceName serviceName)
        {
            return this.GetServiceAddress(serviceName.ToString());
        }

        public Uri GetServiceAddress(ServiceName serviceName, string path)
        {
            return this.GetServiceAddress(serviceName.ToString(), path);
        }

        #endregion
    }
}
