/*
 * Checks that ServiceManager orders registered services for start-up, and that
 * ServiceInformationStore reads current and legacy service records from a registry root.
 * Registration state is static, so both the constructor and Dispose clear it. Each test instance
 * also uses its own GUID-suffixed key under HKLM, deleted in Dispose. As the two ordering tests
 * show, RegisterService's fourth argument acts either as a dependency name or, when it is a
 * number, as an installer order value.
 */
using System;
using System.Linq;
using Installer.InstallTools;
using Microsoft.Win32;
using Xunit;

namespace ConfigurationManager.Tests.Setup
{
    /// <summary>
    /// 010: services are visited in start-up order, every service after the services it depends
    /// on; service metadata is kept under the registry root.
    /// </summary>
    public class ServiceStartupOrderTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own registry root.
        /// </summary>
        private readonly string _root = @"SOFTWARE\ConfigurationManagerTests.Services" + Guid.NewGuid().ToString("N");

        public ServiceStartupOrderTests()
        {
            ServiceManager.ClearRegisteredServices();
        }

        public void Dispose()
        {
            ServiceManager.ClearRegisteredServices();
            // Passing false means no exception is raised when the key was never created, as in the
            // ordering tests.
            Registry.LocalMachine.DeleteSubKeyTree(_root, false);
        }

        private static string[] StartupOrder()
        {
            // Only the names are compared, in the sequence returned, which the tests read as
            // start-up order.
            return ServiceManager.GetRegisteredServices(true).Select(s => s.Name).ToArray();
        }

        [Fact]
        public void RegisteredServices_StartAfterTheirDependencies_IncludingTransitiveOnes()
        {
            var manager = new ServiceManager();
            manager.RegisterService("Reports", "reports.exe", "AUTO", "Web", null);
            manager.RegisterService("Web", "web.exe", "AUTO", "Data", null);
            manager.RegisterService("Data", "data.exe", "AUTO", "MSSQLSERVER", null);
            manager.RegisterService("Logger", "logger.exe", "AUTO", "", null);
            // Expected order: First comes ahead of everything because of its order value 1.
            // Logger, which has no dependency, comes next. Data, Web and Reports then follow their
            // dependency chain even though they were registered in reverse. Data's own dependency
            // MSSQLSERVER is not registered here.
            manager.RegisterService("First", "first.exe", "AUTO", "1", null);

            Assert.Equal(new[] { "First", "Logger", "Data", "Web", "Reports" }, StartupOrder());
        }

        [Fact]
        public void InstallerOrderValues_StartFirstInAscendingOrder()
        {
            var manager = new ServiceManager();
            manager.RegisterService("Late", "late.exe", "AUTO", "7", null);
            manager.RegisterService("Plain", "plain.exe", "AUTO", "", null);
            manager.RegisterService("Early", "early.exe", "AUTO", "2", null);

            // Order values 2 and 7 start first, in ascending order whatever the registration
            // order. The service with an empty value comes after them.
            Assert.Equal(new[] { "Early", "Late", "Plain" }, StartupOrder());
        }

        [Fact]
        public void ServiceStore_ReadsCurrentAndLegacyRecords()
        {
            using (RegistryKey metadata = Registry.LocalMachine.CreateSubKey(_root + @"\ServiceMetadata"))
            using (RegistryKey legacy = metadata.CreateSubKey("vip.main"))
            {
                // A legacy record holds only an UnregisterCommand. The store is expected to take
                // the executable from the quoted part and to treat the service as self-registering
                // with AUTO start-up.
                legacy.SetValue("UnregisterCommand", "\"C:\\ION\\bin\\vip.exe\" -UnregServer -Nvip.main");
            }
            // The legacy record was written under ServiceMetadata of this same root, which is
            // where the store is expected to find it.
            var store = new ServiceInformationStore(_root);
            store.UpdateServiceInformation(new ServiceInformation("Web", @"C:\ION\bin\web.exe")
            {
                RegistrationType = RegistrationType.DotNet,
                Dependencies = new[] { "Data", "vip.main" },
                StartupType = "AUTO"
            });

            var web = store.GetServiceInformation("Web");
            var legacyService = store.GetServiceInformation("vip.main");

            Assert.Equal(new[] { "Data", "vip.main" }, web.Dependencies);
            Assert.Equal(RegistrationType.DotNet, web.RegistrationType);
            // DisplayName was never set, so it is expected to fall back to the service name.
            Assert.Equal("Web", web.DisplayName);
            Assert.Equal("vip.main", legacyService.Name);
            Assert.Equal(@"C:\ION\bin\vip.exe", legacyService.Executable);
            Assert.Equal(RegistrationType.SelfRegister, legacyService.RegistrationType);
            Assert.Equal("AUTO", legacyService.StartupType);
        }
    }
}
