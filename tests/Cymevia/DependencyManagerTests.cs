/*
 * Tests DependencyManager for version 8.2 serving its services from a child domain. The product's
 * version key points Location at a temporary install folder and names PMESRV as the ION_Network
 * server. The collection attribute puts this class in the "Product registry" collection, so xUnit
 * runs it one at a time with the other classes in that collection. The second test passes a shell
 * script as the registration tool and reads back the arguments it was called with.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Cymevia.Services;
using Microsoft.Win32;
using Xunit;

namespace ConfigurationManager.Tests.Cymevia
{
    /// <summary>
    /// 017's DependencyManager serving 011's services from the program folder in its child domain,
    /// over a product stood up as its registry key (version 8.2, Location, the ION_Network server)
    /// and an install folder.
    /// </summary>
    [Collection("Product registry")]
    public class CymeviaDependencyManagerTests : IDisposable
    {
        private const string VersionKey = @"SOFTWARE\Zallanex Electric\Power Monitoring Expert\8.2";
        private const string NetworkKey = VersionKey + @"\Databases\ION_Network";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CymeviaProduct." + Guid.NewGuid().ToString("N"));
        private readonly string _createdKey;

        public CymeviaDependencyManagerTests()
        {
            Directory.CreateDirectory(_folder);
            // The topmost key this test creates is removed again in Dispose.
            for (int end = NetworkKey.IndexOf('\\', 9); _createdKey == null; end = NetworkKey.IndexOf('\\', end + 1))
            {
                // Every prefix is checked, and the last pass checks the full key, when IndexOf
                // returns -1. The first missing prefix becomes the key to delete. If none is
                // missing, the field stays null and Dispose deletes nothing.
                string path = end < 0 ? NetworkKey : NetworkKey.Substring(0, end);
                using (RegistryKey existing = Registry.LocalMachine.OpenSubKey(path))
                {
                    if (existing == null) _createdKey = path;
                }
                // After the full key has been checked there are no more prefixes, so the loop must
                // end.
                if (end < 0) break;
            }
            using (RegistryKey version = Registry.LocalMachine.CreateSubKey(VersionKey))
            {
                // Location points at the temporary folder so ProductDirectoryLocation and
                // FolderExists can be checked against it.
                version.SetValue("Location", _folder);
            }
            using (RegistryKey network = Registry.LocalMachine.CreateSubKey(NetworkKey))
            {
                network.SetValue("Server", "PMESRV");
            }
        }

        public void Dispose()
        {
            if (_createdKey != null)
            {
                Registry.LocalMachine.DeleteSubKeyTree(_createdKey, false);
            }
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ServesProductInfoAndInstallerAccessFromTheChildDomain()
        {
            // The manager is disposed at the end of the block, after both services have been used.
            using (var manager = new DependencyManager(new Version(8, 2)))
            {
                var product = manager.GetService<IProductInfoAccess>();
                // The service is a transparent proxy, so its calls cross into the other domain.
                Assert.True(RemotingServices.IsTransparentProxy(product));
                Assert.Equal("8.2", product.InstalledCymeviaVersionString);
                Assert.Equal(_folder, product.ProductDirectoryLocation);

                var installer = manager.GetService<IInstallerAccess>();
                // The machine name comes from the ION_Network server value written in the
                // constructor.
                Assert.Equal("PMESRV", installer.GetMachineName());
                Assert.True(installer.FolderExists(_folder));
            }
        }

        [Fact]
        public void RegistersEveryVipButTheDefaultOne()
        {
            string vips = Directory.CreateDirectory(Path.Combine(_folder, "vips")).FullName;
            // VIP.PMESRV matches the machine name passed to RegisterVipServices and is skipped,
            // leaving VIP.B as the only folder to register.
            Directory.CreateDirectory(Path.Combine(vips, "VIP.PMESRV"));
            Directory.CreateDirectory(Path.Combine(vips, "VIP.B"));
            string calls = Path.Combine(_folder, "calls.txt");
            string tool = Path.Combine(_folder, "vip.sh");
            // The script appends its arguments to calls.txt, one line per call.
            File.WriteAllText(tool, "#!/bin/sh\necho \"$@\" >> \"" + calls + "\"\n");
            // The script needs the execute bit, so this test needs a Unix-like host with /bin/sh.
            Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();

            Assert.True(new InstallerAccess().RegisterVipServices(vips, "PMESRV", tool));

            // Exactly one call is expected, naming only VIP.B.
            Assert.Equal(new[] { "-Regserver -NVIP.B" }, File.ReadAllLines(calls));
        }
    }
}
