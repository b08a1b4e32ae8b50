/*
 * Tests ProductIdentifier against a version key under HKLM, with its ServicePack and Location
 * values. The constructor notes the highest key it has to create, so Dispose removes only those
 * keys. SetDatabaseServer writes the ION_Network server value under that version. One test writes
 * FormalName between its asserts and expects the later reads to show it.
 */
using System;
using ConfigurationManager.Business.Utilities;
using Microsoft.Win32;
using Xunit;

namespace ConfigurationManager.Tests.Core
{
    /// <summary>
    /// ProductIdentifier over a product stood up as registry keys. The release is above any real
    /// one, so it is the installed version while the test runs.
    /// </summary>
    public class CoreProductIdentifierTests : IDisposable
    {
        private const string ProductKey = @"SOFTWARE\Zallanex Electric\Power Monitoring Expert";
        private const string VersionKey = ProductKey + @"\98.3";
        private readonly string _createdKey;

        public CoreProductIdentifierTests()
        {
            // When both parent keys already exist, only the version key is deleted afterwards.
            _createdKey = VersionKey;
            // Parents are checked from the top down, so the first missing one is the highest key
            // this test creates.
            foreach (string key in new[] { @"SOFTWARE\Zallanex Electric", ProductKey })
            {
                using (RegistryKey existing = Registry.LocalMachine.OpenSubKey(key))
                {
                    if (existing == null)
                    {
                        _createdKey = key;
                        break;
                    }
                }
            }

            using (RegistryKey version = Registry.LocalMachine.CreateSubKey(VersionKey))
            {
                // The service pack becomes the third version part: "98.3" with "1" reads as
                // 98.3.1.
                version.SetValue("ServicePack", "1");
                version.SetValue("Location", @"C:\Program Files\Zallanex Electric\Power Monitoring Expert");
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(_createdKey, false);
        }

        private static void SetDatabaseServer(string server)
        {
            using (RegistryKey network = Registry.LocalMachine.CreateSubKey(VersionKey + @"\Databases\ION_Network"))
            {
                network.SetValue("Server", server);
            }
        }

        [Fact]
        public void VersionAndNamesComeFromTheProductKey()
        {
            Assert.True(ProductIdentifier.IsProductInstalled);
            Assert.Equal("98.3.1", ProductIdentifier.InstalledProductVersionString());
            Assert.Equal(new Version(98, 3, 1), ProductIdentifier.InstalledProductVersion);
            Assert.Equal("98.3", ProductIdentifier.InstalledProductVersionWithoutServicePack());
            Assert.Equal("Power Monitoring Expert", ProductIdentifier.GetProductName());
            Assert.Equal("PME98.3.1", ProductIdentifier.InstalledProductShortNameAndVersion());

            // The key is opened writable so FormalName can be added after the first asserts.
            using (RegistryKey version = Registry.LocalMachine.OpenSubKey(VersionKey, true))
            {
                version.SetValue("FormalName", "Power Monitoring Expert Enterprise");
            }
            Assert.Equal("Power Monitoring Expert Enterprise 98.3.1", ProductIdentifier.GetMarketingProductNameAndVersion());
            Assert.Equal("Zallanex Electric Power Monitoring Expert Enterprise", ProductIdentifier.InstalledProductFullName());
        }

        [Fact]
        public void SystemIsDistributedWhenTheDatabaseLiesOnAnotherComputer()
        {
            SetDatabaseServer(@"DBSERVER\ION");
            Assert.True(ProductIdentifier.IsDistributedSystem());

            // A server named after this machine, with its instance, counts as local, so the system
            // is not distributed.
            SetDatabaseServer(Environment.MachineName + @"\ION");
            Assert.False(ProductIdentifier.IsDistributedSystem());
        }
    }
}
