/*
 * Tests a connection-string provider that Configurator loads from a generated Configuration.dat,
 * with ProductInfo.xml in the program folder and a database alias key under HKLM. The constructor
 * writes ProductInfo.xml only when none exists and remembers that it did. It then reads the
 * manufacturer, product and version back through ProductInfo to build the registry path. It also
 * records the highest key that is missing, so Dispose deletes only what this test created.
 * LoadConfigurator writes a provider file naming the provider type and builds a Configurator from
 * it, and both tests resolve aliases through that Configurator.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;
using ValreNex.Configuration;
using ValreNex.Configuration.IONEnterprise;
using Xunit;

namespace ConfigurationManager.Tests.Config
{
    /// <summary>
    /// 016's ConnectionStringProvider loaded by 001's Configurator from the [ConnectionProviders]
    /// section of Configuration.dat, over a product stood up as ProductInfo.xml in the program
    /// folder and the product's registry key.
    /// </summary>
    public class ConnectionStringProviderTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CfgProviderTests." + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// ProductInfo.xml is placed in the folder the locators search, next to the running
        /// assembly.
        /// </summary>
        private readonly string _productInfoFile = Path.Combine(Locator.GetAssemblyCodebaseDirectory(), "ProductInfo.xml");
        private readonly bool _wroteProductInfo;
        private readonly string _createdKey;

        public ConnectionStringProviderTests()
        {
            Directory.CreateDirectory(_folder);
            // An existing file is left unchanged and is not deleted in Dispose, so the key path
            // then comes from that file's values.
            if (!File.Exists(_productInfoFile))
            {
                File.WriteAllText(_productInfoFile,
                    "<RegKey><Manufacturer>Zallanex Electric</Manufacturer><Product>Power Monitoring Expert</Product><Version>8.2</Version></RegKey>");
                _wroteProductInfo = true;
            }

            var product = new ProductInfo();
            // The path is built from what ProductInfo reads, not from the XML literal, so it
            // matches whichever file is in place.
            string aliasKey = string.Format(@"SOFTWARE\{0}\{1}\{2}\Databases\ION_Network", product.Manufacturer, product.Product, product.Version);
            // The topmost key this test creates is removed again in Dispose.
            _createdKey = aliasKey;
            // The search starts after "SOFTWARE\", so the first prefix checked is the manufacturer
            // key. The first missing prefix becomes the key to delete. If every parent exists, the
            // full alias key stays as the one to delete.
            for (int end = aliasKey.IndexOf('\\', 9); end > 0; end = aliasKey.IndexOf('\\', end + 1))
            {
                if (Registry.LocalMachine.OpenSubKey(aliasKey.Substring(0, end)) == null)
                {
                    _createdKey = aliasKey.Substring(0, end);
                    break;
                }
            }
            // CreateSubKey creates every missing key along the path, not only the last one.
            using (RegistryKey alias = Registry.LocalMachine.CreateSubKey(aliasKey))
            {
                alias.SetValue("Server", @"SQLHOST\ION");
                alias.SetValue("InitialCatalog", "ION_Network");
                // The timeout is stored as an integer and must come back as 90 seconds from
                // GetTimeoutSeconds.
                alias.SetValue("Timeout", 90);
            }
        }

        public void Dispose()
        {
            // Passing false means a key that is already gone does not throw.
            Registry.LocalMachine.DeleteSubKeyTree(_createdKey, false);
            if (_wroteProductInfo)
            {
                File.Delete(_productInfoFile);
            }
            Directory.Delete(_folder, true);
        }

        private Configurator LoadConfigurator()
        {
            string path = Path.Combine(_folder, "Configuration.dat");
            // typeof(...).FullName keeps the written type name in step with the provider class.
            File.WriteAllLines(path, new[]
                {
                    "[ConnectionProviders]",
                    "ValreNex," + typeof(ConnectionStringProvider).FullName
                });
            return new Configurator(path);
        }

        [Fact]
        public void ConfiguredProviderResolvesAliasToConnectionStringAndTimeout()
        {
            Configurator configurator = LoadConfigurator();

            // The string is parsed into its parts, so the test compares values rather than exact
            // text or key order.
            var builder = new SqlConnectionStringBuilder(configurator.GetConnectionString("ION_Network"));

            Assert.Equal(@"SQLHOST\ION", builder.DataSource);
            Assert.Equal("ION_Network", builder.InitialCatalog);
            // The alias key holds no credentials, and the string is expected to use integrated
            // security.
            Assert.True(builder.IntegratedSecurity);
            Assert.Equal(90, configurator.GetTimeoutSeconds("ION_Network"));
            // 005's NomAccessor spells the alias without the underscore.
            Assert.Equal(configurator.GetConnectionString("ION_Network"), configurator.GetConnectionString("IONNetwork"));
        }

        [Fact]
        public void UnknownAliasFails()
        {
            Configurator configurator = LoadConfigurator();

            // An unknown alias must throw for both the connection string and the timeout lookup.
            Assert.Throws<ConfigurationKeyNotFoundException>(() => configurator.GetConnectionString("NoSuchDatabase"));
            Assert.Throws<ConfigurationKeyNotFoundException>(() => configurator.GetTimeoutSeconds("NoSuchDatabase"));
        }
    }
}
